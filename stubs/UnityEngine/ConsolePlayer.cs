// Stand-in for the Unity engine's player, used because the real engine cannot be had here.
// It reads commands and prints what a player would show, as lines of text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class ConsolePlayer {
		/// <summary>Runs commands line by line until quit, the end of input, or Application.Quit.</summary>
		public static void Run(TextReader input, TextWriter output) {
			Engine.Output = output;
			string line;
			while (!Engine.QuitRequested && (line = input.ReadLine()) != null) {
				if (!Execute(line)) break;
			}
		}

		/// <summary>One command; false when the run should end.</summary>
		public static bool Execute(string line) {
			line = line.Trim();
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			try {
				switch (command) {
					case "":
						break;
					case "frames":
						int frames = int.Parse(rest, CultureInfo.InvariantCulture);
						for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Step();
						break;
					case "screen":
						PrintScreen();
						break;
					case "click":
						Click(rest);
						break;
					case "type":
						GUIInput.Type(rest);
						Engine.Step();
						break;
					case "press":
						InputState.Press(rest);
						Engine.Step();
						break;
					case "hold":
						// The name may hold spaces; the value is the last word.
						int cut = rest.LastIndexOf(' ');
						InputState.Hold(rest.Substring(0, cut), float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
						break;
					case "release":
						InputState.Release(rest);
						break;
					case "point":
						Point(rest);
						break;
					case "load":
						SceneManager.LoadScene(rest);
						break;
					case "quit":
						return false;
					default:
						Engine.Print("unknown command \"" + line + "\"");
						break;
				}
			} catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException) {
				Engine.Print("bad command \"" + line + "\"");
			}
			return !Engine.QuitRequested;
		}

		/// <summary>"click X Y" clicks that point; "click TEXT" the middle of the last control showing TEXT. Then one frame.</summary>
		static void Click(string rest) {
			string[] parts = rest.Split(' ');
			float x, y;
			if (parts.Length == 2 && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
				GUIInput.Click(new Vector2(x, y));
			} else {
				GUIRecord found = null;
				IReadOnlyList<GUIRecord> pass = GUI.LastPass;
				for (int i = pass.Count - 1; i >= 0 && found == null; i--) {
					if (pass[i].Text == rest || pass[i].Text.Trim() == rest) found = pass[i];
				}
				if (found == null) {
					Engine.Print("no control \"" + rest + "\"");
					return;
				}
				GUIInput.Click(found.Rect.center);
			}
			Engine.Step();
		}

		static void Point(string name) {
			GameObject go = GameObject.Find(name);
			Camera cam = Camera.main;
			if (go == null || cam == null) {
				Engine.Print(go == null ? "no object \"" + name + "\"" : "no camera");
				return;
			}
			InputState.PointerTo(cam.WorldToScreenPoint(go.transform.position));
		}

		static void PrintScreen() {
			Engine.Print("scene: " + SceneManager.GetActiveScene().name);
			foreach (GUIRecord r in GUI.LastPass) {
				Engine.Print(string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" {2} @{3},{4},{5},{6}", r.Kind, OneLine(r.Text), r.Style,
					Mathf.RoundToInt(r.Rect.x), Mathf.RoundToInt(r.Rect.y), Mathf.RoundToInt(r.Rect.width), Mathf.RoundToInt(r.Rect.height)));
			}
			foreach (Component c in Engine.components) {
				if (c.destroyed || !c.gameObject.activeInHierarchy) continue;
				TextMesh mesh = c as TextMesh;
				UI.Text text = c as UI.Text;
				if (mesh != null) Engine.Print("Text \"" + OneLine(mesh.text) + "\" @" + c.name);
				else if (text != null && text.enabled) Engine.Print("Text \"" + OneLine(text.text) + "\" @" + c.name);
			}
		}

		static string OneLine(string s) { return (s ?? "").Replace("\r", "").Replace("\n", "\\n"); }
	}
}
