// Stand-in for the Unity engine's UI Text, used because the real engine cannot be had here.

namespace UnityEngine.UI {
	/// <summary>Keeps its text; the console player's screen command lists it.</summary>
	public class Text : Behaviour {
		public string text = "";
		public Color color = Color.white;
	}
}
