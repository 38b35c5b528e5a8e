using UnityEngine;

/// <summary>
/// Competitor states numbered 0 to 3; Invalid is 0, so an unset status reads Invalid.
/// </summary>
public enum GI_RaceTrackManager_CompetitorStatus
{
    Invalid,
    Racing,
    Retired,
    Finished
}
