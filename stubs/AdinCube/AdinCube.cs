// Stand-in for the AdinCube ads SDK, used because the real one cannot be had here.
// Shows no ads; prints an "ad:" line instead.
using UnityEngine;

namespace AdinCube {
	public static class Interstitial {
		public static void Show() { Engine.Print("ad: interstitial"); }
	}

	public static class Banner {
		public enum Size { Banner, MRec }
		public enum Position { Top, Bottom }

		public static void Show(Size size, Position position) { Engine.Print("ad: banner " + size + " " + position); }
		public static void Hide() { Engine.Print("ad: banner hidden"); }
	}
}
