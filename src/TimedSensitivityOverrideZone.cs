/*
 * Zone that sets the sensitivity override of each AI car whose collider stays inside, found by
 * collider id. It destroys its own GameObject after more than DestructionInSeconds of scaled time.
 * Non-AI controllers are skipped by exact type comparison.
 */
using UnityEngine;

public class TimedSensitivityOverrideZone : MonoBehaviour
{
	public float Sensitivity = 3;
	public float DestructionInSeconds = 20;
	private float _timer;

	private void Start()
	{
		gameObject.layer = LayerMask.NameToLayer("Car Trigger");
		// The countdown restarts from zero on Start.
		_timer = 0f;
	}

	void Update()
	{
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

		( ( GI_RaceDriverAIController ) controllerComponent ).SetSensitivityOverride( Sensitivity );
	}
}
