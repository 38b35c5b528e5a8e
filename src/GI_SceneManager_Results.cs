/*
 * Starts "Game Music 2" through the audio manager on Awake, if one exists.
 */
using UnityEngine;
using UnityEngine.UI;
using ControlFreak2;

public class GI_SceneManager_Results : MonoBehaviour {

    void Awake () {

        GI_AudioManager audio_manager = GI_AudioManager.instance;

        if(audio_manager != null){

            audio_manager.PlayMusic("Game Music 2", 3.0f, true);

        }

    }

}
