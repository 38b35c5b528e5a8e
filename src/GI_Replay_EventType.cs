using UnityEngine;

/// <summary>
/// Eight replay event kinds numbered 0 to 7 in order; RearBodyDamage is first.
/// </summary>
public enum GI_Replay_EventType
{
    RearBodyDamage,
    FrontBodyDamage,
    LeftBodyDamage,
    RightBodyDamage,
    SmallCrashSound,
    BigCrashSound,
    CrashParticles,
    CarReset
}
