using UnityEngine;

/// <summary>
/// Six threat regions numbered 0 to 5 in order; Front is the default.
/// </summary>
public enum ThreatRegion
{
    Front,
    Left,
    Right,
    LongRange,
    Sphere,
    Merge
}
