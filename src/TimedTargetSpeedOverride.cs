/*
 * Zone that sets TargetSpeedOverride as the target speed override of each AI car whose collider
 * stays inside. It destroys its own GameObject once the scaled-time timer passes
 * DestructionInSeconds. Non-AI controllers are skipped by exact type match.
 */
using UnityEngine;

public class TimedTargetSpeedOverride : MonoBehaviour
{
	public float TargetSpeedOverride = 50f;
	public float DestructionInSeconds = 20;
	private float _timer;

	private void Start()
	{
		gameObject.layer = LayerMask.NameToLayer("Car Trigger");
		_timer = 0f;
	}

	void Update()
	{
		// With the default of 20, destruction happens on the first frame after 20 seconds.
		_timer += Time.deltaTime;
		if( _timer > DestructionInSeconds )
		{
			Destroy( gameObject );
		}
	}

	private void OnTriggerStay( Collider other )
	{
		GI_RaceDriverAbstractController controllerComponent = GI_RaceTrackManager.instance.GetControllerComponent( other.GetInstanceID() );
		if( controllerComponent.GetType() != typeof( GI_RaceDriverAIController ) )
		{
			return;
		}

		( ( GI_RaceDriverAIController ) controllerComponent ).SetTargetSpeedOverride( TargetSpeedOverride );
	}
}
