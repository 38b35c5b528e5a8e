/*
 * Tests of the Car simulation, most on a ring track set up by TrackSession, where holding
 * Horizontal at RingSteering keeps a car on a circle of radius about 150. Inputs given with "hold"
 * stay applied across frames until "release". The tests cover the start countdown holding cars
 * still, the gear sequence and shift points, damage from hits and its effect on top speed and
 * steering, the gravel and skid sounds, the stall and no-control timers, and the Profile screen's
 * stat bars. Several tests set Rigidbody velocity directly so a behaviour can be checked one frame
 * later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests
{
	[Fact]
	public void ThePlayersCarWaitsForTheStartThenSpeedsUpThroughTheGearsRoundTheRingAndSlowsOffThrottle()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 0, true);
		Car car = track.GetCompetitor(0).CarScript;
		// Held from the start, so the throttle is already pressed through the whole countdown.
		TestGame.Do("hold Vertical 1");
		TestGame.Do("hold Horizontal " + TrackSession.RingSteering);

		Assert.Equal(GI_RaceTrackManager_RaceStatus.StartSequence, track.GetRaceStatus());
		Assert.True(track.GetCountdown() > 2f);
		// Steps one frame before each check: during the start sequence the car must stay at 0 mph
		// in gear 0 despite full throttle.
		for (TestGame.Frames(1); track.GetRaceStatus() != GI_RaceTrackManager_RaceStatus.Racing; TestGame.Frames(1))
		{
			Assert.Equal(0f, car.GetCurrentMPH());
			Assert.Equal(0, car.GetCurrentGear());
		}

		List<int> gears = new List<int>();
		for (int frame = 0; frame < 800; frame++)
		{
			TestGame.Frames(1);
			// Records a gear only when it differs from the last one, so the list is the order of
			// distinct gears and proves no gear was skipped and none came down.
			if (gears.Count == 0 || gears[gears.Count - 1] != car.GetCurrentGear()) { gears.Add(car.GetCurrentGear()); }
			// The ring's radius is 150; the steering must hold the car within 1 of it for all 800
			// frames.
			Assert.InRange(TrackSession.RingRadius(car.GetPosition()), 149f, 151f);
		}
		Assert.Equal(new List<int> { 1, 2, 3, 4, 5 }, gears);
		// MPSTOMPH converts the top speed from m/s to mph; the car must reach 97% of it.
		Assert.True(car.GetCurrentMPH() > 0.97f * car.GetTopSpeed() * GI_Math.MPSTOMPH);
		Assert.True(car.GetCurrentRPM() > 5000f);

		float flatOut = car.GetCurrentMPH();
		TestGame.Do("release Vertical");
		TestGame.Frames(100);
		// 100 frames, 2 s at 50 frames per second, off the throttle must lose more than 10 mph.
		Assert.True(car.GetCurrentMPH() < flatOut - 10f);
	}

	[Fact]
	public void AFrontHitOverTheCrumpleSpeedLowersHealthAndStallsThePlayersAndAnAICar()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 1);
		// A barrier across the track, a quarter lap on.
		GameObject barrier = new GameObject("Barrier");
		barrier.layer = LayerMask.NameToLayer("Track Barriers");
		barrier.transform.position = new Vector3(0f, 1f, 150f);
		// 1 thick along x and 24 long along z, at z 150, so it lies across the ring where the cars
		// pass travelling along x.
		barrier.AddComponent<BoxCollider>().size = new Vector3(1f, 4f, 24f);
		TestGame.Do("hold Vertical 1");
		TestGame.Do("hold Horizontal " + TrackSession.RingSteering);
		TrackSession.RunUntilRacing(track);

		foreach (GI_RaceTrackManager_Competitor c in new[] { track.GetCompetitor(0), track.GetCompetitor(1) })
		{
			// x above -3 puts the car at the barrier, whose near face is at x -0.5.
			Assert.True(TrackSession.RunUntil(() => c.ObjectTransform.position.x > -3f, 1500));
			float bumper, engine, transmission;
			c.CarScript.GetHealth(out bumper, out engine, out transmission);
			// Each health part is 100 when undamaged, so below 100 means this hit damaged it.
			Assert.True(bumper < 100f && engine < 100f);
			float atHit = c.CarScript.GetCurrentMPH();
			// The hit must come above 20 mph, fast enough to do damage.
			Assert.True(atHit > 20f);
			TestGame.Frames(50);
			// The car is slower 50 frames after the hit.
			Assert.True(c.CarScript.GetCurrentMPH() < atHit);
		}
	}

	[Fact]
	public void ReversingOffTheGridIntoTheCarsBehindCrashesThem()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 2);
		TrackSession.RunUntilRacing(track);
		TestGame.Do("hold Vertical -1");

		// Only the second car is met above the speed that damages.
		Assert.True(TrackSession.RunUntil(() => Health(track.GetCompetitor(0).CarScript) < 300f, 400));
		// A hit that does damage leaves a "Crash Burst" object in the scene.
		Assert.NotNull(GameObject.Find("Crash Burst"));
		// Competitor 1's damage is not asserted.
		Assert.True(Health(track.GetCompetitor(2).CarScript) < 300f);
	}

	[Fact]
	public void DrivingStraightOffTheRingPlaysTheGravelThenHitsABarrier()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 0);
		TrackSession.RunUntilRacing(track);
		Car car = track.GetCompetitor(0).CarScript;
		TestGame.Do("hold Vertical 1");
		// First throws if the car has no gravel source, which fails the test.
		AudioSource gravel = car.GetComponentsInChildren<AudioSource>().First(s => s.clip.name == "Gravel and Grass");

		Assert.Equal(0f, gravel.volume);
		// A negative interface value means the car has left the track surface.
		Assert.True(TrackSession.RunUntil(() => track.GetInterface(car.GetPosition()) < 0, 400));
		// One more frame lets the sound volume follow the new surface.
		TestGame.Frames(1);
		Assert.True(gravel.volume > 0f);
		Assert.True(TrackSession.RunUntil(() => GameObject.Find("Crash Burst") != null, 600));
		// Straight on from the grid the car runs off the ring and stops at a barrier between z 159
		// and 165, outside the radius of 150.
		Assert.InRange(car.GetPosition().z, 159f, 165f);
		Assert.True(Health(car) < 300f);
	}

	[Fact]
	public void TheSkidPlaysWhileTheCarSlipsOnTheHandbrake()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 0);
		TrackSession.RunUntilRacing(track);
		Car car = track.GetCompetitor(0).CarScript;
		AudioSource skid = car.GetComponentsInChildren<AudioSource>().First(s => s.clip.name == "Skid Sound");
		TestGame.Do("hold Vertical 1");
		TestGame.Do("hold Horizontal " + TrackSession.RingSteering);
		TestGame.Frames(200);
		// Steady driving round the ring does not slip, so the skid is silent.
		Assert.Equal(0f, skid.volume);

		TestGame.Do("hold Keyboard Handbrake 1");
		TestGame.Frames(2);
		Assert.True(car.isSlipping);
		Assert.True(skid.volume > 0f);
		TestGame.Do("release Keyboard Handbrake");
		TestGame.Frames(2);
		// The skid stops within 2 frames of releasing the handbrake.
		Assert.Equal(0f, skid.volume);
	}

	/// <summary>
	/// The sum is 300 when all three parts are at 100, so any damage makes it less.
	/// </summary>
	static float Health(Car car)
	{
		float bumper, engine, transmission;
		car.GetHealth(out bumper, out engine, out transmission);
		return bumper + engine + transmission;
	}

	[Fact]
	public void GearsShiftUpAtTheirEndsAndDownOnlyWellBelow()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 0);
		TrackSession.RunUntilRacing(track);
		Car car = track.GetCompetitor(0).CarScript;

		// The red car tops out at 50 m/s; its gears end at 12.5, 22.5, 32.5, 42.5 and 50.
		Assert.Equal(5, GearAt(car, 49f));
		// 39 m/s is in 4th's range, but 5th is kept: 3.5 below its lower end is not far enough to
		// shift down.
		Assert.Equal(5, GearAt(car, 39f));
		// At 37 m/s, 5.5 below 42.5, the car drops to 4th.
		Assert.Equal(4, GearAt(car, 37f));
		// From 4th straight to 1st within one frame, so a downshift can skip gears.
		Assert.Equal(1, GearAt(car, 1f));
	}

	static int GearAt(Car car, float speed)
	{
		// Setting velocity along the car's facing skips acceleration; after one frame the gear is
		// whatever the car's own logic picks for that speed.
		car.GetComponent<Rigidbody>().velocity = car.transform.forward * speed;
		TestGame.Frames(1);
		return car.GetCurrentGear();
	}

	[Fact]
	public void DamageLowersTheTopSpeedAndTheSteeringLock()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 0);
		TrackSession.RunUntilRacing(track);
		Car car = track.GetCompetitor(0).CarScript;
		TestGame.Do("hold Horizontal 1");
		TestGame.Frames(1);

		float topSpeed = car.GetTopSpeed();
		// Yaw rate at 5 m/s with full lock, before damage.
		float turning = TurnAt(car, 5f);
		car.ApplyEngineDamage(100f);
		car.ApplySteeringDamage(100f);
		// Full engine damage halves the top speed.
		Assert.Equal(topSpeed / 2f, car.GetTopSpeed(), 3);
		// The same speed and lock now turn less than a third as fast.
		Assert.True(TurnAt(car, 5f) < turning / 3f);
		float bumper, engine, transmission;
		car.GetHealth(out bumper, out engine, out transmission);
		// After the two calls the bumper is still 100, the engine 0 and the transmission 50.
		Assert.Equal(new[] { 100f, 0f, 50f }, new[] { bumper, engine, transmission });
	}

	static float TurnAt(Car car, float speed)
	{
		car.GetComponent<Rigidbody>().velocity = car.transform.forward * speed;
		TestGame.Frames(1);
		// The y component of the angular velocity is the car's yaw rate after one frame at that
		// speed.
		return car.GetAngularVelocity().y;
	}

	[Fact]
	public void AStallCutsTheEngineAndNoControlHoldsTheWheelUntilTheyRunOut()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 0);
		TrackSession.RunUntilRacing(track);
		Car car = track.GetCompetitor(0).CarScript;

		// 0.5 s is 25 frames: after 20 frames of throttle the car has not moved, and by frame 50
		// it has.
		car.Stall(0.5f);
		TestGame.Do("hold Vertical 1");
		TestGame.Frames(20);
		Assert.Equal(0f, car.GetCurrentMPH());
		TestGame.Frames(30);
		Assert.True(car.GetCurrentMPH() > 0f);

		// While control is cut, held steering gives no yaw; by frame 30, past the 25 frames of 0.5
		// s, the car turns.
		car.NoControl(0.5f);
		TestGame.Do("hold Horizontal 1");
		TestGame.Frames(20);
		Assert.Equal(0f, car.GetAngularVelocity().y);
		TestGame.Frames(10);
		Assert.True(car.GetAngularVelocity().y > 0f);
	}

	[Fact]
	public void TheProfileScreensStatsBarsDifferBetweenTheTeamsCars()
	{
		TestGame.Start();
		// Skips the intro to reach the main menu.
		TestGame.Do("press Jump");
		TestGame.Frames(2);
		TestGame.Do("click Profile");
		TestGame.Frames(2);
		TestGame.Do("click View Profile");
		TestGame.Frames(2);
		string screen = TestGame.Do("screen");
		string[] bars = StatsBars(screen);
		Assert.Equal(3, bars.Length);

		// The first ">" on the screen takes the next team's car.
		int[] rect = screen.Split('\n').First(l => l.StartsWith("Button \">\"")).Split('@')[1].Split(',').Select(int.Parse).ToArray();
		TestGame.Do("click " + (rect[0] + rect[2] / 2) + " " + (rect[1] + rect[3] / 2));
		TestGame.Frames(2);
		string[] next = StatsBars(TestGame.Do("screen"));
		Assert.Equal(3, next.Length);
		// Each of the three bars must differ from the one in the same place for the first car.
		Assert.All(Enumerable.Range(0, 3), i => Assert.NotEqual(bars[i], next[i]));
	}

	static string[] StatsBars(string screen)
	{
		// Stat bars are listed as textures with an empty name whose rectangle starts at x 860.
		return screen.Split('\n').Where(l => l.StartsWith("Texture \"\" texture @860,")).ToArray();
	}
}
