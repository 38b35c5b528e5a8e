/*
 * Builds the season trophy room. Awake raises the shadow distance, which OnDestroy restores,
 * caches the camera waypoint animator and game manager, and starts music. Start labels the season,
 * dresses the master pillar with the season result, and then spawns one prefab pillar per
 * tournament, split on either side of it. Each pillar is dressed through SetupTrophyPillar, which
 * appends its three camera waypoints, and a final waypoint is appended after all of them. Update
 * keeps a global blob shadow strength set and returns to the main menu on any key.
 */
using System.Collections.Generic;

using UnityEngine;

public class GI_SceneManager_TrophyRoom : MonoBehaviour
{
  public List<GameObject> TrophyPillarPrefabs;

  public TextMesh SeasonStatus;

  public GameObject MasterPillar;

  /// <summary>
  /// Spacing between neighbouring pillars along the master pillar's right axis.
  /// </summary>
  public float TrophyPillarXOffset = 80f;

  /// <summary>
  /// Absolute world height for every spawned pillar, not an offset from the master pillar.
  /// </summary>
  public float TrophyPillarYOffset;

  /// <summary>
  /// Added to world z, not along the master pillar's forward axis.
  /// </summary>
  public float TrophyPillarZOffset = 10f;

  /// <summary>
  /// Extra world z added to every second pillar on each side.
  /// </summary>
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
    CurrentShadowDistance = QualitySettings.shadowDistance;

    QualitySettings.shadowDistance = 1000f;

    Cwa = GetComponent<GI_CameraWaypointAnimator>();

    GameManager = GI_GameManager.instance;

    if (!GameManager)
    {
      return;
    }

    if (GI_AudioManager.instance)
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

    // A season placement counts only once every tournament has one. Otherwise 0 stands for "in
    // progress" here, unlike the -1 that SetupTrophyPillar uses per tournament.
    int currentSeasonalPlacement = ((currentSeasonalPlacementsCount == tournamentCount) ? GameManager.GetCurrentSeasonalPlacement() : 0);

    if (SeasonStatus != null)
    {
      SeasonStatus.text = ((currentSeasonalPlacement != 0) ? "Season Complete" : "Season in Progress");
    }

    TextMesh textMesh;

    if (MasterPillar != null)
    {
      Transform dynamicText = MasterPillar.transform.Find("Dynamic Text");

      if (dynamicText != null)
      {
        textMesh = dynamicText.GetComponent<TextMesh>();

        if (textMesh != null)
        {
          textMesh.text = ((currentSeasonalPlacement != 0) ? (GI_StringUtility.FormatPosition(currentSeasonalPlacement) + " Place") : "Incomplete");
        }
      }

      Transform award = null;

      // Only the matching child is activated. A value of 0 shows the question mark, 1 to 3 show a
      // trophy, and any other value shows the certificate.
      switch (currentSeasonalPlacement)
      {
        case 0:
          award = MasterPillar.transform.Find("Question Mark");

          if (award != null)
          {
            award.gameObject.SetActive(true);
          }

          break;
        case 1:
          award = MasterPillar.transform.Find("Trophy Gold");

          if (award != null)
          {
            award.gameObject.SetActive(true);
          }

          break;
        case 2:
          award = MasterPillar.transform.Find("Trophy Silver");

          if (award != null)
          {
            award.gameObject.SetActive(true);
          }

          break;
        case 3:
          award = MasterPillar.transform.Find("Trophy Bronze");

          if (award != null)
          {
            award.gameObject.SetActive(true);
          }

          break;
        default:
          // The certificate is activated only when its text mesh is found and given the player's
          // name.
          award = MasterPillar.transform.Find("Certificate");

          if (award != null)
          {
            Transform certificateText = award.Find("Dynamic Text");

            if (certificateText != null)
            {
              textMesh = certificateText.GetComponent<TextMesh>();

              if (textMesh != null)
              {
                textMesh.text = GameManager.GetPlayerName();

                award.gameObject.SetActive(true);
              }
            }
          }

          break;
      }
    }

    // Five tournaments give three pillars on the left and two on the right. An odd count puts the
    // extra pillar on the left.
    int leftPillarCount = Mathf.CeilToInt(tournamentCount / 2f);

    int rightPillarCount = Mathf.FloorToInt(tournamentCount / 2f);

    // Used without a null check, so MasterPillar must be set for any pillars to spawn.
    Transform masterPillar = MasterPillar.transform;

    int prefabIndex = 0;

    int tournamentIndex = 0;

    for (int i = 0; i < leftPillarCount; i++)
    {
      // Left pillars are spawned farthest first (distance leftPillarCount - i), so tournament
      // indices run left to right across both loops.
      Vector3 spawnLocation = masterPillar.position + -masterPillar.right * (TrophyPillarXOffset * (leftPillarCount - i));

      spawnLocation.y = TrophyPillarYOffset;

      spawnLocation.z += TrophyPillarZOffset;

      // Stagger parity restarts on each side, so both i 1 and j 1 get the stagger.
      if (i % 2 != 0)
      {
        spawnLocation.z += TrophyPillarZStagger;
      }

      // Prefabs are used round robin across both sides. With two prefabs and five tournaments the
      // order is 0, 1, 0, 1, 0. The list must hold at least one prefab.
      GameObject pillarObject = Instantiate(TrophyPillarPrefabs[prefabIndex], spawnLocation, Quaternion.identity);

      SetupTrophyPillar(pillarObject, tournamentIndex);

      prefabIndex++;

      if (prefabIndex > TrophyPillarPrefabs.Count - 1)
      {
        prefabIndex = 0;
      }

      tournamentIndex++;
    }

    for (int j = 0; j < rightPillarCount; j++)
    {
      // Right pillars start one spacing out and go outward, continuing the tournament index, for
      // example indices 3 and 4 for five tournaments.
      Vector3 spawnLocation2 = masterPillar.position + masterPillar.right * (TrophyPillarXOffset * (j + 1));

      spawnLocation2.y = TrophyPillarYOffset;

      spawnLocation2.z += TrophyPillarZOffset;

      if (j % 2 != 0)
      {
        spawnLocation2.z += TrophyPillarZStagger;
      }

      GameObject pillarObject2 = Instantiate(TrophyPillarPrefabs[prefabIndex], spawnLocation2, Quaternion.identity);

      SetupTrophyPillar(pillarObject2, tournamentIndex);

      prefabIndex++;

      if (prefabIndex > TrophyPillarPrefabs.Count - 1)
      {
        prefabIndex = 0;
      }

      tournamentIndex++;
    }

    if (FinalWaypointTransform != null && Cwa != null)
    {
      // Added after every pillar's waypoints, so the animator receives it last.
      Cwa.AddWaypoint(FinalWaypointTransform, FinalWaypointSpeed);
    }
  }

  private void SetupTrophyPillar(GameObject pillarObject, int tournamentIndex)
  {
    if (GameManager == null)
    {
      return;
    }

    Transform pillar = pillarObject.transform;

    if (Cwa != null)
    {
      // Waypoints are added in the order 1, 2, 3 with falling speeds of 0.4, 0.3 and 0.2. A
      // missing child is still passed on, as null.
      Transform waypoint = pillar.Find("Waypoint 1");

      Cwa.AddWaypoint(waypoint, 0.4f);

      waypoint = pillar.Find("Waypoint 2");

      Cwa.AddWaypoint(waypoint, 0.3f);

      waypoint = pillar.Find("Waypoint 3");

      Cwa.AddWaypoint(waypoint, 0.2f);
    }

    int currentSeasonalPlacement = GameManager.GetCurrentSeasonalPlacement(tournamentIndex);

    Transform dynamicText = pillar.Find("Dynamic Text 1");

    if (dynamicText != null)
    {
      TextMesh nameText = dynamicText.GetComponent<TextMesh>();

      if (nameText != null)
      {
        nameText.text = GameManager.GetTournamentName(tournamentIndex);
      }
    }

    dynamicText = pillar.Find("Dynamic Text 2");

    if (dynamicText != null)
    {
      TextMesh placementText = dynamicText.GetComponent<TextMesh>();

      if (placementText != null)
      {
        // -1 marks a tournament that has no placement yet.
        if (currentSeasonalPlacement != -1)
        {
          placementText.text = GI_StringUtility.FormatPosition(currentSeasonalPlacement) + " Place";
        }
        else
        {
          placementText.text = "Incomplete";
        }
      }
    }

    Transform goldTrophy = pillar.Find("Trophy Gold");

    Transform silverTrophy = pillar.Find("Trophy Silver");

    Transform bronzeTrophy = pillar.Find("Trophy Bronze");

    Transform certificate = pillar.Find("Certificate");

    Transform questionMark = pillar.Find("Question Mark");

    // Awards are only ever hidden here, never shown, so what stays visible depends on the prefab.
    // Placement 2, for example, hides the question mark, gold and bronze, and leaves silver and
    // the certificate as they were.
    if (questionMark && currentSeasonalPlacement != -1)
    {
      questionMark.gameObject.SetActive(false);
    }

    if (goldTrophy != null && currentSeasonalPlacement != 1)
    {
      goldTrophy.gameObject.SetActive(false);
    }

    if (silverTrophy != null && currentSeasonalPlacement != 2)
    {
      silverTrophy.gameObject.SetActive(false);
    }

    if (bronzeTrophy != null && currentSeasonalPlacement != 3)
    {
      bronzeTrophy.gameObject.SetActive(false);
    }

    if (certificate == null)
    {
      return;
    }

    // An incomplete tournament hides the certificate and skips writing a name.
    if (currentSeasonalPlacement == -1)
    {
      certificate.gameObject.SetActive(false);

      return;
    }

    dynamicText = certificate.Find("Dynamic Text");

    if (dynamicText != null)
    {
      TextMesh recipientText = dynamicText.GetComponent<TextMesh>();

      if (recipientText != null)
      {
        recipientText.text = GameManager.GetPlayerName();
      }
    }
  }

  private void Update()
  {
    // Set every frame, so changes to ProjectorShadowIntensity in the inspector take effect at
    // once.
    Shader.SetGlobalFloat("_BlobShadowStrength", ProjectorShadowIntensity);

    // Checked every frame, so a key press from the first frame on leaves the room.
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
