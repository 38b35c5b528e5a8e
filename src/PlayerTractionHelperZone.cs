/*
 * Zone that applies StiffnessOverride as the sideways stiffness override of each car whose
 * collider stays inside. Cars are found through the track manager's lookup by collider id.
 */
using UnityEngine;

public class PlayerTractionHelperZone : MonoBehaviour
{
	public float StiffnessOverride = 1;

	private void Start()
	{
		gameObject.layer = LayerMask.NameToLayer("Car Trigger");
	}

	private void OnTriggerStay( Collider other )
	{
		Car carComponent = GI_RaceTrackManager.instance.GetCarComponent( other.GetInstanceID() );
		// Returns when the lookup by collider id yields no Car.
		if( !( bool ) carComponent )
		{
			return;
		}

		carComponent.SetSidewaysStiffnessOverride( StiffnessOverride );
	}
}
