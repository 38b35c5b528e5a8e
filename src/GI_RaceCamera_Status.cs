/*
 * Race camera status: StartingGrid is 0 and the default, Racing is 1.
 */
using UnityEngine;

public enum GI_RaceCamera_Status
{
    StartingGrid,
    Racing
}
