/*
 * Two car modes; Live, declared first, is 0 and so the default value.
 */
using UnityEngine;

public enum GI_CarMode
{
    Live,
    Playback
}
