/*
 * Mirror quality is either Off (0, the default) or On (1).
 */
using UnityEngine;

public enum GI_MirrorQuality
{
    Off,
    On
}
