/*
 * Two message priority levels; Normal is 0 and so the default value.
 */
using UnityEngine;

public enum GI_GUIMessagePriority
{
    Normal,
    Priority
}
