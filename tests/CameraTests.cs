using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CameraTests
{
	[Fact]
	public void AMainMenuCutsEveryFewSecondsInTheBandBetweenHeaderAndButtons()
	{
		TestGame.Start();
		TestGame.Do("load Long Beach Main Menu");
		GI_RaceCameraManager cameraManager = GI_RaceCameraManager.instance;
		int cuts = 0;
		cameraManager.RegisterCameraChangeCallback(() => cuts++);

		// The grid shot for 5 s, then a cut every 5 s.
		TestGame.Frames(240);
		Assert.Equal(0, cuts);
		TestGame.Frames(20);
		Assert.Equal(1, cuts);
		TestGame.Frames(500);
		Assert.Equal(3, cuts);

		// Behind the menu the field races round the ring.
		GI_RaceTrackManager track = GI_RaceTrackManager.instance;
		Assert.Equal(GI_GameManager.instance.Drivers.Count, track.GetCompetitorCount());
		for (int id = 0; id < track.GetCompetitorCount(); id++)
		{
			Assert.True(track.GetCompetitor(id).GetTotalDistance() > 200f);
		}

		// The menu's band (y 120 to 870 from the top) is y 210 up from the bottom for the camera.
		Assert.Equal(new Rect(0f, 210f, 1920f, 750f), cameraManager.MainCamera.pixelRect);
		Assert.Same(cameraManager.MainCamera, Camera.main);
	}

	[Fact]
	public void TheOptionsScreenSwitchesTheMirrorAndMiniMapCameras()
	{
		TestGame.Start();
		TestGame.Do("load Options");
		TestGame.Frames(2);
		GI_RaceCameraManager cameraManager = GI_RaceCameraManager.instance;
		Assert.False(cameraManager.MirrorCamera.enabled);
		Assert.True(cameraManager.MiniMapCamera.enabled);

		TestGame.Do("click 515 1054");	// Rear View Mirror: On
		TestGame.Do("click 1315 1012");	// Mini-Map: Off
		Assert.True(cameraManager.MirrorCamera.enabled);
		Assert.False(cameraManager.MiniMapCamera.enabled);

		// The prefs hold for the next scene's cameras.
		TestGame.Do("load Toronto Main Menu");
		Assert.True(GI_RaceCameraManager.instance.MirrorCamera.enabled);
		Assert.False(GI_RaceCameraManager.instance.MiniMapCamera.enabled);
	}

	[Fact]
	public void AnOptionsPresetOrTerrainSliderUpdatesTheTerrainAtOnce()
	{
		System.IO.StringWriter output = TestGame.Start();
		TestGame.Do("load Options");
		TestGame.Frames(2);
		Terrain terrain = GameObject.Find("Terrain").GetComponent<Terrain>();

		// A preset applies the terrain prefs as they stand.
		PlayerPrefs.SetFloat("Max Mesh Trees", 1f);
		TestGame.Do("click Fastest");
		Assert.Equal(200, terrain.treeMaximumFullLODCount);
		// The Max Mesh Trees slider runs from x 680 to 1380: its middle is half.
		TestGame.Do("click 1030 1380");
		Assert.Equal(100, terrain.treeMaximumFullLODCount);
		TestGame.Do("click Save & Exit");
		Assert.DoesNotContain("log:", output.ToString());
	}

	[Fact]
	public void TheTrophyRoomCameraVisitsEachPillarInTurn()
	{
		GI_CameraWaypointAnimator animator = LoadTrophyRoom();
		List<int> reached = new List<int>();
		List<Vector3> at = new List<Vector3>();
		animator.RegisterCameraWaypointChangeCallback(wp => { reached.Add(wp); at.Add(animator.CameraTransform.position); });

		// Two tournaments: three waypoints at each of two pillars, then the final one.
		Assert.Equal(7, animator.Waypoints.Count);
		Assert.True(TrackSession.RunUntil(() => reached.Count == 7, 2000));
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, reached);
		for (int i = 0; i < 7; i++)
		{
			Assert.Equal(animator.Waypoints[i].Waypoint.position, at[i]);
		}
	}

	[Fact]
	public void AWaypointIndexPastTheEndStopsTheCameraAndAdvanceMovesOnAtOnce()
	{
		GI_CameraWaypointAnimator animator = LoadTrophyRoom();
		List<int> reached = new List<int>();
		animator.RegisterCameraWaypointChangeCallback(wp => reached.Add(wp));
		TestGame.Frames(50);

		animator.SetCurrentWaypoint(7);
		Vector3 stopped = animator.CameraTransform.position;
		TestGame.Frames(600);
		Assert.Empty(reached);
		Assert.Equal(stopped, animator.CameraTransform.position);

		// Added later, the waypoint at that index takes the camera on.
		animator.AddWaypoint(new GameObject("Waypoint 7").transform, 0.5f);
		TestGame.Frames(101);
		Assert.Equal(new[] { 7 }, reached);

		// Heading for 1, Advance heads for 2 at once, so 1 is never reached.
		animator.SetCurrentWaypoint(1);
		TestGame.Frames(50);
		animator.AdvanceWaypoint();
		Assert.True(TrackSession.RunUntil(() => reached.Count == 2, 600));
		Assert.Equal(new[] { 7, 2 }, reached);
	}

	[Fact]
	public void TheTournamentWinnerStampsEachPhotoInTurnAndTurnsTheBoardForMoreStages()
	{
		TestGame.Start();
		GI_GameManager gm = GI_GameManager.instance;
		// Eight stages, more than the six photos a side of the board holds.
		gm.Tournaments[0].Races = new List<int> { 0, 1, 2, 3, 0, 1, 2, 3 };
		gm.StartNewSeason();
		gm.raceType = GI_GameManager_RaceType.Race;
		for (int stage = 0; stage < 8; stage++)
		{
			List<GI_RaceTrackManager_Competitor> results = new List<GI_RaceTrackManager_Competitor>();
			foreach (GI_RaceCompetitor c in gm.raceCompetitors)
			{
				// The player wins the even stages and comes second in the odd ones.
				int place = c.IsPlayer ? 1 + stage % 2 : (c.ID == 1 ? 2 - stage % 2 : c.ID + 1);
				results.Add(new GI_RaceTrackManager_Competitor { GameManagerID = c.ID, FinalPosition = place, BestLapTime = 60f });
			}
			gm.CompleteRace(results);
			if (stage < 7)
			{
				gm.LoadCurrentPlayerProfile();
			}
		}
		gm.ShowTournamentWin();
		TestGame.Frames(1);

		// Stamped one at a time, each with the player's place in that stage.
		int stamped = 0;
		string screen = string.Empty;
		Assert.True(TrackSession.RunUntil(() =>
		{
			screen = TestGame.Do("screen");
			int now = Regex.Matches(screen, "Text \"[0-9]+[a-z]{2}\" @Photo Overlay Text").Count;
			Assert.InRange(now, stamped, stamped + 1);
			stamped = now;
			return stamped == 6;
		}, 1500));
		Assert.Equal(3, Regex.Matches(screen, "Text \"1st\" @Photo Overlay Text").Count);
		Assert.Equal(3, Regex.Matches(screen, "Text \"2nd\" @Photo Overlay Text").Count);

		// The board turns to the other side for stages 7 and 8, which are stamped in their turn.
		Assert.True(TrackSession.RunUntil(() => TestGame.Do("screen").Contains("Text \"Tournament Results: Stages 7-8\" @Cork Board Header 2"), 1000));
		Assert.True(TrackSession.RunUntil(() => Regex.Matches(TestGame.Do("screen"), "Text \"[0-9]+[a-z]{2}\" @Photo Overlay Text").Count == 2, 1000));
	}

	// The trophy room's own animator, after its first frame has set the pillars up.
	static GI_CameraWaypointAnimator LoadTrophyRoom()
	{
		TestGame.Start();
		TestGame.Do("load Trophy Room");
		TestGame.Frames(1);
		return GameObject.Find("Trophy Room").GetComponent<GI_CameraWaypointAnimator>();
	}

	[Fact]
	public void TheCreditsFadeInRollAndQuitAtTheEndOrAtAKey()
	{
		TestGame.Start();
		TestGame.Do("load Closing Credits");
		GI_RaceCameraManager cameraManager = GI_RaceCameraManager.instance;
		Assert.InRange(cameraManager.GetScreenFade(), 0.95f, 1f);
		TestGame.Frames(110);
		Assert.Equal(0f, cameraManager.GetScreenFade());

		// The roll enters from the bottom of the right half; the camera keeps the left half.
		TestGame.Frames(2500);
		Assert.Contains("Label \"Developed By\" Credit Title @960,", TestGame.Do("screen"));
		Assert.Equal(960f, cameraManager.MainCamera.pixelRect.width);

		TestGame.Frames(600);
		Assert.Contains("Label \"Jordan Blake\" Credit Name", TestGame.Do("screen"));
		Assert.Contains("Label \"Race Driver A.I System\" Credit Title", TestGame.Do("screen"));

		// A key fades the screen out over 2.5 s and quits.
		TestGame.Do("press Jump");
		TestGame.Frames(60);
		Assert.InRange(cameraManager.GetScreenFade(), 0.4f, 0.6f);
		Assert.Contains("quit", TestGame.Do("frames 80"));

		// Left alone, the roll ends (here from near its end) and the run quits after the 8 s hold
		// and the 8 s fade.
		TestGame.Start();
		TestGame.Do("load Closing Credits");
		TestGame.Frames(260);
		GameObject.Find("Closing Credits").GetComponent<GI_ClosingCredits>().ScrollOffset = -9000f;
		TestGame.Frames(700);
		Assert.False(Engine.QuitRequested);
		Assert.Contains("quit", TestGame.Do("frames 200"));
	}

	[Fact]
	public void ACutCallsTheCallbacksInTheOrderTheyRegistered()
	{
		TestGame.Start();
		TestGame.Do("load Toronto Main Menu");
		string calls = string.Empty;
		GI_RaceCameraManager.instance.RegisterCameraChangeCallback(() => calls += "a");
		GI_RaceCameraManager.instance.RegisterCameraChangeCallback(() => calls += "b");
		GI_RaceCameraManager.instance.RegisterCameraChangeCallback(() => calls += "c");

		TestGame.Frames(260);
		Assert.Equal("abc", calls);
	}

	[Fact]
	public void TheBathurstMenuTurnsWetAtTheFourthCutAndDryAgainAtTheSeventh()
	{
		TestGame.Start();
		TestGame.Do("load Bathurst Main Menu");
		GI_RaceTrackManager track = GI_RaceTrackManager.instance;

		// A cut every 5 s: the fourth comes at 20 s, the seventh at 35 s.
		TestGame.Frames(990);
		Assert.Equal(GI_RaceTrackManager_Weather.Dry, track.weather);
		TestGame.Frames(30);
		Assert.Equal(GI_RaceTrackManager_Weather.Wet, track.weather);
		TestGame.Frames(760);
		Assert.Equal(GI_RaceTrackManager_Weather.Dry, track.weather);
		Assert.Equal(GI_RaceTrackManager_TimeOfDay.Day, track.timeOfDay);
	}
}
