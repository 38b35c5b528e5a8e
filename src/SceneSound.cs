/*
 * Starts a looping or one-off sound on this object when it wakes, through the audio manager, with
 * the chosen track and rolloff.
 */
using UnityEngine;

public class SceneSound : MonoBehaviour {

	void Awake () {
		if(SoundName == null) {
			return;
		}
		AudioManager = GI_AudioManager.instance;
		if(!AudioManager) {
			return;
		}
		// A missing sound gives -1, which the next two calls ignore.
		int id = AudioManager.CreateAudioSource(gameObject, SoundName, AudioTrack);
		
		AudioManager.SetAudioSourceAttenuation(id, Attenuation);
		
		AudioManager.PlayAudioSource(id);
	}

	public string SoundName;
    public AudioRolloffMode Attenuation;
	public GI_AudioTrack AudioTrack = GI_AudioTrack.Scene;

	private GI_AudioManager AudioManager;
}
