using UnityEngine;
using ControlFreak2;

/// <summary>
/// Intro splash that plays its own clip and then opens the main menu, either when the clip ends or
/// when any key is pressed.
/// </summary>
public class GI_SceneManager_BootStrapper : MonoBehaviour {

    public AudioSource IntroMusic;
    public float IntroMusicFadeOffset = 0.0f;

    bool _continue = false;

    float _musicTargetVolume = 0.0f;
    float _musicTimer = 0.0f;

    // Use this for initialization
    AudioSource _audio;
    void Start () {

        CFCursor.visible = false;
        _audio = GetComponent<AudioSource>();

        if(IntroMusic){

            // Keeps the volume set on the source as the fade target before muting it.
            _musicTargetVolume = IntroMusic.volume;

            if(IntroMusicFadeOffset > 0.0f){

                IntroMusic.volume = 0.0f;
            }

        }

        _audio.Play();

        // Sets the continue flag after the clip length and leaves the scene change to Update, so
        // it only happens once the game manager exists.
        Invoke("LoadNextScene", _audio.clip.length);
	}

    void LoadNextScene(){

        _continue = true;

    }

    // Update is called once per frame
    void Update () {

        if (CF2Input.anyKeyDown)
        {
            _continue = true;
        }

		// This runs again on every frame while _continue stays true.
		if (GI_GameManager.instance && _continue){

            _audio.Stop();
            GI_GameManager.instance.ShowMainMenu();

        }


        _musicTimer += Time.deltaTime;

        if(_musicTimer > IntroMusicFadeOffset){

            // The fade takes as long as the offset, so with an offset of 0.5 the volume is full at
            // 1 second. With no offset the music is not faded and stays full.
            float f = IntroMusicFadeOffset > 0.0f ? Mathf.InverseLerp(0.0f, IntroMusicFadeOffset, _musicTimer - IntroMusicFadeOffset) : 1.0f;

            IntroMusic.volume = Mathf.Lerp(0.0f, _musicTargetVolume, f);
        }


    }
}
