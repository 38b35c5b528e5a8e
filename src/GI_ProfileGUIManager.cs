/*
 * Draws a Unity IMGUI screen that either lists saved player profiles for loading, creating or
 * deleting, or shows the active profile's stats, name, difficulty and team offers. Awake caches
 * the game manager singleton and its current car index. OnGUI then scales a 1920x1080 layout to
 * the screen width, letterboxes it vertically and calls one of two drawing methods chosen by
 * DisplayMode. In edit mode a preview of the selected car is spawned on an object named "Podium",
 * and Update orbits InsetCamera around it while OnGUI fits the camera's viewport into the car
 * panel. Loading a profile or switching cars destroys the preview and nulls it, so the next
 * edit-mode OnGUI spawns a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;

public class GI_ProfileGUIManager : MonoBehaviour
{
	
	/// <summary>
	/// Chooses which screen OnGUI draws and is changed at runtime by the buttons; Awake fetches the
	/// profile list only when the component starts in LoadCreateProfile mode.
	/// </summary>
	public GI_GUIProfileDisplayMode DisplayMode;
	
	public GUISkin MySkin;
	public Texture2D BackgroundTexture;
	
	
	public Texture2D HeaderGraphic;
	/// <summary>
	/// Raises the header graphic; in list mode it is subtracted a second time when placing the
	/// content below the header.
	/// </summary>
	public float HeaderOffset;
	/// <summary>
	/// Used only in edit mode, to pull the content up under the header graphic.
	/// </summary>
	public float HeaderOverlap;
	
	public Texture2D Completed;
	public Texture2D GoldCup;
	public Texture2D SilverCup;
	public Texture2D BronzeCup;
	
	/// <summary>
	/// Degrees per second added to _orbitAngle; a negative value makes the angle shrink and then
	/// wrap.
	/// </summary>
	public float OrbitSpeed = -5f;
	/// <summary>
	/// The x component is the distance along the car's local z axis and y is the height, so the
	/// default (-4, -2) becomes local (0, -2, -4).
	/// </summary>
	public Vector2 CameraOffset = new Vector2(-4, -2f);
	public Vector3 LookAtOffset = new Vector3(0, .3f, 0f);
	
	public Camera InsetCamera;
	public Texture2D StatsBarTexture;
	
	private GI_GameManager _gameManager;
	/// <summary>
	/// Holds "Back" until the saving branch of ShowEditPlayerProfile consumes it.
	/// </summary>
	private string _lastButtonPressed = string.Empty;
	/// <summary>
	/// Once set, which only the Back button does, both screens stop drawing their controls.
	/// </summary>
	private bool _loadingScene;
	/// <summary>
	/// Vertical letterbox margin in screen pixels, recomputed on every OnGUI call; it goes negative
	/// when the screen is wider than 16:9 (2560x1080 gives (1080 - 1440) / 2 = -180).
	/// </summary>
	private float _offset;	

	/// <summary>
	/// Layout-to-screen scale factors, also reused to place the inset camera's viewport.
	/// </summary>
	private float _rx;
	private float _ry;

	/// <summary>
	/// Orbit angle in degrees, kept between 0 and 360 and reset to 125 each time a preview car is
	/// spawned.
	/// </summary>
	private float _orbitAngle = 140;

	private GameObject _playerPrefab;
	private Car _playerCarScript;
	/// <summary>
	/// Index of the car being previewed; it can differ from the game manager's current index until
	/// Accept Offer is pressed.
	/// </summary>
	private int _currentlySelectedCar;
	
	/// <summary>
	/// Profile list shown in list mode, refreshed in Awake and when Change Profile is pressed.
	/// </summary>
	private List<GI_PlayerProfile> _playerProfiles = new List<GI_PlayerProfile>();
	private Vector2 _scrollPos = Vector2.zero;
	
	// Use this for initialization
	void Awake()
	{
		// The singleton may be null, so manager calls throughout are guarded or skipped.
		_gameManager = GI_GameManager.instance;	
		_loadingScene = false;
		
		if (_gameManager != null)
		{
			_currentlySelectedCar = _gameManager.GetCurrentPlayerPrefabIndex();
			if (DisplayMode == GI_GUIProfileDisplayMode.LoadCreateProfile)
			{
				_playerProfiles = _gameManager.GetProfileDirectoryInfo();
			}
		}
	}
	
	void Start()
	{
		// Requests an interstitial ad when the screen starts.
		AdinCube.Interstitial.Show();
	}
	
	void Update()
	{
		if (DisplayMode == GI_GUIProfileDisplayMode.EditProfile)
		{
			// Orbiting needs both the camera and a spawned preview car, so nothing moves until
			// ShowEditPlayerProfile has spawned one.
			if ((InsetCamera != null) && (_playerPrefab != null))
			{
				_orbitAngle += OrbitSpeed * Time.deltaTime;
				// A single wrap step is enough as long as one frame's change stays under 360
				// degrees.
				if (_orbitAngle > 360)
				{
					_orbitAngle -= 360;
				}
				else if (_orbitAngle < 0f)
				{
					_orbitAngle += 360;
				}
				
				Vector3 CameraOffsetPlayer = _playerPrefab.transform.TransformDirection(new Vector3(0f, CameraOffset.y, CameraOffset.x));
				
				// The position is reset every frame before the rotation, so _orbitAngle acts as an
				// absolute angle instead of stacking up rotations.
				InsetCamera.transform.position = _playerPrefab.transform.position + CameraOffsetPlayer;
				InsetCamera.transform.RotateAround(_playerPrefab.transform.position, Vector3.up, _orbitAngle);
				
				Quaternion LookAtRotation = new Quaternion();
				LookAtRotation.SetLookRotation((_playerPrefab.transform.position + LookAtOffset) - InsetCamera.transform.position); // we want the camera to look at something, not the direction something is facing
				InsetCamera.transform.rotation = LookAtRotation;
			}
		}
	}
	
	void OnGUI()
	{

		// Forces the cursor visible on every GUI pass.
		ControlFreak2.CFCursor.visible = true;
		

		GUI.skin = MySkin;
		
		// Height of the 16:9 layout at the current screen width; a 1920x1200 screen gives 1080 and
		// a margin of 60 above and below.
		float GUIHeight = 1080 * ((float)Screen.width / 1920);
		_offset = (Screen.height - GUIHeight) / 2;
		
		if (BackgroundTexture)
		{
			Rect rect = new Rect(0, _offset, Screen.width, GUIHeight);
			GUI.DrawTexture(rect, BackgroundTexture);
		}
		
		// _ry uses the letterboxed height when the screen is taller than 16:9, and otherwise the
		// full screen height, so a 2560x1080 screen gives _rx 1.333 and _ry 1.0 and squeezes the
		// layout vertically.
		_rx = Screen.width / 1920f;
		if (_offset >= 0)
		{
			_ry = GUIHeight/ 1080f;
		}
		else
		{
			_ry = Screen.height / 1080f;
		}
		
		Matrix4x4 oldMat = GUI.matrix;
		// The translation clamps a negative margin to zero, so content never starts above the top
		// of the screen.
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, Mathf.Max(_offset, 0f), 0f), Quaternion.identity, new Vector3(_rx, _ry, 1f));
		
		
		
		switch (DisplayMode)
		{
		case GI_GUIProfileDisplayMode.EditProfile:
			ShowEditPlayerProfile();
			break;
		case GI_GUIProfileDisplayMode.LoadCreateProfile:
			ShowLoadCreatePlayerProfile();
			break;
		}
		
		// Restores the matrix so other GUI drawn after this one is not scaled.
		GUI.matrix = oldMat;
	}
	
	private void ShowLoadCreatePlayerProfile()
	{
		
		float graphicHeight = 0;
		float _offsetHeight = -HeaderOffset;
		if (HeaderGraphic)
		{
			// Header width is fixed at 950 layout units and its height keeps the texture's aspect;
			// a 500x250 texture becomes 950x475.
			graphicHeight = 950f * ((float)HeaderGraphic.height / (float)HeaderGraphic.width);
			GUI.DrawTexture(new Rect(0, _offsetHeight, 950, graphicHeight), HeaderGraphic);
		}
		
		_offsetHeight += graphicHeight - HeaderOffset + 60f;
		
		if (!_loadingScene)
		{
			// Each group header spans three 111-unit medal columns (333 in total), matching the
			// row labels drawn below.
			GUI.Box (new Rect (500, _offsetHeight, 332, 80), "Seasons", "Table Header");
			GUI.Box (new Rect (835, _offsetHeight, 332, 80), "Tournaments", "Table Header");
			GUI.Box (new Rect (1169, _offsetHeight, 332, 80), "Races", "Table Header");
			
			_offsetHeight += 80;
			
			GUI.Box (new Rect (60, _offsetHeight, 1800, 505), "");
			
			// tutorial About box that leads onto the ones above
			GUI.Box (new Rect (60, _offsetHeight + 505, 1800, 40), "Select a profile to load from the above list.");	
			
			GUI.Label(new Rect(60, _offsetHeight, 285, 50), "Driver's Name", "Profile List Header");
			
			GUI.Label(new Rect(340, _offsetHeight, 155, 50), "Difficulty", "Profile List Header");
			
			// Serves only as a row of nine cup icons over the medal columns; the selection it
			// returns is discarded.
			GUI.SelectionGrid(new Rect(500, _offsetHeight, 1000, 50), 0, new GUIContent[]{new GUIContent(GoldCup), new GUIContent(SilverCup), new GUIContent(BronzeCup),
															   												  new GUIContent(GoldCup), new GUIContent(SilverCup), new GUIContent(BronzeCup),
															   											      new GUIContent(GoldCup), new GUIContent(SilverCup), new GUIContent(BronzeCup)}, 9, "Profile List header");
			GUI.Label(new Rect(1505, _offsetHeight, 285+10, 50), "File", "Profile List Header");
			
			//======================================================================================
			
			_offsetHeight += 80;
			
			// The content rect starts at the same y as the view, so rows are placed with absolute
			// _offsetHeight values; each profile takes 60 units, a 50-unit row plus a 10-unit gap.
			_scrollPos = GUI.BeginScrollView(new Rect(60, _offsetHeight, 1800+20, 410), _scrollPos, new Rect(60, _offsetHeight, 1800, 60 * _playerProfiles.Count));
			if (_gameManager != null)
			{
				foreach (GI_PlayerProfile p in _playerProfiles)
				{
					string itemStyle = "Table Row";
					string centeredItemStyle = "Table Row Centered";
					// Highlights the profile the manager currently has loaded by comparing file
					// names.
					if (p.FileName == _gameManager.GetPlayerProfileFileName())
					{
						itemStyle = "Selected Table Row";
						centeredItemStyle = "Selected Table Row Centered";
					}
					
					GUI.Label(new Rect(60, _offsetHeight, 285, 50), p.Name, itemStyle);
					
					GUI.Label(new Rect(60 + 285, _offsetHeight, 155, 50), p.Difficulty.ToString(), itemStyle);
					
					GUI.Label(new Rect(500, _offsetHeight, 111, 50), p.GoldSeasons.ToString(), centeredItemStyle);
					GUI.Label(new Rect(500 + 111, _offsetHeight, 111, 50), p.SilverSeasons.ToString(), centeredItemStyle);
					GUI.Label(new Rect(500 + 222, _offsetHeight, 111, 50), p.BronzeSeasons.ToString(), centeredItemStyle);
					
					GUI.Label(new Rect(500 + 333, _offsetHeight, 111, 50), p.GoldTournaments.ToString(), centeredItemStyle);
					GUI.Label(new Rect(500 + 444, _offsetHeight, 111, 50), p.SilverTournaments.ToString(), centeredItemStyle);
					GUI.Label(new Rect(500 + 555, _offsetHeight, 111, 50), p.BronzeTournaments.ToString(), centeredItemStyle);
					
					GUI.Label(new Rect(500 + 666, _offsetHeight, 111, 50), p.GoldRaces.ToString(), centeredItemStyle);
					GUI.Label(new Rect(500 + 777, _offsetHeight, 111, 50), p.SilverRaces.ToString(), centeredItemStyle);
					GUI.Label(new Rect(500 + 888, _offsetHeight, 111, 50), p.BronzeRaces.ToString(), centeredItemStyle);
					
					GUI.Label(new Rect(1505, _offsetHeight, 285+10, 50), p.FileName, itemStyle);
					
					// An unlabelled full-width button over the row turns the whole row into a
					// click target.
					if (GUI.Button(new Rect(0, _offsetHeight, 1800, 50), "", "Selectable Item"))
					{
						_gameManager.LoadPlayerProfile(p.FileName);
						DisplayMode = GI_GUIProfileDisplayMode.EditProfile;
						// The preview is discarded so edit mode respawns the car for the newly
						// loaded profile.
						Destroy(_playerPrefab);
						_playerPrefab = null;
						_playerCarScript = null;
						
						// Re-read because the loaded profile may race for a different team.
						_currentlySelectedCar = _gameManager.GetCurrentPlayerPrefabIndex();
					}
					
	                _offsetHeight += 60;
	            }
			}
			
			GUI.EndScrollView();
			
			//======================================================================================
			
			if (GUI.Button(new Rect(200, 900, 300, 50), "Create New profile") && _gameManager != null)
			{
				// The new profile is loaded immediately, and the screen then goes to edit mode
				// with the same reset as loading from the list.
				string newFile = _gameManager.CreateNewPlayerProfile();
				_gameManager.LoadPlayerProfile(newFile);
				DisplayMode = GI_GUIProfileDisplayMode.EditProfile;
				Destroy(_playerPrefab);
				_playerPrefab = null;
				_playerCarScript = null;
				_currentlySelectedCar = _gameManager.GetCurrentPlayerPrefabIndex();
			}
			
			if (GUI.Button(new Rect(810, 900, 300, 50), "Delete Active Profile") && _gameManager != null)
			{
				// After the delete the screen goes straight to edit mode, showing whatever profile
				// the manager then reports.
				_gameManager.DeletePlayerProfile();
				DisplayMode = GI_GUIProfileDisplayMode.EditProfile;
				Destroy(_playerPrefab);
				_playerPrefab = null;
				_playerCarScript = null;
				_currentlySelectedCar = _gameManager.GetCurrentPlayerPrefabIndex();
			}
			
			if (GUI.Button(new Rect(1420, 900, 300, 50), "View Profile") && _gameManager != null)
			{
				// Switches modes without touching the preview, so an existing car instance is
				// kept.
				DisplayMode = GI_GUIProfileDisplayMode.EditProfile;
			}
		}
	}
	
	private void ShowEditPlayerProfile()
	{
		if (_gameManager == null)
		{
			return;
		}
		
		// Spawns the preview lazily, only while playing and only when no instance exists; the car
		// buttons rely on this to respawn after they destroy it.
		if ((_playerPrefab == null) && Application.isPlaying)
		{
			// Without an object named "Podium" no preview is spawned, and Update leaves the camera
			// alone.
			GameObject podium = GameObject.Find("Podium");
			if ((podium != null) && (_gameManager.GetPlayerPrefab(_currentlySelectedCar) != null))
			{
				_playerPrefab = Instantiate(_gameManager.GetPlayerPrefab(_currentlySelectedCar), podium.transform.position, podium.transform.rotation) as GameObject;
				if (_playerPrefab != null)
				{
					
					// Disables every SoundController found in the scene once a car is spawned, the
					// new preview included.
					SoundController[] soundControllers = FindObjectsOfType(typeof(SoundController)) as SoundController[];
					foreach(SoundController sc in soundControllers)
					{
						sc.enabled = false;
					}
					
					_playerCarScript = _playerPrefab.GetComponent<Car>();
					_orbitAngle = 125;
				}
			}
		}
		
		float graphicHeight = 0;
		float _offsetHeight = -HeaderOffset;
		if (HeaderGraphic)
		{
			graphicHeight = 950f * ((float)HeaderGraphic.height / (float)HeaderGraphic.width);
			GUI.DrawTexture(new Rect(0, _offsetHeight, 950, graphicHeight), HeaderGraphic);
		}
		
		if (!_loadingScene)
		{
			// Edit mode places content using HeaderOverlap alone, instead of the list screen's
			// second HeaderOffset and 60-unit gap.
			_offsetHeight += graphicHeight - HeaderOverlap;
			
			GUI.Box (new Rect (60, _offsetHeight, 1800, 77), "History & Achievements ", "Table Header");
			
			_offsetHeight += 77;

			
			GUI.Box (new Rect (60, _offsetHeight, 1800, 344), ""); 
			
			GUI.BeginGroup(new Rect(60, _offsetHeight, 1800, 344));
			// A five-column grid with icons in its first row and captions in its second; the first
			// column is left blank above the row names.
			GUI.SelectionGrid(new Rect(0, 0, 1800, 125), 0, new GUIContent[]{new GUIContent(""), new GUIContent(Completed), new GUIContent(GoldCup),new GUIContent(SilverCup),new GUIContent(BronzeCup), 
				new GUIContent(""), new GUIContent("Completed"),new GUIContent("Gold"),new GUIContent("Silver"),new GUIContent("Bronze")}, 5, "Table Image Column Heads");

			// Fifteen strings fill three rows of five cells: row name, total count, then gold,
			// silver and bronze.
			string[] statsInfo = new string[] 
			{"Seasons", _gameManager.GetPlayerSeasonCount().ToString(), _gameManager.GetPlayerGoldSeasons().ToString(), _gameManager.GetPlayerSilverSeasons().ToString(), _gameManager.GetPlayerBronzeSeasons().ToString(), 
			 "Tournaments", _gameManager.GetPlayerTournamentCount().ToString(), _gameManager.GetPlayerGoldTournaments().ToString(), _gameManager.GetPlayerSilverTournaments().ToString(), _gameManager.GetPlayerBronzeTournaments().ToString(),
			 "Races", _gameManager.GetPlayerRaceCount().ToString(), _gameManager.GetPlayerGoldRaces().ToString(), _gameManager.GetPlayerSilverRaces().ToString(),	_gameManager.GetPlayerBronzeRaces().ToString()
			 };
			
			GUI.SelectionGrid(new Rect(0, 122, 1800, 210), 0, statsInfo, 5, "Table Row Centered");

			GUI.EndGroup();
			
			//===================================================================================================
			_offsetHeight += 344 + 51;
			
			GUI.Box (new Rect (60, _offsetHeight, 660, 327), "Currently Selected Car");
			GUI.Box (new Rect (60 + 660 + 15, _offsetHeight, 400, 327 + 30), "Car Configuration", "Info Text Box");
			
			_offsetHeight += 25;
			
			float efficiencyRating = 0f;
			float gearRatiosRating = 0f;
			float handlingRating = 0f;
			
			if (_playerCarScript != null)
			{
				// Each rating is rounded to the nearest twelfth and then clamped to 0..1; 0.55
				// becomes round(6.6) / 12 = 7 / 12, about 0.583.
				efficiencyRating = Mathf.Round(_playerCarScript.GetEfficiencyRating()*12) /12;
				handlingRating = Mathf.Round(_playerCarScript.GetHandlingRating()*12) /12;
				gearRatiosRating = Mathf.Round(_playerCarScript.GetGearRatiosRating()*12) /12;
				
				efficiencyRating = Mathf.Clamp01(efficiencyRating);
				gearRatiosRating = Mathf.Clamp01(gearRatiosRating);
				handlingRating = Mathf.Clamp01(handlingRating);
			}
			
			
			GUI.Label(new Rect(745, _offsetHeight + 26, 120, 35), "Efficiency", "Stats Bar Label");
			GUI.Label(new Rect(745, _offsetHeight + 26 + 31, 120, 35), "Handling", "Stats Bar Label");
			GUI.Label(new Rect(745, _offsetHeight + 26 + 31 + 32, 120, 35), "Gears", "Stats Bar Label");
			
			_offsetHeight += 10;
			
			// Bar width and texture coordinates use the same fraction, so the texture is cropped
			// rather than stretched; 0.583 gives a bar about 155 units wide.
			GUI.DrawTextureWithTexCoords(new Rect(860, _offsetHeight + 26, 266 * efficiencyRating, 22), StatsBarTexture, new Rect(0f,0f,efficiencyRating,1f));
			GUI.DrawTextureWithTexCoords(new Rect(860, _offsetHeight + 26 + 31, 266 * handlingRating, 22), StatsBarTexture, new Rect(0f,0f,handlingRating,1f));
			GUI.DrawTextureWithTexCoords(new Rect(860, _offsetHeight + 26 + 63, 266 * gearRatiosRating, 22), StatsBarTexture, new Rect(0f,0f,gearRatiosRating,1f));
			
			// Checked in priority order: already on this team, reputation below the team's
			// requirement, a stage other than zero, and only then an offer that can be accepted.
			if (_gameManager.GetCurrentPlayerPrefabIndex() == _currentlySelectedCar)
			{
				GUI.Box(new Rect(60+ 695, _offsetHeight + 26 + 116, 360, 252), "You are currently racing for " + _gameManager.GetPlayerPrefabName(_currentlySelectedCar), "Info Text");
			}
			else if (_gameManager.GetPlayerReputation() < (long)_gameManager.GetPlayerPrefabReputation(_currentlySelectedCar))
			{
				GUI.Box(new Rect(60+ 695, _offsetHeight + 26 + 116, 360, 252), _gameManager.GetPlayerPrefabName(_currentlySelectedCar) + " are not currently seeking to recruit you.", "Info Text");
			}
			else if (_gameManager.GetCurrentStage() != 0)
			{
				GUI.Box(new Rect(60+ 695, _offsetHeight + 26 + 116, 360, 252), _gameManager.GetPlayerPrefabName(_currentlySelectedCar) + " would like you to join their team.\n\nYou can not switch teams in the middle of a tournament.", "Info Text");
			}
			else
			{
				GUI.Box(new Rect(60+ 695, _offsetHeight + 26 + 116, 360, 252), _gameManager.GetPlayerPrefabName(_currentlySelectedCar) + " would like you to join their team.", "Info Text");
				if (GUI.Button(new Rect(60 + 770, _offsetHeight + 224 + 36, 200, 47), "Accept Offer"))
				{
					// After this the first branch matches on the next frame and the button
					// disappears.
					_gameManager.SetCurrentPlayerPrefabIndex(_currentlySelectedCar);
				}
			}
			
			if (InsetCamera != null)
			{
				// Camera viewports are measured in screen pixels from the bottom edge, so y is the
				// screen height minus the top margin minus the scaled panel top and the 294-unit
				// panel height.
				InsetCamera.pixelRect =  new Rect(70f * _rx, ((Screen.height - Mathf.Max(_offset,0f)) - (294 * _ry) -  (_offsetHeight * _ry)),
					(640) * _rx, (294) * _ry);
				// Renders the inset camera into that viewport straight away, on every call that
				// reaches this line.
				InsetCamera.Render();
			}
			
			
			
			// The banner sits over the car view, and nothing is shown when the previewed car is
			// already the player's team.
			if (_gameManager.GetPlayerReputation() < (long)_gameManager.GetPlayerPrefabReputation(_currentlySelectedCar) && _gameManager.GetCurrentPlayerPrefabIndex() != _currentlySelectedCar)
			{
				// The shadow copy is drawn 6 units to the right first, so the main label lands on
				// top of it.
				GUI.Label(new Rect(60+6, _offsetHeight + 26 + 46, 660, 100), "No Offer", "Waiting Shadow");
				GUI.Label(new Rect(60, _offsetHeight + 26 + 46, 660, 100), "No Offer", "Waiting");
			}
			else if ((_currentlySelectedCar != _gameManager.GetCurrentPlayerPrefabIndex()) && _gameManager.GetPlayerReputation() >= (long)_gameManager.GetPlayerPrefabReputation(_currentlySelectedCar))
			{
				GUI.Label(new Rect(60+6, _offsetHeight + 26 + 46, 660, 100), "Offer Available", "Waiting Shadow");
				GUI.Label(new Rect(60, _offsetHeight + 26 + 46, 660, 100), "Offer Available", "Waiting");
			}
			
			if (GUI.Button(new Rect(60+10, 935, 40, 77), "<"))
			{
				// The index wraps around; with four cars, "<" from 0 goes to 3 and ">" from 3 goes
				// to 0.
				_currentlySelectedCar--;
				if (_currentlySelectedCar < 0)
				{
					_currentlySelectedCar = _gameManager.GetPlayerPrefabCount() - 1;
				}
				// The preview is destroyed so the next pass spawns the newly selected car.
				Destroy(_playerPrefab);
				_playerPrefab = null;
				_playerCarScript = null;
			}
			if (GUI.Button(new Rect(60+600+10, 935, 40, 77), ">"))
			{
				_currentlySelectedCar++;
				if (_currentlySelectedCar > (_gameManager.GetPlayerPrefabCount() - 1))
				{
					_currentlySelectedCar = 0;
				}
				Destroy(_playerPrefab);	
				_playerPrefab = null;
				_playerCarScript = null;
			}
			
			GUI.Box(new Rect(60+ 50, 939, 560, 75), _gameManager.GetPlayerPrefabName(_currentlySelectedCar), "Box Overlay");
			GUI.Box(new Rect(60+ 50, 1023, 560, 35), "Profile File : " + _gameManager.GetPlayerProfileFileName());
			
			
			//===================================================================================================
			_offsetHeight -= 35;
			GUI.Label(new Rect(60+ 1100, _offsetHeight, 250, 67), "Driver Name", "Input Label");
			GUI.Label(new Rect(60 + 1100 + 250, _offsetHeight, 50, 67), ":", "Input Label");
			// The text field caps input at 20 characters, and its value is written back to the
			// manager on every GUI pass.
			_gameManager.SetPlayerName(GUI.TextField(new Rect(60+ 1100 + 300, _offsetHeight, 400, 67), _gameManager.GetPlayerName(), 20));
			
			_offsetHeight += 67;
			GUI.Label(new Rect(60+ 1100, _offsetHeight, 250, 67), "Reputation", "Input Label");
			GUI.Label(new Rect(60 + 1100 + 250, _offsetHeight, 50, 67), ":", "Input Label");
			GUI.Label(new Rect(60+ 1100 + 300, _offsetHeight, 400, 67), _gameManager.GetPlayerReputation().ToString(), "Input Label");
			
			_offsetHeight += 67;
			GUI.Label(new Rect(60+ 1100, _offsetHeight, 250, 67), "Difficulty", "Input Label");
			GUI.Label(new Rect(60 + 1100 + 250, _offsetHeight, 50, 67), ":", "Input Label");
			GUI.Label(new Rect(60 + 1100 + 340, _offsetHeight, 320, 67), _gameManager.GetDifficultyString(), "Input Label Center");
			
			if (GUI.Button(new Rect(60 + 1100 + 300, _offsetHeight, 40, 67), "<"))
			{
				_gameManager.DecreaseDifficulty();
			}
			if (GUI.Button(new Rect(60 + 1100 + 600 + 60, _offsetHeight, 40, 67), ">"))
			{
				_gameManager.IncreaseDifficulty();
			}
			
			
			_offsetHeight += 100;
			
			//===================================================================================================
			if (GUI.Button(new Rect(60 + 1100, _offsetHeight + 30, 250, 100), "Change Profile"))
			{
				// Saves first, then refreshes the list so the edits show in the table.
				_gameManager.SavePlayerProfile(false);
				_playerProfiles = _gameManager.GetProfileDirectoryInfo();
				DisplayMode = GI_GUIProfileDisplayMode.LoadCreateProfile;
			}
			
			if (GUI.Button(new Rect(60 + 1100 + 250 + 200, _offsetHeight + 30, 250, 100), "Back"))
			{
				// Back only sets flags; the save and GoBack run on a later OnGUI call, in the
				// branch that draws the saving notice.
				_loadingScene = true;
				_lastButtonPressed = "Back";
			}
		
		}
		else
		{
			GUI.Box (new Rect (684, 503, 500, 117), "Saving Profile", "Waiting Shadow"); 
			GUI.Box (new Rect (690, 498, 500, 117), "Saving Profile", "Waiting"); 
			GUI.Box (new Rect (690,630,500,30), "Please do not Quit While Saving"); 
			
			if (_lastButtonPressed == "Back")
			{
				// This branch runs on every OnGUI call while loading, so the button is cleared to
				// save and go back once.
				_lastButtonPressed = string.Empty;
				_gameManager.SavePlayerProfile(false);
				_gameManager.GoBack();
			}
		}		
	}
}
