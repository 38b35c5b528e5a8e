/*
 * Sets up the closing credits as a cinematic with no race GUI: Music at full, Scene at 0.1, Track1
 * silent, and "GI Racing Song" started. Each manager is set only if its instance exists.
 */
using UnityEngine;

public class GI_SceneManager_ClosingCredits : MonoBehaviour {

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
            AudioManager.SetTrackVolume(GI_AudioTrack.Scene, 0.1f);
            AudioManager.SetTrackVolume(GI_AudioTrack.Track1, 0.0f);
            AudioManager.PlayMusic("GI Racing Song", 2.0f, true);

        }


    }

}
