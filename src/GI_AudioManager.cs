using UnityEngine;
using UnityEngine.SceneManagement;

using System;
using System.Collections.Generic;


[System.Serializable]
public class GI_SoundData {
	public string Name;
	public AudioClip Audio;
	public float Volume;
	public float Distance;
	public bool Loop = true;
}

public class GI_AudioSource {
	private GameObject Parent;
	private GI_SoundData SoundData;
	private AudioSource Source;

	private float Volume = 1.0f;
	private float InitialVolume = 1.0f;
	private GI_AudioTrack Track = GI_AudioTrack.Scene;
	private GI_AudioManager Manager;

	public GI_AudioSource(GI_SoundData soundData, GI_AudioTrack track, GameObject parent, GI_AudioManager manager) {
		float volume = 0.0f;
		
		if(soundData != null) {
			volume = soundData.Volume;
		}
		
		Populate(soundData, track, volume, parent, manager);
	}

	public GI_AudioSource(GI_SoundData soundData, GI_AudioTrack track, float volume, GameObject parent, GI_AudioManager manager) {
		Populate(soundData, track, volume, parent, manager);
	}

	private void Populate(GI_SoundData soundData, GI_AudioTrack track, float volume, GameObject parent, GI_AudioManager manager) {
		Parent = parent;
		Manager = manager;
		SoundData = soundData;
		Track = track;
		Volume = volume;
		InitialVolume = volume;

		if(Parent != null) {
			Source = Parent.AddComponent<AudioSource>();
		}
		
		// A source without sound data gets no clip, loop or distance.
		if(Manager != null && Source != null) {
			// Final volume is the source's own volume times the track volume times the track
			// scale, e.g. 0.5 * 0.8 * 1.0 = 0.4.
			Source.volume = Volume * Manager.GetTrackVolume(Track) * Manager.GetTrackVolumeScale(track);
			if(SoundData != null) {
				Source.loop = SoundData.Loop;
				Source.maxDistance = SoundData.Distance;
				Source.clip = SoundData.Audio;
			}
			Source.playOnAwake = false;
			// Full 3D blend, so Distance and the rolloff mode decide how loud the sound is heard.
			Source.spatialBlend = 1.0f;
		}
	}


	public void Destroy() {
		if(Source) {
			UnityEngine.Object.Destroy(Source);
		}
	}

	public float GetVolume()
	{
		return Volume;
	}
	/// <summary>
	/// With localScale the given volume multiplies the sound's configured volume; otherwise it
	/// replaces the stored volume directly.
	/// </summary>
	public void SetVolume(float volume, bool localScale = true) {
		if(Manager != null && Source != null) {

			if(!localScale) {
				Volume = volume;
			}else {
				if(SoundData != null) {
					Volume = volume * SoundData.Volume;
				}
			}
			Source.volume = Volume * Manager.GetTrackVolume(Track) * Manager.GetTrackVolumeScale(Track);
		}
	}

	public void SetAttenuation(AudioRolloffMode mode) {
		if(Source != null) {
		    Source.rolloffMode = mode;
        }
	}

	public AudioRolloffMode GetAttenuation() {
		if(Source != null) {
		    return Source.rolloffMode;
        }
        return AudioRolloffMode.Custom;
	}

	public void SetPitch(float pitch)
	{
		if(Source != null) {
			Source.pitch = pitch;
		}
	}

	public float GetPitch()
	{
		if(Source != null) {
			return Source.pitch;
		}

        // invalid pitch value
		return Mathf.Infinity;
	}

	/// <summary>
	/// Puts back the volume the source was created with, which already holds the sound data volume.
	/// </summary>
	public void ResetVolume() {
		SetVolume(InitialVolume, false);
	}


	public bool IsPlaying() {
		if(Source == null || Source.clip == null) {
			return false;
		}

		return Source.isPlaying;
	}

	public void Play() {
		if(Source == null || Source.clip == null) {
			return;
		}

		Source.Play();
	}
	public void Stop() {
		if(Source == null || Source.clip == null) {
			return;
		}

		Source.Stop();
	}

	public GI_AudioTrack GetTrack() {
		return Track;
	}

	public void SetTrack(GI_AudioTrack track) {
		if(Manager != null) {
			Track = track;
			if(Source != null) {
				Source.volume = Volume * Manager.GetTrackVolume(Track) * Manager.GetTrackVolumeScale(Track);
			}
		}
    }

	/// <summary>
	/// Call after a track volume or scale changes so the source picks up the new product.
	/// </summary>
	public void OnTrackVolumeChanged() {
		if(Manager != null && Source != null) {
			Source.volume = Volume * Manager.GetTrackVolume(Track)* Manager.GetTrackVolumeScale(Track);
        }
    }
}

/// <summary>
/// Holds the sound list, the tracks' volumes, every GI_AudioSource by id, the music and the
/// one-shots. Lives in the Boot scene and is kept across loads; instance is the live one.
/// </summary>
public class GI_AudioManager : MonoBehaviour {
	public static GI_AudioManager instance;

	public List<GI_SoundData> Sounds = new List<GI_SoundData>();

	// Indexed by (int)GI_AudioTrack.
	private float[] TrackVolumes = new float[Enum.GetValues(typeof(GI_AudioTrack)).Length];
	private float[] TrackVolumeScales = new float[Enum.GetValues(typeof(GI_AudioTrack)).Length];
	private bool[] TrackEnabled = new bool[Enum.GetValues(typeof(GI_AudioTrack)).Length];
	private float MasterVolume = 1.0f;

	private Dictionary<int, GI_AudioSource> AudioSources = new Dictionary<int, GI_AudioSource>();
	// The object each source lives on, so a source whose object went is forgotten.
	private Dictionary<int, GameObject> AudioSourceObjects = new Dictionary<int, GameObject>();
	private int NextAudioSourceID = 0;

	private int MusicID = -1;
	private string MusicName;
	// Fade level (0 to 1) of each music source, fading-out ones included, and its change per second.
	private Dictionary<int, float> MusicLevels = new Dictionary<int, float>();
	private Dictionary<int, float> MusicFadeSpeeds = new Dictionary<int, float>();

	void Awake() {
		if(instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		// The options screen writes the scales in percent; unset means full.
		for(int i = 0; i < TrackVolumeScales.Length; ++i) {
			TrackVolumeScales[i] = 1.0f;
		}
		TrackVolumeScales[(int)GI_AudioTrack.Music] = PlayerPrefs.GetInt("Music Volume", 100) / 100.0f;
		TrackVolumeScales[(int)GI_AudioTrack.Scene] = PlayerPrefs.GetInt("Scene Volume", 100) / 100.0f;
		TrackVolumeScales[(int)GI_AudioTrack.Track1] = PlayerPrefs.GetInt("Car Volume", 100) / 100.0f;
		TrackVolumeScales[(int)GI_AudioTrack.UI] = PlayerPrefs.GetInt("UI Volume", 100) / 100.0f;
		ResetTracks();
		SceneManager.sceneUnloaded += OnSceneUnloaded;
	}

	void OnDestroy() {
		if(instance == this) {
			SceneManager.sceneUnloaded -= OnSceneUnloaded;
		}
	}

	void OnSceneUnloaded(Scene scene) {
		ResetTracks();
	}

	/// <summary>
	/// Each scene starts with every track enabled at volume 1 and master volume 1; its scene
	/// manager sets what differs. The scales are the player's and stay.
	/// </summary>
	private void ResetTracks() {
		for(int i = 0; i < TrackVolumes.Length; ++i) {
			TrackVolumes[i] = 1.0f;
			TrackEnabled[i] = true;
		}
		SetMasterVolume(1.0f);
	}

	void Update() {
		// Forget the sources whose object went (a scene load, a destroyed car).
		List<int> gone = new List<int>();
		foreach(KeyValuePair<int, GameObject> pair in AudioSourceObjects) {
			if(pair.Value == null) {
				gone.Add(pair.Key);
			}
		}
		foreach(int id in gone) {
			ForgetAudioSource(id);
		}

		foreach(int id in new List<int>(MusicLevels.Keys)) {
			float level = Mathf.Clamp01(MusicLevels[id] + MusicFadeSpeeds[id] * Time.deltaTime);
			MusicLevels[id] = level;
			GI_AudioSource source = GetAudioSource(id);
			// A music goes once faded out, or at its end when it does not loop.
			if(!source.IsPlaying() || (level <= 0.0f && MusicFadeSpeeds[id] < 0.0f)) {
				Destroy(AudioSourceObjects[id]);
				ForgetAudioSource(id);
				if(id == MusicID) {
					MusicID = -1;
					MusicName = null;
				}
			}else {
				source.SetVolume(level);
			}
		}
	}

	public GI_SoundData GetSoundData(string name) {
		int id = GetSoundDataID(name);
		return (id < 0) ? null : Sounds[id];
	}

	public int GetSoundDataID(string name) {
		return Sounds.FindIndex(s => s.Name == name);
	}

	/// <summary>
	/// Master volume and a disabled track enter here, so every source (its volume times this
	/// times the track's scale) follows them: a disabled track gives 0, otherwise the track's
	/// volume times the master volume.
	/// </summary>
	public float GetTrackVolume(GI_AudioTrack track) {
		if(!TrackEnabled[(int)track]) {
			return 0.0f;
		}
		return TrackVolumes[(int)track] * MasterVolume;
	}

	public void SetTrackVolume(GI_AudioTrack track, float volume) {
		TrackVolumes[(int)track] = volume;
		OnTrackChanged(track);
	}

	public float GetTrackVolumeScale(GI_AudioTrack track) {
		return TrackVolumeScales[(int)track];
	}

	public void SetTrackVolumeScale(GI_AudioTrack track, float scale) {
		TrackVolumeScales[(int)track] = scale;
		OnTrackChanged(track);
	}

	public bool IsTrackEnabled(GI_AudioTrack track) {
		return TrackEnabled[(int)track];
	}

	public void SetTrackEnabled(GI_AudioTrack track, bool enabled) {
		TrackEnabled[(int)track] = enabled;
		OnTrackChanged(track);
	}

	public void SetMasterVolume(float volume) {
		MasterVolume = volume;
		foreach(GI_AudioSource source in AudioSources.Values) {
			source.OnTrackVolumeChanged();
		}
	}

	private void OnTrackChanged(GI_AudioTrack track) {
		foreach(GI_AudioSource source in AudioSources.Values) {
			if(source.GetTrack() == track) {
				source.OnTrackVolumeChanged();
			}
		}
	}

	/// <summary>
	/// A missing sound or object gives -1, which every other call ignores.
	/// </summary>
	public int CreateAudioSource(GameObject parent, string soundName, GI_AudioTrack track) {
		GI_SoundData data = GetSoundData(soundName);
		if(data == null || parent == null) {
			return -1;
		}
		return AddAudioSource(new GI_AudioSource(data, track, parent, this), parent);
	}

	public int CreateAudioSource(GameObject parent, string soundName, GI_AudioTrack track, float volume) {
		GI_SoundData data = GetSoundData(soundName);
		if(data == null || parent == null) {
			return -1;
		}
		return AddAudioSource(new GI_AudioSource(data, track, volume, parent, this), parent);
	}

	private int AddAudioSource(GI_AudioSource source, GameObject parent) {
		int id = NextAudioSourceID++;
		AudioSources.Add(id, source);
		AudioSourceObjects.Add(id, parent);
		return id;
	}

	private GI_AudioSource GetAudioSource(int id) {
		GI_AudioSource source;
		AudioSources.TryGetValue(id, out source);
		return source;
	}

	private void ForgetAudioSource(int id) {
		AudioSources.Remove(id);
		AudioSourceObjects.Remove(id);
		MusicLevels.Remove(id);
		MusicFadeSpeeds.Remove(id);
	}

	public void DestroyAudioSource(int id) {
		GI_AudioSource source = GetAudioSource(id);
		if(source != null) {
			source.Destroy();
			ForgetAudioSource(id);
		}
	}

	public void PlayAudioSource(int id) {
		GI_AudioSource source = GetAudioSource(id);
		if(source != null) {
			source.Play();
		}
	}

	public void StopAudioSource(int id) {
		GI_AudioSource source = GetAudioSource(id);
		if(source != null) {
			source.Stop();
		}
	}

	public float GetAudioSourceVolume(int id) {
		GI_AudioSource source = GetAudioSource(id);
		return (source != null) ? source.GetVolume() : 0.0f;
	}

	public void SetAudioSourceVolume(int id, float volume, bool localScale) {
		GI_AudioSource source = GetAudioSource(id);
		if(source != null) {
			source.SetVolume(volume, localScale);
		}
	}

	public void SetAudioSourcePitch(int id, float pitch) {
		GI_AudioSource source = GetAudioSource(id);
		if(source != null) {
			source.SetPitch(pitch);
		}
	}

	public void SetAudioSourceAttenuation(int id, AudioRolloffMode mode) {
		GI_AudioSource source = GetAudioSource(id);
		if(source != null) {
			source.SetAttenuation(mode);
		}
	}

	/// <summary>
	/// Plays a one-shot on a child of parent; it goes when its clip ends.
	/// </summary>
	public AudioSource Play(int soundID, Transform parent, float volume, GI_AudioTrack track) {
		if(soundID < 0 || soundID >= Sounds.Count || parent == null) {
			return null;
		}
		GameObject go = new GameObject(Sounds[soundID].Name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return PlayOneShot(Sounds[soundID], go, volume, track);
	}

	/// <summary>
	/// Plays a one-shot at position; it goes when its clip ends.
	/// </summary>
	public AudioSource Play(string soundName, Vector3 position, float volume, GI_AudioTrack track) {
		GI_SoundData data = GetSoundData(soundName);
		if(data == null) {
			return null;
		}
		GameObject go = new GameObject(soundName);
		go.transform.position = position;
		return PlayOneShot(data, go, volume, track);
	}

	// The one-shot's volume is the given one times the sound's own volume; its object goes when
	// the clip ends.
	private AudioSource PlayOneShot(GI_SoundData data, GameObject go, float volume, GI_AudioTrack track) {
		int id = AddAudioSource(new GI_AudioSource(data, track, volume * data.Volume, go, this), go);
		AudioSource source = go.GetComponent<AudioSource>();
		source.loop = false;
		AudioSources[id].Play();
		Destroy(go, (data.Audio != null) ? data.Audio.length : 0.0f);
		return source;
	}

	/// <summary>
	/// Starts that music on the Music track, fading it in over fade seconds while the one playing
	/// fades out; the music already playing goes on untouched.
	/// </summary>
	public void PlayMusic(string soundName, float fade, bool loop) {
		if(MusicID >= 0 && soundName == MusicName) {
			return;
		}
		GI_SoundData data = GetSoundData(soundName);
		if(data == null) {
			return;
		}
		StopMusic(fade);

		GameObject go = new GameObject(soundName);
		go.transform.parent = transform;
		MusicID = AddAudioSource(new GI_AudioSource(data, GI_AudioTrack.Music, 0.0f, go, this), go);
		MusicName = soundName;
		AudioSource source = go.GetComponent<AudioSource>();
		source.loop = loop;
		// Music is 2D.
		source.spatialBlend = 0.0f;

		MusicLevels[MusicID] = (fade > 0.0f) ? 0.0f : 1.0f;
		MusicFadeSpeeds[MusicID] = FadeSpeed(fade);
		AudioSources[MusicID].SetVolume(MusicLevels[MusicID]);
		AudioSources[MusicID].Play();
	}

	public void StopMusic(float fade) {
		if(MusicID < 0) {
			return;
		}
		MusicFadeSpeeds[MusicID] = -FadeSpeed(fade);
		MusicID = -1;
		MusicName = null;
	}

	// Level change per second; no fade is at once.
	private float FadeSpeed(float fade) {
		return (fade > 0.0f) ? 1.0f / fade : float.MaxValue;
	}
}
