// Stand-in for the Unity engine, used because the real engine cannot be had here.
// The input the host (console player, tests) gives; ControlFreak2's stand-in reads it.
using System.Collections.Generic;

namespace UnityEngine {
	public static class InputState {
		static readonly HashSet<string> pressed = new HashSet<string>();
		static readonly Dictionary<string, float> held = new Dictionary<string, float>();

		internal static Vector3 pointer;
		internal static bool cursorVisible = true;

		/// <summary>Button down for one frame: GetButton, GetButtonDown and anyKeyDown true (GetAxis 1).</summary>
		public static void Press(string name) { pressed.Add(name); }

		/// <summary>Until released: GetAxis gives the value, GetButton is true.</summary>
		public static void Hold(string name, float value) { held[name] = value; }

		public static void Release(string name) { held.Remove(name); }

		/// <summary>Screen pixels, origin bottom-left.</summary>
		public static void PointerTo(Vector3 screenPoint) { pointer = screenPoint; }

		internal static float GetAxis(string name) {
			float v;
			if (held.TryGetValue(name, out v)) return v;
			return pressed.Contains(name) ? 1f : 0f;
		}

		internal static bool GetButton(string name) { return held.ContainsKey(name) || pressed.Contains(name); }
		internal static bool GetButtonDown(string name) { return pressed.Contains(name); }
		internal static bool AnyKeyDown { get { return pressed.Count > 0; } }

		internal static void EndFrame() { pressed.Clear(); }

		internal static void ResetState() {
			pressed.Clear();
			held.Clear();
			pointer = Vector3.zero;
			cursorVisible = true;
		}
	}
}
