using System.IO;
using UnityEngine.SceneManagement;
using Xunit;

public class ReplayListTests
{
	/// <summary>
	/// A header as GI_RacingReplaySystem.SaveCompressed writes it, with no body.
	/// </summary>
	static string WriteReplay(string magic)
	{
		GI_GameManager gm = GI_GameManager.instance;
		Directory.CreateDirectory(gm.tmpReplayPath);
		string file = gm.tmpReplayFile;
		using (BinaryWriter bw = new BinaryWriter(File.Create(file)))
		{
			bw.Write(magic);
			bw.Write(10);
			bw.Write("Bathurst");
			bw.Write("Wet");
			bw.Write("Clear");
			bw.Write("Night");
			bw.Write("Alice");
			bw.Write("Privateer Racing");
			bw.Write(0);
			bw.Write(3);
		}
		return Path.GetFileName(file);
	}

	[Fact]
	public void TheArchiveListsAReplayAndLoadsItsTrack()
	{
		TestGame.Start();
		string name = WriteReplay("GI Racing 2 Replay File v1.0");
		TestGame.Do("press Jump");
		TestGame.Frames(2);
		TestGame.Do("click Replays");
		TestGame.Frames(1);
		string screen = TestGame.Do("screen");
		Assert.Contains("Label \"" + name + "\" File List", screen);
		Assert.Contains("Label \"" + File.GetCreationTime(Path.Combine(GI_GameManager.instance.tmpReplayPath, name)).ToString("yyyy-MM-dd HH:mm:ss") + "\"", screen);

		TestGame.Do("click " + name);
		TestGame.Frames(1);
		TestGame.Do("click Load Selected Replay");
		Assert.Contains("Bathurst", TestGame.Do("frames 1"));
		Assert.Equal(GI_GameManager_RaceType.Replay, GI_GameManager.instance.raceType);
		Assert.Equal(name, GI_GameManager.instance.replayFile);
		Assert.Equal(3, GI_GameManager.instance.GetCurrentRaceIndex());

		TestGame.Do("load Replay Archive");
		TestGame.Frames(1);
		TestGame.Do("click Exit Replay");
		TestGame.Frames(1);
		Assert.EndsWith("Main Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void AFileWithAnotherHeaderIsPassedOver()
	{
		TestGame.Start();
		GI_GameManager gm = GI_GameManager.instance;
		string name = WriteReplay("GI Racing 2 Replay File v1.0");
		WriteReplay("Some Other File v1.0");
		File.WriteAllBytes(Path.Combine(gm.tmpReplayPath, "short.rpl"), new byte[] { 3, 65 });

		GI_ReplayInfo info = Assert.Single(gm.GetReplaysDirectoryInfo());
		Assert.Equal(name, info.FileName);
		Assert.Equal(new[] { "Bathurst", "Wet", "Clear", "Night", "Alice", "Privateer Racing" },
			new[] { info.LevelName, info.Weather, info.Visibility, info.TimeOfDay, info.PlayerName, info.CarName });
		Assert.Equal(new[] { 10, 3 }, new[] { info.SampleRate, info.RaceIndex });
	}
}
