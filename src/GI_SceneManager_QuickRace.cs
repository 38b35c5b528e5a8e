/*
 * Runs the quick race picker: a wall of race photos in banks of three that the camera pans across.
 * Awake places one photo per race from the game manager, textured by name, with its overlay shown
 * on locked races. Each frame Update casts a ray from the pointer. Next and Prev pan a bank and
 * wrap at either end, hovering an unlocked race raises its photo and lowers the last one, and
 * Selection on the raised photo runs LoadQuickRace. SelectedGameObject, CameraMoving,
 * BankBeingViewed and Loading carry the state between Update and the coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using ControlFreak2;

public class GI_SceneManager_QuickRace : MonoBehaviour {

    public GameObject PhotoPrefab;
    public List<Texture2D> PhotoTextures = new List<Texture2D>(); 
    public Vector3 PhotoSpacing = new Vector3(10, 0, 0);
    public Vector3 GroupSpacing = new Vector3(100, 0, 0);
    public Transform CameraTransform;
    public TextMesh ShowingRacesText;
    public TextMesh SelectARaceText;
    public GameObject NextButtonObject;
    public GameObject PrevButtonObject;
    public Material NextButtonMaterial;
    public Material PrevButtonMaterial;
    public int PhotosPerGroup = 3;
    public AnimationCurve Curve;

    GI_GameManager GameManager;
    List<GameObject> PhotoObjects = new List<GameObject>();
    GameObject SelectedGameObject;
    Vector3 CameraStartPos = Vector3.zero;
    Vector3 CameraEndPos = Vector3.zero;
    bool CameraMoving = false;
    int BankBeingViewed;
    int RaceCount;

    bool Loading;

    void Awake(){

        GameManager = GI_GameManager.instance;

        // Position of the first photo; its z of -89 is the rest depth that MovePhotoBackwards
        // returns photos to.
        Vector3 pos = new Vector3(57.5f, -10.53758f, -89);

        CameraStartPos = Camera.main.transform.position;

        GI_AudioManager audio_manager = GI_AudioManager.instance;

        if(audio_manager != null){

            audio_manager.SetTrackEnabled(GI_AudioTrack.Scene, false);
            audio_manager.SetTrackEnabled(GI_AudioTrack.Track1, false);
            audio_manager.SetTrackVolume(GI_AudioTrack.Music, 1.0f);
            audio_manager.PlayMusic("Game Music 2", 3.0f, true);

        }

        if(GameManager != null && PhotoPrefab != null){

            int photo_count = 0;

            RaceCount = GameManager.GetRaceCount();

            // Camera position of the last bank, at one 270.88 stride per bank: 7 races make
            // ceil(7/3) = 3 banks, so x = 2 * -270.88 = -541.76.
            CameraEndPos = new Vector3((Mathf.CeilToInt(RaceCount/3.0f)-1) * -270.88f, 0, 53.7f);

            for(int i=0; i<RaceCount; ++i){

                GI_Race race = GameManager.GetRaceData(i);
                string file = GameManager.GetRacePhotoString(i);

                GameObject go = GameObject.Instantiate(PhotoPrefab, pos, Quaternion.identity) as GameObject;

                if(go==null) { continue; }

                PhotoObjects.Add(go);

                // Only photos with a photo string are named by race index. The rest keep Unity's
                // "(Clone)" name, which the raycast handler cannot parse, so they cannot be
                // picked.
                if(file != null){

                    go.name = i.ToString();

                    foreach(Texture2D tex in PhotoTextures){

                        if(tex.name == file){
                            
                            // Takes the first texture with a matching name; with none, the
                            // prefab's texture stays. Reading .material gives this photo its own
                            // material instance.
                            go.GetComponent<Renderer>().material.SetTexture("_MainTex", tex);
                            break;

                        }

                    }

                    Transform tmesh = go.transform.Find("Overlay Text");

                    if(tmesh != null){

                        tmesh.gameObject.SetActive(race.Locked);

                    }

                }

                photo_count++;

                pos += PhotoSpacing;

                // With the default spacings, photos sit at x 57.5, 67.5 and 77.5, and the fourth
                // lands at 87.5 + 100 = 187.5.
                if(photo_count > 2){

                    pos += GroupSpacing;
                    photo_count = 0;

                }

            }

        }

        if(ShowingRacesText != null){

            // For bank 0 of 7 races this reads "Showing Races 1 - 3 / 7"; on the last bank Min
            // clamps it to "7 - 7 / 7".
            ShowingRacesText.text = "Showing Races " + (Mathf.Min( (BankBeingViewed * 3) + 1, RaceCount ) + " - " + Mathf.Min((BankBeingViewed * 3) + 3, RaceCount) + " / " + RaceCount);

        }
	
    }

	// Update is called once per frame
    void Update () {

        // Once a race load or a return to the menu begins, all input is ignored.
        if(Loading){
            return;
        }

        if(CF2Input.GetButton("Menu")){

            Loading = true;

            if(GameManager != null){

                GameManager.ShowMainMenu();

            }

        }

        // Both buttons go back to white each frame and turn green only while the ray is on them.
        NextButtonMaterial.SetColor("_Color", Color.white);
        PrevButtonMaterial.SetColor("_Color", Color.white);

        RaycastHit hit;

        Ray ray = Camera.main.ScreenPointToRay(CF2Input.mousePosition);

        if (Physics.Raycast(ray, out hit)) {

            switch(hit.transform.name){

            case "Next Button":

                NextButtonMaterial.SetColor("_Color", Color.green);

                // Moving onto a button lowers the raised photo and clears the selection.
                if(SelectedGameObject != null){

                    StopCoroutine("MovePhotoForward");
                    StartCoroutine("MovePhotoBackwards", SelectedGameObject);
                    SelectedGameObject = null;

                }

                // Ignored while the camera pans, so a bank change cannot start mid-move.
                if(CF2Input.GetButtonDown("Selection") && !CameraMoving){

                    // On the last bank Next wraps: passing -BankBeingViewed brings the index back
                    // to 0 while the camera returns to CameraStartPos over 3 s.
                    if(BankBeingViewed == Mathf.CeilToInt(RaceCount/3.0f)-1){

                        StartCoroutine(NextBank(-BankBeingViewed, CameraStartPos, 3.0f));


                    } else {

                        StartCoroutine(NextBank(1, Vector3.zero));

                    }
                }

                break;

            case "Prev Button":

                PrevButtonMaterial.SetColor("_Color", Color.green);

                if(SelectedGameObject != null){

                    StopCoroutine("MovePhotoForward");
                    StartCoroutine("MovePhotoBackwards", SelectedGameObject);
                    SelectedGameObject = null;

                }

                if(CF2Input.GetButtonDown("Selection") && !CameraMoving){

                    if(BankBeingViewed == 0){

                        // On the first bank Prev wraps to the last: with 7 races the direction is
                        // 2, the index ends at 2 and the camera goes to CameraEndPos.
                        StartCoroutine(NextBank(Mathf.CeilToInt(RaceCount/3.0f)-1, CameraEndPos, 3.0f));

                    } else {

                        StartCoroutine(NextBank(-1, Vector3.zero));

                    }
                }

                break;

            default:

                int raceIndex;
                // Anything else the ray hits, whose name is no race number, is passed over.
                if(!int.TryParse(hit.transform.name, out raceIndex)) break;

                GI_Race race = GameManager.GetRaceData(raceIndex);

                // Locked races, missing photos and indexes outside the photo list cannot be
                // selected.
                if(raceIndex >= 0 && raceIndex < PhotoObjects.Count && PhotoObjects[raceIndex] != null && race != null && !race.Locked){

                    // Hovering a new photo selects and raises it; Selection loads only once the
                    // hovered photo is already the raised one.
                    if(PhotoObjects[raceIndex] != SelectedGameObject){

                        if(SelectedGameObject != null){

                            // StopCoroutine by name stops every MovePhotoForward on this object,
                            // and the old photo lowers from wherever it stopped.
                            StopCoroutine("MovePhotoForward");
                            StartCoroutine("MovePhotoBackwards", SelectedGameObject);

                        }

                        SelectedGameObject = PhotoObjects[raceIndex];
                        StartCoroutine("MovePhotoForward", SelectedGameObject);
                    } else if(CF2Input.GetButtonDown("Selection")){

                        // No photo coroutine may move photos during the load animation.
                        StopCoroutine("MovePhotoForward");
                        StopCoroutine("MovePhotoBackwards");

						StartCoroutine(LoadQuickRace(SelectedGameObject));

                    }

                }

                break;
            }

        }

    }

	IEnumerator LoadQuickRace(GameObject targetObject){

		float period = 1.0f;
		float timer = 0.0f;

		// Setting Loading stops Update from handling more input while the photo moves, so the same
		// race cannot be started twice.
		Loading = true;

		Transform t = targetObject.transform;

		List<Transform> otherTransforms = new List<Transform>();
		List<Vector3> otherSrcPos = new List<Vector3>();

		Vector3 srcPos = t.position;
		Vector3 dstPos = CameraTransform.InverseTransformPoint( new Vector3(0, -7, 90));
		Vector3 otherDstPos = CameraTransform.InverseTransformPoint( new Vector3(0, 0, 190));

		int photoNumber;
		// The photo's name is its race index, set in Awake.
		int.TryParse(targetObject.name, out photoNumber);

		// These are the indexes of the bank on screen: bank 2 of 7 races covers only index 6.
		int currentBankStart = BankBeingViewed * 3;
		int currentBankEnd = Mathf.Min(currentBankStart + 3, RaceCount);

		for(int i=currentBankStart; i < currentBankEnd; ++i){

			if(PhotoObjects[i] != null && PhotoObjects[i] != targetObject){

				otherTransforms.Add(PhotoObjects[i].transform);
				otherSrcPos.Add(PhotoObjects[i].transform.position);
			}
		}

		if(ShowingRacesText){

			ShowingRacesText.gameObject.SetActive(false);
		}

		if(SelectARaceText){

			SelectARaceText.gameObject.SetActive(false);

		}

		// Over 1 s the chosen photo moves to dstPos and the bank's other photos to otherDstPos,
		// each shifted a further -10 in z.
		while(timer < period){

			timer += Time.deltaTime;

			t.position = Vector3.Lerp(srcPos, dstPos, Curve.Evaluate(Mathf.Clamp01(timer / period)));

			for(int i=0; i < otherTransforms.Count; ++i){

				otherTransforms[i].position = Vector3.Lerp(otherSrcPos[i], otherDstPos + new Vector3(0, 0, i * -10), Curve.Evaluate(Mathf.Clamp01(timer / period)));

			}

			yield return null;
		}

		// The overlay text is reused as a "Loading" label and is shown even for an unlocked race.
		t = targetObject.transform.Find("Overlay Text");

		if(t != null){

			TextMesh tmesh = t.GetComponent<TextMesh>();

			if(tmesh != null){

				tmesh.text = "Loading";
				t.gameObject.SetActive(true);

			}
		}

		// The race starts once the move finishes.
		GameManager.renderRaceGUI = true;
		GameManager.StartQuickRace(photoNumber);
	}
		
	/// <summary>
	/// Raises a photo to z -80 over 0.5 s, keeping x and y. It starts from the current position, so
	/// it picks up from an interrupted lowering.
	/// </summary>
	IEnumerator MovePhotoForward(GameObject targetObject){

        float period = 0.5f;
        float timer = 0.0f;

        Transform t = targetObject.transform;

        Vector3 srcPos = t.position;
        Vector3 dstPos = new Vector3(srcPos.x, srcPos.y, -80.0f);

        while(timer < period){

            timer += Time.deltaTime;

            t.position = Vector3.Lerp(srcPos, dstPos, Curve.Evaluate(Mathf.Clamp01(timer / period)));

            yield return null;
        }

    }

    /// <summary>
    /// Returns a photo to the rest depth of -89 over 0.5 s.
    /// </summary>
    IEnumerator MovePhotoBackwards(GameObject targetObject){

        float period = 0.5f;
        float timer = 0.0f;

        Transform t = targetObject.transform;

        Vector3 srcPos = t.position;
        Vector3 dstPos = new Vector3(srcPos.x, srcPos.y, -89.0f);

        while(timer < period){

            timer += Time.deltaTime;

            t.position = Vector3.Lerp(srcPos, dstPos, Curve.Evaluate(Mathf.Clamp01(timer / period)));

            yield return null;
        }

    }

    /// <summary>
    /// Pans the camera over period seconds. A posOverride of Vector3.zero means a step of 270.88
    /// along the camera's right, signed by direction; any other value is an absolute target.
    /// BankBeingViewed moves by the full direction only after the pan ends.
    /// </summary>
    IEnumerator NextBank(int direction, Vector3 posOverride, float period = 1.5f){

        CameraMoving = true;

        float timer = 0.0f;

        Vector3 srcPos = CameraTransform.position;
        Vector3 dstPos;

        if(posOverride == Vector3.zero){

            dstPos = srcPos + (CameraTransform.right * 270.88f * Mathf.Sign(direction));

        } else {

            dstPos = posOverride;
        }

        while(timer < period){

            timer += Time.deltaTime;

            CameraTransform.position = Vector3.Lerp(srcPos, dstPos, Curve.Evaluate(Mathf.Clamp01(timer / period)));

            yield return null;
        }

        CameraMoving = false;
        BankBeingViewed += direction;

        if(ShowingRacesText != null){

            ShowingRacesText.text = "Showing Races " + (Mathf.Min( (BankBeingViewed * 3) + 1, RaceCount ) + " - " + Mathf.Min((BankBeingViewed * 3) + 3, RaceCount) + " / " + RaceCount);

        }
    }

}
