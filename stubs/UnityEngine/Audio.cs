// Stand-in for the Unity engine, used because the real engine cannot be had here.
// Nothing is heard: a source only keeps its settings and knows whether it is playing.

namespace UnityEngine {
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public sealed class AudioClip : Object {
		public int samples { get; private set; }
		public int frequency { get; private set; }

		/// <summary>Seconds: samples / frequency.</summary>
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		AudioClip() { }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}

	/// <summary>Playing from Play until Stop, or until the clip's length of game time has passed when not looping.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		/// <summary>0 is 2D (music), 1 is 3D.</summary>
		public float spatialBlend;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		[System.NonSerialized] bool playing;
		[System.NonSerialized] double startedAt;

		public bool isPlaying {
			get { return playing && clip != null && (loop || Time.now - startedAt < clip.length); }
		}

		/// <summary>A 2D source starting a clip is music: the console player prints "music: NAME".</summary>
		public void Play() {
			if (clip == null) return;
			playing = true;
			startedAt = Time.now;
			if (spatialBlend == 0f) Engine.Print("music: " + clip.name);
		}

		public void Stop() { playing = false; }

		internal override void OnEngineEnable() {
			if (playOnAwake && !playing) Play();
		}
	}
}
