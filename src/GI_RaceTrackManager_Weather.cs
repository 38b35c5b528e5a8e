using UnityEngine;

/// <summary>
/// Weather states: Dry is 0 and the default, Wet is 1.
/// </summary>
public enum GI_RaceTrackManager_Weather
{
    Dry,
    Wet
}
