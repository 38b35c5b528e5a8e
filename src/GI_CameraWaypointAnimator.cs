using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Moves CameraTransform from waypoint to waypoint. Each leg runs from where the camera was to the
/// waypoint it heads for, at that waypoint's MoveSpeed (the fraction of the leg per second) eased
/// by its Curve. Reaching a waypoint calls the callbacks with its index and heads for the next.
/// </summary>
public class GI_CameraWaypointAnimator : MonoBehaviour
{
	public Transform CameraTransform;
	public List<GI_CameraWaypointAnimator_Waypoint> Waypoints = new List<GI_CameraWaypointAnimator_Waypoint>();

	private List<Action<int>> WaypointChangeCallbacks = new List<Action<int>>();
	private int CurrentWaypoint;
	private float Progress;
	private Vector3 StartPosition;
	private Quaternion StartRotation;

	void Start()
	{
		SetCurrentWaypoint(0);
	}

	void Update()
	{
		if (CameraTransform == null || CurrentWaypoint >= Waypoints.Count)
		{
			return;
		}

		GI_CameraWaypointAnimator_Waypoint waypoint = Waypoints[CurrentWaypoint];

		Progress = Mathf.Min(Progress + waypoint.MoveSpeed * Time.deltaTime, 1f);
		float blend = (waypoint.Curve != null) ? waypoint.Curve.Evaluate(Progress) : Progress;

		CameraTransform.position = Vector3.Lerp(StartPosition, waypoint.Waypoint.position, blend);
		CameraTransform.rotation = Quaternion.Slerp(StartRotation, waypoint.Waypoint.rotation, blend);

		if (Progress >= 1f)
		{
			// Moved on before the callbacks, so a callback's SetCurrentWaypoint has the last word.
			int reached = CurrentWaypoint;
			AdvanceWaypoint();

			for (int i = 0; i < WaypointChangeCallbacks.Count; i++)
			{
				WaypointChangeCallbacks[i](reached);
			}
		}
	}

	public void AddWaypoint(Transform waypoint, float speed)
	{
		GI_CameraWaypointAnimator_Waypoint newWaypoint = new GI_CameraWaypointAnimator_Waypoint();
		newWaypoint.Waypoint = waypoint;
		newWaypoint.MoveSpeed = speed;
		Waypoints.Add(newWaypoint);
	}

	public void RegisterCameraWaypointChangeCallback(Action<int> callback)
	{
		WaypointChangeCallbacks.Add(callback);
	}

	/// <summary>
	/// The camera heads for waypoint index from where it is now. An index past the end stops it
	/// there, as reaching the last waypoint does, until a waypoint with that index is added.
	/// </summary>
	public void SetCurrentWaypoint(int index)
	{
		CurrentWaypoint = index;
		Progress = 0f;

		if (CameraTransform != null)
		{
			StartPosition = CameraTransform.position;
			StartRotation = CameraTransform.rotation;
		}
	}

	public void AdvanceWaypoint()
	{
		SetCurrentWaypoint(CurrentWaypoint + 1);
	}
}
