/*
 * Minimap quality as an on/off pair; Off is 0 and so the default.
 */
using UnityEngine;

public enum GI_MiniMapQuality
{
    Off,
    On
}
