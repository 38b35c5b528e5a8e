/*
 * Zone that calls SetNoRecoveryOverride on each AI car whose collider stays inside, looked up by
 * collider id. Other controller types are skipped by exact type match.
 */
using UnityEngine;

public class NoRecoveryOverrideZone : MonoBehaviour
{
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

		( ( GI_RaceDriverAIController ) controllerComponent ).SetNoRecoveryOverride();
	}
}
