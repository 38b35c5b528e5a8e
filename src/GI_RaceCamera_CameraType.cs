/*
 * Four race camera types numbered 0 to 3; Cyclic comes first and is the default.
 */
using UnityEngine;

public enum GI_RaceCamera_CameraType
{
    Cyclic,
    Trigger,
    StartingGrid,
    Race
}
