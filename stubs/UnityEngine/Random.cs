// Stand-in for the Unity engine, used because the real engine cannot be had here.

namespace UnityEngine {
	public static class Random {
		static System.Random rng = new System.Random(0);

		/// <summary>Engine.Reset seeds it again, so runs repeat.</summary>
		public static void InitState(int seed) { rng = new System.Random(seed); }

		/// <summary>0 to 1, both included.</summary>
		public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

		/// <summary>min included, max excluded; min when the range is empty.</summary>
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

		/// <summary>min and max both included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
