/*
 * Prepares the scene as a cinematic with no race GUI and the start sequence on. If an audio
 * manager exists, it plays "Game Music 1" with Music and Scene at full and Track1 silent.
 */
using UnityEngine;

public class GI_SceneManager_Default : MonoBehaviour {

    GI_GameManager GameManager;
    GI_AudioManager AudioManager;

    void Awake(){

        GameManager = GI_GameManager.instance;
        AudioManager = GI_AudioManager.instance;

        if(GameManager != null){

            GameManager.renderRaceGUI = false;
            GameManager.playStartSequence = true;
            GameManager.raceType = GI_GameManager_RaceType.Cinematic;

        }

        if(AudioManager != null){

            AudioManager.SetTrackVolume(GI_AudioTrack.Music, 1.0f);
            AudioManager.SetTrackVolume(GI_AudioTrack.Scene, 1.0f);
            AudioManager.SetTrackVolume(GI_AudioTrack.Track1, 0.0f);
            AudioManager.PlayMusic("Game Music 1", 3.0f, true);

        }


    }

}
