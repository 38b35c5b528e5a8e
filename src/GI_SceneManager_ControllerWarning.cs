/*
 * Fades FadeOutMaterial's black out and back in around a held notice. Start makes it opaque black,
 * and the ShowMessage coroutine fades it clear over 2 seconds, holds for up to 5 seconds, fades
 * back to black over 2 seconds and then opens the main menu.
 */
using UnityEngine;
using System.Collections;
using ControlFreak2;

public class GI_SceneManager_ControllerWarning : MonoBehaviour {

    public Material FadeOutMaterial;

    void Start () {

		if(FadeOutMaterial != null){

            FadeOutMaterial.SetColor("_Color", new Color(0,0,0, 1));

        }

        StartCoroutine(ShowMessage());
	}
	
    IEnumerator ShowMessage(){

        float fadeTime = 2.0f;
        float displayTime = 5.0f;
        float timer = 0.0f;

        while(timer < fadeTime){

            timer += Time.deltaTime;

            // Alpha falls linearly: at 0.5 s it is 1 - 0.25 = 0.75, and Clamp01 holds it at 0 once
            // the timer passes 2 s.
            FadeOutMaterial.SetColor("_Color", new Color(0,0,0, 1 - Mathf.Clamp01(timer / fadeTime) ));

            yield return null;

        }

        timer = 0.0f;

        while(timer < displayTime){

            if (CF2Input.anyKeyDown)
            {
                // Any key only cuts the hold short; the fade back to black still runs.
                break;
            }

            timer += Time.deltaTime;

            yield return null;

        }

        timer = 0.0f;

        while(timer < fadeTime){

            timer += Time.deltaTime;

            FadeOutMaterial.SetColor("_Color", new Color(0,0,0, Mathf.Clamp01(timer / fadeTime) ));

            yield return null;

        }

        if(GI_GameManager.instance != null){

            GI_GameManager.instance.ShowMainMenu();

        }

    }

}
