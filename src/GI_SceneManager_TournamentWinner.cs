/*
 * Runs the end-of-tournament trophy scene. Start shows an interstitial and raises the shadow
 * distance, which OnDestroy restores. It subscribes WaypointChanged to the camera waypoint
 * animator, writes the tournament, cup and player names, spawns a podium trophy and fills the cork
 * board. The camera's waypoints then drive the board: PhotoReveal stamps the placement overlays,
 * and later waypoints refill the other face with the next block of stages and turn it with
 * RotateBoard. Any key press asks the game manager for the standings.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

public class GI_SceneManager_TournamentWinner : MonoBehaviour
{
  public List<Texture2D> TrackPhotos;

  public List<GameObject> Photographs;

  public List<TextMesh> LeftCorkBoardHeaderText;

  public List<GameObject> Trophies;

  public Transform LeftCorkBoard;

  public Transform HeaderTextTransform;

  public Transform FooterTextTransform;

  public TextMesh TournamentName;

  public TextMesh Trophy;

  public TextMesh Recipient;

  private GI_GameManager GameManager;

  private float CurrentShadowDistance;

  /// <summary>
  /// Photographs per board face. A face's slots start at Photographs[side * MaxPhotosAtOnce].
  /// </summary>
  private int MaxPhotosAtOnce = 6;

  /// <summary>
  /// Number of stages in the current tournament, read once in Start.
  /// </summary>
  private int StageCount;

  /// <summary>
  /// Zero-based stage shown in a face's first slot. It steps by MaxPhotosAtOnce for each page.
  /// </summary>
  private int StageDisplayBase;

  /// <summary>
  /// Either 0 or 1. It picks the face, that face's header text and its block of photographs.
  /// </summary>
  private int CorkBoardSide;

  private GI_CameraWaypointAnimator Cwa;

  /// <summary>
  /// Set after the first key press, so the standings are requested only once.
  /// </summary>
  private bool Loading;

  public GI_SceneManager_TournamentWinner()
    : base()
  {
    TrackPhotos = new List<Texture2D>();

    Photographs = new List<GameObject>();

    LeftCorkBoardHeaderText = new List<TextMesh>();

    Trophies = new List<GameObject>();
  }

  private void Start()
  {
    AdinCube.Interstitial.Show();

    string cupName = string.Empty;

    // Saved before being raised so that OnDestroy can restore the previous setting.
    CurrentShadowDistance = QualitySettings.shadowDistance;

    QualitySettings.shadowDistance = 1000f;

    Cwa = GetComponent<GI_CameraWaypointAnimator>();

    if (Cwa)
    {
      Cwa.RegisterCameraWaypointChangeCallback(WaypointChanged);
    }

    GameManager = GI_GameManager.instance;

    // Without a game manager, no text is filled in, the board is never populated and no music
    // plays. The waypoint callback is already registered by this point.
    if (!GameManager)
    {
      return;
    }

    if (GI_AudioManager.instance)
    {
      GI_AudioManager.instance.PlayMusic("Trophy Music", 0f, true);
    }

    StageCount = GameManager.GetCurrentStageCount();

    TextMesh textMesh = null;

    if (HeaderTextTransform)
    {
      textMesh = HeaderTextTransform.GetComponent<TextMesh>();

      if (textMesh != null)
      {
        textMesh.text = GameManager.GetCurrentTournamentName();
      }
    }

    int currentTournamentPlacement = GameManager.GetCurrentTournamentPlacement();

    // Only placements 1 to 3 set a cup name and spawn Trophies[placement - 1]. Any other placement
    // leaves the cup name empty, so the footer reads "Winner : ".
    if (currentTournamentPlacement < 4)
    {
      switch (currentTournamentPlacement)
      {
        case 1:
          cupName = "Gold Cup";
          break;
        case 2:
          cupName = "Silver Cup";
          break;
        case 3:
          cupName = "Bronze Cup";
          break;
      }

      int index = currentTournamentPlacement - 1;

      if (index < Trophies.Count && Trophies[index] != null)
      {
        Instantiate(Trophies[index], new Vector3(0f, -52.4f, 15.1f), Quaternion.identity);
      }
    }

    if (FooterTextTransform)
    {
      textMesh = FooterTextTransform.GetComponent<TextMesh>();

      if (textMesh != null)
      {
        textMesh.text = "Winner : " + cupName;
      }
    }

    if (TournamentName)
    {
      TournamentName.text = GameManager.GetCurrentTournamentName();
    }

    if (Trophy)
    {
      Trophy.text = cupName;
    }

    if (Recipient)
    {
      Recipient.text = GameManager.GetPlayerName();
    }

    PopulateBoard();
  }

  private void PopulateBoard()
  {
    if (CorkBoardSide < LeftCorkBoardHeaderText.Count && LeftCorkBoardHeaderText[CorkBoardSide] != null)
    {
      // For example, StageDisplayBase 6 with StageCount 10 gives "Stages 7-10". Mathf.Min caps the
      // range at the last stage.
      LeftCorkBoardHeaderText[CorkBoardSide].text = "Tournament Results: Stages " + (StageDisplayBase + 1) + "-" + Mathf.Min(StageCount, StageDisplayBase + MaxPhotosAtOnce);
    }

    // With six photos per page, side 1 starts at Photographs[6].
    int firstPhoto = CorkBoardSide * MaxPhotosAtOnce;

    // Only this first index is checked, so every face that can be reached needs a full
    // MaxPhotosAtOnce photographs from this index on.
    if (firstPhoto >= Photographs.Count)
    {
      return;
    }

    int stageOnPage = 0;

    for (int i = firstPhoto; i < firstPhoto + MaxPhotosAtOnce; i++)
    {
      // Slots past the last stage are hidden. With 10 stages on the second page (base 6), slots 4
      // and 5 go dark.
      if (stageOnPage + StageDisplayBase >= StageCount && Photographs[i] != null)
      {
        Photographs[i].SetActive(false);
      }
      else if (Photographs[i] != null)
      {
        string racePhotoString = GameManager.GetRacePhotoString(GameManager.GetCurrentTournament(), stageOnPage + StageDisplayBase);

        Photographs[i].SetActive(true);

        if (racePhotoString != null)
        {
          // The first texture whose asset name equals the string wins. With no match, the photo
          // keeps its current texture.
          foreach (Texture2D trackPhoto in TrackPhotos)
          {
            if (trackPhoto.name == racePhotoString)
            {
              // .material gives this renderer its own copy, so other photos sharing the material
              // are unaffected.
              Photographs[i].GetComponent<Renderer>().material.SetTexture("_MainTex", trackPhoto);

              break;
            }
          }
        }

        // Each photograph needs a child with exactly this name, because the result is used without
        // a null check.
        Transform overlay = Photographs[i].transform.Find("Photo Overlay Text");

        TextMesh overlayText = overlay.GetComponent<TextMesh>();

        if (overlayText)
        {
          overlayText.text = GI_StringUtility.FormatPosition(GameManager.GetCurrentTournamentPlacement(stageOnPage + StageDisplayBase));
        }

        // The overlay is filled but hidden so that PhotoReveal can show it later with a stamp
        // sound.
        overlay.gameObject.SetActive(false);
      }

      stageOnPage++;
    }
  }

  public void WaypointChanged(int wp)
  {
    // Waypoint 6 restarts the board at the first page on the other face and turns it slowly. At
    // speed 0.08 the turn takes about 12.5 seconds.
    if (wp == 6)
    {
      if (CorkBoardSide == 0)
      {
        CorkBoardSide = 1;
      }
      else
      {
        CorkBoardSide = 0;
      }

      StageDisplayBase = 0;

      PopulateBoard();

      StartCoroutine(RotateBoard(0.08f));
    }

    if (wp == 2)
    {
      StartCoroutine(PhotoReveal());
    }

    // Waypoint 3 pages on only while stages remain beyond this page. For example, 10 stages at
    // base 0 page once, to base 6, and then stop because 10 is not above 12.
    if (wp != 3 || StageCount <= StageDisplayBase + MaxPhotosAtOnce || !Cwa)
    {
      return;
    }

    // Sends the camera back to waypoint 1 so the sequence replays for the new page.
    Cwa.SetCurrentWaypoint(1);

    StageDisplayBase += MaxPhotosAtOnce;

    if (CorkBoardSide == 0)
    {
      CorkBoardSide = 1;
    }
    else
    {
      CorkBoardSide = 0;
    }

    // The new face is filled before it turns, here in about 2 seconds at speed 0.5.
    PopulateBoard();

    StartCoroutine(RotateBoard(0.5f));
  }

  private void OnDestroy()
  {
    QualitySettings.shadowDistance = CurrentShadowDistance;
  }

  private void Update()
  {
    if (ControlFreak2.CF2Input.anyKeyDown && !Loading && GameManager)
    {
      GameManager.ShowTournamentStandings();

      Loading = true;
    }
  }

  private IEnumerator PhotoReveal()
  {
    float timer = 0f;

    int photoIndex = 0;

    // The delay before each overlay is 1 second for the first and 1.5 seconds for the rest.
    // Indices beyond the array fall back to 1 second.
    float[] revealSecondsArray = new float[6]
    {
      1f,
      1.5f,
      1.5f,
      1.5f,
      1.5f,
      1.5f
    };

    float nextTime = 0f;

    // Stops at the end of the page or at the last stage, whichever comes first.
    while (photoIndex < MaxPhotosAtOnce && photoIndex + StageDisplayBase < StageCount)
    {
      nextTime = ((photoIndex >= revealSecondsArray.Length) ? 1f : revealSecondsArray[photoIndex]);

      timer += Time.deltaTime;

      if (timer > nextTime)
      {
        // The timer is reset to zero rather than reduced by the delay, so frame overshoot is
        // dropped and each gap lasts at least its delay.
        timer = 0f;

        Transform overlay = Photographs[photoIndex + CorkBoardSide * MaxPhotosAtOnce].transform.Find("Photo Overlay Text");

        // The stamp sound plays only for an overlay that is not yet shown.
        if (overlay && !overlay.gameObject.activeSelf)
        {
          if (GI_AudioManager.instance != null)
          {
            GI_AudioManager.instance.Play("Stamp", Vector3.zero, 1f, GI_AudioTrack.Scene);
          }

          overlay.gameObject.SetActive(true);
        }

        photoIndex++;
      }

      yield return null;
    }

    // Advances the camera only when the reveal ended on a short page, such as 4 photos for stages
    // 7-10. A full page of six leaves the waypoint as it is.
    if (Cwa != null && photoIndex != MaxPhotosAtOnce)
    {
      Cwa.AdvanceWaypoint();
    }
  }

  private IEnumerator RotateBoard(float speed)
  {
    if (LeftCorkBoard != null)
    {
      // The angle is read once, so the turn runs from its start to exactly 180 degrees beyond it.
      float startingY = LeftCorkBoard.eulerAngles.y;

      float targetY = startingY + 180f;

      float interpolator = 0f;

      // The interpolator grows by speed per second, so the turn lasts about 1/speed seconds.
      // Mathf.Lerp clamps values past 1, so the last frame lands exactly on targetY.
      while (interpolator <= 1f)
      {
        interpolator += Time.deltaTime * speed;
        LeftCorkBoard.eulerAngles = new Vector3(LeftCorkBoard.eulerAngles.x, Mathf.Lerp(startingY, targetY, interpolator), LeftCorkBoard.eulerAngles.z);

        yield return null;
      }
    }
  }
}
