using UnityEngine;

/// <summary>
/// The vehicle the drivers steer. The model, kept plain, each physics step:
/// - input: throttle, steering and handbrake of the driver controller on this object. No drive while
///   its gear is Neutral, while the race is in its start sequence or while the engine is stalled; no
///   input at all while out of control (the wheel stays where it was).
/// - speed along the heading: throttle × Acceleration × engine power, less a drag of Acceleration ×
///   (speed / TopSpeed)², so full throttle tops out at TopSpeed. A throttle against the motion brakes
///   at BrakeDeceleration, and from a stand a negative throttle reverses; the handbrake brakes fully;
///   with no throttle the car also rolls to a stop at RollingResistance.
/// - heading turns at speed × tan(steering × MaxSteerAngle) / WheelBase, so a steady steering value
///   drives a circle of radius WheelBase / tan(steering × MaxSteerAngle) at any speed, but no faster
///   than the grip can turn the motion (Grip / speed, Grip in m/s²).
/// - sideways speed decays by Grip per second (halved with the handbrake), so the motion follows the
///   heading; the car is slipping while the sideways speed passes SlipSpeed. A traction zone scales
///   the grip for the next step (SetSidewaysStiffnessOverride).
/// - sounds: the skid plays while slipping and the gravel while off the road (in no section of
///   the track), each louder with speed, full at TopSpeed; in Playback too.
/// - gear 0 is neutral (Neutral status or start sequence); else one of five gears, each ending at
///   a fraction of TopSpeed (GearEnds). RPM runs from IdleRPM at a stand to MaxRPM at the gear's end.
/// - damage: engine health scales the power (full damage leaves a quarter, so half the top speed),
///   brake health the brakes and steering health the steering lock, in the same way; each body hit
///   takes 10 from the bumper health. GetHealth gives bumper, engine and transmission (the mean of
///   brakes and steering).
/// The result goes to the Rigidbody's velocity and angular velocity, which the physics moves. In
/// Playback the body is kinematic and SetStateFromKey places the car exactly from the keys.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Car : MonoBehaviour
{
	public float TopSpeed = 55f;
	public float Acceleration = 8f;
	public float BrakeDeceleration = 15f;
	public float RollingResistance = 0.5f;
	public float ReverseAcceleration = 3f;
	public float ReverseSpeed = 8f;
	public float Grip = 25f;
	public float SlipSpeed = 1f;
	public float MaxSteerAngle = 30f;
	public float WheelBase = 2.5f;
	public float[] GearEnds = { 0.25f, 0.45f, 0.65f, 0.85f, 1f };
	public float IdleRPM = 1000f;
	public float MaxRPM = 5500f;

	private Rigidbody _rigidBody;
	private Transform _transform;
	private GI_RaceDriverAbstractController _controller;
	private SoundController _soundController;

	private GI_CarMode _mode = GI_CarMode.Live;
	private float _throttle;
	private float _steering;
	private bool _handBrake;
	private bool _slipping;
	private int _gear;
	private float _rpm;
	private float _stiffness = 1f;

	private float _stallTimer;
	private float _noControlTimer;

	private float _engineHealth = 100f;
	private float _brakeHealth = 100f;
	private float _steeringHealth = 100f;
	private int _frontHits;
	private int _rearHits;
	private int _leftHits;
	private int _rightHits;

	private bool _hasFocus;

	public bool isSlipping { get { return _slipping; } }

	void Awake()
	{
		_rigidBody = GetComponent<Rigidbody>();
		_transform = transform;
		_soundController = GetComponent<SoundController>();
		_rpm = IdleRPM;
	}

	void FixedUpdate()
	{
		if (_mode == GI_CarMode.Playback)
		{
			UpdateSounds();
			return;
		}

		float dt = Time.deltaTime;
		_stallTimer = Mathf.Max(0f, _stallTimer - dt);
		_noControlTimer = Mathf.Max(0f, _noControlTimer - dt);

		// The driver controller is added after the car is placed, so it is looked up until found.
		if (_controller == null) { _controller = GetComponent<GI_RaceDriverAbstractController>(); }

		bool engaged = GetGearStatus() == GI_RaceDriverController_GearStatus.Engaged &&
			!(GI_RaceTrackManager.instance != null && GI_RaceTrackManager.instance.GetRaceStatus() == GI_RaceTrackManager_RaceStatus.StartSequence);
		if (_controller != null && _noControlTimer <= 0f)
		{
			_throttle = engaged ? Mathf.Clamp(_controller.GetThrottle(), -1f, 1f) : 0f;
			_steering = Mathf.Clamp(_controller.GetSteering(), -1f, 1f);
			_handBrake = _controller.IsBraking();
		}
		else if (_noControlTimer > 0f)
		{
			_throttle = 0f;
			_handBrake = false;
		}

		Vector3 velocity = _rigidBody.velocity;
		float forward = Vector3.Dot(velocity, _transform.forward);
		float sideways = Vector3.Dot(velocity, _transform.right);

		// Drive, then everything that only slows the car (drag, brakes, rolling), which never turns
		// the motion round.
		bool braking = (forward > 0.5f && _throttle < 0f) || (forward < -0.5f && _throttle > 0f);
		float resistance = Acceleration * (forward / TopSpeed) * (forward / TopSpeed);
		if (_handBrake)
		{
			resistance += BrakeDeceleration * BrakePower();
		}
		else if (braking)
		{
			resistance += BrakeDeceleration * BrakePower() * Mathf.Abs(_throttle);
		}
		else if (_throttle == 0f)
		{
			resistance += RollingResistance;
		}
		else if (_stallTimer <= 0f)
		{
			forward += ((_throttle > 0f) ? _throttle * Acceleration * EnginePower() : _throttle * ReverseAcceleration) * dt;
			forward = Mathf.Max(forward, -ReverseSpeed);
		}
		forward = Mathf.Sign(forward) * Mathf.Max(0f, Mathf.Abs(forward) - resistance * dt);

		float grip = Grip * _stiffness;
		_stiffness = 1f;
		sideways = Mathf.Sign(sideways) * Mathf.Max(0f, Mathf.Abs(sideways) - grip * (_handBrake ? 0.5f : 1f) * dt);
		_slipping = _handBrake || Mathf.Abs(sideways) > SlipSpeed;

		float steerLock = MaxSteerAngle * SteeringPower();
		float steerAngle = Mathf.Clamp(_steering * MaxSteerAngle, -steerLock, steerLock);
		float yawRate = forward * Mathf.Tan(steerAngle * Mathf.Deg2Rad) / WheelBase;
		float maxYawRate = grip / Mathf.Max(Mathf.Abs(forward), 1f);
		yawRate = Mathf.Clamp(yawRate, -maxYawRate, maxYawRate);

		_rigidBody.velocity = _transform.forward * forward + _transform.right * sideways;
		_rigidBody.angularVelocity = Vector3.up * yawRate;

		UpdateGear(forward, !engaged);
		UpdateSounds();
	}

	private void UpdateSounds()
	{
		if (_soundController == null) { return; }
		float volume = Mathf.Clamp01(GetVelocity().magnitude / TopSpeed);
		bool offRoad = GI_RaceTrackManager.instance != null && GI_RaceTrackManager.instance.GetInterface(_transform.position) < 0;
		_soundController.Skid(_slipping, volume);
		_soundController.PlayOffRoad(offRoad, volume);
	}

	/// <summary>
	/// Shifts up past the end of the gear, and down only 10% below the end of the gear under it, so
	/// a car that loses a little speed after a shift does not shift straight back.
	/// </summary>
	private void UpdateGear(float forward, bool neutral)
	{
		float speed = Mathf.Abs(forward);
		if (neutral)
		{
			_gear = 0;
			_rpm = IdleRPM;
			return;
		}
		int gear = Mathf.Max(_gear, 1);
		while (gear < GearEnds.Length && speed > GearEnds[gear - 1] * TopSpeed) { gear++; }
		while (gear > 1 && speed < GearEnds[gear - 2] * TopSpeed * 0.9f) { gear--; }
		_gear = gear;
		_rpm = Mathf.Lerp(IdleRPM, MaxRPM, speed / (GearEnds[_gear - 1] * TopSpeed));
	}

	private float EnginePower() { return 0.25f + 0.75f * _engineHealth / 100f; }
	private float BrakePower() { return 0.25f + 0.75f * _brakeHealth / 100f; }
	private float SteeringPower() { return 0.25f + 0.75f * _steeringHealth / 100f; }

	public void SetCarMode(GI_CarMode mode)
	{
		_mode = mode;
		_rigidBody.isKinematic = (mode == GI_CarMode.Playback);
	}

	public GI_CarMode GetCarMode() { return _mode; }

	public GI_RaceDriverController_GearStatus GetGearStatus()
	{
		if (_controller == null) { _controller = GetComponent<GI_RaceDriverAbstractController>(); }
		return (_controller != null) ? _controller.GetGearStatus() : GI_RaceDriverController_GearStatus.Neutral;
	}

	/// <summary>
	/// Signed: negative while reversing.
	/// </summary>
	public float GetCurrentMPH() { return Vector3.Dot(GetVelocity(), transform.forward) * GI_Math.MPSTOMPH; }
	public int GetCurrentGear() { return _gear; }
	public float GetCurrentRPM() { return _rpm; }
	public float GetCurrentThrottle() { return _throttle; }

	/// <summary>
	/// Metres per second, as far as the engine's health still reaches.
	/// </summary>
	public float GetTopSpeed() { return TopSpeed * Mathf.Sqrt(EnginePower()); }
	public Vector3 GetVelocity() { return _rigidBody.velocity; }
	public Vector3 GetAngularVelocity() { return _rigidBody.angularVelocity; }
	public Vector3 GetPosition() { return transform.position; }
	public Quaternion GetRotation() { return transform.rotation; }
	public void SetSidewaysStiffnessOverride(float stiffness) { _stiffness = stiffness; }

	public void ApplyEngineDamage(float damage) { _engineHealth = Mathf.Clamp(_engineHealth - damage, 0f, 100f); }
	public void ApplyBrakingDamage(float damage) { _brakeHealth = Mathf.Clamp(_brakeHealth - damage, 0f, 100f); }
	public void ApplySteeringDamage(float damage) { _steeringHealth = Mathf.Clamp(_steeringHealth - damage, 0f, 100f); }
	public void ApplyFrontBodyDamage() { _frontHits++; RecordBodyDamage(GI_Replay_EventType.FrontBodyDamage); }
	public void ApplyRearBodyDamage() { _rearHits++; RecordBodyDamage(GI_Replay_EventType.RearBodyDamage); }
	public void ApplyLeftBodyDamage() { _leftHits++; RecordBodyDamage(GI_Replay_EventType.LeftBodyDamage); }
	public void ApplyRightBodyDamage() { _rightHits++; RecordBodyDamage(GI_Replay_EventType.RightBodyDamage); }
	public void UndoFrontBodyDamage() { _frontHits = Mathf.Max(0, _frontHits - 1); }
	public void UndoRearBodyDamage() { _rearHits = Mathf.Max(0, _rearHits - 1); }
	public void UndoLeftBodyDamage() { _leftHits = Mathf.Max(0, _leftHits - 1); }
	public void UndoRightBodyDamage() { _rightHits = Mathf.Max(0, _rightHits - 1); }

	/// <summary>
	/// A live car's body hits go into the replay, which applies them again on playback.
	/// </summary>
	private void RecordBodyDamage(GI_Replay_EventType type)
	{
		if (_mode == GI_CarMode.Live && GI_RaceTrackManager.instance != null)
		{
			GI_RaceTrackManager.instance.RegisterReplayEvent(new GI_ReplayEvent_BodyDamage(type, GetReplayStream()));
		}
	}

	public void GetHealth(out float bumper, out float engine, out float transmission)
	{
		bumper = Mathf.Max(0f, 100f - 10f * (_frontHits + _rearHits + _leftHits + _rightHits));
		engine = _engineHealth;
		transmission = (_brakeHealth + _steeringHealth) / 2f;
	}

	public void Stall(float seconds) { _stallTimer = Mathf.Max(_stallTimer, seconds); }
	public void NoControl(float seconds) { _noControlTimer = Mathf.Max(_noControlTimer, seconds); }

	public void SetFocus(bool focus, bool updateMiniMap)
	{
		_hasFocus = focus;
		if (updateMiniMap)
		{
			foreach (GI_MiniMapToken token in GetComponentsInChildren<GI_MiniMapToken>())
			{
				token.SetFocus(focus);
			}
		}
	}

	public bool HasFocus() { return _hasFocus; }

	/// <summary>
	/// The competitor's game-manager id, which indexes its stream in the replay; -1 off a race.
	/// </summary>
	public int GetReplayStream()
	{
		GI_RaceTrackManager manager = GI_RaceTrackManager.instance;
		if (manager == null) { return -1; }
		for (int i = 0; i < manager.GetCompetitorCount(); i++)
		{
			if (manager.GetCompetitor(i).CarScript == this) { return manager.GetCompetitor(i).GameManagerID; }
		}
		return -1;
	}

	/// <summary>
	/// Places the car exactly, snap and resync alike: the keys come often enough that nothing
	/// in between needs smoothing.
	/// </summary>
	public void SetStateFromKey(Vector3 position, Vector3 velocity, Vector3 angularVelocity, Quaternion rotation, Vector3 steeringThrottleRPM, bool slipping, bool handBrake, bool snap, bool reSync)
	{
		transform.position = position;
		transform.rotation = rotation;
		_rigidBody.velocity = velocity;
		_rigidBody.angularVelocity = angularVelocity;
		_steering = steeringThrottleRPM.x;
		_throttle = steeringThrottleRPM.y;
		_slipping = slipping;
		_handBrake = handBrake;
		UpdateGear(Vector3.Dot(velocity, rotation * Vector3.forward), false);
		_rpm = steeringThrottleRPM.z;
	}

	/// <summary>
	/// Nothing in this model runs on while a replay jumps (the keys place the car), so the time
	/// jumped over needs no catching up.
	/// </summary>
	public void SetPausedDeltaTime(float deltaTime) { }

	public SoundController GetSoundController() { return GetComponent<SoundController>(); }

	/// <summary>
	/// Ratings, 0 to 1, against the best each parameter could be: efficiency is Acceleration of 12
	/// m/s², handling is Grip of 40 m/s², gear ratios are the top speed their top gear reaches, of
	/// 70 m/s.
	/// </summary>
	public float GetEfficiencyRating() { return Mathf.Clamp01(Acceleration / 12f); }
	public float GetHandlingRating() { return Mathf.Clamp01(Grip / 40f); }
	public float GetGearRatiosRating() { return Mathf.Clamp01(TopSpeed * GearEnds[GearEnds.Length - 1] / 70f); }
}
