/*
 * Shows a preview of the current track between stages. Awake hides the banner, sets a preview race
 * with no start sequence or race GUI, turns off the Scene and Track1 tracks, plays "Game Music 2"
 * and loads the track's scene on top of this one. Start runs after Awake and shows the banner at
 * the bottom.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GI_SceneManager_NextStage : MonoBehaviour {

    void Start () {

        AdinCube.Banner.Show(AdinCube.Banner.Size.Banner, AdinCube.Banner.Position.Bottom);

    }

    void Awake(){

        AdinCube.Banner.Hide();

        GI_GameManager  manager = GI_GameManager.instance;
        GI_AudioManager audio_manager = GI_AudioManager.instance;

        if(manager != null){

            manager.renderRaceGUI = false;
            manager.playStartSequence = false;
            manager.raceType = GI_GameManager_RaceType.Preview;

        }

        if(audio_manager != null){

            audio_manager.SetTrackEnabled(GI_AudioTrack.Scene, false);
            audio_manager.SetTrackEnabled(GI_AudioTrack.Track1, false);
            audio_manager.SetTrackVolume(GI_AudioTrack.Music, 1.0f);
            audio_manager.PlayMusic("Game Music 2", 3.0f, true);

        }

		// Load Track Preview
        if(Application.isPlaying && manager != null){

            SceneManager.LoadSceneAsync(manager.GetCurrentTrackInfo().SceneName, LoadSceneMode.Additive);

        }

    }

    void Update () {

        // Set on every frame, so any other value given to this shader global lasts at most until
        // the next frame.
        Shader.SetGlobalFloat("_BlobShadowStrength", 0.0f);

        if (ControlFreak2.CF2Input.GetButton("Menu") && GI_GameManager.instance != null){

            GI_GameManager.instance.ShowMainMenu();

        }

    }


}
