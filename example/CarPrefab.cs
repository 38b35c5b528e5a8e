using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cars, kept as prefabs under the inactive holder.
/// </summary>
public static class CarPrefab
{
	public static List<GameObject> BuildAll(Transform holder)
	{
		return new List<GameObject>();
	}
}
