using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Trophy room. Shows a master pillar for the season result, with one pillar per tournament on
/// either side, and adds camera waypoints through them.
/// </summary>
public class GI_SceneManager_TrophyRoom : MonoBehaviour
{
  public List<GameObject> TrophyPillarPrefabs;

  public TextMesh SeasonStatus;

  public GameObject MasterPillar;

  public float TrophyPillarXOffset = 80f;

  public float TrophyPillarYOffset;

  public float TrophyPillarZOffset = 10f;

  public float TrophyPillarZStagger = 10f;

  public Transform FinalWaypointTransform;

  public float FinalWaypointSpeed = 0.2f;

  public float ProjectorShadowIntensity = 0.5f;

  private GI_GameManager GameManager;

  private float CurrentShadowDistance;

  private GI_CameraWaypointAnimator Cwa;

  public GI_SceneManager_TrophyRoom()
    : base()
  {
    TrophyPillarPrefabs = new List<GameObject>();
  }

  private void Awake()
  {
    // Saved so OnDestroy can restore the global shadow distance.
    CurrentShadowDistance = QualitySettings.shadowDistance;

    QualitySettings.shadowDistance = 1000f;

    Cwa = GetComponent<GI_CameraWaypointAnimator>();

    GameManager = GI_GameManager.instance;

    if (!GameManager)
    {
      return;
    }

    if ((bool)GI_AudioManager.instance)
    {
      GI_AudioManager.instance.PlayMusic("Trophy Music", 3f, true);
    }
  }

  private void Start()
  {
    if (GameManager == null)
    {
      return;
    }

    int tournamentCount = GameManager.GetTournamentCount();

    int currentSeasonalPlacementsCount = GameManager.GetCurrentSeasonalPlacementsCount();

    // The season counts as placed only when every tournament has a placement. Otherwise 0 stands
    // for incomplete, which drives the question mark and "Season in Progress".
    int currentSeasonalPlacement = ((currentSeasonalPlacementsCount == tournamentCount) ? GameManager.GetCurrentSeasonalPlacement() : 0);

    if (SeasonStatus != null)
    {
      SeasonStatus.text = ((currentSeasonalPlacement != 0) ? "Season Complete" : "Season in Progress");
    }

    TextMesh textMesh;

    if (MasterPillar != null)
    {
      Transform transform = MasterPillar.transform.Find("Dynamic Text");

      if (transform != null)
      {
        textMesh = transform.GetComponent<TextMesh>();

        if (textMesh != null)
        {
          textMesh.text = ((currentSeasonalPlacement != 0) ? (GI_StringUtility.FormatPosition(currentSeasonalPlacement) + " Place") : "Incomplete");
        }
      }

      Transform transform2 = null;

      switch (currentSeasonalPlacement)
      {
        case 0:
          transform2 = MasterPillar.transform.Find("Question Mark");

          if (transform2 != null)
          {
            transform2.gameObject.SetActive(value: true);
          }

          break;
        case 1:
          transform2 = MasterPillar.transform.Find("Trophy Gold");

          if (transform2 != null)
          {
            transform2.gameObject.SetActive(value: true);
          }

          break;
        case 2:
          transform2 = MasterPillar.transform.Find("Trophy Silver");

          if (transform2 != null)
          {
            transform2.gameObject.SetActive(value: true);
          }

          break;
        case 3:
          transform2 = MasterPillar.transform.Find("Trophy Bronze");

          if (transform2 != null)
          {
            transform2.gameObject.SetActive(value: true);
          }

          break;
        // Any nonzero placement beyond 3 shows the certificate with the player's name instead of a
        // cup.
        default:
          transform2 = MasterPillar.transform.Find("Certificate");

          if (transform2 != null)
          {
            Transform transform3 = transform2.Find("Dynamic Text");

            if (transform3 != null)
            {
              textMesh = transform3.GetComponent<TextMesh>();

              if (textMesh != null)
              {
                textMesh.text = GameManager.GetPlayerName();

                transform2.gameObject.SetActive(value: true);
              }
            }
          }

          break;
      }
    }

    // Ceil goes left and floor goes right. For example, 5 tournaments give 3 left and 2 right.
    int num = Mathf.CeilToInt(tournamentCount / 2f);

    int num2 = Mathf.FloorToInt(tournamentCount / 2f);

    Transform masterPillar = MasterPillar.transform;

    int num3 = 0;

    int tournamentIndex = 0;

    for (int i = 0; i < num; i++)
    {
      // Left pillars are spawned farthest first (distance num - i), so tournament indices run left
      // to right across both loops.
      Vector3 spawnLocation = masterPillar.position + -masterPillar.right * (TrophyPillarXOffset * (float)(num - i));

      // Y is set to an absolute height rather than an offset from the master pillar. Odd-numbered
      // pillars on each side are pushed further back by the stagger.
      spawnLocation.y = TrophyPillarYOffset;

      spawnLocation.z += TrophyPillarZOffset;

      if (i % 2 != 0)
      {
        spawnLocation.z += TrophyPillarZStagger;
      }

      // Prefabs are cycled round-robin across both sides, so at least one is required.
      GameObject pillarObject = Instantiate(TrophyPillarPrefabs[num3], spawnLocation, Quaternion.identity);

      SetupTrophyPillar(pillarObject, tournamentIndex);

      num3++;

      if (num3 > TrophyPillarPrefabs.Count - 1)
      {
        num3 = 0;
      }

      tournamentIndex++;
    }

    for (int j = 0; j < num2; j++)
    {
      Vector3 spawnLocation2 = masterPillar.position + masterPillar.right * (TrophyPillarXOffset * (float)(j + 1));

      spawnLocation2.y = TrophyPillarYOffset;

      spawnLocation2.z += TrophyPillarZOffset;

      if (j % 2 != 0)
      {
        spawnLocation2.z += TrophyPillarZStagger;
      }

      GameObject pillarObject2 = Instantiate(TrophyPillarPrefabs[num3], spawnLocation2, Quaternion.identity);

      SetupTrophyPillar(pillarObject2, tournamentIndex);

      num3++;

      if (num3 > TrophyPillarPrefabs.Count - 1)
      {
        num3 = 0;
      }

      tournamentIndex++;
    }

    if (FinalWaypointTransform != null && Cwa != null)
    {
      // Added last so the camera finishes on this point after every pillar's waypoints.
      Cwa.AddWaypoint(FinalWaypointTransform, FinalWaypointSpeed);
    }
  }

  /// <summary>
  /// Appends three waypoints per pillar at decreasing speeds, so the pillar order sets the camera
  /// route. A placement of -1 means not yet placed: the pillar shows "Incomplete", keeps the
  /// question mark and hides the certificate. Cups not matching the placement are hidden. The
  /// certificate stays visible for every placed result, including 1 to 3.
  /// </summary>
  private void SetupTrophyPillar(GameObject pillarObject, int tournamentIndex)
  {
    if (GameManager == null)
    {
      return;
    }

    Transform transform = pillarObject.transform;

    if (Cwa != null)
    {
      Transform transform2 = transform.Find("Waypoint 1");

      Cwa.AddWaypoint(transform2, 0.4f);

      transform2 = transform.Find("Waypoint 2");

      Cwa.AddWaypoint(transform2, 0.3f);

      transform2 = transform.Find("Waypoint 3");

      Cwa.AddWaypoint(transform2, 0.2f);
    }

    int currentSeasonalPlacement = GameManager.GetCurrentSeasonalPlacement(tournamentIndex);

    Transform transform3 = transform.Find("Dynamic Text 1");

    if (transform3 != null)
    {
      TextMesh component = transform3.GetComponent<TextMesh>();

      if (component != null)
      {
        component.text = GameManager.GetTournamentName(tournamentIndex);
      }
    }

    transform3 = transform.Find("Dynamic Text 2");

    if (transform3 != null)
    {
      TextMesh component2 = transform3.GetComponent<TextMesh>();

      if (component2 != null)
      {
        if (currentSeasonalPlacement != -1)
        {
          component2.text = GI_StringUtility.FormatPosition(currentSeasonalPlacement) + " Place";
        }
        else
        {
          component2.text = "Incomplete";
        }
      }
    }

    Transform transform4 = transform.Find("Trophy Gold");

    Transform transform5 = transform.Find("Trophy Silver");

    Transform transform6 = transform.Find("Trophy Bronze");

    Transform transform7 = transform.Find("Certificate");

    Transform transform8 = transform.Find("Question Mark");

    if ((bool)transform8 && currentSeasonalPlacement != -1)
    {
      transform8.gameObject.SetActive(value: false);
    }

    if (transform4 != null && currentSeasonalPlacement != 1)
    {
      transform4.gameObject.SetActive(value: false);
    }

    if (transform5 != null && currentSeasonalPlacement != 2)
    {
      transform5.gameObject.SetActive(value: false);
    }

    if (transform6 != null && currentSeasonalPlacement != 3)
    {
      transform6.gameObject.SetActive(value: false);
    }

    if (transform7 == null)
    {
      return;
    }

    if (currentSeasonalPlacement == -1)
    {
      transform7.gameObject.SetActive(value: false);

      return;
    }

    transform3 = transform7.Find("Dynamic Text");

    if (transform3 != null)
    {
      TextMesh component3 = transform3.GetComponent<TextMesh>();

      if (component3 != null)
      {
        component3.text = GameManager.GetPlayerName();
      }
    }
  }

  private void Update()
  {
    // Set every frame, so Inspector edits take effect live. The value applies to every shader that
    // reads this global.
    Shader.SetGlobalFloat("_BlobShadowStrength", ProjectorShadowIntensity);

    if (GameManager != null && ControlFreak2.CF2Input.anyKeyDown)
    {
      GameManager.ShowMainMenu();
    }
  }

  private void OnDestroy()
  {
    QualitySettings.shadowDistance = CurrentShadowDistance;
  }
}
