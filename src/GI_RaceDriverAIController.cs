/*
 * Drives a car along a track made of gates and race lines. Each physics step it turns what it
 * senses around it into throttle, steering and brake values, which the getter overrides return.
 * For live cars, Awake builds child trigger volumes, one per threat region. Between steps, the
 * public Register methods fill per-region threat slots, a list of nearby objects and per-lane
 * speed data, and the end of each racing step clears them all. Within a step, FixedUpdate advances
 * the gate position and derives a target speed from the race line. It then adjusts that speed for
 * overtaking, predicted contacts, cars alongside and ahead, one-step overrides and damage, and
 * finally steers toward a look-ahead point. A stuck car enters a recovery mode that alternates
 * forward and reverse; after 20 seconds there it either retires or is reset through coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake fetches these required components directly, and the Car also supplies position, speed,
/// health and mode on every step.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Car))]
public class GI_RaceDriverAIController : GI_RaceDriverAbstractController
{
	/// <summary>
	/// When false, FixedUpdate treats the car like a retired or resetting one: zero throttle and
	/// steering, Recovery mode, and this step's registrations dropped.
	/// </summary>
	public bool Active = true;

	/// <summary>
	/// Takes SkillLevel * 100 off a 1000-step wait before voluntary lane changes and is passed to
	/// the track manager's adaptive skill factor; skill 5 waits for more than 500 racing steps.
	/// </summary>
	public int SkillLevel = 5;

	/// <summary>
	/// Divisor for the slice of a fast node's speed that skill scales: at 140 MPH the slice is 140
	/// / 3.5 = 40 MPH.
	/// </summary>
	private float _skillBias = 3.5f;

	/// <summary>
	/// Race line the driver wants to follow; lane-change logic writes it, and each racing step maps
	/// it onto the current gate's matching node index in _tempRLN.
	/// </summary>
	public int CurrRLN;

	/// <summary>
	/// Speed in MPH read from the Car at the start of each live step.
	/// </summary>
	private float _currentSpeed;

	private float _targetSpeed;

	private float _prevSpeed;

	/// <summary>
	/// Race-line speed blended by distance in ComputeTargetSpeed; _prevTargetSpeed holds the value
	/// at the gate just passed, so the blend starts from it.
	/// </summary>
	private float _currentTargetSpeed = 200f;

	private float _prevTargetSpeed = 200f;

	private Vector3 _currentPosition;

	/// <summary>
	/// Node index used this step and reported by GetCurrentRaceLine; _prevRLN is the line being
	/// blended away from during a lane change.
	/// </summary>
	private int _tempRLN;

	private int _prevRLN;

	/// <summary>
	/// World vector toward the steering aim point; overtaking replaces it, and it is flattened and
	/// normalized before steering.
	/// </summary>
	private Vector3 _vectorToTarget;

	private float _throttle;

	private float _steering;

	private bool _isBraking;

	/// <summary>
	/// Set by the track manager's road-ahead call each step; it enables the merge trigger, lets
	/// front threats on other lines slow the car, and allows leftward lane moves.
	/// </summary>
	private bool _mergeInProgress;

	private float _mergeAheadDistance;

	private GameObject _mergeAITrigger;

	private GI_RaceTrackManager _trackManager;

	/// <summary>
	/// Per race line, the nearest car's distance and forward speed, plus a running count and speed
	/// sum for the average; filled by RegisterLaneSpeed and cleared every step. An infinite
	/// distance marks a line with no car recorded.
	/// </summary>
	private GI_RaceDriverLaneSpeedInfo _laneInfo = new GI_RaceDriverLaneSpeedInfo();

	/// <summary>
	/// MPH at which steering smoothing reaches its full blend; at 40 MPH steering moves halfway to
	/// the demand each step.
	/// </summary>
	private float _maxSpeedBias = 80f;

	/// <summary>
	/// Copied from the track manager in Start; they size the look-ahead distance from speed.
	/// </summary>
	private float _predictionSpeedRatio;

	private float _minPredictionDistance;

	private float _maxPredictionDistance;

	private int _currentInterfaceNum;

	private int _previousInterfaceNum;

	/// <summary>
	/// Gate the car is heading for and the one it last passed; UpdateTrackPosition moves both one
	/// gate at a time.
	/// </summary>
	private GI_RaceTrackManager_TrackInterface _currentTarget;

	private GI_RaceTrackManager_TrackInterface _previousTarget;

	/// <summary>
	/// Wall planes, distances and direction at this car's gate; the second instance describes the
	/// long-range threat's gate.
	/// </summary>
	private GI_RaceTrackManager_TrackData _trackData = new GI_RaceTrackManager_TrackData();

	private GI_RaceTrackManager_TrackData _threatTrackData = new GI_RaceTrackManager_TrackData();

	/// <summary>
	/// Racing steps since the last lane change; it starts at -500 so the first voluntary change
	/// waits longer.
	/// </summary>
	private int _laneChangeDecisionCounter;

	/// <summary>
	/// Seconds since the last lane change began; it must reach _laneChangeDuration before another
	/// change, and its clamped ratio to that duration is the line blend passed to the road-ahead
	/// lookup.
	/// </summary>
	private float _laneChangeInterpolator;

	private float _laneChangeDuration = 1.5f;

	/// <summary>
	/// Minimum free gap in metres beside a long-range threat for that side to count as passable.
	/// </summary>
	public float AvoidanceWidth = 2.5f;

	/// <summary>
	/// Local-space boxes for the child triggers built in BuildTriggers and drawn by
	/// OnDrawGizmosSelected; the long-range box spans from the car's centre to 120 m ahead.
	/// </summary>
	[SerializeField]
	private Vector3 _frontTriggerCenter = new Vector3(0f, 1f, 23.9f);

	[SerializeField]
	private Vector3 _frontTriggerSize = new Vector3(2.34f, 10.37f, 50f);

	/// <summary>
	/// Multiplies the front trigger depth to give the range over which a slower car ahead lowers
	/// the target speed: 50 × 3 = 150 m with the defaults. A per-step override can replace it.
	/// </summary>
	[SerializeField]
	private float _frontColliderSensitivity = 3f;

	/// <summary>
	/// The left and right boxes sit 7 m to each side and are 12 m wide, so their inner faces lie 1
	/// m from the car's centre line.
	/// </summary>
	[SerializeField]
	private Vector3 _leftTriggerCenter = new Vector3(-7f, 1f, 0f);

	[SerializeField]
	private Vector3 _leftTriggerSize = new Vector3(12f, 10f, 40f);

	[SerializeField]
	private Vector3 _rightTriggerCenter = new Vector3(7f, 1f, 0f);

	[SerializeField]
	private Vector3 _rightTriggerSize = new Vector3(12f, 10f, 40f);

	[SerializeField]
	private Vector3 _longRangeTriggerCenter = new Vector3(0f, 1f, 60f);

	[SerializeField]
	private Vector3 _longRangeTriggerSize = new Vector3(22.24f, 10f, 120f);

	[SerializeField]
	private Vector3 _mergeTriggerCenter = new Vector3(0f, 1f, 23.9f);

	[SerializeField]
	private Vector3 _mergeTriggerSize = new Vector3(20f, 10.37f, 50f);

	/// <summary>
	/// One slot per threat region, created in Start and indexed by the region's numeric value;
	/// FixedUpdate reads slots 0 to 3 as front, left, right and long range.
	/// </summary>
	private List<GI_RaceDriverAIThreatInfo> _threats = new List<GI_RaceDriverAIThreatInfo>();

	/// <summary>
	/// Objects registered since the last step; FixedUpdate sweeps them for predicted contact, and
	/// the removal and reset coroutines wait on them.
	/// </summary>
	private List<GI_RaceDriverAIThreatInfo> _interestObjects = new List<GI_RaceDriverAIThreatInfo>();

	private Transform _transform;

	private Rigidbody _rigidBody;

	private Car _car;

	/// <summary>
	/// Half extents of small bumper boxes shown in the editor; the gizmo draws them doubled.
	/// </summary>
	[SerializeField]
	private Vector3 _rMSFrontCenter = new Vector3(0f, 0.35f, 3.045f);

	[SerializeField]
	private Vector3 _rMSFrontSize = new Vector3(0.5f, 0.19f, 0.925f);

	[SerializeField]
	private Vector3 _rMSBackCenter = new Vector3(0f, 0.41f, -2.82f);

	[SerializeField]
	private Vector3 _rMSBackSize = new Vector3(0.8f, 0.32f, 0.48f);

	/// <summary>
	/// Flat copies of forward, the current gate's look and velocity, reused each step for the
	/// heading and alignment checks.
	/// </summary>
	private Vector3 _forwardVector2D = Vector3.zero;

	private Vector3 _currentTargetLook2D = Vector3.zero;

	private Vector3 _velocityVector2D = Vector3.zero;

	/// <summary>
	/// Racing steps since Start; recovery checks wait until it passes 500, and steering is
	/// speed-scaled until it passes 250.
	/// </summary>
	private int _gameFrameCounter;

	/// <summary>
	/// Seconds spent in Recovery; past 20 the car retires or resets.
	/// </summary>
	private float _crashTimer;

	private bool _retiredFromRace;

	private bool _finishedRace;

	private bool _resettingCar;

	/// <summary>
	/// One-step overrides where -1 or false means unset; every racing step ends by restoring these
	/// defaults, so callers must set them again before each step.
	/// </summary>
	private float _minimumSpeed = -1f;

	private float _targetSpeedOverride = -1f;

	private float _sensitivityOverride = -1f;

	private bool _handBrakeOverride;

	private bool _noRecoveryOverride;

	/// <summary>
	/// These getters return the values left by the most recent FixedUpdate.
	/// </summary>
	public override float GetThrottle()
	{
		return _throttle;
	}

	public override float GetSteering()
	{
		return _steering;
	}

	public override bool IsBraking()
	{
		return _isBraking;
	}

	/// <summary>
	/// Returns the node index in use rather than CurrRLN; FixedUpdate compares other controllers'
	/// values from this method with its own _tempRLN.
	/// </summary>
	public override int GetCurrentRaceLine()
	{
		return _tempRLN;
	}

	public override bool IsActive()
	{
		return Active;
	}

	public override float GetCurrentMPH()
	{
		return _car.GetCurrentMPH();
	}

	/// <summary>
	/// Caches the track manager singleton and components. Trigger volumes are built only in Live
	/// mode, the only mode in which FixedUpdate does any work.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		_trackManager = GI_RaceTrackManager.instance;
		_car = GetComponent<Car>();
		_transform = base.transform;
		_rigidBody = GetComponent<Rigidbody>();
		if (_car.GetCarMode() == GI_CarMode.Live)
		{
			BuildTriggers();
		}
	}

	/// <summary>
	/// Creates six child triggers, one per region. Only the merge trigger starts inactive, and its
	/// object is kept so FixedUpdate can switch it with the merge state.
	/// </summary>
	private void BuildTriggers()
	{
		BuildTriggerObject("Front AI Trigger", "Car Trigger", true, "CarBoxTrigger", _frontTriggerCenter, _frontTriggerSize, ThreatRegion.Front);
		BuildTriggerObject("Left AI Trigger", "Car Trigger", true, "CarBoxTrigger", _leftTriggerCenter, _leftTriggerSize, ThreatRegion.Left);
		BuildTriggerObject("Right AI Trigger", "Car Trigger", true, "CarBoxTrigger", _rightTriggerCenter, _rightTriggerSize, ThreatRegion.Right);
		BuildTriggerObject("Long Range AI Trigger", "Car Trigger", true, "CarLongRangeTrigger", _longRangeTriggerCenter, _longRangeTriggerSize, ThreatRegion.LongRange);
		// The sphere trigger takes its radius from the x of the size vector, here 200 m.
		BuildTriggerObject("Sphere Trigger", "Car Trigger", true, "CarSphereTrigger", new Vector3(0f, 0f, 0f), new Vector3(200f, 0f, 0f), ThreatRegion.Sphere);
		_mergeAITrigger = BuildTriggerObject("Merge AI Trigger", "Car Trigger", false, "CarBoxTrigger", _mergeTriggerCenter, _mergeTriggerSize, ThreatRegion.Merge);
	}

	/// <summary>
	/// Draws the trigger boxes in the car's local space when it is selected in the editor.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		Gizmos.matrix = base.transform.localToWorldMatrix;
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(_frontTriggerCenter, _frontTriggerSize);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(_leftTriggerCenter, _leftTriggerSize);
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(_rightTriggerCenter, _rightTriggerSize);
		Gizmos.color = Color.magenta;
		Gizmos.DrawWireCube(_longRangeTriggerCenter, _longRangeTriggerSize);
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(_mergeTriggerCenter, _mergeTriggerSize);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireCube(_rMSFrontCenter, _rMSFrontSize * 2f);
		Gizmos.DrawWireCube(_rMSBackCenter, _rMSBackSize * 2f);
	}

	/// <summary>
	/// Creates a child object at the car's local origin with the named layer, a trigger collider
	/// and a trigger component tagged with the region, with the collider type picked from the
	/// script name. The box collider is always enabled and object activation decides whether it
	/// works, while the sphere collider follows objectEnabled directly. An unrecognised script name
	/// gives an object with no collider or component.
	/// </summary>
	private GameObject BuildTriggerObject(string objectName, string objectLayer, bool objectEnabled, string triggerScript, Vector3 center, Vector3 size, ThreatRegion threatRegion)
	{
		int layer = LayerMask.NameToLayer(objectLayer);
		GameObject triggerObject = new GameObject(objectName);
		triggerObject.layer = layer;
		triggerObject.transform.parent = _transform;
		triggerObject.transform.localPosition = Vector3.zero;
		triggerObject.transform.localRotation = Quaternion.identity;
		triggerObject.transform.localScale = new Vector3(1f, 1f, 1f);
		if (triggerScript == "CarSphereTrigger")
		{
			SphereCollider sphereCollider = triggerObject.AddComponent<SphereCollider>();
			sphereCollider.isTrigger = true;
			sphereCollider.center = center;
			sphereCollider.radius = size.x;
			sphereCollider.enabled = objectEnabled;
		}
		else if (triggerScript == "CarBoxTrigger" || triggerScript == "CarLongRangeTrigger")
		{
			BoxCollider boxCollider = triggerObject.AddComponent<BoxCollider>();
			boxCollider.isTrigger = true;
			boxCollider.center = center;
			boxCollider.size = size;
			boxCollider.enabled = true;
		}
		CarTriggerBase carTrigger = null;
		switch (triggerScript)
		{
		case "CarBoxTrigger":
			carTrigger = triggerObject.AddComponent<CarBoxTrigger>();
			break;
		case "CarLongRangeTrigger":
			carTrigger = triggerObject.AddComponent<CarLongRangeTrigger>();
			break;
		case "CarSphereTrigger":
			carTrigger = triggerObject.AddComponent<CarSphereTrigger>();
			break;
		}
		if (carTrigger)
		{
			carTrigger.ColliderRegion = threatRegion;
		}
		triggerObject.SetActive(objectEnabled);
		return triggerObject;
	}

	/// <summary>
	/// Allocates the six threat slots, then places the car on the track: it finds the gate
	/// containing the car, sets the previous gate, copies the prediction settings and seeds the
	/// track data and flat directions. If no gate contains the car, an error is logged and the
	/// connection status is left unchanged.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		for (int i = 0; i < 6; i++)
		{
			GI_RaceDriverAIThreatInfo threatSlot = new GI_RaceDriverAIThreatInfo();
			threatSlot.tiGameObject = null;
			threatSlot.tiCollider = null;
			_threats.Add(threatSlot);
		}
		if (_trackManager != null)
		{
			_currentInterfaceNum = _trackManager.GetInterface(_transform.position);
			if (_currentInterfaceNum == -1)
			{
				Debug.Log("Starting Sector Error! Car not contained in valid section of track \n");
			}
			else
			{
				_connectionStatus = GI_RaceDriverController_ConnectionStatus.Connected;
				// The previous gate wraps around: starting at gate 0 on a 40-gate track gives 39.
				_previousInterfaceNum = ((_currentInterfaceNum != 0) ? (_currentInterfaceNum - 1) : (_previousInterfaceNum = _trackManager.GetInterfaceCount() - 1));
				_currentTarget = _trackManager.GetInterface(_currentInterfaceNum);
				_previousTarget = _trackManager.GetInterface(_previousInterfaceNum);
				_predictionSpeedRatio = _trackManager.predictionSpeedRatio;
				_minPredictionDistance = _trackManager.minTrackPrediction;
				_maxPredictionDistance = _trackManager.maxTrackPrediction;
				_trackManager.GetTrackData(_currentInterfaceNum, _transform, ref _trackData, null);
				_forwardVector2D = new Vector3(_transform.forward.x, 0f, _transform.forward.z).normalized;
				_currentTargetLook2D = new Vector3(_currentTarget.look.x, 0f, _currentTarget.look.z).normalized;
			}
		}
		SetSkillLevel(SkillLevel);
		_currentPosition = _transform.position;
		_prevRLN = CurrRLN;
		NavMode = GI_RaceDriverNavigationMode.LineFollowing;
		_vectorToTarget = _transform.forward;
		// With skill 5 a voluntary change needs the counter above 500, so starting at -500 delays
		// the first one to roughly 1000 racing steps.
		_laneChangeDecisionCounter = -500;
		_laneInfo.Clear();
		_gameFrameCounter = 0;
		_crashTimer = 0f;
	}

	public override GI_RaceDriverNavigationMode GetNavigationMode()
	{
		return NavMode;
	}

	/// <summary>
	/// Ignored while in Recovery, so this setter cannot pull the car out of it. Each racing step
	/// ends by calling it with LineFollowing, so any other mode lasts one step unless set again.
	/// </summary>
	public void SetNavigationMode(GI_RaceDriverNavigationMode navMode)
	{
		if (NavMode != GI_RaceDriverNavigationMode.Recovery)
		{
			NavMode = navMode;
		}
	}

	public void SetHandBrakeOverride()
	{
		_handBrakeOverride = true;
	}

	public void SetMinimumSpeed(float speed)
	{
		_minimumSpeed = speed;
	}

	public void SetTargetSpeedOverride(float speed)
	{
		_targetSpeedOverride = speed;
	}

	public void SetSensitivityOverride(float value)
	{
		_sensitivityOverride = value;
	}

	public void SetNoRecoveryOverride()
	{
		_noRecoveryOverride = true;
	}

	public bool GetNoRecoveryOverride()
	{
		return _noRecoveryOverride;
	}

	/// <summary>
	/// Neutral while disconnected, before the start (Inert or GetReady), or when the speed reads
	/// negative with a target under 2 MPH; otherwise Engaged. Recovery detection only runs while
	/// Engaged.
	/// </summary>
	public override GI_RaceDriverController_GearStatus GetGearStatus()
	{
		if (_connectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
		{
			return GI_RaceDriverController_GearStatus.Neutral;
		}
		GI_RaceTrackManager_RaceStatus raceStatus = _trackManager.GetRaceStatus();
		if (raceStatus == GI_RaceTrackManager_RaceStatus.Inert || raceStatus == GI_RaceTrackManager_RaceStatus.GetReady || (_currentSpeed < 0f && _targetSpeed < 2f))
		{
			return GI_RaceDriverController_GearStatus.Neutral;
		}
		return GI_RaceDriverController_GearStatus.Engaged;
	}

	public void SetSkillLevel(int skill)
	{
		SkillLevel = skill;
	}

	/// <summary>
	/// Adds one other car to this step's lane data, looking up its components by instance ID
	/// through the track manager. The car is skipped if its Car, controller or transform is
	/// missing. Its velocity is projected onto this car's forward, converted to MPH and floored at
	/// 0.
	/// </summary>
	public void RegisterLaneSpeed(GameObject gObject)
	{
		if (gObject)
		{
			Transform otherTransform = gObject.transform;
			GI_RaceDriverAbstractController controllerComponent = _trackManager.GetControllerComponent(gObject.GetInstanceID());
			Car carComponent = _trackManager.GetCarComponent(gObject.GetInstanceID());
			Rigidbody rigidbodyComponent = _trackManager.GetRigidbodyComponent(gObject.GetInstanceID());
			if (carComponent && controllerComponent && otherTransform)
			{
				int currentRaceLine = controllerComponent.GetCurrentRaceLine();
				float forwardSpeed = Mathf.Max(Vector3.Dot(_transform.forward, rigidbodyComponent.velocity) * GI_Math.MPSTOMPH, 0f);
				float distanceToCar = Vector3.Distance(otherTransform.position, _transform.position);
				// Only cars within 200 m count toward the average speed, but a farther car can
				// still set its line's nearest entry.
				if (distanceToCar < 200f)
				{
					_laneInfo.CarCount++;
					_laneInfo.CarSpeedSum += forwardSpeed;
				}
				// Per race line only the nearest car is kept: a car at 30 m replaces one at 50 m
				// on the same line.
				if (distanceToCar < _laneInfo.Distance[currentRaceLine])
				{
					_laneInfo.Distance[currentRaceLine] = distanceToCar;
					_laneInfo.Speed[currentRaceLine] = forwardSpeed;
				}
			}
		}
	}

	/// <summary>
	/// Zero when disconnected; otherwise the aim vector, normalized at the end of each racing step.
	/// </summary>
	public Vector3 GetVectorToTarget()
	{
		if (_connectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
		{
			return Vector3.zero;
		}
		return _vectorToTarget;
	}

	public Vector3 GetCurrentPosition()
	{
		if (_car)
		{
			return _car.GetPosition();
		}
		return Vector3.zero;
	}

	public override int GetCurrentTarget()
	{
		if (_connectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
		{
			return -1;
		}
		return _currentInterfaceNum;
	}

	/// <summary>
	/// Gate before the current one with wrap-around, or -1 when disconnected.
	/// </summary>
	public int GetPreviousTarget()
	{
		if (_connectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
		{
			return -1;
		}
		return (_currentInterfaceNum != 0) ? (_currentInterfaceNum - 1) : (_trackManager.GetInterfaceCount() - 1);
	}

	/// <summary>
	/// Queues an object for this step's contact sweep; duplicates are not filtered, and the list is
	/// emptied every step.
	/// </summary>
	public void RegisterInterest(GameObject go, Collider col, Collider trig)
	{
		GI_RaceDriverAIThreatInfo interest = new GI_RaceDriverAIThreatInfo();
		interest.tiGameObject = go;
		interest.tiCollider = col;
		interest.tiTrigger = trig;
		_interestObjects.Add(interest);
	}

	/// <summary>
	/// Keeps the nearest object reported for the front or merge region in slot 0, measured as the
	/// local z of its pivot. Other regions, a disconnected controller, a null trigger, or an object
	/// behind the car (z &lt; 0) are ignored.
	/// </summary>
	public void RegisterFrontThreat(ThreatRegion region, GameObject go, Collider col, Collider trig)
	{
		if ((region != ThreatRegion.Merge && region != ThreatRegion.Front) || _connectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
		{
			return;
		}
		GI_RaceDriverAIThreatInfo frontThreat = _threats[0];
		BoxCollider boxCollider = (BoxCollider)trig;
		if (boxCollider == null)
		{
			return;
		}
		float z = _transform.InverseTransformPoint(go.transform.position).z;
		if (z < 0f)
		{
			return;
		}
		if (region == ThreatRegion.Merge && _mergeInProgress)
		{
			// During a merge, merge-region hits count as at most 20 m ahead: a car 45 m into the
			// merge zone is treated as 20 m away, which slows this car harder.
			z = Mathf.Clamp(z, 0f, 20f);
		}
		if (frontThreat.tiGameObject)
		{
			if (z < frontThreat.tiDistance)
			{
				frontThreat.tiGameObject = go;
				frontThreat.tiCollider = col;
				frontThreat.tiDistance = z;
				frontThreat.tiTrigger = boxCollider;
			}
		}
		else
		{
			frontThreat.tiGameObject = go;
			frontThreat.tiCollider = col;
			frontThreat.tiDistance = z;
			frontThreat.tiTrigger = boxCollider;
		}
	}

	/// <summary>
	/// For each region slot, keeps the object whose bounds point closest to the car lies nearest
	/// the trigger's inner face. That face is the near end of the long-range box or the inward side
	/// of a left or right box. Heights are flattened to the car's. With the default left box, the
	/// face lies 1 m left of the car's centre.
	/// </summary>
	public void RegisterThreat(ThreatRegion region, GameObject go, Collider col, Collider trig)
	{
		if (_connectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
		{
			return;
		}
		GI_RaceDriverAIThreatInfo threat = _threats[(int)region];
		BoxCollider boxCollider = (BoxCollider)trig;
		if (boxCollider == null)
		{
			return;
		}
		Vector3 carPosition = _car.GetPosition();
		Vector3 innerFacePoint;
		if (region == ThreatRegion.LongRange)
		{
			innerFacePoint = boxCollider.bounds.center - boxCollider.transform.forward * (boxCollider.size.z * 0.5f);
		}
		else if (region == ThreatRegion.Left)
		{
			innerFacePoint = boxCollider.bounds.center + boxCollider.transform.right * (boxCollider.size.x * 0.5f);
		}
		else
		{
			innerFacePoint = boxCollider.bounds.center - boxCollider.transform.right * (boxCollider.size.x * 0.5f);
		}
		innerFacePoint.y = carPosition.y;
		// The contact point is the nearest point of the other collider's bounds to this car's
		// position, so a long car is measured from its closest end.
		Vector3 contactPoint = col.ClosestPointOnBounds(carPosition);
		if (threat.tiGameObject)
		{
			float contactDistance = Vector3.Distance(contactPoint, innerFacePoint);
			if (contactDistance < threat.tiDistance)
			{
				threat.tiGameObject = go;
				threat.tiCollider = col;
				threat.tiDistance = contactDistance;
				threat.tiTrigger = boxCollider;
				threat.tiContact = contactPoint;
			}
		}
		else
		{
			threat.tiGameObject = go;
			threat.tiCollider = col;
			threat.tiDistance = Vector3.Distance(contactPoint, innerFacePoint);
			threat.tiTrigger = boxCollider;
			threat.tiContact = contactPoint;
		}
		// For the side slots, also tracks the closest car that is further along the track toward
		// the current gate, 0 to 6 m ahead and more than 4 m off to the side; such a car closes
		// that side for overtaking.
		if (region == ThreatRegion.Left || region == ThreatRegion.Right)
		{
			Transform threatTransform = go.transform;
			float ownDistanceToTarget = Vector3.Dot(_currentTarget.position - _transform.position, _trackData.Direction);
			float threatDistanceToTarget = Vector3.Dot(_currentTarget.position - threatTransform.position, _trackData.Direction);
			Vector3 threatLocal = _transform.InverseTransformPoint(threatTransform.position);
			if (threatDistanceToTarget < ownDistanceToTarget && threatLocal.z > 0f && threatLocal.z < 6f && Mathf.Abs(threatLocal.x) > 4f)
			{
				if (!threat.tiClosestFrontSpaceObject)
				{
					threat.tiClosestFrontSpaceObject = go;
					threat.tiClosestFrontSpaceObjectLocalZ = threatLocal.z;
				}
				else if (threatLocal.z < threat.tiClosestFrontSpaceObjectLocalZ)
				{
					threat.tiClosestFrontSpaceObject = go;
					threat.tiClosestFrontSpaceObjectLocalZ = threatLocal.z;
				}
			}
		}
	}

	/// <summary>
	/// Runs the driver once per physics step. Non-live cars do nothing, a disconnected controller
	/// stays disconnected, and an inactive, retired or resetting car gets zero outputs. While
	/// racing, the steps run in this order: gate position and base speed, look-ahead aim, and
	/// recovery checks with drive-mode switching. Next comes long-range overtaking or, when not
	/// overtaking, lane-speed, contact-sweep, side-car and lane-change adjustments. Then follow the
	/// front-car limit, overrides, damage scaling, steering and throttle, and finally the per-step
	/// inputs are cleared.
	/// </summary>
	private void FixedUpdate()
	{
		if (_car.GetCarMode() != GI_CarMode.Live)
		{
			return;
		}
		float throttleDemand = 0f;
		bool overtaking = false;
		bool leftCarAlongside = false;
		bool rightCarAlongside = false;
		bool threatTrackFlipped = false;
		if (_trackManager == null || _connectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
		{
			_connectionStatus = GI_RaceDriverController_ConnectionStatus.Disconnected;
		}
		else if (!Active || _retiredFromRace || _resettingCar)
		{
			_throttle = 0f;
			_steering = 0f;
			NavMode = GI_RaceDriverNavigationMode.Recovery;
			_interestObjects.Clear();
			SetMinimumSpeed(-1f);
			SetTargetSpeedOverride(-1f);
		}
		else
		{
			_currentPosition = _car.GetPosition();
			_currentSpeed = _car.GetCurrentMPH();
			_car.GetHealth(out var bumper, out var engine, out var transmission);
			GI_RaceTrackManager_RaceStatus raceStatus = _trackManager.GetRaceStatus();
			// Braking and merge state are rebuilt every step; only the hand-brake override sets
			// _isBraking.
			_isBraking = false;
			_mergeInProgress = false;
			_mergeAheadDistance = 0f;
			if (raceStatus == GI_RaceTrackManager_RaceStatus.Racing)
			{
				// Both lane-change timers advance only while racing; inside FixedUpdate,
				// Time.deltaTime is the fixed step, so the interpolator counts seconds.
				_laneChangeDecisionCounter++;
				_laneChangeInterpolator += Time.deltaTime;
			}
			if (raceStatus != GI_RaceTrackManager_RaceStatus.Racing)
			{
				_throttle = 0f;
				_steering = 0f;
				_interestObjects.Clear();
				_laneInfo.Clear();
				SetMinimumSpeed(-1f);
				SetTargetSpeedOverride(-1f);
			}
			else
			{
				// The gate must advance first, because the track data and node lookups below read
				// _currentInterfaceNum and _currentTarget.
				UpdateTrackPosition();
				_trackManager.GetTrackData(_currentInterfaceNum, _transform, ref _trackData, null);
				// Maps the wanted line onto this gate's nodes; when that gives a different index,
				// _prevRLN takes CurrRLN so the road-ahead lookup blends away from it.
				_tempRLN = _currentTarget.GetMatchingRaceLineNodeIndex(CurrRLN);
				if (_tempRLN != CurrRLN)
				{
					_prevRLN = CurrRLN;
				}
				GI_RaceTrackManager_RaceLineNode raceLineNode = _currentTarget.GetRaceLineNode(_tempRLN);
				ComputeTargetSpeed(raceLineNode);
				if (raceStatus == GI_RaceTrackManager_RaceStatus.Inert || raceStatus == GI_RaceTrackManager_RaceStatus.GetReady)
				{
					_targetSpeed = 0f;
				}
				else
				{
					_targetSpeed = _currentTargetSpeed;
				}
				// A car that has finished keeps driving at half the race-line speed.
				if (_finishedRace)
				{
					_targetSpeed *= 0.5f;
				}
				// Look-ahead grows with speed within the track manager's limits: with a ratio of
				// 0.5 and limits of 20 to 80, 100 MPH looks 50 m ahead and 10 MPH is raised to 20.
				float lookaheadDistance = Mathf.Clamp(_currentSpeed * _predictionSpeedRatio, _minPredictionDistance, _maxPredictionDistance);
				// The lane blend is elapsed time over duration, clamped: 0.75 s into a 1.5 s
				// change gives 0.5. The call also sets the merge flag and merge distance through
				// its ref arguments.
				Vector3 roadAheadPoint = _trackManager.GetRoadAheadDirection(_currentInterfaceNum, _tempRLN, _prevRLN, Mathf.Clamp01(_laneChangeInterpolator / _laneChangeDuration), _currentPosition, lookaheadDistance, ref _mergeInProgress, 150f, ref _mergeAheadDistance);
				// The merge trigger is active only while a merge is in progress.
				if (_mergeInProgress)
				{
					_mergeAITrigger.SetActive(true);
				}
				else
				{
					_mergeAITrigger.SetActive(false);
				}
				_vectorToTarget = roadAheadPoint - _currentPosition;
				GI_RaceDriverAIThreatInfo frontThreat = _threats[0];
				GI_RaceDriverAIThreatInfo leftThreat = _threats[1];
				GI_RaceDriverAIThreatInfo rightThreat = _threats[2];
				GI_RaceDriverAIThreatInfo longRangeThreat = _threats[3];
				if (_trackManager.GetRaceStatus() == GI_RaceTrackManager_RaceStatus.Racing)
				{
					_gameFrameCounter++;
					_forwardVector2D.x = _transform.forward.x;
					_forwardVector2D.z = _transform.forward.z;
					_forwardVector2D.Normalize();
					_velocityVector2D.x = _rigidBody.velocity.x;
					_velocityVector2D.z = _rigidBody.velocity.z;
					// Heading error is the angle in degrees between the flat forward and the
					// gate's look. Velocity alignment is the cosine between the direction of
					// travel and that look; a car at rest gives 0 because a zero vector normalizes
					// to zero.
					float headingError = Vector3.Angle(_forwardVector2D, _currentTargetLook2D);
					float velocityAlignment = Vector3.Dot(_velocityVector2D.normalized, _currentTargetLook2D);
					// Crawl speed is a quarter of the slower lane-0 node speed of the two gates,
					// lowered to a quarter of the nearby cars' average: nodes of 120 and 80 with
					// cars averaging 40 give min(20, 10) = 10 MPH.
					float crawlSpeed = Mathf.Min(_currentTarget.GetRaceLineNode(0).speed, _previousTarget.GetRaceLineNode(0).speed) / 4f;
					crawlSpeed = Mathf.Min(_laneInfo.CarSpeedSum / _laneInfo.CarCount / 4f, crawlSpeed);
					// Recovery entry is only checked when not already recovering, in gear, without
					// the no-recovery override, and after the first 500 racing steps.
					if (NavMode != GI_RaceDriverNavigationMode.Recovery && GetGearStatus() == GI_RaceDriverController_GearStatus.Engaged && !_noRecoveryOverride)
					{
						if (_gameFrameCounter > 500)
						{
							bool needsRecovery = false;
							// A stall counts if the car points more than 75° off the gate, or
							// travels against it, or crawls with nothing ahead and no speed mode
							// or override in force, or sits within 5 m of a front car with both
							// under 5 MPH.
							if (headingError > 75f)
							{
								needsRecovery = true;
							}
							else if (velocityAlignment <= 0f)
							{
								needsRecovery = true;
							}
							else if (frontThreat.tiGameObject == null)
							{
								if (_currentSpeed <= crawlSpeed && NavMode != GI_RaceDriverNavigationMode.SpeedAveraging && _minimumSpeed == -1f && _targetSpeedOverride == -1f)
								{
									needsRecovery = true;
								}
							}
							else if (frontThreat.tiDistance < 5f && _currentSpeed < 5f)
							{
								Car frontCar = _trackManager.GetCarComponent(frontThreat.tiGameObject.GetInstanceID());
								if (frontCar.GetCurrentMPH() < 5f)
								{
									needsRecovery = true;
								}
							}
							if (needsRecovery)
							{
								ActivateRecoveryMode(true);
								_crashTimer = 0f;
							}
						}
					}
					else if (NavMode == GI_RaceDriverNavigationMode.Recovery)
					{
						// Recovery ends once heading error is under 55°, travel agrees with the
						// look and speed beats crawl; the gap between 55° and the 75° entry angle
						// keeps a car near the limit from toggling every step.
						if (headingError < 55f && velocityAlignment >= 0f && _currentSpeed > crawlSpeed)
						{
							ActivateRecoveryMode(false);
							_crashTimer = 0f;
						}
						_recoveryTimer += Time.deltaTime;
						_crashTimer += Time.deltaTime;
						// After 20 s in recovery, a car that has not finished and whose average
						// bumper, engine and transmission health is under 75 retires; health of
						// 90, 60 and 60 averages 70 and retires. Otherwise the car is reset.
						// ResetCar sets _resettingCar before its first yield, so the next step
						// takes the inactive branch and no second reset starts.
						if (_crashTimer > 20f)
						{
							if ((bumper + transmission + engine) / 3f < 75.0 && !_finishedRace)
							{
								RetireFromRace();
							}
							else
							{
								StartCoroutine(ResetCar());
							}
						}
						bool frontBlocked = false;
						bool backBlocked = false;
						// Two thin boxes just beyond the front and rear bumpers test for barriers
						// and cars. A hit on another layer, a collider the manager maps to no Car,
						// or another car blocks that end; this car's own colliders are skipped.
						Collider[] frontHits = Physics.OverlapBox(base.transform.position + base.transform.forward * 3.045f + base.transform.up * 0.35f, new Vector3(1f, 0.19f, 0.925f), base.transform.rotation, LayerMask.GetMask("Track Barriers", "Car"));
						Collider[] backHits = Physics.OverlapBox(base.transform.position - base.transform.forward * 3.19f + base.transform.up * 0.41f, new Vector3(1f, 0.32f, 0.925f), base.transform.rotation, LayerMask.GetMask("Track Barriers", "Car"));
						foreach (Collider collider in frontHits)
						{
							if (collider.gameObject.layer != LayerMask.NameToLayer("Car"))
							{
								frontBlocked = true;
								break;
							}
							Car hitCar = _trackManager.GetCarComponent(collider.GetInstanceID());
							if (hitCar)
							{
								if (hitCar.GetInstanceID() != _car.GetInstanceID())
								{
									frontBlocked = true;
									break;
								}
							}
							else
							{
								frontBlocked = true;
								break;
							}
						}
						foreach (Collider collider in backHits)
						{
							if (collider.gameObject.layer != LayerMask.NameToLayer("Car"))
							{
								backBlocked = true;
								break;
							}
							Car hitCar = _trackManager.GetCarComponent(collider.GetInstanceID());
							if (hitCar)
							{
								if (hitCar.GetInstanceID() != _car.GetInstanceID())
								{
									backBlocked = true;
									break;
								}
							}
							else
							{
								backBlocked = true;
								break;
							}
						}
						// Reverse ends when the back is blocked, the step has run too long or the
						// heading is within 55°, but only if the front is clear. Forward then
						// starts with a light 0.25 throttle and a new step origin.
						if (_recoveryDriveMode == GI_RaceDriverRecoveryDriveMode.Reverse && (backBlocked || _recoveryTimer > _recoveryStepMaxDuration || headingError < 55f) && !frontBlocked)
						{
							_recoveryDriveMode = GI_RaceDriverRecoveryDriveMode.Forward;
							_throttle = 0.25f;
							_recoveryTimer = 0f;
							_recoveryStepStartPosition = _transform.position;
						}
						else if ((_recoveryTimer > _recoveryStepMaxDuration || frontBlocked) && ((_recoveryStepStartPosition - _transform.position).sqrMagnitude < 25f || frontBlocked))
						{
							_recoveryDriveMode = GI_RaceDriverRecoveryDriveMode.Reverse;
							_throttle = -0.25f;
							_recoveryTimer = 0f;
							_recoveryStepStartPosition = _transform.position;
						}
					}
					// Threat avoidance and all later speed limits are skipped while reversing.
					if (_recoveryDriveMode != GI_RaceDriverRecoveryDriveMode.Reverse)
					{
						if (longRangeThreat.tiGameObject != null)
						{
							int carLayerMask = LayerMask.GetMask("Car");
							float speedFactor = 1f;
							Bounds bounds = longRangeThreat.tiCollider.bounds;
							Vector3 threatLocal = _transform.InverseTransformPoint(bounds.center);
							// The threat's own gate and track data give the walls at its position;
							// the flag returned here is passed to GetApproachVector to choose
							// which wall to follow.
							int threatInterface = _trackManager.GetControllerComponent(longRangeThreat.tiGameObject.GetInstanceID()).GetCurrentTarget();
							threatTrackFlipped = _trackManager.GetTrackData(threatInterface, longRangeThreat.tiGameObject.transform, ref _threatTrackData, _transform);
							float threatToLeftWall = Vector3.Dot(_threatTrackData.LeftWallPlane.normal, bounds.center) - _threatTrackData.LeftWallPlane.distance;
							float threatToRightWall = Vector3.Dot(_threatTrackData.RightWallPlane.normal, bounds.center) - _threatTrackData.RightWallPlane.distance;
							// Only plan around a long-range threat that lies between both track
							// walls of its own interface. The wall distances below are the free
							// gaps on the threat's left (leftGap) and right (rightGap).
							if (threatToLeftWall >= 0f && threatToRightWall >= 0f)
							{
								float nearestCornerSqr = float.PositiveInfinity;
								// Projects the threat's centre onto the left wall and takes the
								// nearest of the four bounds corners at centre height. On a
								// straight aligned with the world axes, with the wall 4 m from the
								// centre of a threat 2 m wide and 5 m long, the gap is sqrt(3² +
								// 2.5²) ≈ 3.9 m.
								Vector3 wallPoint = bounds.center - _threatTrackData.LeftWallPlane.normal * threatToLeftWall;
								Vector3 cornerMinXMaxZ = new Vector3(bounds.min.x, bounds.center.y, bounds.max.z);
								Vector3 cornerMaxXMaxZ = new Vector3(bounds.max.x, bounds.center.y, bounds.max.z);
								Vector3 cornerMaxXMinZ = new Vector3(bounds.max.x, bounds.center.y, bounds.min.z);
								Vector3 cornerMinXMinZ = new Vector3(bounds.min.x, bounds.center.y, bounds.min.z);
								float cornerDistanceSqr = (wallPoint - cornerMinXMaxZ).sqrMagnitude;
								if (cornerDistanceSqr < nearestCornerSqr)
								{
									nearestCornerSqr = cornerDistanceSqr;
								}
								cornerDistanceSqr = (wallPoint - cornerMaxXMaxZ).sqrMagnitude;
								if (cornerDistanceSqr < nearestCornerSqr)
								{
									nearestCornerSqr = cornerDistanceSqr;
								}
								cornerDistanceSqr = (wallPoint - cornerMaxXMinZ).sqrMagnitude;
								if (cornerDistanceSqr < nearestCornerSqr)
								{
									nearestCornerSqr = cornerDistanceSqr;
								}
								cornerDistanceSqr = (wallPoint - cornerMinXMinZ).sqrMagnitude;
								if (cornerDistanceSqr < nearestCornerSqr)
								{
									nearestCornerSqr = cornerDistanceSqr;
								}
								float leftGap = Mathf.Sqrt(nearestCornerSqr);
								// Same nearest-corner measure for the right wall, this time seeded
								// with the first corner.
								wallPoint = bounds.center - _threatTrackData.RightWallPlane.normal * threatToRightWall;
								nearestCornerSqr = (wallPoint - cornerMinXMaxZ).sqrMagnitude;
								cornerDistanceSqr = (wallPoint - cornerMaxXMaxZ).sqrMagnitude;
								if (cornerDistanceSqr < nearestCornerSqr)
								{
									nearestCornerSqr = cornerDistanceSqr;
								}
								cornerDistanceSqr = (wallPoint - cornerMaxXMinZ).sqrMagnitude;
								if (cornerDistanceSqr < nearestCornerSqr)
								{
									nearestCornerSqr = cornerDistanceSqr;
								}
								cornerDistanceSqr = (wallPoint - cornerMinXMinZ).sqrMagnitude;
								if (cornerDistanceSqr < nearestCornerSqr)
								{
									nearestCornerSqr = cornerDistanceSqr;
								}
								float rightGap = Mathf.Sqrt(nearestCornerSqr);
								bool leftPassable = true;
								bool rightPassable = true;
								// A side is closed if its gap is under AvoidanceWidth or a car
								// just ahead on that side was recorded in its slot.
								if (leftGap < AvoidanceWidth || leftThreat.tiClosestFrontSpaceObject != null)
								{
									leftPassable = false;
								}
								if (rightGap < AvoidanceWidth || rightThreat.tiClosestFrontSpaceObject != null)
								{
									rightPassable = false;
								}
								if (leftPassable && rightPassable)
								{
									// Each aim point lies half its gap in from the wall: the wall
									// projection moved back toward the threat by gap / 2.
									Vector3 rightGapPoint = bounds.center - _threatTrackData.RightWallPlane.normal * (threatToRightWall - rightGap * 0.5f);
									Vector3 leftGapPoint = bounds.center - _threatTrackData.LeftWallPlane.normal * (threatToLeftWall - leftGap * 0.5f);
									// Turn cost is the sine of the angle between the car's forward
									// and each aim point.
									float leftGapTurn = Vector3.Cross(_transform.forward, (leftGapPoint - _currentPosition).normalized).magnitude;
									float rightGapTurn = Vector3.Cross(_transform.forward, (rightGapPoint - _currentPosition).normalized).magnitude;
									// A negative score picks the left gap. A harder left turn, a
									// wider right gap or a threat on the left push the score
									// positive, and the difference between this car's left and
									// right wall distances adds a small term. For example, gaps of
									// 4 m left and 3 m right add (3 - 4) / 4 × 5 = -1.25.
									float sideScore = 0f;
									sideScore -= rightGapTurn * 2f;
									sideScore += leftGapTurn * 2f;
									sideScore += (_trackData.LeftWallDistance - _trackData.RightWallDistance) / Mathf.Max(_trackData.LeftWallDistance, _trackData.RightWallDistance) * 0.5f;
									sideScore += (rightGap - leftGap) / Mathf.Max(leftGap, rightGap) * 5f;
									if (threatLocal.x > 0f)
									{
										sideScore -= 0.5f;
									}
									else
									{
										sideScore += 0.5f;
									}
									// Cars found within 10 m along each gap (1.5 m sphere) count
									// against that side by 10 minus their distance, and every hit
									// raises speedFactor by distance / 10, capped at 1 later.
									RaycastHit[] leftGapHits = Physics.SphereCastAll(leftGapPoint, 1.5f, _threatTrackData.Direction, 10f, carLayerMask);
									RaycastHit[] rightGapHits = Physics.SphereCastAll(rightGapPoint, 1.5f, _threatTrackData.Direction, 10f, carLayerMask);
									foreach (RaycastHit hit in leftGapHits)
									{
										sideScore += 10f - hit.distance;
										speedFactor += hit.distance / 10f;
									}
									foreach (RaycastHit hit in rightGapHits)
									{
										sideScore -= 10f - hit.distance;
										speedFactor += hit.distance / 10f;
									}
									if (sideScore < 0f)
									{
										// Pulls the aim back toward this car by half the
										// straight-line distance, along the wall-offset path
										// through earlier gates.
										leftGapPoint = GetApproachVector(leftGapPoint, threatInterface, Vector3.Distance(_currentPosition, leftGapPoint) / 2f, true, leftGap, threatTrackFlipped);
										_vectorToTarget = leftGapPoint - _currentPosition;
										overtaking = true;
									}
									else
									{
										rightGapPoint = GetApproachVector(rightGapPoint, threatInterface, Vector3.Distance(_currentPosition, rightGapPoint) / 2f, false, rightGap, threatTrackFlipped);
										_vectorToTarget = rightGapPoint - _currentPosition;
										overtaking = true;
									}
								}
								else if (leftPassable)
								{
									Vector3 leftGapPoint = bounds.center - _threatTrackData.LeftWallPlane.normal * (threatToLeftWall - leftGap * 0.5f);
									// With one side open, speedFactor drops to the nearest car in
									// that gap's cast: a car 4 m in gives 0.4.
									RaycastHit[] leftGapHits = Physics.SphereCastAll(leftGapPoint, 1.5f, _threatTrackData.Direction, 10f, carLayerMask);
									foreach (RaycastHit hit in leftGapHits)
									{
										float hitFactor = hit.distance / 10f;
										if (hitFactor < speedFactor)
										{
											speedFactor = hitFactor;
										}
									}
									leftGapPoint = GetApproachVector(leftGapPoint, threatInterface, Vector3.Distance(_currentPosition, leftGapPoint) / 2f, true, leftGap, threatTrackFlipped);
									_vectorToTarget = leftGapPoint - _currentPosition;
									overtaking = true;
								}
								else if (rightPassable)
								{
									Vector3 rightGapPoint = bounds.center - _threatTrackData.RightWallPlane.normal * (threatToRightWall - rightGap * 0.5f);
									RaycastHit[] rightGapHits = Physics.SphereCastAll(rightGapPoint, 1.5f, _threatTrackData.Direction, 10f, carLayerMask);
									foreach (RaycastHit hit in rightGapHits)
									{
										float hitFactor = hit.distance / 10f;
										if (hitFactor < speedFactor)
										{
											speedFactor = hitFactor;
										}
									}
									rightGapPoint = GetApproachVector(rightGapPoint, threatInterface, Vector3.Distance(_currentPosition, rightGapPoint) / 2f, false, rightGap, threatTrackFlipped);
									_vectorToTarget = rightGapPoint - _currentPosition;
									overtaking = true;
								}
								else
								{
									// With neither gap wide enough, a partial gap is sometimes
									// tried at random. The chance is the gap as a fraction of
									// AvoidanceWidth, but only above 0.25 on the left or 0.6 on
									// the right. If none is tried, speedFactor becomes 0, so the speed
									// below floors to 5 MPH plus the threat's speed.
									bool noGapTried = true;
									if (leftGap > rightGap && leftThreat.tiClosestFrontSpaceObject == null)
									{
										float leftGapFraction = leftGap / AvoidanceWidth;
										if (UnityEngine.Random.value < leftGapFraction && leftGapFraction > 0.25f)
										{
											Vector3 leftGapPoint = bounds.center - _threatTrackData.LeftWallPlane.normal * (threatToLeftWall - leftGap * 0.5f);
											RaycastHit[] leftGapHits = Physics.SphereCastAll(leftGapPoint, 1.5f, _threatTrackData.Direction, 10f, carLayerMask);
											foreach (RaycastHit hit in leftGapHits)
											{
												float hitFactor = hit.distance / 10f;
												if (hitFactor < speedFactor)
												{
													speedFactor = hitFactor;
												}
											}
											leftGapPoint = GetApproachVector(leftGapPoint, threatInterface, Vector3.Distance(_currentPosition, leftGapPoint) / 2f, true, leftGap, threatTrackFlipped);
											_vectorToTarget = leftGapPoint - _currentPosition;
											noGapTried = false;
											overtaking = true;
										}
									}
									else if (rightThreat.tiClosestFrontSpaceObject == null)
									{
										float rightGapFraction = rightGap / AvoidanceWidth;
										if (UnityEngine.Random.value < rightGapFraction && rightGapFraction > 0.6f)
										{
											Vector3 rightGapPoint = bounds.center - _threatTrackData.RightWallPlane.normal * (threatToRightWall - rightGap * 0.5f);
											RaycastHit[] rightGapHits = Physics.SphereCastAll(rightGapPoint, 1.5f, _threatTrackData.Direction, 10f, carLayerMask);
											foreach (RaycastHit hit in rightGapHits)
											{
												float hitFactor = hit.distance / 10f;
												if (hitFactor < speedFactor)
												{
													speedFactor = hitFactor;
												}
											}
											rightGapPoint = GetApproachVector(rightGapPoint, threatInterface, Vector3.Distance(_currentPosition, rightGapPoint) / 2f, false, rightGap, threatTrackFlipped);
											_vectorToTarget = rightGapPoint - _currentPosition;
											noGapTried = false;
											overtaking = true;
										}
									}
									if (noGapTried)
									{
										speedFactor = 0f;
									}
								}
								// Any non-zero factor is kept between 0.1 and 1, so even a close
								// car in the gap leaves 10 percent; zero stays for the case where
								// no gap was tried.
								if (speedFactor != 0f)
								{
									speedFactor = Mathf.Clamp(speedFactor, 0.1f, 1f);
								}
								if (longRangeThreat.tiDistance < 100f)
								{
									// Example: a threat 25 m ahead, facing straight at the target,
									// with speedFactor of 1, gives 0.5 × 1 × 0.7 = 0.35 of the line speed.
									// The result is clamped to at least 5, and the threat's
									// forward speed is then added, so the car trails rather than
									// stops.
									_targetSpeed = _currentTargetSpeed * (Mathf.Clamp(longRangeThreat.tiDistance / 50f, 0.3f, 1f) * Mathf.Clamp01(Vector3.Dot(_transform.forward, _vectorToTarget.normalized)) * (speedFactor * 0.7f));
									_targetSpeed = Mathf.Clamp(_targetSpeed, 5f, _currentTargetSpeed);
									_targetSpeed += Mathf.Clamp(Vector3.Dot(_trackManager.GetRigidbodyComponent(longRangeThreat.tiGameObject.GetInstanceID()).velocity, _transform.forward) * GI_Math.MPSTOMPH, 0f, _currentTargetSpeed);
								}
								// Setting the alongside flags stops steering toward that side
								// whenever this step ends up not overtaking.
								if (leftThreat.tiGameObject != null)
								{
									leftCarAlongside = true;
								}
								if (rightThreat.tiGameObject != null)
								{
									rightCarAlongside = true;
								}
								// Snaps all three race-line fields to the line nearest the car so
								// lane blending stops; the counters then block any lane change for
								// another 0.5 s and the skill-based step count.
								CurrRLN = (_prevRLN = (_tempRLN = _trackManager.GetClosestRaceLine(_currentInterfaceNum, _transform.position)));
								_laneChangeDecisionCounter = 0;
								_laneChangeInterpolator = 1f;
							}
						}
						if (!overtaking)
						{
							// Speed averaging caps the target at the mean speed of nearby cars,
							// never below 0.
							if (NavMode == GI_RaceDriverNavigationMode.SpeedAveraging && _laneInfo.CarCount > 0)
							{
								float averageLaneSpeed = _laneInfo.CarSpeedSum / _laneInfo.CarCount;
								if (averageLaneSpeed < _targetSpeed)
								{
									_targetSpeed = averageLaneSpeed;
									if (_targetSpeed < 0f)
									{
										_targetSpeed = 0f;
									}
								}
							}
							// Sweeps a 1.5 m sphere along each car's next second of flat travel,
							// from 1 m behind its pivot. It tests every interest object ahead that
							// is nearer than the best hit so far and keeps the earliest
							// non-negative contact time.
							float earliestContactTime = 999999f;
							Vector3 contactCarVelocity = Vector3.zero;
							bool collisionAhead = false;
							float contactCarDistance = 999999f;
							GameObject contactCar = null;
							Vector3 ownVelocity = _rigidBody.velocity;
							ownVelocity.y = 0f;
							Vector3 ownStart = _transform.position - _transform.forward * 1f;
							Vector3 ownEnd = _transform.position + ownVelocity;
							ownEnd.y = (ownStart.y = 0f);
							foreach (GI_RaceDriverAIThreatInfo interest in _interestObjects)
							{
								Transform otherTransform = interest.tiGameObject.transform;
								if (!(Vector3.Dot(_transform.forward, otherTransform.position - _transform.position) <= 0f))
								{
									float distanceToCar = Vector3.Distance(otherTransform.position, _transform.position);
									if (!(distanceToCar >= contactCarDistance))
									{
										Vector3 otherVelocity = interest.tiCollider.attachedRigidbody.velocity;
										otherVelocity.y = 0f;
										Vector3 otherStart = otherTransform.position - otherTransform.forward * 1f;
										Vector3 otherEnd = otherTransform.position + otherVelocity;
										otherEnd.y = (otherStart.y = 0f);
										float contactTime = 1f;
										float otherContactTime = 1f;
										if (GI_Math.SphereSweepSphere(1.5f, ownStart, ownEnd, 1.5f, otherStart, otherEnd, ref contactTime, ref otherContactTime) && contactTime >= 0f && contactTime < earliestContactTime)
										{
											collisionAhead = true;
											earliestContactTime = contactTime;
											contactCarVelocity.x = otherVelocity.x;
											contactCarVelocity.y = otherVelocity.y;
											contactCarVelocity.z = otherVelocity.z;
											contactCar = interest.tiGameObject;
											contactCarDistance = distanceToCar;
										}
									}
								}
							}
							if (collisionAhead)
							{
								// The contact time times velocity gives the distance this car
								// travels before contact, and braking grows as contact nears. With
								// 20 MPH closing and 35 m to go, the weight is 1 - 35 / 70 = 0.5
								// and the target drops by 10 MPH; at 70 m or more there is no
								// effect. It applies only while moving forward faster than 1 m/s
								// and closing.
								float travelToContact = (_rigidBody.velocity * earliestContactTime).magnitude;
								float ownForwardSpeed = Vector3.Dot(_transform.forward, _rigidBody.velocity);
								if (ownForwardSpeed > 1f)
								{
									float otherForwardSpeed = Vector3.Dot(_transform.forward, _trackManager.GetRigidbodyComponent(contactCar.GetInstanceID()).velocity);
									float closingSpeed = (ownForwardSpeed - otherForwardSpeed) * GI_Math.MPSTOMPH;
									if (closingSpeed > 0f)
									{
										float brakeWeight = 1f - Mathf.Clamp01(travelToContact / 70f);
										_targetSpeed -= closingSpeed * brakeWeight;
										if (_targetSpeed < 0f)
										{
											_targetSpeed = 0f;
										}
									}
								}
							}
							// A left-slot car on this line moving over 10 MPH has one of two
							// effects. If it is further along, 0 to 30 m ahead and more than 4 m
							// to the side, it caps the speed. If it is within 0.3 m behind this
							// car's pivot, it marks itself alongside.
							if (leftThreat.tiGameObject != null)
							{
								Transform leftTransform = leftThreat.tiGameObject.transform;
								GI_RaceDriverAbstractController leftController = _trackManager.GetControllerComponent(leftThreat.tiGameObject.GetInstanceID());
								Car leftCar = _trackManager.GetCarComponent(leftThreat.tiGameObject.GetInstanceID());
								Vector3 leftLocal = _transform.InverseTransformPoint(leftTransform.position);
								float ownDistanceToTarget = Vector3.Dot(_currentTarget.position - _transform.position, _trackData.Direction);
								float leftDistanceToTarget = Vector3.Dot(_currentTarget.position - leftTransform.position, _trackData.Direction);
								if (leftController.GetCurrentRaceLine() == _tempRLN && leftCar.GetCurrentMPH() > 10f)
								{
									if (leftDistanceToTarget < ownDistanceToTarget)
									{
										if (leftLocal.z > 0f && leftLocal.z < 30f && Mathf.Abs(leftLocal.x) > 4f)
										{
											float leftMPH = leftCar.GetCurrentMPH();
											float leftCloseness = 1f - Mathf.Clamp01(leftLocal.z / 30f);
											// Closeness blends toward 55 percent of its speed: at
											// 15 m the blend is 0.5, so a 100 MPH target beside an
											// 80 MPH car becomes lerp(100, 44, 0.5) = 72; Min
											// keeps the result from raising the target.
											_targetSpeed = Mathf.Min(_targetSpeed, Mathf.Lerp(_targetSpeed, leftMPH * 0.55f, leftCloseness));
										}
									}
									else if (leftLocal.z > -0.3f && leftLocal.z < 0f && Mathf.Abs(leftLocal.x) > 4f)
									{
										leftCarAlongside = true;
									}
								}
							}
							else
							{
								// With the left side clear during a merge, once the previous
								// change has finished the car moves one line left, if such a line
								// exists.
								int nextLeftLine = -1;
								if (_mergeInProgress && _laneChangeDecisionCounter > 0 && _laneChangeInterpolator >= _laneChangeDuration)
								{
									nextLeftLine = _trackManager.GetNextLeftRaceLineNode(_currentInterfaceNum, _tempRLN);
									if (nextLeftLine != -1 && nextLeftLine != CurrRLN)
									{
										_prevRLN = _tempRLN;
										CurrRLN = (_tempRLN = nextLeftLine);
										_laneChangeDecisionCounter = 0;
										_laneChangeInterpolator = 0f;
									}
								}
							}
							// Mirror of the left-side check for the right slot; an empty right
							// side does not cause a merge move.
							if (rightThreat.tiGameObject != null)
							{
								Transform rightTransform = rightThreat.tiGameObject.transform;
								GI_RaceDriverAbstractController rightController = _trackManager.GetControllerComponent(rightThreat.tiGameObject.GetInstanceID());
								Vector3 rightLocal = _transform.InverseTransformPoint(rightTransform.position);
								Car rightCar = _trackManager.GetCarComponent(rightThreat.tiGameObject.GetInstanceID());
								float ownDistanceToTarget = Vector3.Dot(_currentTarget.position - _transform.position, _trackData.Direction);
								float rightDistanceToTarget = Vector3.Dot(_currentTarget.position - rightTransform.position, _trackData.Direction);
								if (rightController.GetCurrentRaceLine() == _tempRLN && rightCar.GetCurrentMPH() > 10f)
								{
									if (rightDistanceToTarget < ownDistanceToTarget)
									{
										if (rightLocal.z > 0f && rightLocal.z < 30f && Mathf.Abs(rightLocal.x) > 4f)
										{
											float rightMPH = rightCar.GetCurrentMPH();
											float rightCloseness = 1f - Mathf.Clamp01(rightLocal.z / 30f);
											_targetSpeed = Mathf.Min(_targetSpeed, Mathf.Lerp(_targetSpeed, rightMPH * 0.55f, rightCloseness));
										}
									}
									else if (rightLocal.z > -0.3f && rightLocal.z < 0f && Mathf.Abs(rightLocal.x) > 4f)
									{
										rightCarAlongside = true;
									}
								}
							}
							// A voluntary change needs a gate that allows lane changes and has
							// more than one line, a finished previous change, enough steps for the
							// skill level, no merge, and a car recorded on the current line; an
							// empty current line never prompts a change.
							if (!_currentTarget.noLaneChange && _currentTarget.raceLineNodeCount != 1 && _laneChangeInterpolator >= _laneChangeDuration && _laneChangeDecisionCounter > 1000 - SkillLevel * 100 && !_mergeInProgress && _laneInfo.Distance[_tempRLN] != float.PositiveInfinity)
							{
								int bestLine = _tempRLN;
								float bestLineSpeed = _laneInfo.Speed[bestLine];
								int candidateLine;
								bool foundEmptyLine = false;
								// Scans outward to the right, then to the left only if no empty
								// line was found. It takes any line faster than the best so far
								// and stops at the first line with no car; a side whose slot holds
								// a car is not scanned.
								if (rightThreat.tiGameObject == null)
								{
									candidateLine = _tempRLN;
									while (true)
									{
										candidateLine = _trackManager.GetNextRightRaceLineNode(_currentInterfaceNum, candidateLine);
										if (candidateLine == -1)
										{
											break;
										}
										if (_laneInfo.Speed[candidateLine] > bestLineSpeed || _laneInfo.Distance[candidateLine] == float.PositiveInfinity)
										{
											bestLine = candidateLine;
											bestLineSpeed = _laneInfo.Speed[candidateLine];
											if (_laneInfo.Distance[candidateLine] == float.PositiveInfinity)
											{
												foundEmptyLine = true;
												break;
											}
										}
									}
								}
								if (leftThreat.tiGameObject == null && !foundEmptyLine)
								{
									candidateLine = _tempRLN;
									while (true)
									{
										candidateLine = _trackManager.GetNextLeftRaceLineNode(_currentInterfaceNum, candidateLine);
										if (candidateLine == -1)
										{
											break;
										}
										if (_laneInfo.Speed[candidateLine] > bestLineSpeed || _laneInfo.Distance[candidateLine] == float.PositiveInfinity)
										{
											bestLine = candidateLine;
											bestLineSpeed = _laneInfo.Speed[candidateLine];
											if (_laneInfo.Distance[candidateLine] == float.PositiveInfinity)
											{
												foundEmptyLine = true;
												break;
											}
										}
									}
								}
								if (foundEmptyLine || (bestLine != _tempRLN && bestLine != -1))
								{
									_prevRLN = _tempRLN;
									CurrRLN = bestLine;
									_laneChangeDecisionCounter = 0;
									_laneChangeInterpolator = 0f;
								}
							}
						}
						// A slower car ahead on the same line, or any car during a merge, pulls
						// the target toward 75 percent of its speed. The pull is closeness over
						// trigger depth times sensitivity: over 50 × 3 = 150 m, a car 75 m ahead
						// at 60 MPH turns 100 into lerp(100, 45, 0.5) = 72.5. Within 5 m, or when
						// the result falls to 0.1, the target becomes 0.
						if (frontThreat.tiGameObject != null && _targetSpeed > 0f)
						{
							Car frontCar = _trackManager.GetCarComponent(frontThreat.tiGameObject.GetInstanceID());
							float frontMPH = frontCar.GetCurrentMPH();
							GI_RaceDriverAbstractController frontController = _trackManager.GetControllerComponent(frontThreat.tiGameObject.GetInstanceID());
							if (frontMPH < GetCurrentMPH() && (frontController.GetCurrentRaceLine() == GetCurrentRaceLine() || _mergeInProgress))
							{
								float sensitivity = ((_sensitivityOverride == -1f) ? _frontColliderSensitivity : _sensitivityOverride);
								float frontCloseness = 1f - Mathf.Clamp01(frontThreat.tiDistance / (((BoxCollider)frontThreat.tiTrigger).size.z * sensitivity));
								_targetSpeed = Mathf.Min(_targetSpeed, Mathf.Lerp(_targetSpeed, frontMPH * 0.75f, frontCloseness));
								if (_targetSpeed <= 0.1f || frontThreat.tiDistance < 5f)
								{
									_targetSpeed = 0f;
								}
							}
						}
					}
				}
				// The minimum speed floor never lifts a zero target, so a stop for a close car
				// ahead still holds.
				if (_minimumSpeed != -1f && _targetSpeed < _minimumSpeed && !overtaking && _targetSpeed != 0f)
				{
					_targetSpeed = _minimumSpeed;
				}
				// The target override applies unless merging or overtaking, and replaces every
				// earlier adjustment, a stop included.
				if (_targetSpeedOverride != -1f && !_mergeInProgress && !overtaking)
				{
					_targetSpeed = _targetSpeedOverride;
				}
				if (_handBrakeOverride)
				{
					_isBraking = true;
				}
				// Damage scaling weights the bumper twice the transmission, with floors of 25 and
				// 50: full health gives 1, and both at their floors give (0.5 + 0.5) / 3 ≈ 0.33.
				// Engine health is not used here.
				if (bumper < 25f)
				{
					bumper = 25f;
				}
				if (transmission < 50f)
				{
					transmission = 50f;
				}
				_targetSpeed *= (bumper / 100f * 2f + transmission / 100f) / 3f;
				_vectorToTarget.y = 0f;
				_vectorToTarget.Normalize();
				Vector3 flatForward = new Vector3(_transform.forward.x, 0f, _transform.forward.z);
				// The cross product's length is the sine of the heading error, and its y sign
				// gives the side, positive when the aim lies to the right; because it is a sine,
				// demand falls again past 90°.
				Vector3 headingCross = Vector3.Cross(flatForward.normalized, _vectorToTarget);
				float steerDemand = 0f;
				float headingErrorSine = Mathf.Max(headingCross.magnitude, 0f);
				// A gain of 7.5 saturates the clamped output at about 7.7° of error; during the
				// first 250 racing steps the demand is scaled by current MPH over top speed times
				// MPSTOMPH.
				if (_gameFrameCounter > 250)
				{
					steerDemand = headingErrorSine * 7.5f;
				}
				else
				{
					steerDemand = headingErrorSine * 7.5f * (_car.GetCurrentMPH() / (_car.GetTopSpeed() * GI_Math.MPSTOMPH));
				}
				if (headingCross.y < 0f)
				{
					steerDemand = 0f - steerDemand;
				}
				// When reversing in recovery, the gain is five times larger and the sign flips,
				// because a reversing car swings its nose the opposite way.
				if (NavMode == GI_RaceDriverNavigationMode.Recovery)
				{
					_steering = Mathf.Clamp(steerDemand, -1f, 1f);
					if (_recoveryDriveMode == GI_RaceDriverRecoveryDriveMode.Reverse)
					{
						_steering = Mathf.Clamp(steerDemand * 5f, -1f, 1f);
						_steering = 0f - _steering;
					}
					else
					{
						_steering = Mathf.Lerp(_steering, Mathf.Clamp(steerDemand, -1f, 1f), 0.25f);
					}
				}
				else
				{
					// Normal steering moves toward the demand by a fraction of speed over 80 MPH
					// each step, capped at 1. The hand-brake flag snaps it to full lock, and a car
					// alongside still blocks turning toward it. Overtaking skips all of this and
					// uses the raw clamped demand.
					float steerBlend = Mathf.Min(_currentSpeed / _maxSpeedBias, 1f);
					float newSteering = Mathf.Lerp(_steering, Mathf.Clamp(steerDemand, -1f, 1f), steerBlend);
					if (_isBraking)
					{
						newSteering = Mathf.Sign(steerDemand);
					}
					if (newSteering < 0f && leftCarAlongside)
					{
						newSteering = 0f;
					}
					else if (newSteering > 0f && rightCarAlongside)
					{
						newSteering = 0f;
					}
					if (overtaking)
					{
						_steering = Mathf.Clamp(steerDemand, -1f, 1f);
					}
					else
					{
						_steering = newSteering;
					}
				}
				if (NavMode == GI_RaceDriverNavigationMode.Recovery)
				{
					// Reverse recovery always asks for CalculateIdealThrottle(0, 30) = 1, negated
					// to full reverse; forward recovery targets 50 MPH scaled down by heading
					// error, but at least 10.
					if (_recoveryDriveMode == GI_RaceDriverRecoveryDriveMode.Reverse)
					{
						_targetSpeed = 30f;
						throttleDemand = CalculateIdealThrottle(0f, _targetSpeed);
						throttleDemand = 0f - throttleDemand;
					}
					else
					{
						_targetSpeed = Mathf.Max(50f * (1f - headingErrorSine), 10f);
						throttleDemand = CalculateIdealThrottle(_currentSpeed, _targetSpeed);
					}
				}
				else
				{
					throttleDemand = CalculateIdealThrottle(_currentSpeed, _targetSpeed);
				}
				// Throttle rises by 0.05 per step but falls by 0.2, or jumps straight to any
				// demand below -0.75. From 1, a demand of -0.5 takes eight 0.2 steps, while -0.9
				// is applied at once.
				if (throttleDemand > _throttle)
				{
					_throttle += 0.05f;
				}
				else if (_throttle > throttleDemand && _throttle > -1f)
				{
					if (throttleDemand < -0.75f)
					{
						_throttle = throttleDemand;
					}
					else
					{
						_throttle -= 0.2f;
					}
				}
				// All six slots and the per-step inputs are cleared so the next step sees only
				// fresh registrations; the navigation mode and overrides go back to their
				// defaults.
				if (_trackManager.GetRaceStatus() == GI_RaceTrackManager_RaceStatus.Racing)
				{
					for (int j = 0; j < 6; j++)
					{
						_threats[j].tiGameObject = null;
						_threats[j].tiCollider = null;
						_threats[j].tiClosestFrontSpaceObject = null;
					}
				}
				_interestObjects.Clear();
				_laneInfo.Clear();
				SetNavigationMode(GI_RaceDriverNavigationMode.LineFollowing);
				_prevSpeed = _targetSpeed;
				_minimumSpeed = -1f;
				_targetSpeedOverride = -1f;
				_sensitivityOverride = -1f;
				_handBrakeOverride = false;
				_noRecoveryOverride = false;
			}
		}
	}

	/// <summary>
	/// Below target, throttle ramps linearly to full over 15 MPH, so 10 MPH short gives 0.67. Above
	/// target it coasts within 20 MPH, or when stopping below 5 MPH. Otherwise it brakes at 0.015
	/// per MPH over: 50 over gives -0.75, about 67 over gives -1, and a zero target from 10 MPH
	/// gives -0.15.
	/// </summary>
	private float CalculateIdealThrottle(float currentSpeed, float targetSpeed)
	{
		if (targetSpeed >= currentSpeed)
		{
			float fullThrottleGap = 15f;
			return Mathf.Clamp01((targetSpeed - currentSpeed) / fullThrottleGap);
		}
		if ((currentSpeed - targetSpeed < 20f && targetSpeed != 0f) || (currentSpeed < 5f && targetSpeed == 0f))
		{
			return 0f;
		}
		return 0f - Mathf.Clamp01((currentSpeed - targetSpeed) * 0.015f);
	}

	/// <summary>
	/// Walks back from the obstruction's gate through earlier gates, wrapping from gate 0 to the
	/// last. Each waypoint is offset half of space inward from the chosen wall, or from the other
	/// wall when flipped. It returns the point distanceToPreempt along that chain from targetPos:
	/// with 12 m to cover and a first 8 m segment, it returns 4 m along the next one. After 250
	/// gates, or when disconnected, it returns Vector3.zero.
	/// </summary>
	public Vector3 GetApproachVector(Vector3 targetPos, int obstructionTargetInterface, float distanceToPreempt, bool left, float space, bool flipped)
	{
		int step = 0;
		float remainingDistance = distanceToPreempt;
		if (_connectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
		{
			return Vector3.zero;
		}
		if (left)
		{
			while (step < 250)
			{
				obstructionTargetInterface = ((obstructionTargetInterface != 0) ? (obstructionTargetInterface - 1) : (obstructionTargetInterface = _trackManager.GetInterfaceCount() - 1));
				GI_RaceTrackManager_TrackInterface trackInterface = _trackManager.GetInterface(obstructionTargetInterface);
				Vector3 wallPoint = (flipped ? (trackInterface.rightWallNode - trackInterface.right * (space * 0.5f)) : (trackInterface.leftWallNode + trackInterface.right * (space * 0.5f)));
				Vector3 direction = (wallPoint - targetPos).normalized;
				float segmentLength = Vector3.Distance(wallPoint, targetPos);
				if (segmentLength > remainingDistance)
				{
					return targetPos + direction * remainingDistance;
				}
				targetPos = wallPoint;
				remainingDistance -= segmentLength;
				step++;
			}
		}
		else
		{
			while (step < 250)
			{
				obstructionTargetInterface = ((obstructionTargetInterface != 0) ? (obstructionTargetInterface - 1) : (obstructionTargetInterface = _trackManager.GetInterfaceCount() - 1));
				GI_RaceTrackManager_TrackInterface trackInterface = _trackManager.GetInterface(obstructionTargetInterface);
				Vector3 wallPoint = (flipped ? (trackInterface.leftWallNode + trackInterface.right * (space * 0.5f)) : (trackInterface.rightWallNode - trackInterface.right * (space * 0.5f)));
				Vector3 direction = (wallPoint - targetPos).normalized;
				float segmentLength = Vector3.Distance(wallPoint, targetPos);
				if (segmentLength > remainingDistance)
				{
					return targetPos + direction * remainingDistance;
				}
				targetPos = wallPoint;
				remainingDistance -= segmentLength;
				step++;
			}
		}
		return Vector3.zero;
	}

	/// <summary>
	/// Acts only while connected: it clears the car's focus, tells the track manager, posts a 10 s
	/// message with the driver's name and sets the retired flag. That flag sends FixedUpdate down
	/// the inactive branch before removal starts.
	/// </summary>
	private void RetireFromRace()
	{
		if (_connectionStatus != GI_RaceDriverController_ConnectionStatus.Disconnected)
		{
			_car.SetFocus(false, false);
			_trackManager.RetireFromRace(trackManagerID);
			DispatchGUIMessage(_trackManager.GetCompetitorInfo(trackManagerID).GetDriverName() + " has retired from the Race!", 10f);
			_retiredFromRace = true;
			StartCoroutine(RemoveCar());
		}
	}

	/// <summary>
	/// Deactivates the car once a check finds no interest objects registered since the list was
	/// last cleared, or after 60 s.
	/// </summary>
	private IEnumerator RemoveCar()
	{
		float timer = 0f;
		while (_interestObjects.Count != 0 && timer < 60f)
		{
			timer += Time.deltaTime;
			yield return null;
		}
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Marks the car as resetting and waits until no interest objects are registered or a random 20
	/// to 50 s passes. It then asks the track manager to reset the car and clears the flag and
	/// crash timer.
	/// </summary>
	private IEnumerator ResetCar()
	{
		if (_connectionStatus == GI_RaceDriverController_ConnectionStatus.Disconnected)
		{
			yield return null;
		}
		_resettingCar = true;
		float timer = 0f;
		float timeout = Random.Range(20f, 50f);
		while (_interestObjects.Count != 0 && timer < timeout)
		{
			timer += Time.deltaTime;
			yield return null;
		}
		_trackManager.ResetCar(trackManagerID);
		_resettingCar = false;
		_crashTimer = 0f;
	}

	/// <summary>
	/// Tracks which gates the car is between using two vertical planes through the current and
	/// previous gates, facing along their flattened look directions. Past the current plane the car
	/// advances one gate; behind the previous plane it steps back one, taking a lap off when that
	/// gate is 0. Only one gate changes per call, so a car that skips several gates catches up over
	/// several steps.
	/// </summary>
	private void UpdateTrackPosition()
	{
		Vector3 currentLook = _currentTarget.look;
		currentLook.y = 0f;
		Vector3 previousLook = _previousTarget.look;
		previousLook.y = 0f;
		Plane currentPlane = new Plane(currentLook.normalized, _currentTarget.position);
		Plane previousPlane = new Plane(previousLook.normalized, _previousTarget.position);
		if (currentPlane.GetSide(_currentPosition))
		{
			_prevTargetSpeed = _currentTargetSpeed;
			_previousTarget = _currentTarget;
			_previousInterfaceNum = _currentInterfaceNum;
			// Once a lane change has run over 1 s, the line being left is dropped at the gate, so
			// the blend ends.
			if (_laneChangeInterpolator > 1f)
			{
				_prevRLN = _tempRLN;
			}
			// At gate 0, a true result from IncreaseLap marks the finish, and the finishing
			// position is posted only once.
			if (_currentInterfaceNum == 0 && _trackManager.IncreaseLap(trackManagerID) && !_finishedRace)
			{
				GI_RaceTrackManager_CompetitorInfo competitorInfo = _trackManager.GetCompetitorInfo(trackManagerID);
				DispatchGUIMessage(competitorInfo.GetDriverName() + " has finished the race in " + GI_StringUtility.FormatPosition(competitorInfo.GetFinalPosition()) + " position!", 5f);
				_finishedRace = true;
			}
			_currentInterfaceNum++;
			if (_currentInterfaceNum == _trackManager.GetInterfaceCount())
			{
				_currentInterfaceNum = 0;
			}
			_currentTarget = _trackManager.GetInterface(_currentInterfaceNum);
			_currentTargetLook2D.x = _currentTarget.look.x;
			_currentTargetLook2D.z = _currentTarget.look.z;
			_currentTargetLook2D.Normalize();
		}
		else if (!previousPlane.GetSide(_currentPosition))
		{
			if (_previousInterfaceNum == 0)
			{
				_trackManager.DecreaseLap(trackManagerID);
			}
			_currentInterfaceNum = _previousInterfaceNum;
			_previousInterfaceNum = ((_previousInterfaceNum != 0) ? (_previousInterfaceNum - 1) : (_trackManager.GetInterfaceCount() - 1));
			_currentTarget = _previousTarget;
			_previousTarget = _trackManager.GetInterface(_previousInterfaceNum);
			_currentTargetLook2D.x = _currentTarget.look.x;
			_currentTargetLook2D.z = _currentTarget.look.z;
			_currentTargetLook2D.Normalize();
		}
	}

	/// <summary>
	/// Updates the target only inside the current gate's radius around the node; elsewhere the last
	/// value stands, and a null node changes nothing. Above 70 MPH, a slice of speed / 3.5 is
	/// scaled by the adaptive skill factor: 140 MPH with factor 0.5 gives 140 - 40 + 20 = 120. The
	/// result is blended from the previous gate's speed, fully applied at the node and equal to the
	/// old value at the radius edge.
	/// </summary>
	private void ComputeTargetSpeed(GI_RaceTrackManager_RaceLineNode tarNode)
	{
		if (tarNode != null)
		{
			float processedSpeed = tarNode.GetProcessedSpeed();
			float distanceToNode = Vector3.Distance(tarNode.position, _currentPosition);
			if (!(distanceToNode >= _currentTarget.radius))
			{
				float skillMargin = ((processedSpeed > 70f) ? (processedSpeed / _skillBias) : 0f);
				_currentTargetSpeed = processedSpeed - skillMargin + skillMargin * _trackManager.ComputeAdabptableAISkillFactor(trackManagerID, SkillLevel);
				_currentTargetSpeed = Mathf.Lerp(_prevTargetSpeed, _currentTargetSpeed, 1f - distanceToNode / _currentTarget.radius);
			}
		}
	}
}
