/*
 * Keeps the renderer's shared material showing one of two serialized looks, a day set or a night
 * set. Each set holds albedo texture and colour, emission map, emission colour scaled by
 * intensity, and main texture offset and scale. Awake applies the day set and records Day. Update
 * then polls the track manager's time of day and visibility. It reapplies a set when either value
 * changes, and on every frame while not playing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DayNightMaterialManager : MonoBehaviour
{
  [SerializeField]
  private Texture2D _albedoTextureDay;

  [SerializeField]
  private Color _albedoColorDay = Color.gray;

  [SerializeField]
  private Texture2D _emissionTextureDay;

  [SerializeField]
  private Color _emissionColorDay = Color.black;

  [SerializeField]
  private float _emissionIntensityDay = 0f;

  [SerializeField]
  private Vector2 _uvOffsetDay = Vector2.zero;

  [SerializeField]
  private Vector2 _uvScaleDay = Vector2.one;

  [SerializeField]
  private Texture2D _albedoTextureNight;

  [SerializeField]
  private Color _albedoColorNight = Color.gray;

  /// <summary>
  /// Only stores the value. The material picks it up the next time Update reapplies the night set,
  /// which happens on a time-of-day or visibility change or on any frame in edit mode.
  /// </summary>
  public Color albedoColorNight { get { return _albedoColorNight; } set { _albedoColorNight = value; } }

  [SerializeField]
  private Texture2D _emissionTextureNight;

  [SerializeField]
  private Color _emissionColorNight = Color.black;

  [SerializeField]
  private float _emissionIntensityNight = 0f;

  [SerializeField]
  private Vector2 _uvOffsetNight = Vector2.zero;

  [SerializeField]
  private Vector2 _uvScaleNight = Vector2.one;

  /// <summary>
  /// Captured once in Awake. Update does nothing while this or the material is missing.
  /// </summary>
  private GI_RaceTrackManager _trackManager;

  private Material _surfaceMaterial;

  private GI_RaceTrackManager_TimeOfDay _timeOfDay;

  /// <summary>
  /// Never set before the first Update, so it starts at the enum's default value. Visibility only
  /// decides when a set is reapplied, never which set is chosen.
  /// </summary>
  private GI_RaceTrackManager_Visibility _visibility;

  private void Awake()
  {
    _trackManager = GI_RaceTrackManager.instance;

    // sharedMaterial is the asset used by every renderer that references it, so these writes
    // change all of them. In edit mode they persist in the material asset.
    _surfaceMaterial = GetComponent<Renderer>().sharedMaterial;

    // Matches the day values written below, so Update reapplies only once the track reports
    // something else.
    _timeOfDay = GI_RaceTrackManager_TimeOfDay.Day;

    _surfaceMaterial.SetTexture("_MainTex", _albedoTextureDay);

    _surfaceMaterial.SetColor("_Color", _albedoColorDay);

    _surfaceMaterial.SetTexture("_EmissionMap", _emissionTextureDay);

    // Color times float scales all four channels, so (1, 0.5, 0, 1) * 2 gives (2, 1, 0, 2). An
    // intensity of 0 leaves black.
    _surfaceMaterial.SetColor("_EmissionColor", _emissionColorDay * _emissionIntensityDay);

    _surfaceMaterial.SetTextureOffset("_MainTex", _uvOffsetDay);

    _surfaceMaterial.SetTextureScale("_MainTex", _uvScaleDay);
  }

  private void Update()
  {
    if (!_surfaceMaterial || !_trackManager)
    {
      return;
    }

    GI_RaceTrackManager_TimeOfDay timeOfDay = _trackManager.timeOfDay;

    GI_RaceTrackManager_Visibility visibility = _trackManager.visibility;

    // Outside play mode this is true every frame, so inspector edits show at once.
    if (_timeOfDay != timeOfDay || _visibility != visibility || !Application.isPlaying)
    {
      // Day selects the day set and any other value selects night.
      if (timeOfDay == GI_RaceTrackManager_TimeOfDay.Day)
      {
        _surfaceMaterial.SetTexture("_MainTex", _albedoTextureDay);

        _surfaceMaterial.SetColor("_Color", _albedoColorDay);

        _surfaceMaterial.SetTexture("_EmissionMap", _emissionTextureDay);

        _surfaceMaterial.SetColor("_EmissionColor", _emissionColorDay * _emissionIntensityDay);

        _surfaceMaterial.SetTextureOffset("_MainTex", _uvOffsetDay);

        _surfaceMaterial.SetTextureScale("_MainTex", _uvScaleDay);
      }
      else
      {
        _surfaceMaterial.SetTexture("_MainTex", _albedoTextureNight);

        _surfaceMaterial.SetColor("_Color", _albedoColorNight);

        _surfaceMaterial.SetTexture("_EmissionMap", _emissionTextureNight);

        _surfaceMaterial.SetColor("_EmissionColor", _emissionColorNight * _emissionIntensityNight);

        _surfaceMaterial.SetTextureOffset("_MainTex", _uvOffsetNight);

        _surfaceMaterial.SetTextureScale("_MainTex", _uvScaleNight);
      }

      _timeOfDay = timeOfDay;

      _visibility = visibility;
    }
  }
}
