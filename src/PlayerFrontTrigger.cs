/*
 * Calls RegisterFrontThreat on the parent player controller on each physics step any collider
 * stays inside, without checking what that collider belongs to.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class PlayerFrontTrigger : CarTriggerBase
{
	private GI_RaceDriverController _controller;

	private void Start()
	{
		_controller = transform.parent.GetComponent<GI_RaceDriverController>();
	}

	private void OnTriggerStay( Collider other )
	{
		if( _controller == null )
		{
			return;
		}

		_controller.RegisterFrontThreat();

	}
}
