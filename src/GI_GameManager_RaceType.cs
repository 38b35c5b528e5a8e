/*
 * Six race types numbered 0 to 5 in order; Cinematic is 0 and the default.
 */
using UnityEngine;

public enum GI_GameManager_RaceType
{
    Cinematic,
    QuickRace,
    Qualify,
    Race,
    Replay,
    Preview
}
