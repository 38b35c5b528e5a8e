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
/// Unfinished: the public surface only (issues 7 and 8 finish it).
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

	public GI_RaceTrackManager_Weather weather { get; set; }
	public GI_RaceTrackManager_Visibility visibility { get; set; }
	public GI_RaceTrackManager_TimeOfDay timeOfDay { get; set; }

	// Track queries
	public int GetInterface(Vector3 position) { return -1; }
	public GI_RaceTrackManager_TrackInterface GetInterface(int index) { return null; }
	public int GetInterfaceCount() { return 0; }
	public int GetClosestRaceLine(int interfaceIndex, Vector3 position) { return 0; }
	public int GetNextLeftRaceLineNode(int interfaceIndex, int raceLine) { return -1; }
	public int GetNextRightRaceLineNode(int interfaceIndex, int raceLine) { return -1; }
	public bool GetTrackData(int interfaceIndex, Transform target, ref GI_RaceTrackManager_TrackData data, Transform viewer) { return false; }
	public Vector3 GetRoadAheadDirection(int interfaceIndex, int raceLine, int previousRaceLine, float laneChange, Vector3 position, float distance, ref bool mergeInProgress, float mergeLookAhead, ref float mergeAheadDistance) { return position; }
	public Quaternion GetTrackSectionRotation(int interfaceIndex) { return Quaternion.identity; }

	// The field and its registries
	public void RegisterControllerComponent(int instanceID, GI_RaceDriverAbstractController controller) { }
	public void RegisterCarComponent(int instanceID, Car car) { }
	public GI_RaceDriverAbstractController GetControllerComponent(int instanceID) { return null; }
	public Car GetCarComponent(int instanceID) { return null; }
	public Rigidbody GetRigidbodyComponent(int instanceID) { return null; }
	public GI_RaceTrackManager_CompetitorInfo GetCompetitorInfo(int id) { return null; }
	public GI_RaceTrackManager_Competitor GetCompetitor(int id) { return null; }
	public int GetCompetitorCount() { return 0; }
	public int GetPlayerID() { return -1; }

	// The race
	public GI_RaceTrackManager_RaceStatus GetRaceStatus() { return GI_RaceTrackManager_RaceStatus.Invalid; }
	public int GetLapCount() { return 0; }
	public float GetCountdown() { return 0f; }
	public bool IncreaseLap(int id) { return false; }
	public void DecreaseLap(int id) { }
	public void RetireFromRace(int id) { }
	public void ResetCar(int id) { }
	public float ComputeAdabptableAISkillFactor(int id, int skill) { return 1f; }
	public void RegisterReplayEvent(GI_ReplayEventKey key) { }
}
