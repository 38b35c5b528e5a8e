/*
 * Gear states: Neutral is 0 and the default, Engaged is 1.
 */
using UnityEngine;

public enum GI_RaceDriverController_GearStatus
{
    Neutral,
    Engaged
}
