/*
 * Serializable data for one waypoint: its transform, an animation curve and a move speed.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

[System.Serializable]
public class GI_CameraWaypointAnimator_Waypoint 
{
    public Transform Waypoint;
    public AnimationCurve Curve;
    public float MoveSpeed = 0.001f;
}
