// Stand-in for the Unity engine, used because the real engine cannot be had here.
// The game only names the namespace in a using; the delegate makes the namespace exist.

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
}
