/*
 * Plain data record of a position and rotation at a given time.
 */
using UnityEngine;
public class GI_ReplaySmoothKey
{
	public Vector3 position;

	public Quaternion rotation;

	public float time;
}
