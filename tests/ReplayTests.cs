using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ReplayTests
{
	[Fact]
	public void ARecordedQuickRaceIsSavedListedAndPlayedBackToTheRecordedPlaces()
	{
		GI_RaceTrackManager track = TrackSession.Load(GI_GameManager_RaceType.QuickRace, true, 2);
		TestGame.Do("hold Vertical 1");
		TestGame.Do("hold Horizontal " + TrackSession.RingSteering);

		// A key taken in a step holds where the step before left the car; the load ran one step. A body
		// hit on the way goes into the replay too.
		TestGame.Frames(100);
		track.GetCompetitor(0).CarScript.ApplyFrontBodyDamage();
		TestGame.Frames(298);
		Vector3[] recorded = Positions(track);
		Assert.True(TestGame.RunUntilScene("Race Results", 2000));
		TestGame.Do("release Vertical");
		TestGame.Do("release Horizontal");

		GI_GameManager gm = GI_GameManager.instance;
		List<GI_ReplayInfo> replays = gm.GetReplaysDirectoryInfo();
		Assert.Single(replays);
		Assert.Equal("Toronto", replays[0].LevelName);

		// The archive lists it with its creation time; picking it and loading plays it back.
		TestGame.Do("load Replay Archive");
		TestGame.Frames(1);
		Assert.Contains("Label \"" + replays[0].Created + "\"", TestGame.Do("screen"));
		TestGame.Do("click " + replays[0].FileName);
		TestGame.Do("click Load Selected Replay");
		TestGame.Frames(2);
		track = GI_RaceTrackManager.instance;
		Assert.Equal(GI_CarMode.Playback, track.GetCompetitor(0).CarScript.GetCarMode());
		TestGame.Frames(399);
		Assert.Equal(recorded, Positions(track));

		// The body hit is on the car again; a seek back to the start undoes it, one past it does it.
		Car player = track.GetCompetitor(0).CarScript;
		GI_RacingReplaySystem replay = TrackSession.Field<GI_RacingReplaySystem>(track, "_replay");
		Assert.Equal(90f, Bumper(player));
		replay.SeekToFrame(0);
		Assert.Equal(100f, Bumper(player));
		replay.SeekToFrame(50);
		Assert.Equal(90f, Bumper(player));

		// The end of playback pauses the game; then a key goes back to the archive.
		Assert.True(TrackSession.RunUntil(() => Time.timeScale == 0f, 2000));
		TestGame.Do("press Jump");
		Assert.Equal("Replay Archive", SceneManager.GetActiveScene().name);
		Assert.Equal(1f, Time.timeScale);
		TestGame.Frames(1);
		TestGame.Do("click Exit Replay");
		TestGame.Frames(1);
		Assert.EndsWith("Main Menu", SceneManager.GetActiveScene().name);

		// The same file cut in half holds no keys: the playback is over at once, the cars on the grid.
		string file = Path.Combine(gm.tmpReplayPath, replays[0].FileName);
		byte[] bytes = File.ReadAllBytes(file);
		File.WriteAllBytes(file, bytes[..(bytes.Length / 2)]);
		AssertNothingPlays(gm, replays[0]);
	}

	[Fact]
	public void AFileWithAnotherHeaderIsPassedOverAndPlaysNothing()
	{
		TrackSession.Load(GI_GameManager_RaceType.Cinematic, true, 2);
		GI_GameManager gm = GI_GameManager.instance;
		Directory.CreateDirectory(gm.tmpReplayPath);
		using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(gm.tmpReplayPath, "Other.rpl"))))
		{
			writer.Write("Some Other Replay File v2.0");
			writer.Write(5);
			writer.Write("Toronto");
		}
		File.WriteAllBytes(Path.Combine(gm.tmpReplayPath, "Short.rpl"), new byte[] { 3, 65 });
		Assert.Empty(gm.GetReplaysDirectoryInfo());

		AssertNothingPlays(gm, new GI_ReplayInfo { FileName = "Other.rpl", LevelName = "Toronto" });
	}

	[Fact]
	public void AReplayOpenedFirstAfterAStartPlaysEveryCarOnItsOwnPath()
	{
		// A quick race picked and driven as a user does, recorded to its results.
		TestGame.Start();
		TestGame.Do("press Jump");
		TestGame.Frames(2);
		Assert.True(TestGame.PickFirstQuickRace());
		TestGame.Do("hold Vertical 1");
		TestGame.Do("hold Horizontal " + TrackSession.RingSteering);
		TestGame.Frames(299);
		Vector3[] recorded = Positions(GI_RaceTrackManager.instance);
		Assert.True(TestGame.RunUntilScene("Race Results", 3000));

		TestGame.Restart();
		TestGame.Do("press Jump");
		TestGame.Frames(2);
		TestGame.Do("click Replays");
		TestGame.Frames(1);
		TestGame.Do("click " + GI_GameManager.instance.GetReplaysDirectoryInfo()[0].FileName);
		TestGame.Do("click Load Selected Replay");
		Assert.True(TestGame.RunUntilScene("Bathurst", 2));
		// A key holds where the step before left the car.
		TestGame.Frames(300);
		GI_RaceTrackManager track = GI_RaceTrackManager.instance;
		Assert.Equal(6, track.GetCompetitorCount());
		Assert.Equal(recorded, Positions(track));
	}

	static void AssertNothingPlays(GI_GameManager gm, GI_ReplayInfo info)
	{
		gm.LoadReplay(info);
		TestGame.Frames(2);
		GI_RaceTrackManager track = GI_RaceTrackManager.instance;
		Assert.Equal(3, track.GetCompetitorCount());
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(track.StartingGrid[0].ReferenceObject.transform.position, track.GetCompetitor(0).CarScript.GetPosition());
	}

	static float Bumper(Car car)
	{
		car.GetHealth(out float bumper, out float engine, out float transmission);
		return bumper;
	}

	static Vector3[] Positions(GI_RaceTrackManager track)
	{
		Vector3[] positions = new Vector3[track.GetCompetitorCount()];
		for (int id = 0; id < positions.Length; id++)
		{
			GI_RaceTrackManager_Competitor c = track.GetCompetitor(id);
			positions[c.GameManagerID] = c.CarScript.GetPosition();
		}
		return positions;
	}
}
