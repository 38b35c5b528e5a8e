/*
 * Base for car triggers; holds the threat region each trigger reports.
 */
using UnityEngine;

public class CarTriggerBase : MonoBehaviour
{
	public ThreatRegion ColliderRegion = ThreatRegion.Front;
}
