/*
 * Applies player-preference quality settings to the attached terrain and briefly thins its detail
 * objects after each camera change. Start sets the basemap distance, calls UpdateTerrainLOD and
 * registers OnCameraChange with the camera manager. Update then eases the detail distance back
 * toward the preferred value.
 */
using UnityEngine;

public class TerrainLOD : MonoBehaviour
{
  public float MaxVegetationDistance;

  public float MaxVegetationDensity;

  private Terrain _terrain;

  private GI_RaceCameraManager _cameraManager;

  /// <summary>
  /// Target detail distance taken from preferences. Update eases toward it.
  /// </summary>
  private float _vegetationDistance;

  private void Start()
  {
    _terrain = GetComponent<Terrain>();

    _cameraManager = GI_RaceCameraManager.instance;

    if (_terrain)
    {
      _terrain.basemapDistance = 1000f;

      UpdateTerrainLOD();
    }

    if (_cameraManager)
    {
      _cameraManager.RegisterCameraChangeCallback(OnCameraChange);
    }
  }

  /// <summary>
  /// Preferences are 0 to 1 fractions. For example, Terrain Complexity 0.8 gives a pixel error of
  /// 50 - 47 * 0.8 = 12.4 (higher means finer). Tree Distance 0.5 gives 1500, and Max Mesh Trees
  /// 0.5 gives 100.
  /// </summary>
  public void UpdateTerrainLOD()
  {
    if (!_terrain)
    {
      return;
    }

    // The vegetation preferences scale the inspector maxima, so MaxVegetationDistance 200 at 0.5
    // gives 100.
    _vegetationDistance = Mathf.Lerp(0f, MaxVegetationDistance, PlayerPrefs.GetFloat("Vegetation Distance", 0.5f));

    float vegetationDensity = Mathf.Lerp(0f, MaxVegetationDensity, PlayerPrefs.GetFloat("Vegetation Density", 0.5f));

    float terrainComplexity = PlayerPrefs.GetFloat("Terrain Complexity", 0.8f);

    float treeDistance = PlayerPrefs.GetFloat("Tree Distance", 0.5f);

    float maxMeshTrees = PlayerPrefs.GetFloat("Max Mesh Trees", 0.5f);

    _terrain.heightmapPixelError = Mathf.Lerp(50f, 3f, terrainComplexity);

    _terrain.treeDistance = Mathf.Lerp(0f, 3000f, treeDistance);

    _terrain.treeMaximumFullLODCount = (int)Mathf.Lerp(0f, 200f, maxMeshTrees);

    _terrain.detailObjectDensity = vegetationDensity;

    _terrain.detailObjectDistance = _vegetationDistance;
  }

  public void OnCameraChange()
  {
    if (!_terrain)
    {
      return;
    }

    // Drops the detail distance to a tenth, for example from 100 to 10, for Update to ease back.
    _terrain.detailObjectDistance = _vegetationDistance * 0.1f;
  }

  public void ResetDetails()
  {
    if (!_terrain)
    {
      return;
    }

    // Clears detail objects. Update then eases them back as well.
    _terrain.detailObjectDistance = 0f;
  }

  public void Update()
  {
    if (!_terrain)
    {
      return;
    }

    if (!_terrain.detailObjectDistance.Equals(_vegetationDistance))
    {
      // t is Time.deltaTime * 0.075, about 0.00125 per frame at 60 fps, so each frame closes that
      // fraction of the gap. The exact float comparison keeps the easing going until the two
      // values match.
      float detailObjectDistance = Mathf.Lerp(_terrain.detailObjectDistance, _vegetationDistance, Time.deltaTime * 0.075f);

      _terrain.detailObjectDistance = detailObjectDistance;
    }
  }
}
