/*
 * Sphere trigger around a car. It reports every car inside as an interest when its own controller
 * is an AI. While its own controller is in Recovery, it also switches any AI car that has this
 * trigger ahead of it into SpeedAveraging.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CarSphereTrigger : CarTriggerBase
{
	private GI_RaceDriverAbstractController _controller;
	private Collider _trigger;
	private Transform _transform;

	private void Start()
	{
		// The layer is assigned in code on Start, which overrides any layer set on the object in
		// the scene.
		gameObject.layer = LayerMask.NameToLayer("Car Trigger");
		_transform = transform;
		_controller = _transform.parent.GetComponent<GI_RaceDriverAbstractController>();
		_trigger = GetComponent<Collider>();
	}

	private void OnTriggerStay( Collider other )
	{
		if( _controller == null )
		{
			return;
		}

		GI_RaceDriverAbstractController controllerComponent = GI_RaceTrackManager.instance.GetControllerComponent( other.GetInstanceID() );
		if( !( bool ) controllerComponent )
		{
			return;
		}

		// Exact type comparison, so a subclass of the AI controller is not treated as AI here.
		if( _controller.GetType() == typeof( GI_RaceDriverAIController ) )
		{
			( ( GI_RaceDriverAIController ) _controller ).RegisterInterest( other.transform.parent.gameObject, other, _trigger );
		}

		if( _controller.GetNavigationMode() != GI_RaceDriverNavigationMode.Recovery )
		{
			return;
		}

		// Only AI cars can be switched; the player's controller is left alone.
		if( controllerComponent.GetType() != typeof( GI_RaceDriverAIController ) )
		{
			return;
		}

		Transform otherCar = other.transform.parent;

		// If we are behind the other car, then we're not interested
		Vector3 relativePosition = otherCar.InverseTransformPoint( _transform.position );
		if( relativePosition.z < 0 )
		{
			return;
		}

		// else set them to speed averaging
		( ( GI_RaceDriverAIController ) controllerComponent ).SetNavigationMode( GI_RaceDriverNavigationMode.SpeedAveraging );
	}
}
