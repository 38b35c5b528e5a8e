/*
 * Two results fit modes: Stretch is 0 and the default, Offset is 1.
 */
using UnityEngine;

public enum GI_GUIResultsFitMode
{
    Stretch,
    Offset
}
