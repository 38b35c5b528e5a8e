using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part of the engine: sets the data folder (first argument, else save/ under the
/// working directory), registers the scenes, loads Boot and hands over to the console player.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
		Directory.CreateDirectory(Application.persistentDataPath);

		Scenes.Register();
		SceneManager.LoadScene("Boot");

		ConsolePlayer.Run(System.Console.In, System.Console.Out);
	}
}
