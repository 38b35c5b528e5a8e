/*
 * Recovery drive directions: Forward is 0 and the default, Reverse is 1.
 */
using UnityEngine;

public enum GI_RaceDriverRecoveryDriveMode
{
    Forward,
    Reverse
}
