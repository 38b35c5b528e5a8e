using UnityEngine;

using System;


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
