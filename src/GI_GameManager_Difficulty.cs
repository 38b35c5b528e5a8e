/*
 * Difficulty levels with explicit values: Auto is 0, then Easy to Hard are 1 to 3.
 */
using UnityEngine;

public enum GI_GameManager_Difficulty
{
    Auto = 0,
    Easy = 1,
    Medium = 2,
    Hard = 3
}
