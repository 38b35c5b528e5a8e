/*
 * Runs the Bathurst main menu backdrop as a cinematic race with no race GUI, and scripts its track
 * conditions from camera cuts. Awake sets the shared game manager's flags, sets the Music and
 * Scene tracks to full with Track1 silent, and starts "Trophy Music". Start then registers
 * CameraChange with the race camera manager. Each cut bumps a counter: the third makes Track1
 * audible, the fourth turns the track wet, the seventh dry, and from the eighth on every cut rolls
 * new conditions.
 */
using UnityEngine;

public class GI_SceneManager_BathurstMainMenu : MonoBehaviour {

    GI_GameManager GameManager;
    GI_AudioManager AudioManager;
    GI_RaceTrackManager TrackManager;

    /// <summary>
    /// Counts camera cuts since Awake, and CameraChange keys its script to exact values of it.
    /// </summary>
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

        // With no track manager the cut is not counted, so the sequence does not advance.
        if (TrackManager == null) {

            return;

        }

        CameraChangeCount++;

        if(CameraChangeCount == 3 && AudioManager){

            AudioManager.SetTrackVolume(GI_AudioTrack.Track1, 1.0f);

        }

        if (CameraChangeCount == 4) {

            TrackManager.weather = GI_RaceTrackManager_Weather.Wet;
            TrackManager.visibility = GI_RaceTrackManager_Visibility.Clear;
            TrackManager.timeOfDay = GI_RaceTrackManager_TimeOfDay.Day;

            if(AudioManager){

                AudioManager.SetTrackVolume(GI_AudioTrack.Track1, 1.0f);

            }

            return;

        } else if(CameraChangeCount == 7){

            if(AudioManager != null){

                AudioManager.SetTrackVolume(GI_AudioTrack.Scene, 1.0f);
            }

            TrackManager.weather = GI_RaceTrackManager_Weather.Dry;
            TrackManager.visibility = GI_RaceTrackManager_Visibility.Clear;
            TrackManager.timeOfDay = GI_RaceTrackManager_TimeOfDay.Day;

            return;

        } else if (CameraChangeCount < 7) {

            // Cuts 1 to 3, 5 and 6 leave the conditions as they are.
            return;

        }

        // Random.Range with ints excludes the upper bound, so vis and wea are 0 or 1 and tod is 0
        // to 5.
        int vis = Random.Range (0, 2);
        int tod = Random.Range (0, 6);
        int wea = Random.Range (0, 2);

        TrackManager.weather = (GI_RaceTrackManager_Weather)wea;

        // Visibility stays at the Clear set on the seventh cut until the thirteenth cut, and from
        // then on is rolled on each cut.
        if (CameraChangeCount > 12) {

            TrackManager.visibility = (GI_RaceTrackManager_Visibility)vis;

        }

        TrackManager.timeOfDay = (GI_RaceTrackManager_TimeOfDay)(tod < 1 ? tod : 0);

    }

}
