/*
 * Draws the post-race results screens with immediate-mode GUI on a fixed 1920x1080 layout that is
 * scaled to the real screen. There are screens for race standings, lap times, tournament
 * standings, season standings and qualifying times. Awake sorts the game manager's shared
 * competitor list for the starting DisplayMode, and each table then lists that list in its current
 * order. OnGUI sets the scale matrix, works out whether a trophy or tournament-win scene should
 * follow, and hands off to the panel for the current mode. The toggle buttons re-sort the list and
 * switch DisplayMode. Continue sets LoadingScene, and the next GUI passes ask the game manager to
 * move on to the next screen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// With this attribute OnGUI also runs in the editor. Every GameManager access is null-checked, so
/// the layout can still draw when no manager is present.
/// </summary>
[ExecuteInEditMode]
public class GI_ResultsGUIManager : MonoBehaviour
{

	public GI_GUIResultsDisplayMode DisplayMode;
	public GI_GUIResultsFitMode FitMode;
	public GUISkin MySkin;
	public Texture2D BackgroundTexture;
	public Texture2D HeaderGraphic;
	public float HeaderOffset;
	public float HeaderOverlap;
	/// <summary>
	/// Set to "Continue" by the tournament panel's Continue button. The loading branch checks this
	/// value before it advances to the next stage, tournament or trophy room.
	/// </summary>
	private string LastButtonPressed = string.Empty;

	public float TrackImageWidth = 1150;
	public Vector2 TrackImagePos = new Vector2(770, 25);
	/// <summary>
	/// Taken from the current track info the first time the qualifying panel draws, then kept.
	/// </summary>
	private Texture2D TrackImage = null;

	private GI_GameManager GameManager;
	private GI_RaceCameraManager CameraManager;

	/// <summary>
	/// Once true, the results panels stop drawing their tables and show the loading box instead.
	/// Nothing in this class sets it back to false.
	/// </summary>
	private bool LoadingScene = false;
	private float Offset = 0;
	/// <summary>
	/// Horizontal and vertical scale from the 1920x1080 layout to the screen. They are recomputed
	/// in each OnGUI call and reused to place the camera viewport.
	/// </summary>
	private float rx = 0, ry = 0;
	/// <summary>
	/// Last viewport sent to the camera manager. It lets the qualifying panel call SetViewportRect
	/// only when the scaled rectangle changes, for example after a resize.
	/// </summary>
	private Rect OldViewportRect = new Rect(0, 0, 0, 0);

	/// <summary>
	/// Seconds since Awake, counted up in Update. It decides how long the "Loading Track Preview"
	/// box stays on screen.
	/// </summary>
	private float LoaderTimer = 0;
	public float LoaderMessageDuration = 2;

	private GI_Track TrackInfo;
	private GI_Race RaceInfo;
	private GI_Tournament TournamentInfo;
	private Vector2 InfoScrollPos = Vector2.zero;

	/// <summary>
	/// Cleared in Awake when the player already has a finite qualifying time. The qualifying screen
	/// then offers only the race session.
	/// </summary>
	private bool AllowQualify = true;

	private bool ShowCutSceneOnExit = false;

	/// <summary>
	/// Resets the per-screen state and sorts the competitor list to match the starting DisplayMode.
	/// This sort must happen before the first OnGUI, because the tables number their rows by list
	/// order.
	/// </summary>
	void Awake()
	{
		GameManager = GI_GameManager.instance;
		LoadingScene = false;
		LoaderTimer = 0;
		TrackInfo = null;
		RaceInfo = null;
		TournamentInfo = null;
		InfoScrollPos = Vector2.zero;

		if (GameManager != null)
		{
			// An unset qualifying time is float.PositiveInfinity, so any other value means the
			// player has already qualified.
			if (GameManager.GetPlayerQualifyingTime() != float.PositiveInfinity)
			{
				AllowQualify= false;
			}
			switch(DisplayMode)
			{
				case GI_GUIResultsDisplayMode.RaceStandings:	GameManager.SortCompetitorsByRacePosition();	break;
				case GI_GUIResultsDisplayMode.TournamentStandings:	GameManager.SortCompetitorsByTournamentPosition();	break;
				case GI_GUIResultsDisplayMode.SeasonStandings:	GameManager.SortCompetitorsBySeasonPosition();	break;
				case GI_GUIResultsDisplayMode.QualifyingTimes:	GameManager.SortCompetitorsByQualifyingTimes();	break;
				case GI_GUIResultsDisplayMode.LapTimes:	GameManager.SortCompetitorsByRaceLapTimes();	break;
			}
		}
	}

	void Start(){
	
		// Requests an interstitial ad once, when the component starts.
		AdinCube.Interstitial.Show ();
	}
	void Update()
	{
		LoaderTimer+=Time.deltaTime;
	}

	void OnGUI()
	{
		ControlFreak2.CFCursor.visible = true;
		GUI.skin = MySkin;

		float aspect;

		// Offset mode keeps a 16:9 area at full screen width and centres it vertically. At
		// 1920x1200: aspect = 1080*(1920/1920) = 1080 and Offset = (1200-1080)/2 = 60. At
		// 1920x1000, Offset is -40 and the content overflows instead.
		if (FitMode == GI_GUIResultsFitMode.Offset)
		{
			aspect = 1080*(Screen.width/1920f);
			Offset =  (Screen.height - aspect)/2f;
		}
		else
		{
			aspect = Screen.height;
			Offset = 0;
		}

		if (BackgroundTexture)
		{
			Rect bRect = new Rect(0,Offset,Screen.width,aspect);
			GUI.DrawTexture(bRect,BackgroundTexture);
		}

		rx = Screen.width/1920f;

		// With a positive offset the vertical scale follows the 16:9 area (1080/1080 = 1 in the
		// example above). With a negative offset, or in the other fit mode, it stretches to the
		// full screen height (1000/1080 for 1920x1000).
		if (FitMode == GI_GUIResultsFitMode.Offset && Offset >= 0)
		{
			ry = aspect/1080f;
		}
		else
		{
			ry = Screen.height/1080f;
		}

		Matrix4x4 oldMatrix = GUI.matrix;
		// The translation is clamped at zero, so a negative Offset never pushes content above the
		// screen top. The old matrix is restored after the panel draws, so other GUI code is not
		// affected.
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,Mathf.Max(Offset,0),0), Quaternion.identity, new Vector3(rx, ry, 1));

		switch(DisplayMode)
		{
			case GI_GUIResultsDisplayMode.RaceStandings:
			case GI_GUIResultsDisplayMode.LapTimes:
				if (GameManager != null)
				{
					// A placement of 1 to 3 in the current tournament marks a podium. The flag is
					// re-evaluated on every GUI pass and decides which screen Continue leads to.
					int pos = GameManager.GetCurrentSeasonalPlacement(GameManager.GetCurrentTournament());
					if (pos>0 &&  pos<4)
					{
						ShowCutSceneOnExit = true;
					}
				}
			ShowRaceResults();
			break;
			case  GI_GUIResultsDisplayMode.TournamentStandings:
			case  GI_GUIResultsDisplayMode.SeasonStandings:
				// Once the number of recorded seasonal placements matches the number of
				// tournaments, the season is complete and leaving this screen opens the trophy
				// room.
				if (GameManager != null && GameManager.GetCurrentSeasonalPlacementsCount() == GameManager.GetTournamentCount())
				{
					ShowCutSceneOnExit = true;
				}
			ShowTournamentResults();
			break;
			case GI_GUIResultsDisplayMode.QualifyingTimes:
			ShowQualifyingResults();
			break;
		}

		GUI.matrix = oldMatrix;
	}

	/// <summary>
	/// Builds the pre-race screen: tournament and stage header, track image, camera preview
	/// viewport, track summary, scrollable description, and qualifying table. Below them are
	/// buttons that start a qualifying or race session.
	/// </summary>
	private void ShowQualifyingResults()
	{
		if (!LoadingScene)
		{
			if (GameManager != null)
			{
				// Track, race and tournament info are fetched once and cached in fields. The track
				// image is read from the track info in the same step, so it assumes the track info
				// is not null.
				if (TrackInfo == null)
				{
					TrackInfo = GameManager.GetCurrentTrackInfo();
					TrackImage = TrackInfo.Image;
				}
				if (RaceInfo == null)
				{
					RaceInfo = GameManager.GetCurrentRaceInfo();
				}
				if (TournamentInfo == null)
				{
					TournamentInfo = GameManager.GetCurrentTournamentInfo();
				}
			}

			CameraManager = GI_RaceCameraManager.instance;
			if (CameraManager != null)
			{
				// The viewport is scaled by rx and ry by hand. It goes to the camera manager, not
				// to a GUI call, so GUI.matrix does not touch it. At 960 px width, rx = 0.5 and x
				// becomes 420.
				if (OldViewportRect.x != 840*rx
					|| OldViewportRect.y != 250*ry
					|| OldViewportRect.width != 600*rx
					|| OldViewportRect.height != 550*ry)
				{
					Rect  r = new Rect(840*rx,250*ry,600*rx,550*ry);
					CameraManager.SetViewportRect(r);
					OldViewportRect = r;
				}
			}
			// The box covers the preview for the first LoaderMessageDuration seconds. It stays up
			// for good when there is no camera manager.
			if (CameraManager == null || LoaderTimer < LoaderMessageDuration)
			{
				GUI.Box(new Rect(850,570,570,80), "Loading Track Preview", "Box Overlay");
			}

			GUI.Box(new Rect(0,0,1920,214), string.Empty, "Info Text Box");


			if (TrackImage != null)
			{
				// The height keeps the image's aspect ratio at the configured width. A 400x200
				// image at width 1150 is drawn 575 high.
				float aspect = (TrackImageWidth*(TrackImage.height/(float)TrackImage.width));
				GUI.DrawTexture(new Rect(TrackImagePos.x,TrackImagePos.y,TrackImageWidth,aspect),TrackImage);
			}

			if (TournamentInfo != null)
			{
				GUI.Label(new Rect(66,16,1806,106),TournamentInfo.Name,"Page Header Shadow");
				GUI.Label(new Rect(60,10,1800,100),TournamentInfo.Name,"Page Header");
			}


			if (GameManager != null && TrackInfo != null)
			{
				GUI.Label(new Rect(66,116,1806,126),"Stage "+(GameManager.GetCurrentStage()+1)+"/"+GameManager.GetCurrentStageCount()+ " : "+ TrackInfo.DisplayName,"Page Header Shadow");
				GUI.Label(new Rect(60,110,1800,120),"Stage "+(GameManager.GetCurrentStage()+1)+"/"+GameManager.GetCurrentStageCount()+ " : "+ TrackInfo.DisplayName,"Page Header");
			}


			GUI.Label(new Rect(1500, 440, 300,50),   "Track Summary","Handwriting Header");
			if (GameManager != null&& RaceInfo != null && TrackInfo != null)
			{
				// Eight label and value pairs in two columns. Race length is lap length times the
				// lap count.
				GUI.SelectionGrid(new Rect(1500, 500, 300, 277),0,new string[] {
					"Track",TrackInfo.DisplayName,
					"Location",TrackInfo.Location,
					"Race Length",(TrackInfo.Length * RaceInfo.Laps).ToString() +" Miles",
					"Lap Length",TrackInfo.Length+" Miles",
					"Laps",RaceInfo.Laps.ToString(),
					"TOD",RaceInfo.TimeOfDay.ToString(),
					"Weather",RaceInfo.Weather.ToString(),
					"Visibility",RaceInfo.Visibility.ToString(),
				}, 2,"Handwriting");
			}


			if (TrackInfo != null)
			{
				GUI.Box(new Rect(840,836,1000,67),"About "+TrackInfo.DisplayName, "Box Overlay");
				GUI.Box(new Rect(840,899,1020,171), string.Empty);

				// The text height is measured at the inner width of 980. The scroll view's content
				// rect then matches it, plus 15 of padding, and scrolls only when the description
				// is taller than the 156-high view.
				float h = GUI.skin.GetStyle("Info Text").CalcHeight(new GUIContent(TrackInfo.Description), 980);
				InfoScrollPos = GUI.BeginScrollView (new Rect (850, 908, 1000,156), InfoScrollPos, new Rect (850, 908, 980,h+15),false,false);
				if (TrackInfo != null)
				{
					GUI.Box(new Rect(850,907,980,h),TrackInfo.Description,"Info Text");
				}
				GUI.EndScrollView();
			}


			float ty = 250;


			GUI.Box(new Rect(60,ty,740,110), "Qualifying Times","Table Header");
			ty+= 80;
			GUI.BeginGroup(new Rect(60,ty,740,596));
			GUI.SelectionGrid(new Rect(0,0,740,25), 0, new string[] { "Fastest", "Driver's Name", "Lap Time" }, 3,"Table Column Heads");


			if (GameManager != null)
			{
				// Row numbers come from list order, which SortCompetitorsByQualifyingTimes set in
				// Awake. Rows are 31 apart and start at y = 33 for n = 1, inside the group.
				for (int n = 1; n< GameManager.raceCompetitors.Count+1; n++)
				{
					GI_RaceCompetitor Competitor = GameManager.raceCompetitors[n-1];
					string res = GI_StringUtility.FormatPosition(n);
					string t;

					// An infinite time means no qualifying lap, so a dashed placeholder is shown
					// instead of a formatted time.
					if (Competitor.QualifyingTime == float.PositiveInfinity)
					{
						t = "- - : - - : - -";
					}
					else
					{
						t = GI_StringUtility.FormatTime(Competitor.QualifyingTime);
					}
					string sty = "Table Row";
					if (Competitor.IsPlayer)
					{
						sty = "Selected Table Row";
					}
					GUI.SelectionGrid(new Rect(5,2+(n)*(31),740,27), 0, new string[] { res,Competitor.Name,t }, 3,sty);
				}
			}
			GUI.EndGroup();
		}

		// These buttons sit outside the LoadingScene check and appear in both states. Qualify
		// turns off the start sequence and Race turns it on.
		if (AllowQualify)
		{
			if (GUI.Button(new Rect(100,980,320,67),"Enter Qualifying Session"))
			{
				if (GameManager != null)
				{
					GameManager.renderRaceGUI = true;
					GameManager.playStartSequence = false;
					GameManager.StartRace(GI_GameManager_RaceType.Qualify);
				}
			}
			if (GUI.Button(new Rect(450,980,320,67),"Enter Race Session"))
			{	
				if (GameManager != null)
				{
					GameManager.renderRaceGUI = true;
					GameManager.playStartSequence = true;
					GameManager.StartRace(GI_GameManager_RaceType.Race);
				}
			}
		}
		else
		{
			if (GUI.Button(new Rect(250,980,320,67),"Enter Race Session"))
			{	
				if (GameManager != null)
				{
					GameManager.renderRaceGUI = true;
					GameManager.playStartSequence = true;
					GameManager.StartRace(GI_GameManager_RaceType.Race);
				}
			}
		}
	}
		/// <summary>
		/// Shows tournament or season points for the sorted competitor list, with an info pane, a
		/// Continue button, and a button that switches between the two tables. After Continue it
		/// draws a loading box and, on a repaint pass, moves to the next screen.
		/// </summary>
		private void ShowTournamentResults()
	{
		float y = 0;
		float pos = -HeaderOffset;
		if (HeaderGraphic)
		{
			// The header is drawn 950 wide with its height in proportion. A 1900x400 graphic gives
			// y = 200. The table then starts HeaderOverlap above the header's bottom edge, and the
			// start is shifted up by HeaderOffset.
			y = 950 * (HeaderGraphic.height/(float)HeaderGraphic.width);
			GUI.DrawTexture(new Rect(0,pos,950,y), HeaderGraphic);
		}

		if (!LoadingScene)
		{
			pos+= y-HeaderOverlap;
			if (DisplayMode == GI_GUIResultsDisplayMode.TournamentStandings)
			{
				// The stage is zero-based, so index count-1 is the last race of the tournament.
				if (GameManager != null && GameManager.GetCurrentStage() == GameManager.GetCurrentStageCount()-1)
				{
					GUI.Box(new Rect(60,pos,840,80), "Final Tournament Standings","Table Header");
				}
				else
				{
					GUI.Box(new Rect(60,pos,840,80), "Current Tournament Standings","Table Header");
				}
				pos+=75;
				GUI.Box(new Rect(60,pos,840,596), string.Empty);
				GUI.BeginGroup(new Rect(60,pos,840,596));
				GUI.SelectionGrid(new Rect(0,0,840,25), 0, new string[] { "Position", "Driver's Name", "Points" }, 3,"Table Column Heads");
				if (GameManager != null)
				{
					for (int n = 1; n< GameManager.raceCompetitors.Count+1; n++)
					{
						GI_RaceCompetitor Competitor = GameManager.raceCompetitors[n-1];
						string res = GI_StringUtility.FormatPosition(n);
						string sty = "Table Row";
						if (Competitor.IsPlayer)
						{
							sty = "Selected Table Row";
						}
						// Rows are 34 apart starting at y = 49 for n = 1. The position text is the
						// list index, so it is correct only while the list is sorted for this
						// table.
						GUI.SelectionGrid(new Rect(0,15+(n)*(34),840,27), 0, new string[] { res,Competitor.Name,Competitor.TournamentPoints.ToString() }, 3,sty);
					}
				}
				GUI.EndGroup();
				pos+=613;
				GUI.Box(new Rect(60,pos,220,33), "Tournament Info","Tab");
				pos+=33;
				if (GameManager != null)
				{
					// The pane is drawn twice, offset by 4 px in a shadow style, to give a drop
					// shadow.
					GUI.SelectionGrid (new Rect (64, pos + 4, 840, 128), 0, new string[] {
						"Tournament :", GameManager.GetCurrentTournamentName (),
						"Races Completed :", (GameManager.GetCurrentStage () + 1) + " / " + GameManager.GetCurrentStageCount (),
						"Tournament No :", (GameManager.GetCurrentTournament () + 1) + " / " + GameManager.GetTournamentCount ()
					}, 2, "Info Pane Shadow");
					GUI.SelectionGrid (new Rect (60, pos, 840, 128), 0, new string[] {
						"Tournament :", GameManager.GetCurrentTournamentName (),
						"Races Completed :", (GameManager.GetCurrentStage () + 1) + " / " + GameManager.GetCurrentStageCount (),
						"Tournament No :", (GameManager.GetCurrentTournament () + 1) + " / " + GameManager.GetTournamentCount ()
					}, 2, "Info Pane");
				}
			}
			else
			{
				// "Final" applies only on the last stage of the last tournament. Both indices are
				// zero-based.
				if (GameManager != null && GameManager.GetCurrentTournament() == GameManager.GetTournamentCount()-1
					&& GameManager.GetCurrentStage() == GameManager.GetCurrentStageCount()-1)
				{
					GUI.Box(new Rect(60,pos,840,80), "Final Season Standings","Table Header");
				}
				else
				{
					GUI.Box(new Rect(60,pos,840,80), "Current Season Standings","Table Header");
				}
				pos+=75;
				GUI.Box(new Rect(60,pos,840,596), string.Empty);
				GUI.BeginGroup(new Rect(60,pos,840,596));
				GUI.SelectionGrid(new Rect(0,0,840,25), 0, new string[] { "Position", "Driver's Name", "Points" }, 3,"Table Column Heads");
				if (GameManager != null)
				{
					for (int n = 1; n< GameManager.raceCompetitors.Count+1; n++)
					{
						GI_RaceCompetitor Competitor = GameManager.raceCompetitors[n-1];
						string res = GI_StringUtility.FormatPosition(n);
						string sty = "Table Row";
						
						if (Competitor.IsPlayer)
						{
							sty = "Selected Table Row";
						}
						GUI.SelectionGrid(new Rect(0,15+(n)*(34),840,27), 0, new string[] { res,Competitor.Name,Competitor.SeasonPoints.ToString()}, 3,sty);
					}
				}
				GUI.EndGroup();
				pos+=613;
				GUI.Box(new Rect(60,pos,200,33), "Season Info","Tab");
				pos+=33;
				if (GameManager != null)
				{
					GUI.SelectionGrid(new Rect(60,pos,840,128), 0, new string[] {
						"Tournaments in Season :",GameManager.GetTournamentCount().ToString(),
						"Current Tournament :",(GameManager.GetCurrentTournament()+1)+" / "+GameManager.GetTournamentCount(),
						"Tournament Stage :",(GameManager.GetCurrentStage() + 1) +" / "+GameManager.GetCurrentStageCount()
					}, 2,"Info Pane");
				}
			}
			if (GUI.Button(new Rect(1630,pos+30,250,100),"Continue"))
			{
				LoadingScene = true;
				LastButtonPressed = "Continue";
			}
			if (DisplayMode == GI_GUIResultsDisplayMode.TournamentStandings)
			{
				// Switching tables re-sorts the shared list before the mode changes. The next pass
				// then numbers rows in the new order.
				if (GUI.Button(new Rect(950,pos+30,250,100),"Season Table"))
				{	
					if (GameManager != null)
					{
						GameManager.SortCompetitorsBySeasonPosition();
					}
					DisplayMode = GI_GUIResultsDisplayMode.SeasonStandings;
				}
			}
			else
			{
				if (GUI.Button(new Rect(950,pos+30,250,100),"Tournament Table"))
				{	
					if (GameManager != null)
					{
						GameManager.SortCompetitorsByTournamentPosition();
					}
					DisplayMode = GI_GUIResultsDisplayMode.TournamentStandings;
				} 
			}
		}
		else
		{
			GUI.Box(new Rect(766,496,400,140), "Loading....","Waiting Shadow");
			GUI.Box(new Rect(760,490,400,140), "Loading....","Waiting");
			
			if (GameManager != null)
			{
				// The Repaint check makes the navigation run once per frame instead of once for
				// each GUI event in that frame. The profile is loaded before the next screen is
				// chosen.
				if (LastButtonPressed == "Continue" && Event.current.type == EventType.Repaint)
				{	
					bool NewTournament = false;
					if (GameManager.GetCurrentStage() == GameManager.GetCurrentStageCount()-1)
					{
						NewTournament = true;
					}

					GameManager.LoadCurrentPlayerProfile();

					// The trophy room takes precedence. Otherwise the last stage leads to the next
					// tournament, and any other stage leads to the next stage.
					if (ShowCutSceneOnExit)
					{
						GameManager.ShowTrophyRoom();
					}
					else if (NewTournament)
					{
						GameManager.ShowNextTournament();
					}
					else
					{
						GameManager.ShowNextStage();
			}
				}
			}
		}
	}

	/// <summary>
	/// Shows the race finish table or the fastest-lap table, with a race info pane and buttons to
	/// switch between them. After Continue it asks the game manager for either the tournament-win
	/// screen or the tournament standings.
	/// </summary>
	private void ShowRaceResults()
	{
		float y = 0;
		float pos = -HeaderOffset;
		if (HeaderGraphic)
		{
			y = 950 * (HeaderGraphic.height/(float)HeaderGraphic.width);
			GUI.DrawTexture(new Rect(0,pos,950,y), HeaderGraphic);
		}

		if (!LoadingScene)
		{
			

			pos+= y-HeaderOverlap;
			if (DisplayMode == GI_GUIResultsDisplayMode.RaceStandings)
			{
				GUI.Box(new Rect(60,pos,840,80), "Final Race Standings","Table Header");
				pos+=75;
				GUI.Box(new Rect(60,pos,840,596), string.Empty);
				GUI.BeginGroup(new Rect(60,pos,840,596));
				GUI.SelectionGrid(new Rect(0,0,840,25), 0, new string[] { "Position", "Driver's Name", "Points", "Bonus Points" }, 4,"Table Column Heads");
				
				if (GameManager != null)
				{
					for (int n = 1; n< GameManager.raceCompetitors.Count+1; n++)
					{
						GI_RaceCompetitor Competitor = GameManager.raceCompetitors[n-1];
						string res;
						// This table shows each competitor's FinalPosition, not the row index.
						// Retired competitors show "-R-" in its place.
						if (Competitor.Retired)
						{
							res = "-R-";
						}
						else
						{
							res = GI_StringUtility.FormatPosition(Competitor.FinalPosition);
						}
						string sty = "Table Row";
						if (Competitor.IsPlayer)
						{
							sty = "Selected Table Row";
						}
						GUI.SelectionGrid(new Rect(0,15+(n)*(34),840,27), 0, new string[] { res,Competitor.Name,Competitor.RacePoints.ToString(),Competitor.RaceBonusPoints.ToString() }, 4,sty);
					}
				}
				GUI.EndGroup();
			}
			else
			{
				GUI.Box(new Rect(60,pos,840,80), "Fastest Lap Times","Table Header");
				pos+=75;
				GUI.Box(new Rect(60,pos,840,596), string.Empty);
				GUI.BeginGroup(new Rect(60,pos,840,596));
				GUI.SelectionGrid(new Rect(0,0,840,25), 0, new string[] { "Fastest", "Driver's Name", "Lap Time" }, 3,"Table Column Heads");
				
				
				if (GameManager != null)
				{
					// The fastest-lap table numbers rows by list order, as sorted by
					// SortCompetitorsByRaceLapTimes. An infinite FastestLap, meaning no lap was
					// recorded, shows the dashed placeholder.
					for (int n = 1; n< GameManager.raceCompetitors.Count+1; n++)
					{
						GI_RaceCompetitor Competitor = GameManager.raceCompetitors[n-1];
						string res = GI_StringUtility.FormatPosition(n);
						string t;

						if (Competitor.FastestLap == float.PositiveInfinity)
						{
							t = "- - : - - : - -";
						}
						else
						{
							t = GI_StringUtility.FormatTime(Competitor.FastestLap);
						}

						string sty = "Table Row";
						if (Competitor.IsPlayer)
						{
							sty = "Selected Table Row";
						}
						GUI.SelectionGrid(new Rect(0,15+(n)*(34),840,27), 0, new string[] { res,Competitor.Name,t }, 3,sty);
					}
				}
				GUI.EndGroup();
			}
			// 613 moves past the 596-high table box plus a gap. The "Race Info" tab and its pane
			// follow below.
			pos+=613;
			GUI.Box(new Rect(60,pos,200,33), "Race Info","Tab");
			pos+=33;
			if (GameManager != null)
			{
				// Track info is fetched fresh on every pass and used without a null check.
				GI_Track theTrack = GameManager.GetCurrentTrackInfo();
				GUI.SelectionGrid(new Rect(64,pos+4,840,128), 0, new string[] {
					"Tournament :",GameManager.GetCurrentTournamentName(),
					"Stage :" ,(GameManager.GetCurrentStage()+1)+" / "+GameManager.GetCurrentStageCount(),
					"Track :" ,theTrack.DisplayName,
					"Location :" ,theTrack.Location
				}, 2,"Info Pane Shadow");
				GUI.SelectionGrid(new Rect(60,pos,840,128), 0, new string[] {
					"Tournament :",GameManager.GetCurrentTournamentName(),
					"Stage :" ,(GameManager.GetCurrentStage()+1)+" / "+GameManager.GetCurrentStageCount(),
					"Track :" ,theTrack.DisplayName,
					"Location :" ,theTrack.Location
				}, 2,"Info Pane");
			}

			if (GUI.Button(new Rect(1630,pos+30,250,100),"Continue"))
			{
				LoadingScene = true;
			}
			if (DisplayMode == GI_GUIResultsDisplayMode.RaceStandings)
			{
				if (GUI.Button(new Rect(950,pos+30,250,100),"Lap Times"))
				{	
					if (GameManager != null)
					{
						GameManager.SortCompetitorsByRaceLapTimes();
					}
					DisplayMode = GI_GUIResultsDisplayMode.LapTimes;
				}
			}
			else
			{
				if (GUI.Button(new Rect(950,pos+30,250,100),"Positions"))
				{	
					if (GameManager != null)
					{
						GameManager.SortCompetitorsByRacePosition();
					}
					DisplayMode = GI_GUIResultsDisplayMode.RaceStandings;
				}
			}
		} 
		else
		{
			GUI.Box(new Rect(766,496,400,140), "Loading....","Waiting Shadow");
			GUI.Box(new Rect(760,490,400,140), "Loading....","Waiting");

			// This branch does not check for a repaint event, so the game manager call is made on
			// every GUI pass while LoadingScene is set.
			if (GameManager != null)
			{
				if (ShowCutSceneOnExit)
				{
					GameManager.ShowTournamentWin();
				}
				else
				{
					GameManager.ShowTournamentStandings();
				}
			}
		}
	}
}
