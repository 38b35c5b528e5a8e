using UnityEngine;

/// <summary>
/// Forces the handbrake on any controller in the zone; the cast throws if a non-AI controller
/// enters.
/// </summary>
public class HandBrakeZone : MonoBehaviour
{
	private void Start()
	{
		gameObject.layer = LayerMask.NameToLayer("Car Trigger");
	}

	private void OnTriggerStay( Collider other )
	{
		GI_RaceDriverAbstractController controllerComponent = GI_RaceTrackManager.instance.GetControllerComponent( other.GetInstanceID() );
		if( !( bool ) controllerComponent )
		{
			return;
		}

		( ( GI_RaceDriverAIController ) controllerComponent ).SetHandBrakeOverride();
	}
}
