// Stand-in for the Unity engine, used because the real engine cannot be had here.

namespace UnityEngine {
	public struct Resolution {
		public int width, height, refreshRate;

		public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
	}

	/// <summary>A 1920x1080 screen with a few resolutions.</summary>
	public static class Screen {
		static Resolution current;

		public static int width { get { return current.width; } }
		public static int height { get { return current.height; } }
		public static Resolution currentResolution { get { return current; } }

		public static Resolution[] resolutions {
			get {
				return new Resolution[] {
					new Resolution { width = 1280, height = 720, refreshRate = 60 },
					new Resolution { width = 1600, height = 900, refreshRate = 60 },
					new Resolution { width = 1920, height = 1080, refreshRate = 60 }
				};
			}
		}

		/// <summary>
		/// The size changes at once and fullscreen is ignored, while in Unity the switch happens
		/// only when the current frame has finished.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 60) {
			current = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : 60 };
		}

		internal static void ResetState() { SetResolution(1920, 1080, true, 60); }

		static Screen() { ResetState(); }
	}

	public static class QualitySettings {
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level;

		public static string[] names { get { return (string[])levelNames.Clone(); } }
		public static float shadowDistance { get; set; }
		public static int vSyncCount { get; set; }

		public static int GetQualityLevel() { return level; }

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) {
			level = Mathf.Clamp(index, 0, levelNames.Length - 1);
		}

		/// <summary>Starts at Good, shadows to 150, vsync on.</summary>
		internal static void ResetState() {
			level = 3;
			shadowDistance = 150f;
			vSyncCount = 1;
		}

		static QualitySettings() { ResetState(); }
	}
}
