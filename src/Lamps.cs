/*
 * Switches a lamp's emission on or off from the track manager's time of day and visibility,
 * writing to the material only when either value changes.
 */
using UnityEngine;

public class Lamps : MonoBehaviour
{
  public Color LampColor = Color.white;

  public float Intensity = 50f;

  private GI_RaceTrackManager _trackManager;

  private Material _emissiveSurface;

  private GI_RaceTrackManager_TimeOfDay _timeOfDay;

  private GI_RaceTrackManager_Visibility _visibility;

  private void Awake()
  {
    _trackManager = GI_RaceTrackManager.instance;

    // .material gives this renderer its own copy, so each lamp's emission changes on its own.
    _emissiveSurface = GetComponent<Renderer>().material;

    // Visibility starts at its enum default. If the track already matches both values, the first
    // Update writes nothing and the material keeps its own emission.
    _timeOfDay = GI_RaceTrackManager_TimeOfDay.Day;

    // Applied once, so white at 50 becomes (50, 50, 50, 50).
    LampColor *= Intensity;
  }

  private void Update()
  {
    if (!_emissiveSurface || !_trackManager)
    {
      return;
    }

    GI_RaceTrackManager_TimeOfDay timeOfDay = _trackManager.timeOfDay;

    GI_RaceTrackManager_Visibility visibility = _trackManager.visibility;

    if (_timeOfDay != timeOfDay || _visibility != visibility)
    {
      // Lamps glow unless it is both day and clear.
      _emissiveSurface.SetColor("_EmissionColor", ((timeOfDay != GI_RaceTrackManager_TimeOfDay.Day || visibility != GI_RaceTrackManager_Visibility.Clear) ? LampColor : Color.black));

      _timeOfDay = timeOfDay;

      _visibility = visibility;
    }
  }
}
