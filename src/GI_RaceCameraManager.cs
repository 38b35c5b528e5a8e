using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The scene's cameras. Follows the focused car: the player's in Race, QuickRace and Qualify,
/// otherwise one car after another. Shows the grid shot first, then cuts between its shots, and
/// calls every registered callback, in order of registration, on each cut.
/// </summary>
public class GI_RaceCameraManager : MonoBehaviour
{
	public static GI_RaceCameraManager instance;

	public Camera MainCamera;
	public Camera MirrorCamera;
	public Camera MiniMapCamera;
	public Renderer ScreenFadeRenderer;	// a black plane before the main camera; its alpha is the fade

	// How the shots change while racing in cinematic play: Cyclic or Trigger. Race play stays on
	// the first shot behind the player's car.
	public GI_RaceCamera_CameraType CinematicCameraType = GI_RaceCamera_CameraType.Cyclic;
	public GI_RaceCamera_StartingGridCameraMode StartingGridCameraMode = GI_RaceCamera_StartingGridCameraMode.Timed;
	public Vector3 StartingGridOffset = new Vector3(0f, 3f, 15f);	// in the focused car's space on the grid
	public float StartingGridTime = 5f;
	public float StartingGridDistance = 40f;

	public List<Vector3> ShotOffsets = new List<Vector3>() { new Vector3(0f, 2.5f, -7f) };	// in the followed car's space
	public float CycleTime = 5f;
	public int CutsPerCar = 3;
	public List<Transform> TriggerCameras = new List<Transform>();	// trackside points for Trigger

	public Vector3 MirrorOffset = new Vector3(0f, 1.3f, 0f);
	public float MiniMapHeight = 150f;

	private GI_RaceCamera_PlayMode PlayMode;
	private GI_RaceCamera_Status Status;
	private GI_RaceCamera_CameraType CameraType;

	private List<Action> CameraChangeCallbacks = new List<Action>();

	private Car FocusCar;
	private int FocusID = -1;
	private int Shot;
	private int CutCount;
	private float Timer;
	private Vector3 GridPosition;
	private bool GridPositionSet;
	private int TriggerCamera = -1;
	private float ScreenFade;

	void Awake()
	{
		instance = this;

		UpdateMirrorQuality();
		UpdateMiniMapQuality();
		SetScreenFade(0f);
	}

	void Start()
	{
		PlayMode = GI_RaceCamera_PlayMode.Cinematic;

		if (GI_GameManager.instance != null)
		{
			GI_GameManager_RaceType raceType = GI_GameManager.instance.raceType;

			if (raceType == GI_GameManager_RaceType.Race || raceType == GI_GameManager_RaceType.QuickRace || raceType == GI_GameManager_RaceType.Qualify)
			{
				PlayMode = GI_RaceCamera_PlayMode.Race;
			}
		}

		Status = GI_RaceCamera_Status.StartingGrid;
		CameraType = GI_RaceCamera_CameraType.StartingGrid;
		Timer = 0f;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	void Update()
	{
		FindFocusCar();

		Timer += Time.deltaTime;

		if (Status == GI_RaceCamera_Status.StartingGrid)
		{
			bool gridOver = (StartingGridCameraMode == GI_RaceCamera_StartingGridCameraMode.Timed)
				? Timer >= StartingGridTime
				: (FocusCar != null && GridPositionSet && Vector3.Distance(FocusCar.transform.position, GridPosition) > StartingGridDistance);

			if (gridOver)
			{
				Status = GI_RaceCamera_Status.Racing;
				CameraType = (PlayMode == GI_RaceCamera_PlayMode.Race) ? GI_RaceCamera_CameraType.Race : CinematicCameraType;
				Cut();
			}
		}
		else if (CameraType == GI_RaceCamera_CameraType.Cyclic && Timer >= CycleTime)
		{
			Shot = (Shot + 1) % ShotOffsets.Count;
			Cut();
		}
		else if (CameraType == GI_RaceCamera_CameraType.Trigger && FocusCar != null)
		{
			// The trackside point nearest the followed car takes the shot; a change of point is a cut.
			int nearest = -1;

			for (int i = 0; i < TriggerCameras.Count; i++)
			{
				if (nearest < 0 || Vector3.Distance(TriggerCameras[i].position, FocusCar.transform.position) < Vector3.Distance(TriggerCameras[nearest].position, FocusCar.transform.position))
				{
					nearest = i;
				}
			}

			if (nearest != TriggerCamera)
			{
				TriggerCamera = nearest;
				Cut();
			}
		}

		PlaceCameras();
	}

	/// <summary>
	/// In cinematic play every CutsPerCar-th cut also moves on to the next car of the field.
	/// </summary>
	private void Cut()
	{
		Timer = 0f;
		CutCount++;

		if (PlayMode == GI_RaceCamera_PlayMode.Cinematic && CutCount % CutsPerCar == 0)
		{
			NextCar();
		}

		for (int i = 0; i < CameraChangeCallbacks.Count; i++)
		{
			CameraChangeCallbacks[i]();
		}
	}

	private void FindFocusCar()
	{
		GI_RaceTrackManager trackManager = GI_RaceTrackManager.instance;

		if (trackManager == null)
		{
			return;
		}

		if (FocusCar != null && !trackManager.GetCompetitor(FocusID).Retired)
		{
			return;
		}

		int playerID = trackManager.GetPlayerID();

		if (PlayMode == GI_RaceCamera_PlayMode.Race && playerID >= 0)
		{
			SetFocusCar(playerID, trackManager.GetCompetitor(playerID).CarScript);
		}
		else
		{
			NextCar();
		}
	}

	// The next car of the field after the followed one that is still racing.
	private void NextCar()
	{
		GI_RaceTrackManager trackManager = GI_RaceTrackManager.instance;

		if (trackManager == null)
		{
			return;
		}

		int count = trackManager.GetCompetitorCount();

		for (int i = 1; i <= count; i++)
		{
			int id = (FocusID + i) % count;
			GI_RaceTrackManager_Competitor competitor = trackManager.GetCompetitor(id);

			if (competitor != null && competitor.CarScript != null && !competitor.Retired)
			{
				SetFocusCar(id, competitor.CarScript);
				return;
			}
		}
	}

	private void SetFocusCar(int id, Car car)
	{
		if (car == FocusCar)
		{
			return;
		}

		if (FocusCar != null)
		{
			FocusCar.SetFocus(false, true);
		}

		FocusCar = car;
		FocusID = id;

		if (FocusCar == null)
		{
			return;
		}

		FocusCar.SetFocus(true, true);

		if (Status == GI_RaceCamera_Status.StartingGrid && !GridPositionSet)
		{
			GridPosition = FocusCar.transform.TransformPoint(StartingGridOffset);
			GridPositionSet = true;
		}
	}

	private void PlaceCameras()
	{
		if (FocusCar == null || MainCamera == null)
		{
			return;
		}

		Transform target = FocusCar.transform;
		Vector3 position;

		if (CameraType == GI_RaceCamera_CameraType.StartingGrid)
		{
			position = GridPosition;
		}
		else if (CameraType == GI_RaceCamera_CameraType.Trigger && TriggerCamera >= 0)
		{
			position = TriggerCameras[TriggerCamera].position;
		}
		else
		{
			position = target.TransformPoint(ShotOffsets[Shot]);
		}

		MainCamera.transform.position = position;
		MainCamera.transform.rotation = Quaternion.LookRotation(target.position + Vector3.up - position);

		if (MirrorCamera != null)
		{
			MirrorCamera.transform.position = target.TransformPoint(MirrorOffset);
			MirrorCamera.transform.rotation = target.rotation * Quaternion.Euler(0f, 180f, 0f);
		}

		if (MiniMapCamera != null)
		{
			MiniMapCamera.transform.position = target.position + Vector3.up * MiniMapHeight;
			MiniMapCamera.transform.rotation = Quaternion.Euler(90f, target.eulerAngles.y, 0f);
		}
	}

	public void RegisterCameraChangeCallback(Action callback)
	{
		CameraChangeCallbacks.Add(callback);
	}

	public Vector3 GetCurrentCameraPosition()
	{
		return MainCamera.transform.position;
	}

	public float GetScreenFade()
	{
		return ScreenFade;
	}

	public void SetScreenFade(float fade)
	{
		ScreenFade = Mathf.Clamp01(fade);

		if (ScreenFadeRenderer != null)
		{
			ScreenFadeRenderer.material.SetColor("_Color", new Color(0f, 0f, 0f, ScreenFade));
		}
	}

	/// <summary>
	/// The callers give GUI pixels, y down from the top; the camera's pixel rect counts y up from
	/// the bottom.
	/// </summary>
	public void SetViewportRect(Rect rect)
	{
		if (MainCamera != null)
		{
			MainCamera.pixelRect = new Rect(rect.x, Screen.height - rect.y - rect.height, rect.width, rect.height);
		}
	}

	public void UpdateMirrorQuality()
	{
		if (MirrorCamera != null)
		{
			MirrorCamera.enabled = PlayerPrefs.GetInt("Mirror Quality", 0) == (int)GI_MirrorQuality.On;
		}
	}

	public void UpdateMiniMapQuality()
	{
		if (MiniMapCamera != null)
		{
			MiniMapCamera.enabled = PlayerPrefs.GetInt("MiniMap Quality", 1) == (int)GI_MiniMapQuality.On;
		}
	}
}
