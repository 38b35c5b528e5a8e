/*
 * Shows a closing-credits screen that fades in from black, scrolls a list of credit titles and
 * names up the right half of the screen, then fades out and quits the application. Awake fills
 * CreditRoll, starts the fade-in and reads the audio and camera manager singletons. Update waits
 * on the FadingIn flag, which the FadeIn coroutine clears, and then moves ScrollOffset down.
 * ShowCredits lays every entry out relative to ScrollOffset each GUI pass. When the roll ends, or
 * a key is pressed, QuitApplication fades screen, GUI and music together and then quits; the
 * FadingOut flag makes sure it is started only once.
 */
using System.Collections;
using System.Collections.Generic;
using ControlFreak2;
using UnityEngine;

public class GI_ClosingCredits : MonoBehaviour {

    public GUISkin MySkin; //Inspector required item
    public Texture2D GIRacingLogo; //Inspector required item
    public GI_CreditRoll CreditRoll = new GI_CreditRoll();
    /// <summary>
    /// Starting offset in 1920x1080 design pixels; Update lowers it, so everything drawn by
    /// ShowCredits moves up the screen.
    /// </summary>
    public float ScrollOffset = 1380f;//Position scroll offset
    public float ScrollSpeed = 20f;

    private GI_RaceCameraManager CameraManager;
    private GI_AudioManager AudioManager;

    /// <summary>
    /// Set each OnGUI from the actual screen size, e.g. 0.6667 for a 1280 pixel wide screen, and
    /// used by ShowCredits to size the camera viewport.
    /// </summary>
    private float rx;//Gui Speed matrix rate x
    private float ry;//Gui Speed matrix rate y
    private Rect OldViewportRect = new Rect(0, 0, 0, 0);//Used to determine if we should update camera viewport
    private bool FadingIn = true;//Used by countdown as it fades in
    private Color GUIColor = new Color(1, 1, 1, 1);//GUI color modified at end of race to fade GUI stuff out
    private Rect CreditRect = new Rect(960f, 0f, 960f, 50f);//Used to position credit names
    private bool AbortEnabled = true;
    /// <summary>
    /// Set once the exit fade starts, so Update never starts QuitApplication a second time.
    /// </summary>
    private bool FadingOut;

    //=========================AWAKE============================
    void Awake() {

        // Either manager may be missing; every later use checks for it first.
        AudioManager = GI_AudioManager.instance;
        CameraManager = GI_RaceCameraManager.instance;

        if (CameraManager != null) {
            // Starts fully dark so the FadeIn coroutine can lift the fade from 1 to 0.
            CameraManager.SetScreenFade(1);//Projector mask layer full 
        }
        StartCoroutine(FadeIn(2f));

        // Entries are appended after anything CreditRoll.Credits already holds, and ShowCredits
        // draws them in list order.
        GI_CreditRollItem NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "Developed By";
        NewCredit.Names.Add("Jordan Blake");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "Race Driver A.I System";
        NewCredit.Names.Add("Jordan Blake");
        NewCredit.Names.Add("Sam Turner");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "All Original 3D Track and Car Models";
        NewCredit.Names.Add("Lee Hartley");
        NewCredit.Names.Add("Lead Artist at Sample Art Studio Ltd");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "Car Damage Modelling";
        NewCredit.Names.Add("Dana Ivers");
        NewCredit.Names.Add("Deformation of Damage Models");
        NewCredit.Names.Add("Additional Textures and Decals");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "Terrain Modelling and Vegetation";
        NewCredit.Names.Add("Jordan Blake");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "Logo and Signage Modifications";
        NewCredit.Names.Add("Robin Hale");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "Additional PBR Textures for Metallic Workflow";
        NewCredit.Names.Add("Jordan Blake");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "Additional Consultants";
        NewCredit.Names.Add("Sam Turner");
        NewCredit.Names.Add("Chris Parker");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "3D Trophy Models";
        NewCredit.Names.Add("TurboSquid Name - modeler01");
        NewCredit.Names.Add("Purchased from TurboSquid");
        NewCredit.Names.Add("http://www.turbosquid.net");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "Replay System Compression Library";
        NewCredit.Names.Add("SharpZipLib by ICSharpCode");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "Song - GI Racing";
        NewCredit.Names.Add("Written by Jordan Blake");
        NewCredit.Names.Add("Produced by Jordan Blake");
        NewCredit.Names.Add("Performed by Jordan Blake");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "Song - Trophy Room Music";
        NewCredit.Names.Add("Written by Jordan Blake");
        NewCredit.Names.Add("Produced by Jordan Blake");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "Car Engine Sounds";
        NewCredit.Names.Add("Unity Technologies");
        NewCredit.Names.Add("Distributed as part of their");
        NewCredit.Names.Add("Car tutorial. Many Thanks.");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "All Other Sounds";
        NewCredit.Names.Add("Created by Jordan Blake or from various");
        NewCredit.Names.Add("public domain sound libraries.");
        CreditRoll.Credits.Add(NewCredit);

        NewCredit = new GI_CreditRollItem();
        NewCredit.Title = "(c) Copyright 2016 Example Studio. All Rights Reserved.";
        NewCredit.Names.Add("Do you want to make your own Racing Game?");
        NewCredit.Names.Add("This game is part of a Game Developer Video Training series");
        NewCredit.Names.Add("available at the Example Studio.");
        NewCredit.Names.Add("Visit us at http://www.studio.example");
        NewCredit.Names.Add("Start making your own games!");
        CreditRoll.Credits.Add(NewCredit);
    }

    //========================== UPDATE =============================
    void Update() {

        if (FadingIn) {//Wait until fade is complete
            return;
        }

        // At 20 pixels per second, going from 1380 to -9012 takes (1380 + 9012) / 20, about 520
        // seconds, after the roughly 5 second fade-in and hold.
        if (ScrollOffset >= -9012f) {
            ScrollOffset -= ScrollSpeed * Time.deltaTime;
        }

        // The end of the roll takes precedence over a key press: the screen stays for 8 seconds
        // before an 8 second fade.
        if (ScrollOffset < -9012f && FadingOut == false) {
            FadingOut = true;
            StartCoroutine(QuitApplication(8f, 8f));
        }
        else if(CF2Input.anyKeyDown && AbortEnabled && FadingOut == false) {

            //Fade out music and exit application
            if (AudioManager) {
                AudioManager.StopMusic(2.5f);
            }
            FadingOut = true;
            // No pre-delay here, so the 2.5 second fade begins at once, matching the music fade
            // started just above.
            StartCoroutine(QuitApplication(0, 2.5f));
        }
    }

    /// <summary>
    /// Scrolling cannot begin until this finishes: fadeTime seconds of fade plus a 3 second hold,
    /// then FadingIn is cleared.
    /// </summary>
    IEnumerator FadeIn(float fadeTime) {
        
        float timer = 0f;
        while (timer < fadeTime) {
            timer += Time.deltaTime;

            if (CameraManager) {//Reduce screen darkness effect as fade time elapsed
                // With fadeTime 2, after 0.5 seconds this sets 1 - 0.25 = 0.75; the last step can
                // go to 0 or slightly below.
                CameraManager.SetScreenFade(1f - timer / fadeTime);
            }
            yield return null;
        }
        
        //Credits are displayed for 3 seconds
        timer = 0f;
        while (timer < 3f) {
            timer += Time.deltaTime;
            yield return null;
        }
        
        FadingIn = false;
    }

    /// <summary>
    /// Waits preDelay seconds, then over delay seconds raises the screen fade from 0 to 1 while
    /// lowering GUI alpha to 0, and finally quits.
    /// </summary>
    IEnumerator QuitApplication(float preDelay, float delay) {

        float timer = 0;
        while (timer < preDelay) {
            timer += Time.deltaTime;
            yield return null;
        }

        //Fade music out
        timer = 0;
        if (AudioManager) {
            AudioManager.StopMusic(delay);
        }

        while (timer < delay) {
            timer += Time.deltaTime;

            if (CameraManager) {
                CameraManager.SetScreenFade(timer/delay);
            }

            // Read by OnGUI through GUI.color, so the credit text fades out in step with the
            // screen.
            GUIColor.a = 1f - (timer / delay);
            yield return null;
        }
        
        // Has no effect inside the editor, so the coroutine simply ends there with the screen
        // dark.
        Application.Quit();
    }

    //========================ON GUI==========================
    void OnGUI() {

        // Reapplied on every GUI pass so the ControlFreak2 cursor stays hidden throughout the
        // credits.
        CFCursor.visible = false;
        GUI.skin = MySkin;
        GUI.color = GUIColor;

        //Compute rate x and y
        rx = Screen.width / 1920f;
        ry = Screen.height / 1080f;

        //Save matrix
        Matrix4x4 SaveGUIMatrix = GUI.matrix;
        // All GUI drawing below uses 1920x1080 design coordinates, which this matrix scales to the
        // real screen; the saved matrix is restored afterwards.
        GUI.matrix = Matrix4x4.TRS(new Vector3(0f, 0f, 0f), Quaternion.identity, new Vector3(rx, ry, 1f));

        // Covers the right half of the design screen, the column the credits scroll in.
        GUI.Box(new Rect(960f, 0f, 960f, 1280f), string.Empty);//Darken Half of Screen
        GUI.Box(new Rect(960f, 0f, 960f, 1280f), string.Empty);//<<< need to call again for a second layer of opacity
        
        //Call ShowCredits function
        ShowCredits();
        
        //Restore matrix
        GUI.matrix = SaveGUIMatrix;
    }

    void ShowCredits() {

        if (CameraManager != null) {
            if (OldViewportRect.x != 20 || OldViewportRect.y != 20 * ry || OldViewportRect.width != 920 * rx || OldViewportRect.height != 1240 * ry) {//Update Camera Fix
                // Restricts the race camera to the left half of the screen, scaled by rx and ry so
                // it lines up with the darkened right column.
                Rect ActualViewportRect = new Rect(0 * rx, 0 * ry, (960 * rx), (1280 * ry));
                CameraManager.SetViewportRect(ActualViewportRect);
                OldViewportRect = ActualViewportRect;
            }
        }
        
        float YOffset = ScrollOffset;//Top credits position

        // The 385 pixel logo is drawn 150 pixels above the offset and skipped once the offset
        // passes -200, when it is far above the top edge.
        if (GIRacingLogo != null && YOffset > -200) {
            CreditRect.y = YOffset - 150;
            CreditRect.height = 385;
            CreditRect.x = 1040;//540f + 500f
            CreditRect.width = 800;
            GUI.DrawTexture(CreditRect, GIRacingLogo);
        }

        // CreditRect is shared and mutated for every item, so x, width and height are reset here
        // after the logo changed them.
        YOffset += 150;
        CreditRect.x = 960f;
        CreditRect.y = YOffset;
        CreditRect.width = 960;
        CreditRect.height = 100;
        
        if (YOffset > -110) {
            GUI.Label(CreditRect, "A Jordan Blake Game", "Credit Title");
        }

        // With ScrollOffset at 1380, the heading sits at 1530 and the first credit title at 2130,
        // below the 1080 screen until scrolling brings it up.
        YOffset += 600;//600 pixels to next line start
        
        for(int i=0; i<CreditRoll.Credits.Count; i++) {
            
            // Only items between just above the top and just below the 1080 bottom are drawn, but
            // YOffset still advances for each one so the layout does not depend on visibility.
            if (YOffset > -100 && YOffset < 1290f) {
                CreditRect.y = YOffset;
                CreditRect.height = 100;
                GUI.Label(CreditRect, CreditRoll.Credits[i].Title, "Credit Title");
            }
            // Gap between a title and its first name, read from CreditRoll; each name then adds a
            // further 50 pixels before it is drawn.
            YOffset += CreditRoll.InnerVSpace;
            
            CreditRect.height = 50;
            for(int z=0; z<CreditRoll.Credits[i].Names.Count; z++) {
                YOffset += 50;
                if (YOffset > -100 && YOffset < 1290f) {
                    CreditRect.y = YOffset;
                    GUI.Label(CreditRect, CreditRoll.Credits[i].Names[z], "Credit Name");
                }
            }

            // Gap between one entry's last name and the next entry's title.
            YOffset += CreditRoll.OuterVSpace;
        }

    }
}
