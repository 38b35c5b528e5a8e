using UnityEngine;

/// <summary>
/// Replay system modes: Playback is 0 and so the default, Record is 1.
/// </summary>
public enum GI_ReplaySystem_Mode
{
    Playback,
    Record
}
