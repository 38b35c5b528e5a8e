using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The race screen: the player's position, lap, lap times, the start countdown and the drivers'
/// messages, drawn when the game manager's renderRaceGUI is set. Feeds the interior panels of the
/// focused car every frame.
/// </summary>
public class GI_RaceGUIManager : MonoBehaviour
{
	public static GI_RaceGUIManager instance;

	public GUISkin MySkin;

	private Queue<GI_GUIMessageInfo> PriorityMessages = new Queue<GI_GUIMessageInfo>();
	private Queue<GI_GUIMessageInfo> NormalMessages = new Queue<GI_GUIMessageInfo>();
	private GI_GUIMessageInfo CurrentMessage;
	private float MessageTimer;
	private string ControllerMessageOverride;
	private List<GI_InteriorInfoPanel> InteriorInfoPanels = new List<GI_InteriorInfoPanel>();

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// One message shows at a time for its duration; the waiting Priority messages all go before
	/// the waiting Normal ones.
	/// </summary>
	void Update()
	{
		MessageTimer -= Time.deltaTime;

		if (CurrentMessage == null || MessageTimer <= 0f)
		{
			CurrentMessage = (PriorityMessages.Count > 0) ? PriorityMessages.Dequeue() : ((NormalMessages.Count > 0) ? NormalMessages.Dequeue() : null);
			MessageTimer = (CurrentMessage != null) ? CurrentMessage.TheDuration : 0f;
		}

		GI_RaceTrackManager_Competitor focused = GetFocusedCompetitor();

		if (focused == null)
		{
			return;
		}

		string distance = (GetDistanceLeft(focused) / 1609.344f).ToString("0.00") + " mi";

		for (int i = 0; i < InteriorInfoPanels.Count; i++)
		{
			InteriorInfoPanels[i].SetInfo(focused.CarScript.GetCurrentMPH(), focused.CarScript.GetCurrentRPM(), distance, focused.CarScript);
		}
	}

	void OnGUI()
	{
		if (GI_GameManager.instance == null || !GI_GameManager.instance.renderRaceGUI)
		{
			return;
		}

		GUI.skin = MySkin;

		// Laid out on a 1920x1080 canvas scaled to the screen.
		Matrix4x4 oldMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 1920f, Screen.height / 1080f, 1f));

		GI_RaceTrackManager trackManager = GI_RaceTrackManager.instance;

		if (trackManager != null)
		{
			int playerID = trackManager.GetPlayerID();
			GI_RaceTrackManager_Competitor competitor = (playerID >= 0) ? trackManager.GetCompetitor(playerID) : GetFocusedCompetitor();

			if (competitor != null)
			{
				GUI.Box(new Rect(20f, 20f, 360f, 190f), string.Empty);
				GUI.Label(new Rect(40f, 30f, 320f, 40f), "Position " + competitor.GetPosition() + "/" + trackManager.GetCompetitorCount());
				GUI.Label(new Rect(40f, 75f, 320f, 40f), "Lap " + Mathf.Min(competitor.GetLap(), trackManager.GetLapCount()) + "/" + trackManager.GetLapCount());
				GUI.Label(new Rect(40f, 120f, 320f, 40f), "Time " + GI_StringUtility.FormatTime(competitor.GetCurrentLapTime()));
				GUI.Label(new Rect(40f, 165f, 320f, 40f), "Best " + GI_StringUtility.FormatTime(competitor.GetBestLapTime()));
			}

			float countdown = trackManager.GetCountdown();

			if (countdown > 0f)
			{
				GUI.Label(new Rect(860f, 340f, 200f, 200f), Mathf.CeilToInt(countdown).ToString());
			}
		}

		// The controller's override takes the message line while it is set.
		if (ControllerMessageOverride != null)
		{
			GUI.Label(new Rect(460f, 900f, 1000f, 60f), ControllerMessageOverride);
		}
		else if (CurrentMessage != null)
		{
			GUI.Label(new Rect(460f, 900f, 1000f, 60f), CurrentMessage.TheMessage);
		}

		GUI.matrix = oldMatrix;
	}

	// The competitor whose car has the camera's focus.
	private GI_RaceTrackManager_Competitor GetFocusedCompetitor()
	{
		GI_RaceTrackManager trackManager = GI_RaceTrackManager.instance;

		if (trackManager == null)
		{
			return null;
		}

		for (int i = 0; i < trackManager.GetCompetitorCount(); i++)
		{
			GI_RaceTrackManager_Competitor competitor = trackManager.GetCompetitor(i);

			if (competitor != null && competitor.CarScript != null && competitor.CarScript.HasFocus())
			{
				return competitor;
			}
		}

		return null;
	}

	// Metres to the finish: the race's laps less the distance driven, none once finished.
	private float GetDistanceLeft(GI_RaceTrackManager_Competitor competitor)
	{
		GI_RaceTrackManager trackManager = GI_RaceTrackManager.instance;

		if (competitor.GetFinalPosition() > 0)
		{
			return 0f;
		}

		return Mathf.Max(0f, trackManager.GetLapCount() * trackManager.GetLapLength() - competitor.GetTotalDistance());
	}

	public void EnqueueMessage(GI_GUIMessageInfo info, GI_GUIMessagePriority priority)
	{
		if (priority == GI_GUIMessagePriority.Priority)
		{
			PriorityMessages.Enqueue(info);
		}
		else
		{
			NormalMessages.Enqueue(info);
		}
	}

	public void SetControllerMessageOverride(string message)
	{
		ControllerMessageOverride = message;
	}

	public void RegisterInteriorInfoPanel(GI_InteriorInfoPanel panel)
	{
		if (!InteriorInfoPanels.Contains(panel))
		{
			InteriorInfoPanels.Add(panel);
		}
	}

	public void UnregisterInteriorInfoPanel(GI_InteriorInfoPanel panel)
	{
		InteriorInfoPanels.Remove(panel);
	}
}
