using UnityEngine;

/// <summary>
/// One sensed car for an AI driver: the object and collider seen, the trigger that saw it, how far
/// it is, the nearest point on it, and the closest car taking the space just ahead on that side.
/// </summary>
public class GI_RaceDriverAIThreatInfo
{
	public GameObject tiGameObject;
	public Collider tiCollider;
	public Collider tiTrigger;
	public float tiDistance;
	public Vector3 tiContact;
	public GameObject tiClosestFrontSpaceObject;
	public float tiClosestFrontSpaceObjectLocalZ;
}
