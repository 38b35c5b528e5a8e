/*
 * Drives the player's car from ControlFreak2 input and tracks its progress over the track
 * manager's loop of interfaces. Awake adds two trigger children on the Car Trigger layer, a box
 * ahead of the car and a 200-unit sphere. Start connects only if the car starts inside a track
 * section. Each FixedUpdate turns input into steering and throttle. While connected, it then steps
 * the previous and current interfaces as their planes are crossed, reports start-line crossings as
 * laps, and enters or leaves recovery from heading, velocity and speed checks.
 */
using UnityEngine;
using ControlFreak2;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Car))]
public class GI_RaceDriverController : GI_RaceDriverAbstractController
{
	[SerializeField]
	private float				_steerSmoothing = 4f;
	
	[SerializeField]
	private Vector3				_frontTriggerCenter = new Vector3(0.0f, 1.0f, 17.4f);
	[SerializeField]
	private Vector3				_frontTriggerSize 	= new Vector3(2.34f, 10.37f, 30.0f);
	
	private GI_RaceTrackManager _trackManager		= null;
	private Car					_car				= null;
	private Transform			_transform 			= null;
	private Rigidbody			_rigidBody 			= null;
	private float				_steering			= 0.0f;
	private float				_throttle 			= 0.0f;
	/// <summary>
	/// _currentInterfaceNum is the next interface to cross and _previousInterfaceNum the one behind
	/// it; the two target fields below are kept in step with them.
	/// </summary>
	private int					_currentInterfaceNum= 0;
	private int					_previousInterfaceNum = 0;
	private GI_RaceTrackManager_TrackInterface _currentTarget = null;		// Initialize to quiet C#
	private GI_RaceTrackManager_TrackInterface _previousTarget = null;
	private	int					_currRLN = 0;

	/// <summary>
	/// Counts physics steps spent in Racing status; the wrong-way and stuck checks wait until it
	/// passes 250, which is 5 s at a 0.02 s fixed step.
	/// </summary>
	private int 				_gameFrameCounter = 0;
	
	// Buffers
	private Vector3				_forwardVector2D 	= Vector3.zero;
	private Vector3				_currentTargetLook2D= Vector3.zero;
	private Vector3				_velocityVector2D	= Vector3.zero;
	private float				_crashTimer			= 0.0f;
	/// <summary>
	/// True unless RegisterFrontThreat ran since the last clear; a slow car is judged stuck only
	/// while nothing is in front of it.
	/// </summary>
	private	bool				_colliderEmpty		= true;

	private GI_ControllerDevice _controllerDevice	= GI_ControllerDevice.Keyboard;

	private float				_controllerSensitivity	= 1.0f;
	
	// Throttle
	private int					_throttleMode 		= 0;

	private bool				_usingWheel			= false;

	int 	_gear		= 0;
	/// <summary>
	/// Starts at -1 so the first ProcessInput sees a gear change and holds the throttle at 0.
	/// </summary>
	int 	_oldGear	= -1;
	GI_RaceDriverController_GearStatus _gearStatus	= GI_RaceDriverController_GearStatus.Engaged;
	
	float 	_staticTimer			= 0.0f;
	
	#region ABSTRACT_FUNCS
	public override float GetThrottle() { return _throttle; }
	public override float GetSteering() { return _steering; }
	public override bool IsBraking() { return (_controllerDevice == GI_ControllerDevice.Joystick) ? CF2Input.GetButton("Handbrake Button") : CF2Input.GetButton("Keyboard Handbrake"); }
	public bool IsUsingWheel() { return _usingWheel; }
	public override bool IsActive() { return true; }
	public override int GetCurrentTarget() { return _currentInterfaceNum; }
	public override float GetCurrentMPH() { return _car.GetCurrentMPH(); }
	public override int GetCurrentRaceLine() { return _currRLN; }
	public override GI_RaceDriverNavigationMode GetNavigationMode() { return NavMode; }
	/// <summary>
	/// Neutral while disconnected or while the race status is Invalid or GetReady; every other
	/// status, StartSequence included, gives Engaged.
	/// </summary>
	public override GI_RaceDriverController_GearStatus GetGearStatus() {
		
		if (_connectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected) { return GI_RaceDriverController_GearStatus.Neutral; }
		
		GI_RaceTrackManager_RaceStatus rStat = _trackManager.GetRaceStatus();
		if (rStat == GI_RaceTrackManager_RaceStatus.Invalid || 
			rStat == GI_RaceTrackManager_RaceStatus.GetReady)
		{ return GI_RaceDriverController_GearStatus.Neutral; }
		
		
		return GI_RaceDriverController_GearStatus.Engaged;
	}
	#endregion
	#region UNITY_CALLS
	protected override void Awake()
	{
		base.Awake();

		_trackManager = GI_RaceTrackManager.instance;
		_car = GetComponent<Car>();
		_transform = transform;
		_rigidBody = GetComponent<Rigidbody>();

		if (_trackManager != null &&
			_car != null &&
			_rigidBody != null)
		{
			//If new, create trigger object for front collisions!
			int triggerLayer = LayerMask.NameToLayer("Car Trigger");

			// Placed at the car's origin with identity local rotation and unit scale, so the
			// trigger's center and size act in the car's own space, as the gizmo draws them.
			GameObject newFrontTrigger = new GameObject("Front Trigger");
			newFrontTrigger.layer = triggerLayer;
			newFrontTrigger.transform.parent = _transform;
			newFrontTrigger.transform.localPosition = Vector3.zero;
			newFrontTrigger.transform.localRotation = Quaternion.identity;
			newFrontTrigger.transform.localScale = new Vector3(1, 1, 1);

			BoxCollider newFCollider = newFrontTrigger.AddComponent< BoxCollider >();
			newFCollider.isTrigger = true;
			newFCollider.center = _frontTriggerCenter;
			newFCollider.size = _frontTriggerSize;
			newFCollider.enabled = true;

			CarTriggerBase fTrigScript = (CarTriggerBase)newFrontTrigger.AddComponent< PlayerFrontTrigger >();
			if (fTrigScript)
			{
				fTrigScript.ColliderRegion = ThreatRegion.Front;
			}

			newFrontTrigger.SetActive(true);

			//Sphere Trigger
			GameObject newSphereTrigger = new GameObject("Sphere Trigger");
			newSphereTrigger.layer = triggerLayer;
			newSphereTrigger.transform.parent = _transform;
			newSphereTrigger.transform.localPosition = Vector3.zero;
			newSphereTrigger.transform.localRotation = Quaternion.identity;
			newSphereTrigger.transform.localScale = new Vector3(1, 1, 1);

			SphereCollider newSPCollider = newSphereTrigger.AddComponent< SphereCollider >();
			newSPCollider.isTrigger = true;
			newSPCollider.center = new Vector3(0.0f, 0.0f, 0.0f);
			newSPCollider.radius = 200.0f;
			newSPCollider.enabled = true;
			
			CarTriggerBase shTrigScript = (CarTriggerBase)newSphereTrigger.AddComponent< CarSphereTrigger >();
			if (shTrigScript)
			{
				shTrigScript.ColliderRegion = ThreatRegion.Sphere;
			}

			newSphereTrigger.SetActive(true);
		}

		if (GI_GameManager.instance != null)
		 { 
			_throttleMode = GI_GameManager.instance.GetControllerThrottleMode() ;
			_usingWheel = GI_GameManager.instance.IsControllerWheel();
		}

		// Stored as a percentage: the default 100 gives 1.0, 150 gives 1.5.
		_controllerSensitivity = (float)PlayerPrefs.GetInt("Controller Sensitivity", 100) / 100.0f;
	}
	
	protected override void Start()
	{
		base.Start();

		_crashTimer = 0.0f;
		_gameFrameCounter = 0;

		if (_trackManager == null) { return; }

		// This is the section the car lies in, whose first interface it has already passed. The
		// first connected FixedUpdate therefore finds the car beyond that plane and moves the
		// target on by one.
		_currentInterfaceNum = _trackManager.GetInterface(_transform.position);
		
		if (_currentInterfaceNum != -1)
		{
			_connectionStatus = GI_RaceDriverController_ConnectionStatus.Connected;
			
			_previousInterfaceNum = (_currentInterfaceNum == 0) ? 
									_trackManager.GetInterfaceCount()-1: 
									_currentInterfaceNum-1;
			
			//* Current Target
			_currentTarget	= _trackManager.GetInterface(_currentInterfaceNum);
			
			//* Previous Target
			_previousTarget	= _trackManager.GetInterface(_previousInterfaceNum);

			_forwardVector2D 		= new Vector3(_transform.forward.x, 0.0f, _transform.forward.z).normalized;
			_currentTargetLook2D 	= new Vector3(_currentTarget.look.x, 0.0f, _currentTarget.look.z).normalized;
		}
		else	// bad call, we're not contained in a a valid section of track!
		{
			Debug.Log("Starting Sector Error! Player Controlled Car not contained in valid section of track \n");
		}
		
		NavMode = GI_RaceDriverNavigationMode.LineFollowing;
	}
	
	void Update()
	{
		// GetButtonDown holds only for the frame the button goes down, so it is read here rather
		// than in FixedUpdate. ResetCar then puts the car on its race line halfway along the
		// section before its target.
		if (NavMode == GI_RaceDriverNavigationMode.Recovery && CF2Input.GetButtonDown("Jump"))
		{
			_trackManager.ResetCar(trackManagerID);
		}
	}

	void FixedUpdate()
	{
		ProcessInput();
		
		if (GI_RaceGUIManager.instance != null)
			GI_RaceGUIManager.instance.SetControllerMessageOverride(null);
		
		// Nothing in this class sets Connected after Start, so a disconnected controller stays
		// disconnected.
		if (_trackManager == null || _connectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected) {
			_connectionStatus = GI_RaceDriverController_ConnectionStatus.Disconnected;
			return; }

		Vector3 CurrLook = _currentTarget.look;
		CurrLook.y = 0.0f;
		Vector3 PrevLook = _previousTarget.look;
		PrevLook.y = 0.0f;

		//* Plane for Next Checkpoint
		Plane currentCheckpointPlane = new Plane(CurrLook.normalized, _currentTarget.position);

		//* Plane for Previous Checkpoint	
		Plane previousCheckpointPlane = new Plane(PrevLook.normalized, _previousTarget.position);
		
		// Past the current target's plane the pair moves forward. When that interface is 0 the
		// start line was crossed, and IncreaseLap answering true means this car has finished, so
		// its place is shown for 7 seconds.
		if (currentCheckpointPlane.GetSide(_transform.position))		// We really did go beyond that Near Sector! Wooohoo!!
		{
			if (_currentInterfaceNum == 0) 
			{
				//Increase Lap for the Competitor
				if (_trackManager.IncreaseLap(trackManagerID))
				{
					GI_RaceTrackManager_CompetitorInfo compInf = _trackManager.GetCompetitorInfo(trackManagerID);
					DispatchGUIMessage( compInf.GetDriverName() + " has finished the race in Position " + compInf.GetFinalPosition(), 7.0f );
				}
			}
			_previousInterfaceNum = _currentInterfaceNum;
			++_currentInterfaceNum;
			if (_currentInterfaceNum == _trackManager.GetInterfaceCount()) { _currentInterfaceNum = 0; }
			_previousTarget	= _currentTarget;
			_currentTarget	= _trackManager.GetInterface(_currentInterfaceNum);

			_currentTargetLook2D.x = _currentTarget.look.x;
			_currentTargetLook2D.z = _currentTarget.look.z;
			_currentTargetLook2D.Normalize();
		}
		else if (!previousCheckpointPlane.GetSide(_transform.position))
		{
			// Behind the previous interface's plane the car has driven back over it, so the pair
			// steps back one. Over interface 0 this takes a lap back, and the next forward
			// crossing only restores it.
			if (_previousInterfaceNum == 0)
			{
				_trackManager.DecreaseLap(trackManagerID);
			}

			_currentInterfaceNum = _previousInterfaceNum;
			_previousInterfaceNum = (_previousInterfaceNum == 0) ? _trackManager.GetInterfaceCount()-1 : _previousInterfaceNum-1;
			_currentTarget	= _previousTarget;
			_previousTarget	= _trackManager.GetInterface(_previousInterfaceNum);

			_currentTargetLook2D.x = _currentTarget.look.x;
			_currentTargetLook2D.z = _currentTarget.look.z;
			_currentTargetLook2D.Normalize();
		}

		_currRLN = _trackManager.GetClosestRaceLine(_currentInterfaceNum, this.transform.position);

		//* 'Wrong Way' and 'In a Bad Way' Code
		_forwardVector2D.x = _transform.forward.x;
		_forwardVector2D.z = _transform.forward.z;
		_forwardVector2D.Normalize();
		
		_velocityVector2D.x = _rigidBody.velocity.x;
		_velocityVector2D.z = _rigidBody.velocity.z;
		float speed = _car.GetCurrentMPH();

		// angleDir1 is the heading's angle in degrees from the track direction. angleDir2 is the
		// cosine of the velocity's angle to it, so 0 or less means moving sideways or backwards; a
		// standing car also gives 0, since a zero vector normalizes to zero.
		float angleDir1 = Vector3.Angle(_forwardVector2D, _currentTargetLook2D);
		float angleDir2 = Vector3.Dot(_velocityVector2D.normalized, _currentTargetLook2D);
		
		// A third of the lower first-node speed of the two interfaces: speeds of 90 and 120 give
		// 30, which is compared with the car's MPH.
		float minSectorSpeed = Mathf.Min(_currentTarget.GetRaceLineNode(0).speed, _previousTarget.GetRaceLineNode(0).speed)/3.0f;
		
		if (_trackManager.GetRaceStatus() == GI_RaceTrackManager_RaceStatus.Racing)
		{ _gameFrameCounter++; }
		// Recovery is entered by a heading more than 55 degrees off, by velocity not along the
		// track, or by a slow car with nothing in front.
		if (NavMode == GI_RaceDriverNavigationMode.LineFollowing && GetGearStatus() == GI_RaceDriverController_GearStatus.Engaged && _gameFrameCounter > 250)
		{
			bool normalShortCircuit = false;

			if (angleDir1 > 55.0f)		// wrong way!
			{
				if (GI_RaceGUIManager.instance != null)
					GI_RaceGUIManager.instance.SetControllerMessageOverride("WRONG WAY !!!!!!");
				
				normalShortCircuit = true;
			}
			else if (angleDir2 <= 0.0f )
			{
				normalShortCircuit = true;
			}
			else if (_colliderEmpty && speed <= minSectorSpeed)	// We're not making any serious progress 
			{
				normalShortCircuit = true;
			}
				
			if (normalShortCircuit)
			{
				ActivateRecoveryMode(true);
				_crashTimer = 0.0f;
			}
		}
		else if (NavMode == GI_RaceDriverNavigationMode.Recovery)
		{	
			//* Manual control of Recovery mode
			if (Mathf.Abs(speed) < 2.0f)
			{
				_staticTimer += Time.deltaTime;
			}
			else
			{
				_staticTimer = 0.0f;
			}
			
			// Recovery ends once heading, velocity and speed all pass. A fast car still facing the
			// wrong way only gets the warning, and one stopped for over 3 s gets the reset prompt.
			if (angleDir1 < 55.0f && angleDir2 >= 0.0f && speed > minSectorSpeed)
			{
				ActivateRecoveryMode(false);
				
				//* Reset This Stuff
				_crashTimer = 0.0f;
			}
			else if (angleDir1 > 55.0f && speed > minSectorSpeed)
			{
				if (GI_RaceGUIManager.instance != null)
					GI_RaceGUIManager.instance.SetControllerMessageOverride("WRONG WAY !!!!!!");
			}
			else if (_staticTimer > 3f)
			{
				if (GI_RaceGUIManager.instance != null)
					GI_RaceGUIManager.instance.SetControllerMessageOverride("Press R to Reset");
			}

			_crashTimer += Time.deltaTime;
			
			float cBodyHP, cTireHP, cJointHP;
			_car.GetHealth(out cBodyHP, out cTireHP, out cJointHP);
		}		
		
		// Clearing the flag here means a front threat counts only if it is registered again before
		// the next step.
		ClearFrontThreats();
	}
	#endregion

	public void RegisterFrontThreat() { _colliderEmpty = false; }
	public void ClearFrontThreats() { _colliderEmpty = true; }
	
	#region HELPER_FUNCS
	void ProcessInput()
	{
		float 	val;
		float	clampedVal;
		float	throttleAxis = 0.0f;
		float	hAxis = CF2Input.GetAxis("Steering Axis");
		float	kHorizAxis = CF2Input.GetAxis("Horizontal");
		float	kVertAxis = CF2Input.GetAxis("Vertical");
		
		// A change of gear status, such as GetReady becoming Engaged, drops the throttle to 0 so
		// it builds up again from there.
		GI_RaceDriverController_GearStatus currGearStatus = GetGearStatus();
		if (currGearStatus != _gearStatus)
		{
			_throttle = 0.0f;
			_gearStatus = currGearStatus;
		}
		
		switch (_throttleMode)
		{
		case 0:	// Keyboard / Mouse 
				throttleAxis = CF2Input.GetAxis("Throttle Axis");
				break;
		case 1:	// XBox Controller Mode
				throttleAxis = CF2Input.GetAxis("Throttle Buttons");
				break;
		case 2:	// XBox Controller Triggers
				throttleAxis = CF2Input.GetAxis("Acceleration Trigger (X-Box Mode)") - CF2Input.GetAxis("Brake Trigger (X-Box Mode)");
				break;
		}
		
		//* Shifter code
		_gear = _car.GetCurrentGear();
		if (_gear != _oldGear)
		{
			throttleAxis = 0.0f;
			_throttle = 0;
			_oldGear = _gear;
		}
		
		// Set By Event
		if (_controllerDevice == GI_ControllerDevice.Joystick)
		{
			// Keyboard axes moving hand control to the keyboard; the steering axis or the chosen
			// throttle axis moving hands it to the joystick.
			if (kHorizAxis != 0.0f || kVertAxis != 0.0f) { _controllerDevice = GI_ControllerDevice.Keyboard; }
		}
		else if (_controllerDevice == GI_ControllerDevice.Keyboard)
		{
			if (hAxis != 0.0f || throttleAxis != 0.0f) { _controllerDevice = GI_ControllerDevice.Joystick; }
		}
		
		if (_controllerDevice == GI_ControllerDevice.Joystick)
		{
			if (_usingWheel == false)
			{
				float smoothedInput = hAxis;
				float effectiveSensitivity = _controllerSensitivity;
				
				// A stick on the other side from the steering, or within 0.1 of centre, uses a
				// sensitivity of at least 1. A low setting therefore slows steering only while the
				// stick stays on the same side: at 0.5, half the rate.
				if (Mathf.Sign(smoothedInput) != Mathf.Sign(_steering) || Mathf.Abs(smoothedInput) < 0.1f)
				{
					effectiveSensitivity = Mathf.Max(1.0f, _controllerSensitivity);
				}
				
				_steering = Mathf.Lerp( _steering, smoothedInput, _steerSmoothing * effectiveSensitivity * Time.deltaTime);			
				_steering = Mathf.Clamp(_steering, -1.0f, 1.0f);
			}
			else
			{
				_steering = Mathf.Clamp(hAxis, -1.0f, 1.0f);
			}

			val = throttleAxis;
			clampedVal = Mathf.Clamp(val, -1.0f, 1.0f);
			
			// Mathf.Sign counts 0 as positive, so a negative input while the throttle is 0 or more
			// jumps straight to it, and braking takes effect at once.
			if (Mathf.Sign(val) != Mathf.Sign(_throttle) && Mathf.Sign(val) < 0.0f)
			{
				_throttle = clampedVal;
			}
			else if (val >= _throttle && _throttle < 0.0f)
			{
				// Easing off the brake snaps the throttle up, but not past 0: at -0.8 an input of
				// 0.3 gives 0, and the lerp then starts from there.
				_throttle = Mathf.Min(clampedVal, 0.0f);
			}
			else
			{
				_throttle = Mathf.Lerp(_throttle, clampedVal, 2.5f * Time.deltaTime);
			}
		}
		else if (_controllerDevice == GI_ControllerDevice.Keyboard)
		{
			_steering = (kHorizAxis);
			
			clampedVal = Mathf.Clamp(kVertAxis, -1.0f, 1.0f);
			
			// A sign change snaps the throttle to the input. At 0.6, full brake gives -1 at once,
			// while releasing a brake gives 0, since Sign(0) is positive.
			if (Mathf.Sign(kVertAxis) != Mathf.Sign(_throttle))
			{
				_throttle = clampedVal;
			}
			else
			{
				_throttle = Mathf.Lerp(_throttle, clampedVal, 2.5f * Time.deltaTime);
			}
		}
	}
	#endregion

	void OnDrawGizmosSelected() {
		
		Gizmos.matrix = this.transform.localToWorldMatrix;
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(_frontTriggerCenter, _frontTriggerSize);
	}
}
