/*
 * Shows the next tournament's name, with two texts sliding in and a blinking "press any key"
 * object. Awake starts "Trophy Music", writes the tournament name into the name text's TextMesh,
 * records each text's placed position as its target and moves the text out by its offset. Update
 * slides each text back along its curve and blinks the prompt once the next-tournament slide ends.
 * Any key opens the next stage at any moment, even mid-slide.
 */
using UnityEngine;

public class GI_SceneManager_NextTournament : MonoBehaviour {

    public Transform NextTournamentText;
    public AnimationCurve NextTournamentAnimCurve;
    public float NextTournamentAnimSpeed = 0.1f;
    public Vector3 NextTournamentOffset = new Vector3(-10, 0, 0);

    public Transform TournamentNameText;
    public AnimationCurve TournamentNameAnimCurve;
    public float TournamentNameAnimSpeed = 0.1f;
    public Vector3 TournamentNameOffset = new Vector3(10, 0, 0);

    public GameObject PressAnyKeyObject;
    public float BlinkRate = 0.5f;
    public float BlinkTimer;

    /// <summary>
    /// The target is where the text was placed in the scene; the source is the target plus the
    /// offset, where the slide starts.
    /// </summary>
    Vector3 NextTournamentTargetPos = Vector3.zero;
    Vector3 NextTournamentSourcePos = Vector3.zero;

    Vector3 TournamentNameTargetPos = Vector3.zero;
    Vector3 TournamentNameSourcePos = Vector3.zero;

    /// <summary>
    /// Each runs from 0 to just past 1 at AnimSpeed per second, so with the default 0.1 a slide
    /// takes about 10 seconds.
    /// </summary>
    float TournamentNameInterpolator;
    float NextTournamentInterpolator;

    GI_GameManager GameManager;
    GI_AudioManager AudioManager;

    void Awake(){

        Transform source;

        GameManager = GI_GameManager.instance;
        AudioManager = GI_AudioManager.instance;

        if(AudioManager != null){

            AudioManager.PlayMusic("Trophy Music", 4.0f, false);

        }

        if(GameManager != null && TournamentNameText != null){

            TextMesh tmesh = TournamentNameText.GetComponent<TextMesh>();

            if(tmesh != null){

                tmesh.text = GameManager.GetCurrentTournamentName();
            }

        }

        if(NextTournamentText != null){

            source = NextTournamentText;

            NextTournamentTargetPos = new Vector3( source.position.x, source.position.y, source.position.z );
            NextTournamentSourcePos = NextTournamentTargetPos + NextTournamentOffset;

            NextTournamentText.position = NextTournamentSourcePos;

        }

        if(TournamentNameText != null){

            source = TournamentNameText;

            TournamentNameTargetPos = new Vector3( source.position.x, source.position.y, source.position.z );
            TournamentNameSourcePos = TournamentNameTargetPos + TournamentNameOffset;

            TournamentNameText.position = TournamentNameSourcePos;

        }

        if(PressAnyKeyObject){

            PressAnyKeyObject.SetActive(false);
        }

    }


    void Update(){

        bool blinkEnabled = true;

        if(TournamentNameText != null){

            // The last step can push the interpolator a little past 1, so the curve is evaluated
            // once just beyond its end before the slide stops.
            if(TournamentNameInterpolator <= 1.0f){

                TournamentNameInterpolator += TournamentNameAnimSpeed * Time.deltaTime;
                TournamentNameText.position = Vector3.Lerp(TournamentNameSourcePos, TournamentNameTargetPos, TournamentNameAnimCurve.Evaluate(TournamentNameInterpolator));
                blinkEnabled = true;

            }

        }

        if(NextTournamentText != null){

            if(NextTournamentInterpolator <= 1.0f){

                NextTournamentInterpolator += NextTournamentAnimSpeed * Time.deltaTime;
                NextTournamentText.position = Vector3.Lerp(NextTournamentSourcePos, NextTournamentTargetPos, NextTournamentAnimCurve.Evaluate(NextTournamentInterpolator));
                // Only this slide holds the prompt back; the name slide never hides it.
                blinkEnabled = false;

            }

        }

        if(blinkEnabled && PressAnyKeyObject != null){

            BlinkTimer += Time.deltaTime;

            // With BlinkRate 0.5 the prompt toggles each time more than 0.5 s has built up,
            // because the timer resets to 0 and drops the excess.
            if (BlinkTimer > BlinkRate){

                BlinkTimer = 0.0f;
                PressAnyKeyObject.SetActive(!PressAnyKeyObject.activeSelf);

            }

        }


        if (ControlFreak2.CF2Input.anyKeyDown && GameManager != null){

            GameManager.ShowNextStage();

        }


    }

}
