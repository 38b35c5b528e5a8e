/*
 * Drives the menu backdrop's cinematic race. Awake switches the game manager to a cinematic race
 * with no race GUI and a start sequence, then sets audio volumes and starts music. Start, only in
 * play mode, subscribes CameraChange to the camera manager. Each camera change then steps a
 * counter that first forces a fixed look and later randomizes the track conditions.
 */
using UnityEngine;

public class GI_SceneManager_TorontoMainMenu : MonoBehaviour
{
  private GI_GameManager GameManager;

  private GI_AudioManager AudioManager;

  private GI_RaceTrackManager TrackManager;

  private int CameraChangeCount;

  public GI_SceneManager_TorontoMainMenu()
    : base()
  {
  }

  private void Awake()
  {
    CameraChangeCount = 0;

    GameManager = GI_GameManager.instance;

    AudioManager = GI_AudioManager.instance;

    if (GameManager != null)
    {
      GameManager.renderRaceGUI = false;

      GameManager.playStartSequence = true;

      GameManager.raceType = GI_GameManager_RaceType.Cinematic;
    }

    if (AudioManager != null)
    {
      AudioManager.SetTrackVolume(GI_AudioTrack.Music, 1f);

      AudioManager.SetTrackVolume(GI_AudioTrack.Scene, 1f);

      AudioManager.SetTrackVolume(GI_AudioTrack.Track1, 0f);

      AudioManager.PlayMusic("Game Music 1", 3f, true);
    }
  }

  private void Start()
  {
    if (Application.isPlaying)
    {
      TrackManager = GI_RaceTrackManager.instance;

      GI_RaceCameraManager instance = GI_RaceCameraManager.instance;

      if (instance != null)
      {
        instance.RegisterCameraChangeCallback(CameraChange);
      }
    }
  }

  public void CameraChange()
  {
    if (TrackManager == null)
    {
      return;
    }

    // Counts only while a track manager was found in Start.
    CameraChangeCount++;

    // The fourth change forces dry, clear daytime, and does so once.
    if (CameraChangeCount == 4)
    {
      TrackManager.weather = GI_RaceTrackManager_Weather.Dry;

      TrackManager.visibility = GI_RaceTrackManager_Visibility.Clear;

      TrackManager.timeOfDay = GI_RaceTrackManager_TimeOfDay.Day;
    }

    // Changes 1 to 3 and change 5 leave the conditions alone.
    if (CameraChangeCount < 6)
    {
      return;
    }

    // Random.Range with int bounds excludes the maximum, so each value is 0 or 1, which is cast
    // straight to the enums.
    int vis = Random.Range(0, 2);

    int tod = Random.Range(0, 2);

    int wea = Random.Range(0, 2);

    TrackManager.weather = (GI_RaceTrackManager_Weather)wea;

    // Visibility stays as set until the thirteenth change, while weather and time of day re-roll
    // from the sixth change on.
    if (CameraChangeCount > 12)
    {
      TrackManager.visibility = (GI_RaceTrackManager_Visibility)vis;
    }

    TrackManager.timeOfDay = (GI_RaceTrackManager_TimeOfDay)tod;
  }
}
