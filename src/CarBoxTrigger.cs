/*
 * Turns another car's collider staying inside this box into threat reports for the parent car's AI
 * driver. OnTriggerStay looks up the other car's controller by collider instance id, and
 * ColliderRegion picks the register call. Front and Merge report only while this car moves
 * forward, and Merge also skips cars in Recovery mode. Left and Right report regardless of speed.
 * Start caches the parent's AI controller, Car and Rigidbody, and the trigger's own Collider,
 * before any reports go out.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CarBoxTrigger : CarTriggerBase
{
	private Collider _trigger;
	private GI_RaceDriverAIController _aIController;
	private Car _car;
	private Rigidbody _rigidBody;

	private void Start()
	{
		_aIController = transform.parent.GetComponent<GI_RaceDriverAIController>();
		_car = transform.parent.GetComponent<Car>();
		_rigidBody = transform.parent.GetComponent<Rigidbody>();
		_trigger = GetComponent<Collider>();
	}

	private void OnTriggerStay( Collider other )
	{
		// A parent without an AI controller, or with a disabled one, never reports threats.
		if( _aIController == null || !_aIController.enabled )
		{
			return;
		}

		GI_RaceDriverAbstractController controllerComponent = GI_RaceTrackManager.instance.GetControllerComponent( other.GetInstanceID() );
		// Returns when the track manager's lookup by collider id yields no controller.
		if( !( bool ) controllerComponent )
		{
			return;
		}

		// Velocity is projected onto the car's heading and converted by GI_Math.MPSTOMPH, so
		// reversing gives a negative value.
		float forwardSpeed = Vector3.Dot( _car.transform.forward, _rigidBody.velocity ) * GI_Math.MPSTOMPH;
		if( ColliderRegion == ThreatRegion.Front )
		{
			// A forward speed below the tiny threshold, standing still or reversing, registers
			// nothing.
			if( forwardSpeed < 0.00000001f )
			{
				return;
			}

			_aIController.RegisterFrontThreat( ColliderRegion, other.transform.parent.gameObject, other, _trigger );
		}
		else if( ColliderRegion == ThreatRegion.Merge )
		{
			// A car recovering in this merge region is not treated as a threat.
			if( controllerComponent.GetNavigationMode() != GI_RaceDriverNavigationMode.Recovery )
			{
				if( forwardSpeed < 0.00000001f )
				{
					return;
				}

				_aIController.RegisterFrontThreat( ColliderRegion, other.transform.parent.gameObject, other, _trigger );
			}
		}
		else if( ColliderRegion == ThreatRegion.Left || ColliderRegion == ThreatRegion.Right )
		{
			_aIController.RegisterThreat( ColliderRegion, other.transform.parent.gameObject, other, _trigger );
		}
	}
}
