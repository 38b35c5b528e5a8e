/*
 * Timed starting-grid zone. It puts each AI car whose collider stays inside into SpeedAveraging,
 * with MinimumSpeed as its minimum speed. It destroys its own GameObject once more than
 * DestructionTime seconds have accumulated. It derives from CarTriggerBase but never reads
 * ColliderRegion.
 */
using UnityEngine;

public class StartingGridController : CarTriggerBase
{
	public float MinimumSpeed = 40f;
	public float DestructionTime = 50f;
	private float _destructionTimer;

	private void Start()
	{
		gameObject.layer = LayerMask.NameToLayer("Car Trigger");
	}

	void Update()
	{
		// The timer counts scaled frame time, so a zero time scale halts the countdown.
		_destructionTimer += Time.deltaTime;
		if( _destructionTimer > DestructionTime )
		{
			DestroyObject( gameObject );
		}
	}

	private void OnTriggerStay( Collider other )
	{
		GI_RaceDriverAbstractController controllerComponent = GI_RaceTrackManager.instance.GetControllerComponent( other.GetInstanceID() );
		// Exact type match; non-AI controllers are left alone.
		if( controllerComponent.GetType() != typeof( GI_RaceDriverAIController ) )
		{
			return;
		}

		( ( GI_RaceDriverAIController ) controllerComponent ).SetNavigationMode( GI_RaceDriverNavigationMode.SpeedAveraging );
		( ( GI_RaceDriverAIController ) controllerComponent ).SetMinimumSpeed( MinimumSpeed );
	}
}
