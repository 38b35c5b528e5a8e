using UnityEngine;
using System.Collections.Generic;

public class GI_RaceTrackManager_TrackData
{
	public float	LeftWallDistance;
	public float	RightWallDistance;

	public Plane 	LeftWallPlane;
	public Plane 	RightWallPlane;

	public Vector3	Direction;
}

[System.Serializable]
public class GI_RaceTrackManager_TrackSurfaceModifier {

	[SerializeField]
	private Material _surfaceMaterial = null;
	public Material surfaceMaterial { get { return _surfaceMaterial; } set { SetMaterial(value); } }
	
	[SerializeField]
	private Color _dayDryColor = Color.white;
	[SerializeField]
	private Color _dayWetColor = Color.black;
	[SerializeField]
	private float _dayDryWetness = 0.0f;
	[SerializeField]
	private float _dayWetWetness = 0.0f;
	[SerializeField]
	private float _dayDryNormalStrength = 0.0f;
	[SerializeField]
	private float _dayWetNormalStrength = 0.0f;

	[SerializeField]
	private Color _nightDryColor = Color.white;
	[SerializeField]
	private Color _nightWetColor = Color.black;
	[SerializeField]
	private float _nightDryWetness = 0.0f;
	[SerializeField]
	private float _nightWetWetness = 0.0f;
	[SerializeField]
	private float _nightDryNormalStrength = 0.0f;
	[SerializeField]
	private float _nightWetNormalStrength = 0.0f;

	[SerializeField]
	private bool _open = false;

	public Color dayDryColor { get { return _dayDryColor; } }
	public Color dayWetColor { get { return _dayWetColor; } }
	public float dayDryWetness { get { return _dayDryWetness; } }
	public float dayWetWetness { get { return _dayWetWetness; } }
	public float dayDryNormalStrength { get { return _dayDryNormalStrength; } }
	public float dayWetNormalStrength { get { return _dayWetNormalStrength; } }

	public Color nightDryColor { get { return _nightDryColor; } }
	public Color nightWetColor { get { return _nightWetColor; } }
	public float nightDryWetness { get { return _nightDryWetness; } }
	public float nightWetWetness { get { return _nightWetWetness; } }
	public float nightDryNormalStrength { get { return _nightDryNormalStrength; } }
	public float nightWetNormalStrength { get { return _nightWetNormalStrength; } }

	/// <summary>
	/// Assigning a material copies its current _Color, _Wetness and _BumpScale into all four
	/// day/night and dry/wet slots, overwriting any tuned values for properties the shader has.
	/// </summary>
	private void SetMaterial(Material mat) {
		_surfaceMaterial = mat;
		if (_surfaceMaterial != null) {

			if (mat.HasProperty("_Color")) { _dayDryColor = _dayWetColor = _nightDryColor = _nightWetColor = mat.GetColor("_Color"); }
			if (mat.HasProperty("_Wetness")) { _dayDryWetness = _dayWetWetness = _nightDryWetness = _nightWetWetness = mat.GetFloat("_Wetness"); }
			if (mat.HasProperty("_BumpScale")) { _dayDryNormalStrength = _dayWetNormalStrength = _nightDryNormalStrength = _nightWetNormalStrength = mat.GetFloat("_BumpScale"); }
		}
	}

	/// <summary>
	/// A null material does nothing. Weather values other than Dry and Wet leave the material
	/// unchanged.
	/// </summary>
	public void Update(GI_RaceTrackManager_Weather weather, GI_RaceTrackManager_TimeOfDay timeOfDay) {
		if (_surfaceMaterial == null) { return; }

		switch (weather) {
		case GI_RaceTrackManager_Weather.Dry:
			_surfaceMaterial.SetColor("_Color", timeOfDay == GI_RaceTrackManager_TimeOfDay.Day ? _dayDryColor : _nightDryColor);
			_surfaceMaterial.SetFloat("_Wetness", timeOfDay == GI_RaceTrackManager_TimeOfDay.Day ? _dayDryWetness : _nightDryWetness);
			_surfaceMaterial.SetFloat("_BumpScale", timeOfDay == GI_RaceTrackManager_TimeOfDay.Day ? _dayDryNormalStrength : _nightDryNormalStrength);
			break;
		case GI_RaceTrackManager_Weather.Wet:
			_surfaceMaterial.SetColor("_Color", timeOfDay == GI_RaceTrackManager_TimeOfDay.Day ? _dayWetColor : _nightWetColor);
			_surfaceMaterial.SetFloat("_Wetness", timeOfDay == GI_RaceTrackManager_TimeOfDay.Day ? _dayWetWetness : _nightWetWetness);
			_surfaceMaterial.SetFloat("_BumpScale", timeOfDay == GI_RaceTrackManager_TimeOfDay.Day ? _dayWetNormalStrength : _nightWetNormalStrength);
			break;
		}
	}

	/// <summary>
	/// Stores all twelve values first, then applies the one set matching the current weather and
	/// time of day.
	/// </summary>
	public void Update(GI_RaceTrackManager_Weather weather, GI_RaceTrackManager_TimeOfDay timeOfDay, 
							Color dayDryColor, Color dayWetColor, float dayDryWetness, float dayWetWetness, 
								float dayDryNormalStrength, float dayWetNormalStrength,
							Color nightDryColor, Color nightWetColor, float nightDryWetness, float nightWetWetness, 
								float nightDryNormalStrength, float nightWetNormalStrength) {
		

		_dayDryColor = dayDryColor;
		_dayWetColor = dayWetColor;
		_dayDryWetness = dayDryWetness;
		_dayWetWetness = dayWetWetness;
		_dayDryNormalStrength = dayDryNormalStrength;
		_dayWetNormalStrength = dayWetNormalStrength;

		_nightDryColor = nightDryColor;
		_nightWetColor = nightWetColor;
		_nightDryWetness = nightDryWetness;
		_nightWetWetness = nightWetWetness;
		_nightDryNormalStrength = nightDryNormalStrength;
		_nightWetNormalStrength = nightWetNormalStrength;
		Update(weather, timeOfDay);
	}
}

public class GI_RaceTrackManager_Competitor : GI_RaceTrackManager_CompetitorInfo
{
	public Transform		ObjectTransform;
	public GI_RaceDriverAbstractController	Controller;
	public Car				CarScript;

	public int				CurrentLap;
	public float			CurrentLapDistance;
	public int				CurrentPosition;
	public float			TotalDistance;
	public float			BestLapTime;
	public float			CurrentLapTime;
	public int				FinalPosition;

	public string			DriverName;

	public int				GameManagerID;

	public int				BonusPoints;
	public int				FinalPoints;

	public bool				Retired;

	public GI_RaceTrackManager_Competitor() {
		ObjectTransform		= null;
		Controller			= null;
		CarScript			= null;
		
		CurrentLap			= 0;
		CurrentLapDistance	= 0f;
		CurrentPosition		= 0;
		TotalDistance		= 0f;
		BestLapTime			= 0f;
		CurrentLapTime		= 0f;
		FinalPosition		= 0;
		FinalPoints			= 0;
		BonusPoints			= 0;
		
		DriverName			= string.Empty;
		
		Retired				= false;
		// -1 means the competitor is not linked to a game-manager entry.
		GameManagerID		= -1;
	}

	public int GetGameManagerID() { return GameManagerID; }
	
	public int GetPosition() {
		return CurrentPosition;
	}
	
	public int GetFinalPosition() {
		return FinalPosition;
	}
	
	/// <summary>
	/// Lap is reported as at least 1, so lap 0 before the first crossing shows as lap 1.
	/// </summary>
	public int GetLap() {
		return Mathf.Max(1, CurrentLap);
	}
	
	public float GetLapDistance() {
		return CurrentLapDistance;
	}
	
	public float GetTotalDistance() {
		// Negative distance, before the start line is reached, is reported as 0.
		return Mathf.Max(TotalDistance, 0.0f);
	}
	
	public float GetBestLapTime() {
		return BestLapTime;
	}
	
	public float GetCurrentLapTime() {
		// Before the first lap the lap time reads 0.
		if (CurrentLap < 1) { return 0.0f; }
		return CurrentLapTime;
	}
	
	public string GetDriverName() {
		return DriverName;
	}
	
	public int GetRaceLine() {
		return (Controller != null) ?
				Controller.GetCurrentRaceLine() :
				0;
	}
}

[System.Serializable]
public class GI_RaceTrackManager_StartingGridReference {

	public GameObject	ReferenceObject;
	public int 			RaceLineIndex;
	
	public GI_RaceTrackManager_StartingGridReference() {
		ReferenceObject = null;
		RaceLineIndex = 0;
	}
	
	public GI_RaceTrackManager_StartingGridReference(GameObject refObject, int raceLineIndex) {
		ReferenceObject = refObject;
		RaceLineIndex = raceLineIndex;
	}
}

public class GI_PausedRigidbody
{
	public Rigidbody	Body;
	public bool			IsKinematic;

	public Vector3		Velocity 		= Vector3.zero;
	public Vector3		AngularVelocity = Vector3.zero;
	
	public GI_PausedRigidbody(Rigidbody body, bool isKinematic, Vector3 vel, Vector3 angVel) {
		Body = body;
		IsKinematic = isKinematic;
		Velocity = vel;
		AngularVelocity = angVel;
	}
}

// Race Line Data
[System.Serializable]
public class GI_RaceTrackManager_RaceLineNode
{
	[SerializeField]
	private float _t;
	public float 	tValue 		{ get { return _t; } 	set { _t = value; } }

	[SerializeField]
	private Vector3 _position;
	public Vector3	position	{ get { return _position; } set { _position = value; } }

	[SerializeField]
	private float _speed;
	public float 	speed		{ get { return _speed; } 	set { _speed = value; } }

	//Get Processed Speed
	public float	GetProcessedSpeed() {

		// Only speeds inside the manager's threshold range, both ends included, are scaled by the
		// performance factor. Without a manager the raw speed is returned.
		if (GI_RaceTrackManager.instance) {
			if (_speed >= GI_RaceTrackManager.instance.performanceSpeedThreshold.x) {
				if (_speed <= GI_RaceTrackManager.instance.performanceSpeedThreshold.y) {
					return _speed * GI_RaceTrackManager.instance.trackPerformanceFactor;
				}
			}
		}

		return _speed;
	}

	/// <summary>
	/// New nodes default to t 0.5 and speed 100.
	/// </summary>
	public GI_RaceTrackManager_RaceLineNode() { _t = 0.5f; _position = Vector3.zero; _speed = 100.0f; }
}

/// <summary>
/// The race on a track: the closed loop of interfaces with their race lines, the field placed on
/// the starting grid, laps, positions and the race status, and the replay of a race.
/// </summary>
public class GI_RaceTrackManager : MonoBehaviour
{
	public static GI_RaceTrackManager instance;

	// The track, as the inspector holds it: a closed loop of interfaces, the grid and the surfaces.
	public List<GI_RaceTrackManager_TrackInterface> TrackInterfaces = new List<GI_RaceTrackManager_TrackInterface>();
	public List<GI_RaceTrackManager_StartingGridReference> StartingGrid = new List<GI_RaceTrackManager_StartingGridReference>();
	public List<GI_RaceTrackManager_TrackSurfaceModifier> SurfaceModifiers = new List<GI_RaceTrackManager_TrackSurfaceModifier>();

	// Prediction and performance settings.
	public float predictionSpeedRatio = 0.5f;
	public float minTrackPrediction = 10f;
	public float maxTrackPrediction = 60f;
	public Vector2 performanceSpeedThreshold = new Vector2(0f, 1000f);
	public float trackPerformanceFactor = 1f;

	// Seconds of the start countdown (when the game manager plays the start sequence), of the hold
	// in neutral before the start, and of the pause between the player's finish and the results.
	[SerializeField]
	private float _startCountdownTime = 3f;
	[SerializeField]
	private float _getReadyTime = 1f;
	[SerializeField]
	private float _resultsDelay = 3f;

	private GI_RaceTrackManager_Weather _weather;
	private GI_RaceTrackManager_TimeOfDay _timeOfDay;

	// The surfaces follow the weather and the time of day.
	public GI_RaceTrackManager_Weather weather { get { return _weather; } set { _weather = value; UpdateSurfaces(); } }
	public GI_RaceTrackManager_Visibility visibility { get; set; }
	public GI_RaceTrackManager_TimeOfDay timeOfDay { get { return _timeOfDay; } set { _timeOfDay = value; UpdateSurfaces(); } }

	private GI_GameManager_RaceType _raceType = GI_GameManager_RaceType.Cinematic;
	private GI_RaceTrackManager_RaceStatus _status = GI_RaceTrackManager_RaceStatus.StartSequence;
	private float _statusTimer;
	private int _lapCount;
	private float _lapLength;
	private int _playerID = -1;
	private int _finishedCount;
	private bool _resultsGiven;
	private GI_RacingReplaySystem _replay;

	private List<GI_RaceTrackManager_Competitor> _competitors = new List<GI_RaceTrackManager_Competitor>();
	// Competitors who drove back over the start line: crossing it again only takes back that lap.
	private HashSet<int> _backOverLine = new HashSet<int>();

	private Dictionary<int, GI_RaceDriverAbstractController> _controllerComponents = new Dictionary<int, GI_RaceDriverAbstractController>();
	private Dictionary<int, Car> _carComponents = new Dictionary<int, Car>();
	private Dictionary<int, Rigidbody> _rigidbodyComponents = new Dictionary<int, Rigidbody>();

	#region UNITY_CALLS
	void Awake()
	{
		instance = this;

		// Each interface's distance from the start line, along the straight lines between them.
		float distance = 0f;
		for (int i = 0; i < TrackInterfaces.Count; i++)
		{
			TrackInterfaces[i].SetTrackDistance(distance);
			distance += Flat(TrackInterfaces[(i + 1) % TrackInterfaces.Count].position - TrackInterfaces[i].position).magnitude;
		}
		_lapLength = distance;
		UpdateSurfaces();
	}

	void OnDestroy()
	{
		if (instance == this) { instance = null; }
	}

	/// <summary>
	/// Takes the race from the game manager by its race type and places the field.
	/// </summary>
	void Start()
	{
		GI_GameManager gm = GI_GameManager.instance;
		if (gm == null) { return; }

		_raceType = gm.raceType;
		bool race = (_raceType == GI_GameManager_RaceType.Race || _raceType == GI_GameManager_RaceType.QuickRace);
		if (race || _raceType == GI_GameManager_RaceType.Qualify)
		{
			GI_Race info = gm.GetCurrentRaceInfo();
			_lapCount = race ? info.Laps : 1;
			weather = info.Weather;
			visibility = info.Visibility;
			timeOfDay = info.TimeOfDay;
		}

		if (race)
		{
			_replay = new GI_RacingReplaySystem();
			_replay.Initialize(GI_ReplaySystem_Mode.Record);
		}
		else if (_raceType == GI_GameManager_RaceType.Replay)
		{
			_replay = new GI_RacingReplaySystem();
			_replay.Initialize(GI_ReplaySystem_Mode.Playback);
			_replay.LoadCompressed();
		}

		PlaceField(gm);

		if (_replay != null)
		{
			foreach (GI_RaceTrackManager_Competitor c in _competitors) { _replay.RegisterCompetitor(c); }
			_replay.InitializeStreams();
		}

		if (_raceType == GI_GameManager_RaceType.Replay)
		{
			_status = GI_RaceTrackManager_RaceStatus.Racing;
		}
		else if (gm.playStartSequence)
		{
			_status = GI_RaceTrackManager_RaceStatus.StartSequence;
			_statusTimer = _startCountdownTime;
		}
		else
		{
			_status = GI_RaceTrackManager_RaceStatus.GetReady;
			_statusTimer = _getReadyTime;
		}
	}

	void FixedUpdate()
	{
		if (_raceType == GI_GameManager_RaceType.Replay)
		{
			if (_replay != null) { _replay.Advance(); }
			return;
		}

		float dt = Time.deltaTime;
		if (_status != GI_RaceTrackManager_RaceStatus.Racing)
		{
			_statusTimer -= dt;
			if (_statusTimer <= 0f)
			{
				if (_status == GI_RaceTrackManager_RaceStatus.StartSequence)
				{
					_status = GI_RaceTrackManager_RaceStatus.GetReady;
					_statusTimer = _getReadyTime;
				}
				else if (_status == GI_RaceTrackManager_RaceStatus.GetReady)
				{
					_status = GI_RaceTrackManager_RaceStatus.Racing;
				}
				else if (_status == GI_RaceTrackManager_RaceStatus.Finished && !_resultsGiven)
				{
					HandOverResults();
					return;
				}
			}
		}

		if (_status == GI_RaceTrackManager_RaceStatus.Racing || _status == GI_RaceTrackManager_RaceStatus.Finished)
		{
			for (int i = 0; i < _competitors.Count; i++)
			{
				GI_RaceTrackManager_Competitor c = _competitors[i];
				if (c.FinalPosition == 0 && !c.Retired && (c.CurrentLap >= 1 || _backOverLine.Contains(i))) { c.CurrentLapTime += dt; }
			}
		}

		UpdatePositions();

		if (_replay != null) { _replay.Advance(); }
	}

	/// <summary>
	/// At the end of a replay (the replay system then pauses the game) any key goes back to the
	/// archive.
	/// </summary>
	void Update()
	{
		if (_raceType == GI_GameManager_RaceType.Replay && _replay != null && _replay.isPaused &&
			ControlFreak2.CF2Input.anyKeyDown && GI_GameManager.instance != null)
		{
			_replay.Play();
			GI_GameManager.instance.ShowReplayArchive();
		}
	}
	#endregion

	#region THE_FIELD
	/// <summary>
	/// One car for each of the game manager's competitors (its Drivers before a season has a field),
	/// in their order on the grid: the player's car drives with GI_RaceDriverController in a race or
	/// qualifying (alone there), every other car with GI_RaceDriverAIController at its skill. In a
	/// replay every car plays its recorded stream and the player's car is the recorded one.
	/// </summary>
	private void PlaceField(GI_GameManager gm)
	{
		List<GI_RaceCompetitor> field = (gm.raceCompetitors.Count > 0) ? gm.raceCompetitors : gm.Drivers;
		bool playerDrives = (_raceType == GI_GameManager_RaceType.Race || _raceType == GI_GameManager_RaceType.QuickRace || _raceType == GI_GameManager_RaceType.Qualify);
		int carLayer = LayerMask.NameToLayer("Car");

		for (int i = 0; i < field.Count && _competitors.Count < StartingGrid.Count; i++)
		{
			GI_RaceCompetitor entry = field[i];
			if (_raceType == GI_GameManager_RaceType.Qualify && !entry.IsPlayer) { continue; }

			GameObject prefab = entry.Prefab;
			if (entry.IsPlayer)
			{
				GameObject team = gm.GetPlayerPrefab((_raceType == GI_GameManager_RaceType.Replay) ? _replay.playerPrefabIndex : gm.GetCurrentPlayerPrefabIndex());
				if (team != null) { prefab = team; }
			}
			if (prefab == null) { continue; }

			int id = _competitors.Count;
			GI_RaceTrackManager_StartingGridReference slot = StartingGrid[id];
			GameObject carObject = (GameObject)Instantiate(prefab, slot.ReferenceObject.transform.position, slot.ReferenceObject.transform.rotation);
			Car car = carObject.GetComponent<Car>();
			car.SetCarMode((_raceType == GI_GameManager_RaceType.Replay) ? GI_CarMode.Playback : GI_CarMode.Live);

			GI_RaceDriverAbstractController controller;
			if (entry.IsPlayer && playerDrives)
			{
				controller = carObject.AddComponent<GI_RaceDriverController>();
				_playerID = id;
			}
			else
			{
				GI_RaceDriverAIController ai = carObject.AddComponent<GI_RaceDriverAIController>();
				ai.SkillLevel = entry.Skill;
				ai.CurrRLN = slot.RaceLineIndex;
				controller = ai;
			}
			// The body colliders are registered at once as well, since the zones may meet them
			// before the controller starts and registers the rest.
			foreach (Collider body in carObject.GetComponentsInChildren<Collider>())
			{
				if (body.gameObject.layer == carLayer)
				{
					controller.BodyColliders.Add(body);
					RegisterControllerComponent(body.GetInstanceID(), controller);
				}
			}
			controller.SetManagerID(id);

			GI_RaceTrackManager_Competitor competitor = new GI_RaceTrackManager_Competitor();
			competitor.ObjectTransform = carObject.transform;
			competitor.Controller = controller;
			competitor.CarScript = car;
			competitor.DriverName = entry.Name;
			// The competitor's ID, which a replay's streams keep even when the field is sorted since.
			competitor.GameManagerID = entry.ID;
			_competitors.Add(competitor);
		}
	}

	/// <summary>
	/// A controller registers its colliders, object, transform and rigidbody; each id then also
	/// finds the controller's car and rigidbody.
	/// </summary>
	public void RegisterControllerComponent(int instanceID, GI_RaceDriverAbstractController controller)
	{
		_controllerComponents[instanceID] = controller;
		_carComponents[instanceID] = controller.GetComponent<Car>();
		_rigidbodyComponents[instanceID] = controller.GetComponent<Rigidbody>();
	}

	public void RegisterCarComponent(int instanceID, Car car) { _carComponents[instanceID] = car; }

	public GI_RaceDriverAbstractController GetControllerComponent(int instanceID)
	{
		GI_RaceDriverAbstractController controller;
		return _controllerComponents.TryGetValue(instanceID, out controller) ? controller : null;
	}

	public Car GetCarComponent(int instanceID)
	{
		Car car;
		return _carComponents.TryGetValue(instanceID, out car) ? car : null;
	}

	public Rigidbody GetRigidbodyComponent(int instanceID)
	{
		Rigidbody body;
		return _rigidbodyComponents.TryGetValue(instanceID, out body) ? body : null;
	}

	public GI_RaceTrackManager_CompetitorInfo GetCompetitorInfo(int id) { return GetCompetitor(id); }

	public GI_RaceTrackManager_Competitor GetCompetitor(int id)
	{
		return (id >= 0 && id < _competitors.Count) ? _competitors[id] : null;
	}

	public int GetCompetitorCount() { return _competitors.Count; }
	public int GetPlayerID() { return _playerID; }
	#endregion

	#region TRACK_QUERIES
	/// <summary>
	/// The section holding a point: i when it lies past interface i, short of interface i + 1 (the
	/// last section closes the loop to interface 0) and within the track's width of the line
	/// between them; -1 when none does.
	/// </summary>
	public int GetInterface(Vector3 position)
	{
		int count = TrackInterfaces.Count;
		for (int i = 0; i < count; i++)
		{
			GI_RaceTrackManager_TrackInterface from = TrackInterfaces[i];
			GI_RaceTrackManager_TrackInterface to = TrackInterfaces[(i + 1) % count];
			if (Vector3.Dot(Flat(position - from.position), Flat(from.look)) < 0f) { continue; }
			if (Vector3.Dot(Flat(position - to.position), Flat(to.look)) >= 0f) { continue; }

			Vector3 along = Flat(to.position - from.position);
			float t = Mathf.Clamp01(Vector3.Dot(Flat(position - from.position), along) / along.sqrMagnitude);
			float side = (Flat(position - from.position) - along * t).magnitude;
			if (side <= Mathf.Lerp(from.width, to.width, t) * 0.5f) { return i; }
		}
		return -1;
	}

	public GI_RaceTrackManager_TrackInterface GetInterface(int index)
	{
		return (index >= 0 && index < TrackInterfaces.Count) ? TrackInterfaces[index] : null;
	}

	public int GetInterfaceCount() { return TrackInterfaces.Count; }

	public int GetClosestRaceLine(int interfaceIndex, Vector3 position)
	{
		GI_RaceTrackManager_TrackInterface ti = GetInterface(interfaceIndex);
		if (ti == null) { return 0; }
		int closest = 0;
		float closestDistance = Mathf.Infinity;
		for (int i = 0; i < ti.raceLineNodeCount; i++)
		{
			float distance = Flat(ti.GetRaceLineNode(i).position - position).magnitude;
			if (distance < closestDistance)
			{
				closest = i;
				closestDistance = distance;
			}
		}
		return closest;
	}

	// Race-line nodes run from the left wall (index 0) to the right wall; -1 when there is no line
	// further that way.
	public int GetNextLeftRaceLineNode(int interfaceIndex, int raceLine)
	{
		GI_RaceTrackManager_TrackInterface ti = GetInterface(interfaceIndex);
		if (ti == null || raceLine <= 0) { return -1; }
		return Mathf.Min(raceLine, ti.raceLineNodeCount) - 1;
	}

	public int GetNextRightRaceLineNode(int interfaceIndex, int raceLine)
	{
		GI_RaceTrackManager_TrackInterface ti = GetInterface(interfaceIndex);
		if (ti == null || raceLine + 1 >= ti.raceLineNodeCount) { return -1; }
		return raceLine + 1;
	}

	/// <summary>
	/// The walls at an interface as planes facing into the track, with the target's distance to
	/// each, and the track's direction. A plane's distance is dot(normal, wall point), so
	/// dot(normal, p) - distance is how far p lies inside that wall, the way the AI reads them. When
	/// the viewer faces against the track the walls are given from its side (left is the track's
	/// right) and the answer is true.
	/// </summary>
	public bool GetTrackData(int interfaceIndex, Transform target, ref GI_RaceTrackManager_TrackData data, Transform viewer)
	{
		GI_RaceTrackManager_TrackInterface ti = GetInterface(interfaceIndex);
		if (ti == null || target == null || data == null) { return false; }

		Vector3 right = Flat(ti.right).normalized;
		Plane leftWall = new Plane(right, Vector3.Dot(right, ti.leftWallNode));
		Plane rightWall = new Plane(-right, Vector3.Dot(-right, ti.rightWallNode));
		bool flipped = (viewer != null && Vector3.Dot(viewer.forward, ti.look) < 0f);

		data.LeftWallPlane = flipped ? rightWall : leftWall;
		data.RightWallPlane = flipped ? leftWall : rightWall;
		data.LeftWallDistance = Vector3.Dot(data.LeftWallPlane.normal, target.position) - data.LeftWallPlane.distance;
		data.RightWallDistance = Vector3.Dot(data.RightWallPlane.normal, target.position) - data.RightWallPlane.distance;
		data.Direction = ti.look;
		return flipped;
	}

	/// <summary>
	/// The point the given distance ahead along the race line, from the position through the
	/// line's nodes from the interface on. While a lane change runs (laneChange under 1) each node
	/// lies between the previous line and the new one. A line that ends (an interface with fewer
	/// lines) within mergeLookAhead sets mergeInProgress and how far ahead that is.
	/// </summary>
	public Vector3 GetRoadAheadDirection(int interfaceIndex, int raceLine, int previousRaceLine, float laneChange, Vector3 position, float distance, ref bool mergeInProgress, float mergeLookAhead, ref float mergeAheadDistance)
	{
		int count = TrackInterfaces.Count;
		if (interfaceIndex < 0 || interfaceIndex >= count) { return position; }

		float ahead = 0f;
		Vector3 last = position;
		for (int i = 0; i < count && ahead <= mergeLookAhead; i++)
		{
			GI_RaceTrackManager_TrackInterface ti = TrackInterfaces[(interfaceIndex + i) % count];
			ahead += Vector3.Distance(last, ti.position);
			last = ti.position;
			if (ahead <= mergeLookAhead && ti.raceLineNodeCount <= raceLine)
			{
				mergeInProgress = true;
				mergeAheadDistance = ahead;
				break;
			}
		}

		Vector3 from = position;
		float left = distance;
		for (int i = 0; i < count; i++)
		{
			GI_RaceTrackManager_TrackInterface ti = TrackInterfaces[(interfaceIndex + i) % count];
			Vector3 node = Vector3.Lerp(ti.GetMatchingRaceLineNode(previousRaceLine).position, ti.GetMatchingRaceLineNode(raceLine).position, laneChange);
			float step = Vector3.Distance(from, node);
			if (step >= left) { return from + (node - from).normalized * left; }
			left -= step;
			from = node;
		}
		return from;
	}

	public Quaternion GetTrackSectionRotation(int interfaceIndex)
	{
		GI_RaceTrackManager_TrackInterface ti = GetInterface(interfaceIndex);
		return (ti != null) ? ti.rotation : Quaternion.identity;
	}
	#endregion

	#region THE_RACE
	public GI_RaceTrackManager_RaceStatus GetRaceStatus() { return _status; }
	public int GetLapCount() { return _lapCount; }
	public float GetLapLength() { return _lapLength; }

	public float GetCountdown()
	{
		return (_status == GI_RaceTrackManager_RaceStatus.StartSequence) ? Mathf.Max(_statusTimer, 0f) : 0f;
	}

	/// <summary>
	/// A car crossed the start line: the lap it ends counts for the best lap, and after the last lap
	/// (none in cinematic and preview, with a lap count of 0) the car has finished, in the next
	/// place. Answers true for a finished car. The player's finish ends the race.
	/// </summary>
	public bool IncreaseLap(int id)
	{
		GI_RaceTrackManager_Competitor c = GetCompetitor(id);
		if (c == null || c.Retired) { return false; }
		if (c.FinalPosition > 0) { return true; }

		if (_backOverLine.Remove(id))
		{
			c.CurrentLap++;
			return false;
		}

		if (c.CurrentLap >= 1 && (c.BestLapTime == 0f || c.CurrentLapTime < c.BestLapTime)) { c.BestLapTime = c.CurrentLapTime; }
		c.CurrentLapTime = 0f;

		if (_lapCount > 0 && c.CurrentLap >= _lapCount)
		{
			c.FinalPosition = ++_finishedCount;
			if (id == _playerID)
			{
				_status = GI_RaceTrackManager_RaceStatus.Finished;
				_statusTimer = _resultsDelay;
			}
			return true;
		}

		c.CurrentLap++;
		return false;
	}

	/// <summary>
	/// A car drove back over the start line: the lap is taken back, and its time runs on.
	/// </summary>
	public void DecreaseLap(int id)
	{
		GI_RaceTrackManager_Competitor c = GetCompetitor(id);
		if (c == null || c.FinalPosition > 0 || c.CurrentLap == 0) { return; }
		c.CurrentLap--;
		_backOverLine.Add(id);
	}

	public void RetireFromRace(int id)
	{
		GI_RaceTrackManager_Competitor c = GetCompetitor(id);
		if (c != null) { c.Retired = true; }
	}

	/// <summary>
	/// Puts the car, stopped, halfway along the section before its driver's next interface, on its
	/// race line and facing along it.
	/// </summary>
	public void ResetCar(int id)
	{
		GI_RaceTrackManager_Competitor c = GetCompetitor(id);
		if (c == null || c.Controller == null) { return; }
		int next = c.Controller.GetCurrentTarget();
		if (next < 0 || next >= TrackInterfaces.Count) { return; }

		int line = c.Controller.GetCurrentRaceLine();
		Vector3 from = TrackInterfaces[(next + TrackInterfaces.Count - 1) % TrackInterfaces.Count].GetMatchingRaceLineNode(line).position;
		Vector3 to = TrackInterfaces[next].GetMatchingRaceLineNode(line).position;
		c.ObjectTransform.position = Vector3.Lerp(from, to, 0.5f);
		c.ObjectTransform.rotation = Quaternion.LookRotation(Flat(to - from));
		Rigidbody body = c.CarScript.GetComponent<Rigidbody>();
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;

		RegisterReplayEvent(new GI_ReplayEvent_Reset(GI_Replay_EventType.CarReset, c.GameManagerID));
	}

	/// <summary>
	/// AI speed factor: the driver's skill out of 10 times the difficulty out of 3 (Easy 1, Medium 2,
	/// Hard 3). On Auto the difficulty follows the player's place: leading counts as Hard, last as
	/// Easy, and places between in proportion; with no player it counts as Medium.
	/// </summary>
	public float ComputeAdabptableAISkillFactor(int id, int skill)
	{
		float difficulty = (float)GI_GameManager_Difficulty.Medium;
		if (GI_GameManager.instance != null)
		{
			difficulty = (float)GI_GameManager.instance.GetDifficulty();
			if (GI_GameManager.instance.GetDifficulty() == GI_GameManager_Difficulty.Auto)
			{
				difficulty = (float)GI_GameManager_Difficulty.Medium;
				if (_playerID >= 0 && _competitors.Count > 1)
				{
					difficulty = 3f - 2f * (_competitors[_playerID].CurrentPosition - 1) / (_competitors.Count - 1);
				}
			}
		}
		return Mathf.Clamp01(skill / 10f * difficulty / 3f);
	}

	/// <summary>
	/// Only a race or quick race records.
	/// </summary>
	public void RegisterReplayEvent(GI_ReplayEventKey key)
	{
		if (_replay != null && (_raceType == GI_GameManager_RaceType.Race || _raceType == GI_GameManager_RaceType.QuickRace))
		{
			_replay.RegisterEvent(key);
		}
	}

	/// <summary>
	/// Distance into the lap from the section the driver is in (the one before its next interface),
	/// and places: finishers by their finishing place, then the cars running by laps and then
	/// distance into the lap, the retired last.
	/// </summary>
	private void UpdatePositions()
	{
		int count = TrackInterfaces.Count;
		foreach (GI_RaceTrackManager_Competitor c in _competitors)
		{
			int next = (c.Controller != null) ? c.Controller.GetCurrentTarget() : -1;
			if (next < 0 || next >= count) { continue; }
			GI_RaceTrackManager_TrackInterface from = TrackInterfaces[(next + count - 1) % count];
			Vector3 along = Flat(TrackInterfaces[next].position - from.position);
			float into = Mathf.Clamp(Vector3.Dot(Flat(c.ObjectTransform.position - from.position), along.normalized), 0f, along.magnitude);
			c.CurrentLapDistance = from.GetTrackDistance() + into;
			c.TotalDistance = (c.CurrentLap - 1) * _lapLength + c.CurrentLapDistance;
		}

		List<GI_RaceTrackManager_Competitor> order = new List<GI_RaceTrackManager_Competitor>(_competitors);
		order.Sort(ComparePlaces);
		for (int i = 0; i < order.Count; i++) { order[i].CurrentPosition = i + 1; }
	}

	private static int ComparePlaces(GI_RaceTrackManager_Competitor a, GI_RaceTrackManager_Competitor b)
	{
		int groupA = a.Retired ? 2 : (a.FinalPosition > 0 ? 0 : 1);
		int groupB = b.Retired ? 2 : (b.FinalPosition > 0 ? 0 : 1);
		if (groupA != groupB) { return groupA.CompareTo(groupB); }
		if (groupA == 0) { return a.FinalPosition.CompareTo(b.FinalPosition); }
		if (a.CurrentLap != b.CurrentLap) { return b.CurrentLap.CompareTo(a.CurrentLap); }
		return b.CurrentLapDistance.CompareTo(a.CurrentLapDistance);
	}

	/// <summary>
	/// Qualifying hands over the lap time. A race places the cars still running behind the
	/// finishers by their places, the retired last, saves the replay, then hands over the field.
	/// </summary>
	private void HandOverResults()
	{
		_resultsGiven = true;
		GI_GameManager gm = GI_GameManager.instance;
		if (gm == null) { return; }

		if (_raceType == GI_GameManager_RaceType.Qualify)
		{
			gm.CompleteQualifying(_competitors[_playerID].BestLapTime);
			return;
		}

		UpdatePositions();
		List<GI_RaceTrackManager_Competitor> order = new List<GI_RaceTrackManager_Competitor>(_competitors);
		order.Sort(ComparePlaces);
		foreach (GI_RaceTrackManager_Competitor c in order)
		{
			if (c.FinalPosition == 0) { c.FinalPosition = ++_finishedCount; }
		}

		if (_replay != null) { _replay.SaveCompressed(); }
		gm.CompleteRace(_competitors);
	}

	private void UpdateSurfaces()
	{
		foreach (GI_RaceTrackManager_TrackSurfaceModifier modifier in SurfaceModifiers)
		{
			modifier.Update(_weather, _timeOfDay);
		}
	}

	private static Vector3 Flat(Vector3 v)
	{
		return new Vector3(v.x, 0f, v.z);
	}
	#endregion
}
