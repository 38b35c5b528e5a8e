using UnityEngine;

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
		
		// SoundData is read here without a null check, so a source built with a manager and parent
		// needs non-null sound data.
		if(Manager != null && Source != null) {
			// Final volume is the source's own volume times the track volume times the track
			// scale, e.g. 0.5 * 0.8 * 1.0 = 0.4.
			Source.volume = Volume * Manager.GetTrackVolume(Track) * Manager.GetTrackVolumeScale(track);
			Source.loop = SoundData.Loop;
			Source.maxDistance = SoundData.Distance;
			Source.clip = SoundData.Audio;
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
	/// Passes the initial volume through the default local scaling, so it is multiplied by the
	/// sound data volume again.
	/// </summary>
	public void ResetVolume() {
		SetVolume(InitialVolume);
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
/// Unfinished: the public surface only (issue 3 finishes it).
/// </summary>
public class GI_AudioManager : MonoBehaviour {
	public static GI_AudioManager instance;

	public List<GI_SoundData> Sounds = new List<GI_SoundData>();

	public GI_SoundData GetSoundData(string name) { return null; }
	public int GetSoundDataID(string name) { return -1; }

	public float GetTrackVolume(GI_AudioTrack track) { return 1.0f; }
	public void SetTrackVolume(GI_AudioTrack track, float volume) { }
	public float GetTrackVolumeScale(GI_AudioTrack track) { return 1.0f; }
	public void SetTrackVolumeScale(GI_AudioTrack track, float scale) { }
	public bool IsTrackEnabled(GI_AudioTrack track) { return false; }
	public void SetTrackEnabled(GI_AudioTrack track, bool enabled) { }
	public void SetMasterVolume(float volume) { }

	public int CreateAudioSource(GameObject parent, string soundName, GI_AudioTrack track) { return -1; }
	public int CreateAudioSource(GameObject parent, string soundName, GI_AudioTrack track, float volume) { return -1; }
	public void DestroyAudioSource(int id) { }
	public void PlayAudioSource(int id) { }
	public void StopAudioSource(int id) { }
	public float GetAudioSourceVolume(int id) { return 0.0f; }
	public void SetAudioSourceVolume(int id, float volume, bool localScale) { }
	public void SetAudioSourcePitch(int id, float pitch) { }
	public void SetAudioSourceAttenuation(int id, AudioRolloffMode mode) { }

	public AudioSource Play(int soundID, Transform parent, float volume, GI_AudioTrack track) { return null; }
	public AudioSource Play(string soundName, Vector3 position, float volume, GI_AudioTrack track) { return null; }
	public void PlayMusic(string soundName, float fade, bool loop) { }
	public void StopMusic(float fade) { }
}
