using System;
using UnityEngine;

/// <summary>
/// Serializable lets Unity save instances as fields of other objects.
/// </summary>
[Serializable()]
public class GI_PlayerPrefab
{
    public GameObject Prefab;
    /// <summary>
    /// Starts empty, not null.
    /// </summary>
    public string Name = string.Empty;
    public bool Open;
    public uint Reputation;
}
