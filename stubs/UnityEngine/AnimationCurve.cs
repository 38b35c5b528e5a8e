// Stand-in for the Unity engine, used because the real engine cannot be had here.
using System;

namespace UnityEngine {
	[Serializable]
	public struct Keyframe {
		public float time, value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Linear between keys, flat past the ends; with no keys it gives back its argument.</summary>
	[Serializable]
	public class AnimationCurve {
		Keyframe[] m_Keys = new Keyframe[0];

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>A copy, kept sorted by time.</summary>
		public Keyframe[] keys {
			get { return (Keyframe[])m_Keys.Clone(); }
			set {
				m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(m_Keys, (p, q) => p.time.CompareTo(q.time));
			}
		}

		public int length { get { return m_Keys.Length; } }

		public float Evaluate(float time) {
			Keyframe[] keys = m_Keys;
			if (keys.Length == 0) return time;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++) {
				if (time <= keys[i].time) {
					Keyframe a = keys[i - 1], b = keys[i];
					return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
