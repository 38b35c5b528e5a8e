/*
 * Runs the Long Beach main menu backdrop as a cinematic race with no race GUI. It starts "Trophy
 * Music" with Track1 silent, and Start registers CameraChange with the race camera manager. On
 * each camera cut a counter rises: the third brings Track1 to half volume, the sixteenth sets a
 * dry, clear night, and from the thirty-second on each cut rolls weather and time of day.
 */
using UnityEngine;

public class GI_SceneManager_LongBeachMainMenu : MonoBehaviour {

    GI_GameManager GameManager;
    GI_AudioManager AudioManager;
    GI_RaceTrackManager TrackManager;

    int CameraChangeCount;

    void Awake(){

        CameraChangeCount = 0;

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
            AudioManager.PlayMusic("Trophy Music", 3.0f, true);
        }

    }


	// Use this for initialization
	void Start () {
	
        if (Application.isPlaying){

            TrackManager = GI_RaceTrackManager.instance;

            GI_RaceCameraManager cam = GI_RaceCameraManager.instance;

            if(cam != null){
                cam.RegisterCameraChangeCallback(CameraChange);
            }

        }

    }


    public void CameraChange() { 

        if (TrackManager == null) {

            return;

        }

        CameraChangeCount++;

        if(CameraChangeCount == 3 && AudioManager){

            AudioManager.SetTrackVolume(GI_AudioTrack.Track1, 0.5f);

        }

        if (CameraChangeCount == 16) {

            TrackManager.weather = GI_RaceTrackManager_Weather.Dry;
            TrackManager.visibility = GI_RaceTrackManager_Visibility.Clear;
            TrackManager.timeOfDay = GI_RaceTrackManager_TimeOfDay.Night;

            return;

        } else if (CameraChangeCount < 32) {

            return;

        }

        // tod is 0 to 5 and wea is 0 or 1. Visibility is never rolled here, so it stays Clear.
        int tod = Random.Range (0, 6);
        int wea = Random.Range (0, 2);

        TrackManager.weather = (GI_RaceTrackManager_Weather)wea;
        TrackManager.timeOfDay = (GI_RaceTrackManager_TimeOfDay)(tod < 1 ? tod : 0);

    }

}
