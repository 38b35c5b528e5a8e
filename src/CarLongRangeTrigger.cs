/*
 * Turns the trigger to face along the track and sorts the cars inside it for the parent AI.
 * FixedUpdate sets the trigger's world rotation to the rotation of the AI's current track section,
 * so the local z axis points down the track. A car that is not recovering and sits ahead is
 * reported as lane speed. A recovering car becomes a threat only when both target interfaces face
 * the same way, this car is closing on it, and it lies within the forward cone.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CarLongRangeTrigger : CarTriggerBase
{
	private GI_RaceTrackManager _trackManager;
	private GI_RaceDriverAIController _aIController;
	private Collider _trigger;
	private Rigidbody _rigidBody;
	private Transform _transform;

	private void Start()
	{
		_trackManager = GI_RaceTrackManager.instance;
		_transform = transform;
		_aIController = _transform.parent.GetComponent<GI_RaceDriverAIController>();
		_rigidBody = _transform.parent.GetComponent<Rigidbody>();
		_trigger = GetComponent<Collider>();
	}

	private void FixedUpdate()
	{
		if( _aIController != null )
		{
			// Only a connected AI turns the trigger; otherwise it keeps its last rotation.
			if( _aIController.GetConnectionStatus() == GI_RaceDriverController_ConnectionStatus.Connected )
			{
				// This sets world rotation, so the trigger follows the targeted track section
				// rather than the car body's yaw.
				_transform.rotation = _trackManager.GetTrackSectionRotation( _aIController.GetCurrentTarget() );
			}
		}
	}

	private void OnTriggerStay( Collider other )
	{
		if( _aIController == null || !_aIController.enabled || _trackManager == null )
		{
			return;
		}

		Transform otherTransform = other.transform;
		GameObject otherGO = otherTransform.parent.gameObject;
		GI_RaceDriverAbstractController controllerComponent = GI_RaceTrackManager.instance.GetControllerComponent( other.GetInstanceID() );
		if( !( bool ) controllerComponent )
		{
			return;
		}

		// Local z is measured along the track-aligned trigger, so z > 0 means the other car is
		// ahead on the track.
		Vector3 otherRelativePosition = _transform.InverseTransformPoint( otherTransform.position );
		if( controllerComponent.GetNavigationMode() != GI_RaceDriverNavigationMode.Recovery )
		{
			if( otherRelativePosition.z > 0 )
			{
				_aIController.RegisterLaneSpeed( otherGO );
			}

			return;
		}

		int otherTarget = controllerComponent.GetCurrentTarget();
		int aITarget = _aIController.GetCurrentTarget();

		GI_RaceTrackManager_TrackInterface otherInterface = _trackManager.GetInterface( otherTarget );
		GI_RaceTrackManager_TrackInterface aIInterface = _trackManager.GetInterface( aITarget );
		// A negative dot means the two target interfaces face opposite ways, and such a car is
		// ignored.
		if( Vector3.Dot( otherInterface.look, aIInterface.look ) < 0 )
		{
			return;
		}

		float selfVelocity = Vector3.Dot( _transform.forward, _rigidBody.velocity );
		float targetVelocity = Vector3.Dot( _transform.forward, GI_RaceTrackManager.instance.GetRigidbodyComponent( otherGO.GetInstanceID() ).velocity );
		// The threat counts only while closing: at 20 along forward against the other's 25, this
		// returns.
		if( selfVelocity <= targetVelocity )
		{
			return;
		}

		Vector3 betweenCars = ( otherTransform.position - _transform.position ).normalized;
		// A dot of at least 0.5 with the normalized offset keeps cars within 60 degrees of forward
		// (cos 60° = 0.5).
		if( Vector3.Dot( _transform.forward, betweenCars ) < 0.5f )
		{
			return;
		}

		_aIController.RegisterThreat( ColliderRegion, otherGO, other, _trigger );
	}
}
