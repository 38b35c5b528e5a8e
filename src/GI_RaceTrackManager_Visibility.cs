using UnityEngine;

/// <summary>
/// Visibility levels Clear, LightFog and HeavyFog, numbered 0 to 2; Clear is the default.
/// </summary>
public enum GI_RaceTrackManager_Visibility
{
    Clear,
    LightFog,
    HeavyFog
}
