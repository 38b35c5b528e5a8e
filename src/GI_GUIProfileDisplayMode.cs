/*
 * Profile screen display modes: EditProfile is 0 and the default, LoadCreateProfile is 1.
 */
using UnityEngine;

public enum GI_GUIProfileDisplayMode
{
    EditProfile,
    LoadCreateProfile
}
