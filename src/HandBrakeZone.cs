using UnityEngine;

/// <summary>
/// Forces the handbrake on any AI controller in the zone; the player's controller is passed over.
/// </summary>
public class HandBrakeZone : MonoBehaviour
{
	private void Start()
	{
		gameObject.layer = LayerMask.NameToLayer("Car Trigger");
	}

	private void OnTriggerStay( Collider other )
	{
		GI_RaceDriverAIController controllerComponent = GI_RaceTrackManager.instance.GetControllerComponent( other.GetInstanceID() ) as GI_RaceDriverAIController;
		if( !( bool ) controllerComponent )
		{
			return;
		}

		controllerComponent.SetHandBrakeOverride();
	}
}
