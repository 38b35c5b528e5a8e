/*
 * Explicit audio track numbers: Error is 0, Music 3, and Track1 to Track10 are 4 to 13.
 */
using UnityEngine;

public enum GI_AudioTrack
{
    Error = 0,
    Scene = 1,
    UI = 2,
    Music = 3,
    Track1 = 4,
    Track2 = 5,
    Track3 = 6,
    Track4 = 7,
    Track5 = 8,
    Track6 = 9,
    Track7 = 10,
    Track8 = 11,
    Track9 = 12,
    Track10 = 13
}
