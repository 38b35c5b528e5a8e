using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example program's game the way Program does, in a new data folder, and drives it
/// with the console player's commands.
/// </summary>
public static class TestGame
{
	static StringWriter _output;

	public static string DataPath { get; private set; }

	/// <summary>
	/// A new data folder, the example's scenes, Boot loaded.
	/// </summary>
	public static StringWriter Start()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "racing-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		return Restart();
	}

	/// <summary>
	/// Starts the game again over the same data folder, as a second run of the program would.
	/// </summary>
	public static StringWriter Restart()
	{
		Engine.Reset();
		_output = new StringWriter();
		Engine.Output = _output;
		Application.persistentDataPath = DataPath;
		Scenes.Register();
		SceneManager.LoadScene("Boot");
		return _output;
	}

	/// <summary>
	/// Runs one console player command and returns what it printed.
	/// </summary>
	public static string Do(string command)
	{
		int start = _output.GetStringBuilder().Length;
		ConsolePlayer.Execute(command);
		return _output.ToString().Substring(start);
	}

	public static void Frames(int count)
	{
		Engine.Step(count);
	}

	/// <summary>
	/// From the main menu, picks the first quick race as a user does: the photo raised, then chosen.
	/// Its track, Bathurst, is then loaded.
	/// </summary>
	public static bool PickFirstQuickRace()
	{
		Do("click Quick Race");
		Do("point 0");
		Do("press Selection");
		Frames(30);
		Do("press Selection");
		return RunUntilScene("Bathurst", 60);
	}

	/// <summary>
	/// Runs frames until the active scene is the one named, for at most the given number of frames.
	/// </summary>
	public static bool RunUntilScene(string sceneName, int maxFrames)
	{
		for (int i = 0; i < maxFrames && SceneManager.GetActiveScene().name != sceneName; i++)
		{
			Engine.Step();
		}
		return SceneManager.GetActiveScene().name == sceneName;
	}
}
