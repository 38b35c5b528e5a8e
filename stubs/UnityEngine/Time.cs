// Stand-in for the Unity engine, used because the real engine cannot be had here.

namespace UnityEngine {
	/// <summary>One frame is one fixed step: deltaTime = fixedDeltaTime * timeScale.</summary>
	public static class Time {
		// Game time in double, so that waits of whole seconds do not drift.
		internal static double now;
		internal const double Tolerance = 1e-5;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; }
		public static float timeScale { get; set; }
		public static int frameCount { get; private set; }

		static Time() { ResetState(); }

		internal static void BeginFrame() {
			frameCount++;
			deltaTime = fixedDeltaTime * timeScale;
			now += deltaTime;
		}

		internal static void ResetState() {
			now = 0;
			frameCount = 0;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			deltaTime = fixedDeltaTime;
		}
	}
}
