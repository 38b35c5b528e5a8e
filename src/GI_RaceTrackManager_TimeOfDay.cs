using UnityEngine;

/// <summary>
/// Time of day: Day is 0 and the default, Night is 1.
/// </summary>
public enum GI_RaceTrackManager_TimeOfDay
{
    Day,
    Night
}
