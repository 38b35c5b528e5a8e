/*
 * Zone that sets MinSpeedOverride as the minimum speed of each AI car whose collider stays inside,
 * on every physics step of contact. Unlike TimedTrafficDiffuseZone, it never destroys itself, and
 * other controller types are skipped.
 */
using UnityEngine;

public class TrafficDiffuseZone : MonoBehaviour
{
	public float MinSpeedOverride = 50;

	private void Start()
	{
		gameObject.layer = LayerMask.NameToLayer("Car Trigger");
	}

	private void OnTriggerStay( Collider other )
	{
		GI_RaceDriverAbstractController controllerComponent = GI_RaceTrackManager.instance.GetControllerComponent( other.GetInstanceID() );
		if( controllerComponent.GetType() != typeof( GI_RaceDriverAIController ) )
		{
			return;
		}

		( ( GI_RaceDriverAIController ) controllerComponent ).SetMinimumSpeed( MinSpeedOverride );
	}
}
