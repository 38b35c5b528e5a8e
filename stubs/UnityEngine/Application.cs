// Stand-in for the Unity engine, used because the real engine cannot be had here.
using System.IO;

namespace UnityEngine {
	public static class Application {
		static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");

		/// <summary>Where PlayerPrefs and the game's files live; the host sets it.</summary>
		public static string persistentDataPath {
			get { return dataPath; }
			set {
				dataPath = value;
				PlayerPrefs.ResetCache();
			}
		}

		public static bool isPlaying { get { return true; } }

		public static void OpenURL(string url) { Engine.Print("url: " + url); }

		/// <summary>Prints quit and ends the run (Engine.QuitRequested); prefs are saved as Unity does on quit.</summary>
		public static void Quit() {
			PlayerPrefs.Save();
			Engine.Print("quit");
			Engine.QuitRequested = true;
		}
	}

	public static class Debug {
		public static void Log(object message) { Engine.Print("log: " + message); }
	}
}
