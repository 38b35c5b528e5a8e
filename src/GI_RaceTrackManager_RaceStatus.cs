using UnityEngine;

/// <summary>
/// Race states numbered 0 to 5; StartSequence, not Invalid, is the default zero value.
/// </summary>
public enum GI_RaceTrackManager_RaceStatus
{
    StartSequence,
    GetReady,
    Racing,
    Finished,
    Invalid,
    Inert
}
