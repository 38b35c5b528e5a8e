/*
 * Main menu display modes; an unassigned field of this type reads Main, value 0.
 */
using UnityEngine;

public enum GI_GUIMainMenuDisplayMode
{
    Main,
    Options,
    Credits
}
