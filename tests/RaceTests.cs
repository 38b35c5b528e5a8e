/*
 * Sets up races on the example track and checks the race manager's rules by driving cars with held
 * input axes. The tests cover finishing order with a retirement, a qualifying lap, wrong-way
 * recovery and reset, time-of-day and weather looks, lookup of track sections, lap counting,
 * placing, and AI zones. TrackSession.Load fills the game manager's field before loading the track
 * scene, and the track manager races that field. RunUntil steps frames until a condition holds,
 * and the tests then read state through the track manager and its competitors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Sets the game manager up for a session on the example's track (the player in the first car, then
/// AI drivers of skill 5 in the others) and loads the track scene.
/// </summary>
public static class TrackSession
{
	// The steering value that keeps a car on the ring's middle line (TrackScene).
	public const string RingSteering = "0.0318";

	/// <summary>
	/// The cars are built under one inactive holder that is kept across scene loads, so the
	/// templates stay available to the track scene without running or showing themselves.
	/// </summary>
	public static GI_RaceTrackManager Load(GI_GameManager_RaceType type, bool player, int aiCars, bool startSequence = false)
	{
		TestGame.Start();
		GI_GameManager gm = GI_GameManager.instance;
		GameObject holder = new GameObject("Test Cars");
		holder.SetActive(false);
		Object.DontDestroyOnLoad(holder);
		List<GameObject> cars = CarPrefab.BuildAll(holder.transform);

		// Clearing first replaces whatever field the game set up. Each ID is the count at
		// insertion, so IDs match list indices, with the player, if any, at 0.
		gm.raceCompetitors.Clear();
		if (player)
		{
			gm.raceCompetitors.Add(new GI_RaceCompetitor { Name = "Player", Prefab = cars[0], IsPlayer = true, ID = gm.raceCompetitors.Count });
		}
		for (int i = 0; i < aiCars; i++)
		{
			// AI car i takes built car i + 1, wrapping round the built cars, so the player's car
			// is reused only when there are more AI than other cars.
			gm.raceCompetitors.Add(new GI_RaceCompetitor { Name = "AI " + (i + 1), Prefab = cars[(i + 1) % cars.Count], Skill = 5, ID = gm.raceCompetitors.Count });
		}
		gm.raceType = type;
		gm.playStartSequence = startSequence;
		// One frame after the load lets the track manager start before its instance is returned.
		TestGame.Do("load Toronto");
		TestGame.Frames(1);
		return GI_RaceTrackManager.instance;
	}

	/// <summary>
	/// Runs frames until the race is on.
	/// </summary>
	public static void RunUntilRacing(GI_RaceTrackManager track)
	{
		// The result is not checked here; callers assert on what follows.
		RunUntil(() => track.GetRaceStatus() == GI_RaceTrackManager_RaceStatus.Racing, 300);
	}

	public static bool RunUntil(System.Func<bool> done, int maxFrames)
	{
		// done is checked before each frame and once more for the result, so a condition that is
		// already true costs no frames.
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			TestGame.Frames(1);
		}
		return done();
	}

	/// <summary>
	/// How far a point lies from the centre of the ring, across the track.
	/// </summary>
	public static float RingRadius(Vector3 position)
	{
		// Height is dropped and only x and z count, since the ring lies round the origin in that
		// plane.
		return new Vector2(position.x, position.z).magnitude;
	}

	/// <summary>
	/// A private field of a game object, for the overrides the zones set, which nothing public shows.
	/// </summary>
	public static T Field<T>(object owner, string name)
	{
		// Only instance fields declared on the runtime type are found. A wrong name gives null
		// from GetField, and the GetValue call then throws.
		return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}
}

public class RaceTests
{
	[Fact]
	public void AQuickRaceRunsToTheFinishWithEveryDriverPlacedTheRetiredLast()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 3);
		// Three AI and the player make four, with the player first as ID 0.
		Assert.Equal(4, track.GetCompetitorCount());
		Assert.Equal(0, track.GetPlayerID());
		TestGame.Do("hold Vertical 1");
		TestGame.Do("hold Horizontal " + TrackSession.RingSteering);
		TrackSession.RunUntilRacing(track);

		TestGame.Frames(500);
		// Retiring ID 3 mid-race must put it last, whatever distance it has covered.
		track.RetireFromRace(3);
		// 1500 frames are allowed for each lap.
		Assert.True(TrackSession.RunUntil(() => track.GetRaceStatus() == GI_RaceTrackManager_RaceStatus.Finished, 1500 * track.GetLapCount()));
		GI_RaceTrackManager_Competitor player = track.GetCompetitor(0);
		Assert.Equal(1, player.GetFinalPosition());
		Assert.True(player.GetBestLapTime() > 10f && player.GetBestLapTime() < 30f);
		for (int id = 1; id < 3; id++)
		{
			// When the race ends, the other two AI are on lap 1 and have each covered more than
			// 500 units.
			Assert.Equal(1, track.GetCompetitor(id).CurrentLap);
			Assert.True(track.GetCompetitor(id).GetTotalDistance() > 500f);
		}

		// After a short pause the results go to the game manager, which shows them.
		Assert.True(TestGame.RunUntilScene("Race Results", 200));
		List<GI_RaceCompetitor> field = GI_GameManager.instance.raceCompetitors;
		// Places 1 to 4 are each held exactly once.
		Assert.Equal(new[] { 1, 2, 3, 4 }, field.Select(c => c.FinalPosition).OrderBy(p => p));
		Assert.Equal(1, field.Find(c => c.IsPlayer).FinalPosition);
		Assert.Equal(4, field.Find(c => c.Name == "AI 3").FinalPosition);
		Assert.True(field.Find(c => c.Name == "AI 3").Retired);
	}

	[Fact]
	public void AQualifyingSessionRunsThePlayerAloneForOneTimedLap()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.Qualify, true, 2);
		// Qualifying runs only the player, over one lap, even though two AI were put in the field.
		Assert.Equal(1, track.GetCompetitorCount());
		Assert.Equal(1, track.GetLapCount());
		TestGame.Do("hold Vertical 1");
		TestGame.Do("hold Horizontal " + TrackSession.RingSteering);
		TrackSession.RunUntilRacing(track);

		GI_RaceTrackManager_Competitor player = track.GetCompetitor(0);
		Assert.True(TrackSession.RunUntil(() => player.CurrentLap == 1, 200));
		// From the moment the lap counter reaches 1, fixed time steps are summed frame by frame
		// until the session ends, capped at 40 s. The best lap must match this sum to one decimal
		// place.
		float timed = 0f;
		while (track.GetRaceStatus() == GI_RaceTrackManager_RaceStatus.Racing && timed < 40f)
		{
			TestGame.Frames(1);
			timed += Time.fixedDeltaTime;
		}
		Assert.Equal(GI_RaceTrackManager_RaceStatus.Finished, track.GetRaceStatus());
		Assert.Equal(timed, player.GetBestLapTime(), 1);
		// The session then returns to the Next Stage screen and hands the time to the manager.
		Assert.True(TestGame.RunUntilScene("Next Stage", 200));
		Assert.Equal(player.GetBestLapTime(), GI_GameManager.instance.GetPlayerQualifyingTime());
	}

	[Fact]
	public void DrivingTheWrongWayBringsRecoveryAndJumpPutsTheCarBackOnItsLine()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 0);
		TrackSession.RunUntilRacing(track);
		GI_RaceTrackManager_Competitor player = track.GetCompetitor(0);

		// Full lock turns the car round; then it drives on the wrong way.
		TestGame.Do("hold Vertical 0.5");
		TestGame.Do("hold Horizontal 1");
		// A dot product below -0.9 with the section's direction means the car faces almost
		// backwards.
		Assert.True(TrackSession.RunUntil(() => Vector3.Dot(player.ObjectTransform.forward, track.GetInterface(0).look) < -0.9f, 300));
		TestGame.Do("release Horizontal");
		Assert.True(TrackSession.RunUntil(() => player.Controller.GetNavigationMode() == GI_RaceDriverNavigationMode.Recovery, 300));
		TestGame.Do("release Vertical");
		TestGame.Frames(50);

		// Jump puts the car back halfway between the previous and next nodes of its race line,
		// facing along the line and nearly at rest. With 36 sections, (next + 35) % 36 is the
		// previous section, wrapping from 0 to 35.
		TestGame.Do("press Jump");
		int next = player.Controller.GetCurrentTarget();
		int line = player.Controller.GetCurrentRaceLine();
		Vector3 from = track.GetInterface((next + 35) % 36).GetRaceLineNode(line).position;
		Vector3 to = track.GetInterface(next).GetRaceLineNode(line).position;
		Assert.True(Vector3.Distance(Vector3.Lerp(from, to, 0.5f), player.ObjectTransform.position) < 0.5f);
		Assert.True(Vector3.Dot(player.ObjectTransform.forward, (to - from).normalized) > 0.999f);
		Assert.True(player.CarScript.GetVelocity().magnitude < 0.1f);
	}

	[Fact]
	public void TheLampsAndTreesFollowTheTracksTimeOfDay()
	{
		TestGame.Start();
		TestGame.Do("load Default");
		TestGame.Frames(1);
		Material lamp = GameObject.Find("Lamp").GetComponent<Renderer>().material;
		Material tree = GameObject.Find("Tree").GetComponent<Renderer>().material;
		Assert.Equal(Color.green, tree.GetColor("_Color"));

		// A new time of day takes effect on the next frame, without reloading the scene.
		GI_RaceTrackManager.instance.timeOfDay = GI_RaceTrackManager_TimeOfDay.Night;
		TestGame.Frames(1);
		Assert.Equal(Color.yellow * 50f, lamp.GetColor("_EmissionColor"));
		Assert.Equal(Color.black, tree.GetColor("_Color"));
	}

	[Fact]
	public void AWetNightRaceLeavesTheRoadAndGrandstandUnlikeADryDayOne()
	{
		// Mountain Sprint: dry, by day.
		TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 0);
		// The dry, daytime values are read from the shared materials as the baseline.
		Material road = GameObject.Find("Road").GetComponent<Renderer>().sharedMaterial;
		Color roadColour = road.GetColor("_Color");
		float wetness = road.GetFloat("_Wetness");
		Color standColour = GameObject.Find("Grandstand").GetComponent<Renderer>().sharedMaterial.GetColor("_Color");

		// Lakeshore Lights, at night, made wet.
		GI_GameManager.instance.Races[2].Weather = GI_RaceTrackManager_Weather.Wet;
		GI_GameManager.instance.StartQuickRace(2);
		TestGame.Frames(1);
		road = GameObject.Find("Road").GetComponent<Renderer>().sharedMaterial;
		Assert.NotEqual(roadColour, road.GetColor("_Color"));
		Assert.NotEqual(wetness, road.GetFloat("_Wetness"));
		Assert.NotEqual(standColour, GameObject.Find("Grandstand").GetComponent<Renderer>().sharedMaterial.GetColor("_Color"));
	}

	[Fact]
	public void SectionsAreFoundRoundTheEndsOfTheLoopAndNotOffTheTrack()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.Cinematic, false, 0);
		// The example track has 36 sections.
		Assert.Equal(36, track.GetInterfaceCount());

		Vector3 start = track.GetInterface(0).position;
		Vector3 look = track.GetInterface(0).look;
		// One unit behind the start line falls in section 35, wrapping round the loop; one unit
		// ahead falls in 0, and one unit behind section 35's start falls in 34. To the side, 9
		// units is still in section 0 but 11 units gives -1 (off the track), so the edge lies
		// between the two.
		Assert.Equal(35, track.GetInterface(start - look * 1f));
		Assert.Equal(0, track.GetInterface(start + look * 1f));
		Assert.Equal(34, track.GetInterface(track.GetInterface(35).position - track.GetInterface(35).look * 1f));
		Assert.Equal(-1, track.GetInterface(start - track.GetInterface(0).right * 11f + look * 1f));
		Assert.Equal(0, track.GetInterface(start - track.GetInterface(0).right * 9f + look * 1f));
	}

	[Fact]
	public void LapsCountBackOverTheLineAndCrossingAgainIsNoLap()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 0);
		TrackSession.RunUntilRacing(track);
		GI_RaceTrackManager_Competitor player = track.GetCompetitor(0);

		TestGame.Do("hold Vertical 1");
		// Driving forward over the line counts lap 1. Reversing back over it drops CurrentLap to 0
		// while GetLap stays 1, and crossing again restores 1 but sets no best lap and no final
		// position.
		Assert.True(TrackSession.RunUntil(() => player.CurrentLap == 1, 200));
		TestGame.Frames(20);
		TestGame.Do("hold Vertical -1");
		Assert.True(TrackSession.RunUntil(() => player.CurrentLap == 0, 300));
		Assert.Equal(1, player.GetLap());
		TestGame.Do("hold Vertical 1");
		Assert.True(TrackSession.RunUntil(() => player.CurrentLap == 1, 300));

		Assert.Equal(0f, player.GetBestLapTime());
		Assert.True(player.GetCurrentLapTime() > 1f);
		Assert.Equal(0, player.GetFinalPosition());
	}

	[Fact]
	public void PlacesFollowLapsThenDistance()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.Cinematic, false, 3);
		TrackSession.RunUntilRacing(track);
		TestGame.Frames(300);
		// Competitors are ordered by place, and after 300 frames each must have covered more
		// distance than the one behind it.
		GI_RaceTrackManager_Competitor[] field = new[] { 0, 1, 2 }.Select(id => track.GetCompetitor(id)).OrderBy(c => c.GetPosition()).ToArray();
		Assert.True(field[0].GetTotalDistance() > field[1].GetTotalDistance() && field[1].GetTotalDistance() > field[2].GetTotalDistance());

		// A lap more puts the last car first, whatever the distance into the lap.
		field[2].CurrentLap++;
		TestGame.Frames(1);
		Assert.Equal(1, field[2].GetPosition());
		Assert.Equal(2, field[0].GetPosition());
		Assert.Equal(3, field[1].GetPosition());
	}

	[Fact]
	public void EachZoneActsOnAnAICarInsideIt()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.Cinematic, false, 1);
		TrackSession.RunUntilRacing(track);
		// The only competitor is an AI, so its controller is the AI one; the car is also kept for
		// the traction override.
		GI_RaceDriverAIController ai = (GI_RaceDriverAIController)track.GetCompetitor(0).Controller;
		Car car = track.GetCompetitor(0).CarScript;

		// Each zone sets its override again every step the car is inside; the controller reads it
		// on its next step.
		InZone(ai, "Starting Grid Zone");
		Assert.Equal(GI_RaceDriverNavigationMode.SpeedAveraging, ai.GetNavigationMode());
		// The minimum speed, stiffness, sensitivity and target speed overrides are private fields,
		// read through TrackSession.Field.
		Assert.Equal(40f, TrackSession.Field<float>(ai, "_minimumSpeed"));
		InZone(ai, "Traffic Diffuse Zone");
		Assert.Equal(50f, TrackSession.Field<float>(ai, "_minimumSpeed"));
		InZone(ai, "Timed Traffic Diffuse Zone");
		Assert.Equal(50f, TrackSession.Field<float>(ai, "_minimumSpeed"));
		InZone(ai, "No Recovery Zone");
		Assert.True(ai.GetNoRecoveryOverride());
		InZone(ai, "Traction Helper Zone");
		Assert.Equal(2f, TrackSession.Field<float>(car, "_stiffness"));
		InZone(ai, "Timed Sensitivity Zone");
		Assert.Equal(3f, TrackSession.Field<float>(ai, "_sensitivityOverride"));
		InZone(ai, "Timed Target Speed Zone");
		Assert.Equal(50f, TrackSession.Field<float>(ai, "_targetSpeedOverride"));
		InZone(ai, "Hand Brake Zone");
		Assert.True(ai.IsBraking());
	}

	static void InZone(GI_RaceDriverAIController ai, string zone)
	{
		// Moving the car's transform to the zone object's position puts it inside that zone
		// without driving there.
		ai.transform.position = GameObject.Find(zone).transform.position;
		TestGame.Frames(2);
	}
}
