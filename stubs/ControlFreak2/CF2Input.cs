// Stand-in for the ControlFreak2 input asset, used because the real one cannot be had here.
// It reads the input state that the host (console player, tests) sets.
using UnityEngine;

namespace ControlFreak2 {
	public static class CF2Input {
		public static float GetAxis(string name) { return InputState.GetAxis(name); }
		public static bool GetButton(string name) { return InputState.GetButton(name); }
		public static bool GetButtonDown(string name) { return InputState.GetButtonDown(name); }
		public static bool anyKeyDown { get { return InputState.AnyKeyDown; } }
		/// <summary>Screen pixels, origin bottom-left.</summary>
		public static Vector3 mousePosition { get { return InputState.pointer; } }
	}

	public static class CFCursor {
		public static bool visible { get { return InputState.cursorVisible; } set { InputState.cursorVisible = value; } }
	}
}
