// Stand-in for the Unity engine, used because the real engine cannot be had here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Kept in the text file PlayerPrefs.txt under Application.persistentDataPath, read on first use;
	/// Save writes it. One line a key: type, key and value, tab-separated and %-escaped.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, object> prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void ResetCache() { prefs = null; }

		static Dictionary<string, object> Prefs {
			get {
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return prefs;
				foreach (string line in File.ReadAllLines(FilePath)) {
					string[] parts = line.Split('\t');
					if (parts.Length != 3) continue;
					string key = Uri.UnescapeDataString(parts[1]), value = Uri.UnescapeDataString(parts[2]);
					if (parts[0] == "int") prefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
					else if (parts[0] == "float") prefs[key] = float.Parse(value, CultureInfo.InvariantCulture);
					else prefs[key] = value;
				}
				return prefs;
			}
		}

		/// <summary>
		/// Only this call writes the file; Unity also saves on quit.
		/// </summary>
		public static void Save() {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in Prefs) {
				string type = p.Value is int ? "int" : p.Value is float ? "float" : "string";
				string value = p.Value is float ? ((float)p.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(p.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Uri.EscapeDataString(p.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, sb.ToString());
		}

		static T Get<T>(string key, T defaultValue) {
			object v;
			return Prefs.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
	}
}
