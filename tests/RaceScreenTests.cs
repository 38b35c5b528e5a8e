/*
 * Tests the main menu's quit prompt and the race screen: the HUD message queue and its override
 * line, crash particle bursts, the speed, RPM and distance gauges, and the quick race labels from
 * the countdown to the finish. LoadHudScene registers a scene that holds only the race screen, and
 * Message builds queue entries. The race tests load a track through TrackSession and steer with
 * held axes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RaceScreenTests
{
	[Fact]
	public void QuitOnTheMainMenuAsksForARatingThatClosesOrQuits()
	{
		TestGame.Start();
		TestGame.Do("load Toronto Main Menu");
		TestGame.Frames(1);
		TestGame.Do("click Quit");
		string screen = TestGame.Do("screen");
		Assert.Contains("Box \"Enjoying the game? Please rate it before you go!\"", screen);
		// Rate Now opens a store page, and the click's output reports it.
		Assert.Contains("url: https://play.google.com/store/apps/details?id=com.example.racinggame", TestGame.Do("click Rate Now"));

		TestGame.Do("click Close");
		TestGame.Frames(1);
		Assert.DoesNotContain("Rate Now", TestGame.Do("screen"));
		// Close hides the prompt without quitting; only Exit, reached through Quit again, requests
		// the quit.
		Assert.False(Engine.QuitRequested);

		TestGame.Do("click Quit");
		Assert.Contains("quit", TestGame.Do("click Exit"));
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void MessagesShowOneAtATimePriorityFirstEachForItsDuration()
	{
		GI_RaceGUIManager gui = LoadHudScene();
		GI_GameManager.instance.renderRaceGUI = true;
		gui.EnqueueMessage(Message("first", 1f), GI_GUIMessagePriority.Normal);
		gui.EnqueueMessage(Message("second", 1f), GI_GUIMessagePriority.Normal);
		// The priority message goes ahead of the normal ones queued before it, and those then show
		// in the order they were queued.
		gui.EnqueueMessage(Message("urgent", 2f), GI_GUIMessagePriority.Priority);

		TestGame.Frames(1);
		Assert.Contains("Label \"urgent\"", TestGame.Do("screen"));
		// The checks imply 50 frames a second. At frame 90 (1.8 s) the 2 s urgent message still
		// shows; at frame 110 (2.2 s) the first has taken over; at frame 170 (3.4 s) the second
		// shows; by frame 230 (4.6 s) the line is empty.
		TestGame.Frames(89);
		Assert.Contains("Label \"urgent\"", TestGame.Do("screen"));
		TestGame.Frames(20);
		Assert.Contains("Label \"first\"", TestGame.Do("screen"));
		TestGame.Frames(60);
		Assert.Contains("Label \"second\"", TestGame.Do("screen"));

		// Expired, the last leaves the line empty.
		TestGame.Frames(60);
		Assert.DoesNotContain("Label \"second\"", TestGame.Do("screen"));
	}

	[Fact]
	public void TheControllerOverrideTakesTheMessageLineUntilCleared()
	{
		GI_RaceGUIManager gui = LoadHudScene();
		GI_GameManager.instance.renderRaceGUI = true;
		gui.EnqueueMessage(Message("Driver has finished the race in Position 1", 5f), GI_GUIMessagePriority.Normal);
		// While the override is set it hides the queued message. Setting null clears it, and the
		// queued message shows again because its five seconds are not yet spent.
		gui.SetControllerMessageOverride("WRONG WAY !!!!!!");
		TestGame.Frames(1);
		string screen = TestGame.Do("screen");
		Assert.Contains("Label \"WRONG WAY !!!!!!\"", screen);
		Assert.DoesNotContain("finished", screen);

		gui.SetControllerMessageOverride(null);
		TestGame.Frames(1);
		screen = TestGame.Do("screen");
		Assert.DoesNotContain("WRONG WAY", screen);
		Assert.Contains("Label \"Driver has finished the race in Position 1\"", screen);
	}

	[Fact]
	public void ABurstGrowsWithTheHitAndShrinksWithParticleComplexity()
	{
		LoadHudScene();
		// A hit of 1000 gives a burst of scale 4 with 50 particles at the hit point. A complexity
		// of 50 halves both, to 2 and 25, and a complexity of 0 makes no burst at all.
		CrashParticleManager.Instance.AddCollision(new Vector3(1f, 0f, 2f), 1000f);
		GameObject burst = GameObject.Find("Crash Burst");
		Assert.Equal(new Vector3(1f, 0f, 2f), burst.transform.position);
		Assert.Equal(4f, burst.transform.localScale.x, 3);
		Assert.Equal(50, burst.transform.childCount);

		// Gone after its 1.5 s.
		TestGame.Frames(70);
		// Unity's == returns true for a destroyed object, so this reference shows the burst was
		// destroyed between frames 70 and 80, about 1.5 s at 50 frames a second.
		Assert.True(burst != null);
		TestGame.Frames(10);
		Assert.True(burst == null);

		PlayerPrefs.SetInt("Particle Complexity", 50);
		CrashParticleManager.Instance.AddCollision(Vector3.zero, 1000f);
		burst = GameObject.Find("Crash Burst");
		Assert.Equal(2f, burst.transform.localScale.x, 3);
		Assert.Equal(25, burst.transform.childCount);
		// The second burst is left to expire so the last Find can only see a new one.
		TestGame.Frames(80);

		PlayerPrefs.SetInt("Particle Complexity", 0);
		CrashParticleManager.Instance.AddCollision(Vector3.zero, 1000f);
		Assert.Null(GameObject.Find("Crash Burst"));
	}

	[Fact]
	public void TheGaugesShowTheCarsSpeedRPMAndDistanceLeftOnAWideLineThroughTheHandBrakeZone()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 0);
		string screen = TestGame.Do("screen");
		Assert.Contains("Text \"0\" @Speed", screen);
		Assert.Contains("Text \"1000\" @RPM", screen);
		Assert.Contains("Text \"0.58 mi\" @Distance", screen);

		TestGame.Do("hold Vertical 1");
		// A steering value just below RingSteering takes the car round on a wider line than the
		// middle one.
		TestGame.Do("hold Horizontal 0.0312");
		TestGame.Frames(300);
		screen = TestGame.Do("screen");
		Assert.Matches("Text \"[4-9][0-9]\" @Speed", screen);
		Assert.Matches("Text \"[2-5][0-9]{3}\" @RPM", screen);
		// After 300 frames the gauges must read a speed of 40 to 99, 2000 to 5999 RPM, and 0.40 to
		// 0.59 miles left of the starting 0.58.
		Assert.Matches("Text \"0\\.[45][0-9] mi\" @Distance", screen);

		Assert.True(TrackSession.RunUntil(() => track.GetRaceStatus() == GI_RaceTrackManager_RaceStatus.Finished, 1500));
		TestGame.Frames(10);
		Assert.Contains("Text \"0.00 mi\" @Distance", TestGame.Do("screen"));
		// No log lines may have been written during the run.
		Assert.DoesNotContain("log:", Engine.Output.ToString());
	}

	// A scene with the race screen alone.
	static GI_RaceGUIManager LoadHudScene()
	{
		TestGame.Start();
		// The scene builder is registered under a name first so the load command can find it.
		SceneManager.RegisterScene("Race Screen", RaceHud.Build);
		TestGame.Do("load Race Screen");
		return GI_RaceGUIManager.instance;
	}

	static GI_GUIMessageInfo Message(string text, float duration)
	{
		GI_GUIMessageInfo info = new GI_GUIMessageInfo();
		info.TheMessage = text;
		info.TheDuration = duration;
		return info;
	}

	[Fact]
	public void AQuickRaceShowsPositionLapTimesCountdownWrongWayAndTheFinish()
	{
		// The player and three AI race with the start sequence on, so a countdown digit shows at
		// its fixed place before the start.
		TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 3, true);
		GI_GameManager.instance.renderRaceGUI = true;
		TestGame.Frames(1);
		string screen = TestGame.Do("screen");
		Assert.Contains("Label \"Position 1/4\"", screen);
		Assert.Contains("Label \"Lap 1/1\"", screen);
		Assert.Contains("Label \"Time 00:00:00\"", screen);
		Assert.Contains("Label \"Best 00:00:00\"", screen);
		Assert.Matches("Label \"[1-3]\" label @860,340", screen);

		TestGame.Do("hold Vertical 1");
		TestGame.Do("hold Horizontal " + TrackSession.RingSteering);
		TestGame.Frames(300);
		Assert.DoesNotContain("Label \"Time 00:00:00\"", TestGame.Do("screen"));

		TestGame.Do("hold Horizontal 1");
		// Full lock turns the car round until the wrong way warning shows, within 400 frames; then
		// ring steering carries it on to the finish message.
		Assert.True(TrackSession.RunUntil(() => TestGame.Do("screen").Contains("Label \"WRONG WAY !!!!!!\""), 400));
		TestGame.Do("hold Horizontal " + TrackSession.RingSteering);
		Assert.True(TrackSession.RunUntil(() => TestGame.Do("screen").Contains("has finished the race in"), 3000));
	}
}
