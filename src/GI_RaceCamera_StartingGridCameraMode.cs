/*
 * Starting grid camera modes: Timed is 0 and the default, Distance is 1.
 */
using UnityEngine;

public enum GI_RaceCamera_StartingGridCameraMode
{
    Timed,
    Distance
}
