/*
 * Base for a car's driver component. Subclasses report throttle, steering, braking, speed, race
 * line, target interface, navigation mode and gear status. In Start the base registers the car's
 * colliders, object, transform and rigidbody with the track manager, so each of their instance IDs
 * leads back to this controller. It also forwards GUI messages and switches recovery mode on and
 * off.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GI_ race driver abstract controller.
/// This class provides a common interface for all driver controllers. By implementing this interface it is possible to make it easier to replace one type
/// of controller with another. 
/// </summary>
public abstract class GI_RaceDriverAbstractController : MonoBehaviour
{
	/// <summary>
	/// In Start each non-null entry is registered by its collider instance ID, and also with the
	/// Car when one is on this object. Null entries are skipped.
	/// </summary>
	public List<Collider>	BodyColliders = new List<Collider>();

	/// <summary>
	/// Set through SetManagerID to the competitor's index in the track manager; lap and reset calls
	/// pass it back.
	/// </summary>
	private int _trackManagerID;
	public	int				trackManagerID { get { return _trackManagerID; } }
	public	void			SetManagerID( int id ) { _trackManagerID = id; }
	
	public GI_RaceDriverNavigationMode				NavMode = GI_RaceDriverNavigationMode.LineFollowing;
	protected GI_RaceDriverController_ConnectionStatus	_connectionStatus = GI_RaceDriverController_ConnectionStatus.Disconnected;
	
	protected Vector3									_recoveryStepStartPosition = Vector3.zero;
	protected float										_recoveryStepMaxDuration = 3f;
	protected float										_recoveryTimer = 0f;
	public GI_RaceDriverRecoveryDriveMode 				_recoveryDriveMode = GI_RaceDriverRecoveryDriveMode.Forward;
	
	public 	GI_RaceDriverController_ConnectionStatus	GetConnectionStatus()	{ return _connectionStatus; }

	public abstract float					GetThrottle();
	public abstract float					GetSteering();
	public abstract bool					IsBraking();
	public abstract float					GetCurrentMPH();
	public abstract int						GetCurrentRaceLine();
	public abstract int						GetCurrentTarget();
	public abstract GI_RaceDriverNavigationMode	GetNavigationMode();
	public abstract bool					IsActive();
	public abstract GI_RaceDriverController_GearStatus GetGearStatus();

	private GI_RaceGUIManager				_gUIManager = null;
	
	#region UNITY_CALLS
	/// <summary>
	/// The GUI manager is fetched once here; if none exists at that point, DispatchGUIMessage drops
	/// every message.
	/// </summary>
	protected virtual void Awake()	{
		_gUIManager = GI_RaceGUIManager.instance;	
		_connectionStatus = GI_RaceDriverController_ConnectionStatus.Disconnected;
	}
	
	protected virtual void Start()	{
		if (!GI_RaceTrackManager.instance) { return; }
		
		//* Register All Colliders
		Car localCar = GetComponent<Car>();
		for (int i=0; i < BodyColliders.Count; ++i)
		{
			if (BodyColliders[i] != null)
			{
				GI_RaceTrackManager.instance.RegisterControllerComponent(BodyColliders[i].GetInstanceID(), this);
				if (localCar != null)
					GI_RaceTrackManager.instance.RegisterCarComponent(BodyColliders[i].GetInstanceID(), localCar);
			}
		}
		
		// The object's and transform's IDs are registered as well, so a lookup by any of them
		// returns this controller.
		GI_RaceTrackManager.instance.RegisterControllerComponent(gameObject.GetInstanceID(), this);
		GI_RaceTrackManager.instance.RegisterControllerComponent(transform.GetInstanceID(), this);
		
		Rigidbody rBody = GetComponent<Rigidbody>();
		if (rBody)
			GI_RaceTrackManager.instance.RegisterControllerComponent(rBody.GetInstanceID(), this);
	}
	
	#endregion
	
	#region HELPER_FUNCS
	public void DispatchGUIMessage(string message, float duration)
	{
		if (!_gUIManager) { return; }
		
		GI_GUIMessageInfo info = new GI_GUIMessageInfo();
		info.TheController = this;
		info.TheMessage = message;
		info.TheDuration = duration;
		_gUIManager.EnqueueMessage(info, GI_GUIMessagePriority.Normal);
	}
	#endregion
	
	/// <summary>
	/// Switching on starts a fresh recovery step from the current position, driving forward.
	/// Switching off only restores line following and leaves the timer and start position as they
	/// were.
	/// </summary>
	protected void ActivateRecoveryMode(bool activate)
	{
		if (activate)
		{
			NavMode = GI_RaceDriverNavigationMode.Recovery;
			_recoveryTimer = 0f;
			_recoveryStepStartPosition = transform.position;
			_recoveryDriveMode = GI_RaceDriverRecoveryDriveMode.Forward;
		}
		else
		{
			NavMode = GI_RaceDriverNavigationMode.LineFollowing;
		}
	}
}
