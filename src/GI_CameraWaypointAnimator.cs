using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Unfinished: the public surface only (issue 9 finishes it).
/// </summary>
public class GI_CameraWaypointAnimator : MonoBehaviour
{
	public Transform CameraTransform;
	public List<GI_CameraWaypointAnimator_Waypoint> Waypoints = new List<GI_CameraWaypointAnimator_Waypoint>();

	public void AddWaypoint(Transform waypoint, float speed) { }
	public void RegisterCameraWaypointChangeCallback(Action<int> callback) { }
	public void SetCurrentWaypoint(int index) { }
	public void AdvanceWaypoint() { }
}
