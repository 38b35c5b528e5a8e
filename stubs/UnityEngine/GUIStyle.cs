// Stand-in for the Unity engine, used because the real engine cannot be had here.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8 }

	/// <summary>Each GUI pass here is a single Repaint pass.</summary>
	public class Event {
		public EventType type;

		public static Event current = new Event { type = EventType.Repaint };
	}

	public class GUIContent {
		public string text = "";
		public Texture image;

		public static GUIContent none { get { return new GUIContent(""); } }

		public GUIContent() { }
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
	}

	/// <summary>A style is known by its name; a string stands for the skin's style of that name.</summary>
	public class GUIStyle {
		public string name = "";

		public static GUIStyle none { get { return new GUIStyle(); } }

		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { name = other.name; }

		public static implicit operator GUIStyle(string str) {
			return GUI.skin != null ? GUI.skin.GetStyle(str) : new GUIStyle { name = str };
		}

		/// <summary>20 pixels a line; a line wraps at about 10 pixels a character.</summary>
		public float CalcHeight(GUIContent content, float width) {
			int lines = 0;
			int perLine = Math.Max(1, (int)(width / 10f));
			foreach (string line in (content.text ?? "").Split('\n')) {
				lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
			}
			return 20f * lines;
		}
	}

	public class GUISkin : Object {
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		/// <summary>The style of that name, made on first use.</summary>
		public GUIStyle GetStyle(string styleName) {
			GUIStyle s;
			if (!styles.TryGetValue(styleName, out s)) {
				s = new GUIStyle { name = styleName };
				styles[styleName] = s;
			}
			return s;
		}
	}
}
