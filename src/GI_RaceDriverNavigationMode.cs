/*
 * Four driver navigation modes numbered 0 to 3; LineFollowing is the default.
 */
using UnityEngine;

public enum GI_RaceDriverNavigationMode
{
    LineFollowing,
    SpeedAveraging,
    ObstacleAvoidance,
    Recovery
}
