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
	public void TheWaypointCameraVisitsEachWaypointInTurn()
	{
		GI_CameraWaypointAnimator animator = LoadWaypointScene(3);
		List<int> reached = new List<int>();
		List<Vector3> at = new List<Vector3>();
		animator.RegisterCameraWaypointChangeCallback(wp => { reached.Add(wp); at.Add(animator.CameraTransform.position); });

		// Each leg at speed 0.5 takes 2 s.
		TestGame.Frames(99);
		Assert.Empty(reached);
		TestGame.Frames(2);
		Assert.Equal(new[] { 0 }, reached);
		TestGame.Frames(300);
		Assert.Equal(new[] { 0, 1, 2 }, reached);
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(animator.Waypoints[i].Waypoint.position, at[i]);
		}
	}

	[Fact]
	public void AWaypointIndexPastTheEndStopsTheCameraAndAdvanceMovesOnAtOnce()
	{
		GI_CameraWaypointAnimator animator = LoadWaypointScene(3);
		List<int> reached = new List<int>();
		animator.RegisterCameraWaypointChangeCallback(wp => reached.Add(wp));
		TestGame.Frames(50);

		animator.SetCurrentWaypoint(3);
		Vector3 stopped = animator.CameraTransform.position;
		TestGame.Frames(200);
		Assert.Empty(reached);
		Assert.Equal(stopped, animator.CameraTransform.position);

		// Added later, the waypoint at that index takes the camera on.
		animator.AddWaypoint(new GameObject("Waypoint 3").transform, 0.5f);
		TestGame.Frames(101);
		Assert.Equal(new[] { 3 }, reached);

		// Heading for 1, Advance heads for 2 at once, so 1 is never reached.
		animator.SetCurrentWaypoint(1);
		TestGame.Frames(50);
		animator.AdvanceWaypoint();
		TestGame.Frames(101);
		Assert.Equal(new[] { 3, 2 }, reached);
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
	public void TheScreenFadeStaysBetweenZeroAndOneOnThePlane()
	{
		TestGame.Start();
		TestGame.Do("load Toronto Main Menu");
		GI_RaceCameraManager cameraManager = GI_RaceCameraManager.instance;

		cameraManager.SetScreenFade(-0.01f);
		Assert.Equal(0f, cameraManager.GetScreenFade());
		cameraManager.SetScreenFade(1.5f);
		Assert.Equal(1f, cameraManager.GetScreenFade());
		Assert.Equal(1f, cameraManager.ScreenFadeRenderer.material.GetColor("_Color").a);
		cameraManager.SetScreenFade(0.25f);
		Assert.Equal(0.25f, cameraManager.ScreenFadeRenderer.material.GetColor("_Color").a);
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

	// A scene of a camera, a row of waypoints 10 m apart at speed 0.5 and the animator, as the
	// trophy room holds them.
	static GI_CameraWaypointAnimator LoadWaypointScene(int waypoints)
	{
		TestGame.Start();
		GI_CameraWaypointAnimator animator = null;
		SceneManager.RegisterScene("Waypoints", () =>
		{
			animator = new GameObject("Animator").AddComponent<GI_CameraWaypointAnimator>();
			animator.CameraTransform = new GameObject("Camera").transform;
			for (int i = 0; i < waypoints; i++)
			{
				Transform waypoint = new GameObject("Waypoint " + i).transform;
				waypoint.position = new Vector3(10f * (i + 1), 0f, 0f);
				animator.AddWaypoint(waypoint, 0.5f);
			}
		});
		TestGame.Do("load Waypoints");
		return animator;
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
