/*
 * Draws the game's main menu and options screen with immediate-mode GUI, laid out on a fixed
 * 1920x1080 design grid and scaled to the real screen. On each GUI event, OnGUI tints by the race
 * camera's screen fade and sets a scaling matrix. It then draws the header, keeps the camera
 * viewport in the band between header and buttons, and hands off to ShowMainMenu or ShowOptions
 * according to DisplayMode. The options screen reads and writes settings directly in PlayerPrefs
 * and QualitySettings, then pushes changes to the camera manager, the audio manager and each
 * TerrainLOD. Scroll positions and the last viewport rect live in fields because the GUI calls
 * keep no state between frames.
 */
using UnityEngine;

/// <summary>
/// OnGUI also runs in the editor outside play mode, so the menu is drawn while editing the scene.
/// </summary>
[ExecuteInEditMode()]
public class GI_MainMenuGUIManager : MonoBehaviour {
	/// <summary>
	/// Chooses what OnGUI draws. Only Main and Options have branches; any other value leaves just
	/// the header and viewport handling.
	/// </summary>
	public GI_GUIMainMenuDisplayMode DisplayMode;
	/// <summary>
	/// Selects the options tab. It keeps its value when the player leaves Options, so returning
	/// reopens the same tab.
	/// </summary>
	public GI_GUIMainMenuTab CurrentTab;
	
	public GUISkin MySkin;
	public Texture HeaderGraphic;
	
	public Texture CareerIcon, QuickRaceIcon, ProfileIcon, TrophiesIcon, ReplayIcon, OptionsIcon, QuitIcon;
	
	/// <summary>
	/// After a quality preset click or any terrain slider change, each non-null entry is told to
	/// recompute; null slots are skipped.
	/// </summary>
	public TerrainLOD[] terrainLOD;
	
	/// <summary>
	/// The Quit button only sets showrate on this object, so it must be assigned for that button to
	/// do anything.
	/// </summary>
	public MainMenu menuoj;
	
	/// <summary>
	/// Cached once in Awake. ShowMainMenu checks it for null, but the quality preset buttons in
	/// ShowOptions call it directly, so the options screen needs it present.
	/// </summary>
	private GI_GameManager GameManager;
	/// <summary>
	/// Re-read from the singleton at the top of OnGUI, ShowOptions and ShowMainMenu rather than
	/// cached, and null-checked before each use.
	/// </summary>
	private GI_RaceCameraManager CameraManager;
	private GI_AudioManager AudioManager;
	
	/// <summary>
	/// Ratios of the real screen size to the 1920x1080 design size, recomputed on every OnGUI call.
	/// </summary>
	private float rx, ry;
	/// <summary>
	/// Kept in fields so each scroll view keeps its offset from one GUI event to the next.
	/// </summary>
	private Vector2 ResolutionListScrollPos = Vector2.zero;
	private Vector2 VideoScrollPos = Vector2.zero;
	private Vector2 QualityPresetsScrollPos = Vector2.zero;
	
	/// <summary>
	/// Last rect sent to the camera, so SetViewportRect runs only when the screen size changes. It
	/// starts all zero, so its y never equals 120 * ry on the first pass, and the first draw with a
	/// camera manager pushes a rect.
	/// </summary>
	private Rect OldViewportRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	
	/// <summary>
	/// The seven main buttons are 200x200 design units, placed side by side 200 apart along y 860;
	/// these values are in design space and are scaled by GUI.matrix.
	/// </summary>
	private Rect Main_Button1_ScreenRect = new Rect(500.0f, 860.0f, 200.0f, 200.0f);
	private Rect Main_Button2_ScreenRect = new Rect(700.0f, 860.0f, 200.0f, 200.0f);
	private Rect Main_Button3_ScreenRect = new Rect(900.0f, 860.0f, 200.0f, 200.0f);
	private Rect Main_Button4_ScreenRect = new Rect(1100.0f, 860.0f, 200.0f, 200.0f);
	private Rect Main_Button5_ScreenRect = new Rect(1300.0f, 860.0f, 200.0f, 200.0f);
	private Rect Main_Button6_ScreenRect = new Rect(1500.0f, 860.0f, 200.0f, 200.0f);
	private Rect Main_Button7_ScreenRect = new Rect(1700.0f, 860.0f, 200.0f, 200.0f);
	
	private Rect Options_VideoTab_ScreenRect = new Rect(350.0f, 300.0f, 300.0f, 60.0f);
	private Rect Options_AudioTab_ScreenRect = new Rect(650.0f, 300.0f, 300.0f, 60.0f);
	private Rect Options_GameTab_ScreenRect = new Rect(950.0f, 300.0f, 300.0f, 60.0f);
	
	/// <summary>
	/// Background box of the options window, starting just under the tab row, which ends at y 360.
	/// </summary>
	private Rect Options_Window_ScreenRect = new Rect(350.0f, 358.0f, 1120.0f, 570.0f);
	
	private Rect Options_ResolutionsHeader_ScreenRect = new Rect(390.0f, 500.0f, 400.0f, 50.0f);
	private Rect Options_Resolutions_ScreenRect = new Rect(390.0f, 550.0f, 400.0f, 294.0f);
	/// <summary>
	/// The viewport is 20 wider than the 400-wide row area, so the vertical scrollbar sits beside
	/// the rows instead of covering them.
	/// </summary>
	private Rect Options_ResolutionsViewport_ScreenRect = new Rect(390.0f, 550.0f, 420.0f, 294.0f);
	
	private Rect Options_QualityBoxHeader_ScreenRect = new Rect(870.0f, 500.0f, 250.0f, 50.0f);
	private Rect Options_QualityBox_ScreenRect = new Rect(870.0f, 550.0f, 250.0f, 294.0f);
	/// <summary>
	/// 252 tall is six 42-unit rows, a little shorter than the 294-tall box drawn behind it.
	/// </summary>
	private Rect Options_QualityViewport_ScreenRect = new Rect(870.0f, 550.0f, 420.0f, 252.0f);
	
	private Rect Options_VSyncBoxHeader_ScreenRect = new Rect(390, 875, 250, 50);
	private Rect Options_VSyncBox_ScreenRect = new Rect(390, 926, 250, 84);
	/// <summary>
	/// The Yes and No rows are 40 tall and 42 apart inside the 84-tall box; the same pattern is
	/// used for the mirror and mini-map rows.
	/// </summary>
	private Rect Options_VSyncYES_ScreenRect = new Rect(392,  925, 246, 40);
	private Rect Options_VSyncNO_ScreenRect = new Rect(392, 967, 246, 40);
	
	private Rect Options_SummaryBoxHeader_ScreenRect = new Rect(1180.0f, 500.0f, 250.0f, 520.0f);
	private Rect Options_SummaryBox_ScreenRect = new Rect(1190.0f, 550.0f, 230.0f, 470.0f);
	private Rect Options_ShadowDistanceBoxHeader_ScreenRect = new Rect(690, 875, 432, 50);
	private Rect Options_ShadowDistanceBox_ScreenRect = new Rect(690, 926, 432, 84);
	/// <summary>
	/// The disabled label and the slider share this area; the preset check draws only one of them.
	/// </summary>
	private Rect Options_ShadowsDisabled_ScreenRect = new Rect(700, 940, 412, 50);
	private Rect Options_ShadowSlider_ScreenRect = new Rect(700, 950, 412, 60);
	
	private Rect Options_MirrorQualityBoxHeader_ScreenRect = new Rect(390, 1055, 250, 50);
	private Rect Option_MirrorQualityBox_ScreenRect = new Rect(390, 1106, 250, 84);
	private Rect Options_MirrorQualityOff_ScreenRect = new Rect(392, 1107, 246, 40);
	private Rect Options_MirrorQualityOn_ScreenRect = new Rect(392, 1149, 246, 40);
	private Rect Options_ParticleComplexityBoxHeader_ScreenRect = new Rect(690, 1055, 432, 50);
	private Rect Options_ParticleComplexityBox_ScreenRect = new Rect(690, 1105, 432, 84);
	private Rect Options_ParticleComplexitySlider_ScreenRect = new Rect(700, 1130, 412, 50);
	private Rect Options_MiniMapBoxHeader_ScreenRect = new Rect(1190, 1055, 250, 50);
	private Rect Option_MiniMapBox_ScreenRect = new Rect(1190, 1106, 250, 84);
	private Rect Options_MiniMapQualityOff_ScreenRect = new Rect(1192, 1107, 246, 40);
	private Rect Options_MiniMapQualityOn_ScreenRect = new Rect(1192, 1149, 246, 40);
	
	/// <summary>
	/// Caches the two manager singletons once when the component wakes.
	/// </summary>
	void Awake(){
		GameManager = GI_GameManager.instance;
		AudioManager = GI_AudioManager.instance;
	}
	
	/// <summary>
	/// Runs for every GUI event, so everything below is redrawn and rechecked several times per
	/// frame.
	/// </summary>
	void OnGUI () {
		CameraManager = GI_RaceCameraManager.instance;
		
		// The cursor is forced visible on every GUI call so the menu stays usable with the mouse.
		ControlFreak2.CFCursor.visible=true;
		
		// Set the skin.
		GUI.skin = MySkin;
		
		// Set the screen fade
		if(CameraManager){
			// Inverts the camera's fade into a grey tint applied to all later GUI drawing. For
			// example, a fade of 0.25 gives colour (0.75, 0.75, 0.75), and a fade of 1 draws
			// everything black.
			float fade = 1.0f - CameraManager.GetScreenFade();
			GUI.color = new Color(fade, fade, fade, 1.0f);
		}
		
		// Set the scale
		rx = (float)Screen.width / 1920.0f;
		ry = (float)Screen.height / 1080.0f;
		
		// The previous matrix is saved and restored at the end of OnGUI so the scale does not leak
		// into other scripts' GUI drawing.
		Matrix4x4 svMat = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity, new Vector3(rx, ry, 1.0f));
		
		// Set the logo
		if(HeaderGraphic){
			// Negative y places the top of the header above the screen edge, so only its lower
			// part shows.
			GUI.DrawTexture(new Rect(-20.0f, -160.0f, 1330.0f, 494.0f), HeaderGraphic);
		}
		
		// Set viewport
		if(CameraManager != null){
			// The camera rect is in screen pixels and ignores GUI.matrix, so the design values 120
			// and 750 are scaled by hand. At 1280x720 this gives (0, 80, 1280, 500). The
			// comparison is exact, but it works because the same expressions produce the stored
			// values.
			if(OldViewportRect.x != 0.0f || OldViewportRect.y != 120.0f * ry || OldViewportRect.width != 1920.0f * rx || OldViewportRect.height != 750.0f * ry){
				Rect newRect = new Rect(0.0f, 120.0f * ry, 1920.0f * rx, 750.0f * ry);
				CameraManager.SetViewportRect(newRect);
				OldViewportRect = newRect;
			}
		}
		
		
		switch(DisplayMode){
			case GI_GUIMainMenuDisplayMode.Main:
				ShowMainMenu();
				break;
				
			case GI_GUIMainMenuDisplayMode.Options:
				ShowOptions();
				
				// Drawn after ShowOptions, so it sits on top of the options window. It flushes
				// PlayerPrefs to disk and then returns to the main screen.
				if(GUI.Button(new Rect(1600, 900, 240, 50), "Save & Exit")){
					PlayerPrefs.Save();
					DisplayMode = GI_GUIMainMenuDisplayMode.Main;
				}
				break;
		}
		
		GUI.matrix = svMat;
	}
	
	private void ShowOptions () {
		// Refreshed here so the option buttons below use the current camera manager.
		CameraManager = GI_RaceCameraManager.instance;
		
		// Draw the tabs
		if(GUI.Button(Options_VideoTab_ScreenRect, "Video", (CurrentTab == GI_GUIMainMenuTab.Video) ? "Big Tab Selected" : "Big Tab")){
			CurrentTab = GI_GUIMainMenuTab.Video;
		}
		if(GUI.Button(Options_AudioTab_ScreenRect, "Audio", (CurrentTab == GI_GUIMainMenuTab.Audio) ? "Big Tab Selected" : "Big Tab")){
			CurrentTab = GI_GUIMainMenuTab.Audio;
		}
		if(GUI.Button(Options_GameTab_ScreenRect, "Game", (CurrentTab == GI_GUIMainMenuTab.Game) ? "Big Tab Selected" : "Big Tab")){
			CurrentTab = GI_GUIMainMenuTab.Game;
		}
		
		// Draw the window
		GUI.Box(Options_Window_ScreenRect, string.Empty);
		
		if(CurrentTab == GI_GUIMainMenuTab.Video){
			// The outer scroll view shows 540 of a 1100-tall content area holding every video
			// setting. It is closed by the final EndScrollView of this branch, after the two
			// nested views have been closed.
			VideoScrollPos = GUI.BeginScrollView(new Rect(350, 365, 1140, 540), VideoScrollPos, new Rect(350.0f, 480.0f, 1120.0f, 1100.0f), false, false);
			
			// Running top of the next row in content coordinates. Each row is 40 tall with a
			// 2-unit gap.
			float yCo = 550.0f;
			
			// Display Resolutions
			GUI.Box(Options_ResolutionsHeader_ScreenRect, "Display Resolutions", "Table Sub Header");
			
			GUI.Box(Options_Resolutions_ScreenRect, string.Empty, "TextArea");
			
			// The content height grows by 42 per resolution. For example, 10 resolutions give 420
			// units inside a 294-tall viewport, so the list scrolls.
			ResolutionListScrollPos = GUI.BeginScrollView(Options_ResolutionsViewport_ScreenRect, ResolutionListScrollPos, new Rect(390.0f, 550.0f, 400.0f, Screen.resolutions.Length * 42));
			
			Resolution curRes = Screen.currentResolution;
			
			// A row counts as current only if width, height and refresh rate all match. The same
			// size at another refresh rate is still listed and can be clicked.
			foreach(Resolution screenRes in Screen.resolutions){
				bool isResCurrent = false;
				string resStyle = "Table Row";
				
				if(screenRes.width == curRes.width && screenRes.height == curRes.height && screenRes.refreshRate == curRes.refreshRate){
					isResCurrent = true;
				}
				
				if(isResCurrent){
					resStyle = "Selected Table Row";
				}
				
				GUI.Label(new Rect(392.0f, yCo, 396.0f, 40.0f), screenRes.width + " x " + screenRes.height + " at " + screenRes.refreshRate + " Hertz", resStyle);
				if(!isResCurrent){
					// An invisible button laid over the label makes the row clickable. The current
					// row gets no button, so it cannot be reselected.
					if(GUI.Button(new Rect(392.0f, yCo, 396.0f, 40.0f), " ", "Selectable Item")){
						// Switches to the chosen mode in fullscreen, keeping that row's refresh
						// rate.
						Screen.SetResolution(screenRes.width, screenRes.height, true, screenRes.refreshRate);
					}
				}
				
				yCo += 42.0f;
			}
			
			GUI.EndScrollView();
			
			GUI.Box(Options_QualityBoxHeader_ScreenRect, "Quality Preset", "Table Sub Header");
			GUI.Box(Options_QualityBox_ScreenRect, string.Empty, "TextArea");
			
			// Quality Presets
			int QualityLevelCount = QualitySettings.names.Length;
			
			// Content height is 42 per quality level, the same as in the resolution list.
			QualityPresetsScrollPos = GUI.BeginScrollView(Options_QualityViewport_ScreenRect, QualityPresetsScrollPos, new Rect(870.0f, 550.0f, 400.0f, QualityLevelCount * 42));
			
			yCo = 550.0f;
			// The loop index is the quality level itself, so row order follows
			// QualitySettings.names.
			for(int iQualityLevel=0; iQualityLevel < QualityLevelCount; iQualityLevel++){
				bool isQualityCurrent = false;
				string qualityStyle = "Table Row";
				
				if(QualitySettings.GetQualityLevel() == iQualityLevel){
					isQualityCurrent = true;
				}
				
				if(isQualityCurrent){
					qualityStyle = "Selected Table Row";
				}
				
				GUI.Label(new Rect(872.0f, yCo, 246.0f, 40.0f), QualitySettings.names[iQualityLevel], qualityStyle);
				// Unlike resolutions, the current preset also has a button, so clicking it applies
				// the same level again.
				if(GUI.Button(new Rect(872.0f, yCo, 246.0f, 40.0f), " ", "Selectable Item")){
					// The mirror, mini-map and terrain refresh calls run after the level is set,
					// in the same click.
					GameManager.SetQualityLevel(iQualityLevel, true);
					
					if(CameraManager){
						CameraManager.UpdateMirrorQuality();
					}
					
					if(CameraManager){
						CameraManager.UpdateMiniMapQuality();
					}
					
					foreach(TerrainLOD trLOD in terrainLOD){
						if(trLOD){
							trLOD.UpdateTerrainLOD();
						}
					}
				}
				
				yCo += 42.0f;
			}
			
			GUI.EndScrollView();
			
			GUI.Box(Options_VSyncBoxHeader_ScreenRect, "V-Sync Enabled", "Table Sub Header");
			GUI.Box(Options_VSyncBox_ScreenRect, string.Empty, "TextArea");
			
			int vSync = QualitySettings.vSyncCount;
			// Any positive vSyncCount shows as Yes. Choosing Yes always sets it to 1, and choosing
			// No sets it to 0.
			if(vSync > 0){
				GUI.Label(Options_VSyncYES_ScreenRect, "Yes", "Selected Table Row");
				
				GUI.Label(Options_VSyncNO_ScreenRect, "No", "Table Row");
				if(GUI.Button(Options_VSyncNO_ScreenRect, string.Empty, "Selectable Item")){
					QualitySettings.vSyncCount = 0;
				}
			}
			else{
				GUI.Label(Options_VSyncYES_ScreenRect, "Yes", "Table Row");
				if(GUI.Button(Options_VSyncYES_ScreenRect, string.Empty, "Selectable Item")){
					QualitySettings.vSyncCount = 1;
				}
				
				GUI.Label(Options_VSyncNO_ScreenRect, "No", "Selected Table Row");
			}
			
			string qpSumString = string.Empty;
			// Summary text is chosen by preset index 0 to 5; any other level leaves the summary
			// box empty.
			switch(QualitySettings.GetQualityLevel()){
				case 0: // Lowest
					qpSumString = "Shadows Disabled\n\nParticles Disabled\n\nTexturing High\n\nMirrors Disabled\n\nMini-Map Disabled\n\nTerrain Lowest Quality\n\nGrass Disabled\n\nTrees Disabled";
					break;
					
				case 1: // Low
					qpSumString = "Shadows Disabled\n\nParticles Minimal\n\nSoft Particles Disabled\n\nTexturing High\n\nMirrors Disabled\n\nMini-Map Disabled\n\nTerrain Low Quality" +
						"\n\nGrass Density Low\n\nGrass Distance Low\n\nTree Distance Low\n\nMeshTrees Low";
					break;
					
				case 2: // Modest
					qpSumString = "Shadows Lowest\n\nParticles Modest\n\nSoft Particles Disabled\n\nTexuring High\n\nMirrors Disabled\n\nMini-Map Disabled\n\nTerrain Modest Quality" +
						"\n\nGrass Density Modest\n\nGrass Distance Modest\n\nTree Distance Modest\n\nMesh Trees Modest";
					break;
					
				case 3: // Medium
					qpSumString = "Shadows Medium\n\nParticles Medium\n\nSoft Particles Disabled\n\nTexturing High\n\nMirrors Enabled\n\nMini-Map Enabled\n\nTerrain Medium Quality" +
						"\n\nGrass Density Medium\n\nGrass Distance Medium\n\nTree Distance Medium\n\nMesh Trees Medium";
					break;
					
				case 4: // High
					qpSumString = "Shadows High\n\nParticles High\n\nSoft Particles Enabled\n\nTexturing High\n\nMirrors Enabled\n\nMini-Map Enabled\n\nTerrain High Quality\n\nGrass Density High" +
						"\n\nGrass Distance High\n\nTree Distance High\n\nMesh Trees High";
					break;
					
				case 5: // Very High
					qpSumString = "Shadows Very High\n\nParticles Very High\n\nSoft Particles Enabled\n\nTexturing High\n\nMirrors Enabled\n\nMini-Map Enabled\n\nTerrain Very High Quality\n\n" + 
						"Grass Density Very High\n\nGrass Distance Very High\n\nTree Distance Very High\n\nMesh Trees Very High";
					break;
			}
			
			// Summary
			GUI.Box(Options_SummaryBoxHeader_ScreenRect, "Preset Summary", "Info Text Box");
			GUI.Box(Options_SummaryBox_ScreenRect, qpSumString, "Paragraph");
			
			// Shadow Distance Option
			GUI.Box(Options_ShadowDistanceBoxHeader_ScreenRect, "Shadow Distance", "Table Sub Header");
			GUI.Box(Options_ShadowDistanceBox_ScreenRect, string.Empty, "Tab");
			// The slider appears only above level 1, matching the summaries that list shadows as
			// disabled for levels 0 and 1. It writes the distance directly, in the 0 to 250 range.
			if(QualitySettings.GetQualityLevel() > 1){
				QualitySettings.shadowDistance = GUI.HorizontalSlider(Options_ShadowSlider_ScreenRect, QualitySettings.shadowDistance, 0.0f, 250.0f);
			}
			else{
				GUI.Label(Options_ShadowsDisabled_ScreenRect, "Shadows disabled on this preset", "Table Row Centered");
			}
			
			GUI.Box(Options_MirrorQualityBoxHeader_ScreenRect, "Rear View Mirror", "Table Sub Header");
			GUI.Box(Option_MirrorQualityBox_ScreenRect, string.Empty, "TextArea");
			// A missing key reads as 0. A stored value that matches neither case draws no rows.
			// The setting is saved to disk as soon as it is clicked.
			switch((GI_MirrorQuality) PlayerPrefs.GetInt("Mirror Quality", 0)){
				case GI_MirrorQuality.Off:
					GUI.Label(Options_MirrorQualityOff_ScreenRect, "Off", "Selected Table Row");
					GUI.Label(Options_MirrorQualityOn_ScreenRect, "On", "Table Row");
					if(GUI.Button(Options_MirrorQualityOn_ScreenRect, string.Empty, "Selectable Item")){
						PlayerPrefs.SetInt("Mirror Quality", (int) GI_MirrorQuality.On);
						PlayerPrefs.Save();
						
						if(CameraManager){
							CameraManager.UpdateMirrorQuality();
						}
					}
					break;
					
				case GI_MirrorQuality.On:
					GUI.Label(Options_MirrorQualityOff_ScreenRect, "Off", "Table Row");
					GUI.Label(Options_MirrorQualityOn_ScreenRect, "On", "Selected Table Row");
					if(GUI.Button(Options_MirrorQualityOff_ScreenRect, string.Empty, "Selectable Item")){
						PlayerPrefs.SetInt("Mirror Quality", (int) GI_MirrorQuality.Off);
						PlayerPrefs.Save();
						
						if(CameraManager){
							CameraManager.UpdateMirrorQuality();
						}
					}
					break;
			}
			
			GUI.Box(Options_MiniMapBoxHeader_ScreenRect, "Mini-Map", "Table Sub Header");
			GUI.Box(Option_MiniMapBox_ScreenRect, string.Empty, "TextArea");
			// A missing key reads as 1 here. As with the mirror, a change is saved immediately and
			// then applied through the camera manager.
			switch((GI_MiniMapQuality) PlayerPrefs.GetInt("MiniMap Quality", 1)){
				case GI_MiniMapQuality.Off:
					GUI.Label(Options_MiniMapQualityOff_ScreenRect, "Off", "Selected Table Row");
					GUI.Label(Options_MiniMapQualityOn_ScreenRect, "On", "Table Row");
					if(GUI.Button(Options_MiniMapQualityOn_ScreenRect, string.Empty, "Selectable Item")){
						PlayerPrefs.SetInt("MiniMap Quality", (int) GI_MiniMapQuality.On);
						PlayerPrefs.Save();
						
						if(CameraManager){
							CameraManager.UpdateMiniMapQuality();
						}
					}
					break;
					
				case GI_MiniMapQuality.On:
					GUI.Label(Options_MiniMapQualityOff_ScreenRect, "Off", "Table Row");
					GUI.Label(Options_MiniMapQualityOn_ScreenRect, "On", "Selected Table Row");
					if(GUI.Button(Options_MiniMapQualityOff_ScreenRect, string.Empty, "Selectable Item")){
						PlayerPrefs.SetInt("MiniMap Quality", (int) GI_MiniMapQuality.Off);
						PlayerPrefs.Save();
						
						if(CameraManager){
							CameraManager.UpdateMiniMapQuality();
						}
					}
					break;
			}
			
			GUI.Box(Options_ParticleComplexityBoxHeader_ScreenRect, "Particle Effects Complexity %", "Table Sub Header");
			GUI.Box(Options_ParticleComplexityBox_ScreenRect, string.Empty, "Tab");
			// The value is written back on every draw, whether or not the slider moved. The cast
			// truncates, so 99.7 stores 99. It is saved to disk by Save & Exit.
			PlayerPrefs.SetInt("Particle Complexity", (int)GUI.HorizontalSlider(Options_ParticleComplexitySlider_ScreenRect, PlayerPrefs.GetInt("Particle Complexity", 100), 0, 100));
			
			// Terrain Seetings
			Rect Options_TerrainTab_ScreenRect = new Rect(390, 1255, 1055, 50);
			Rect Options_TerrainBox_ScreenRect = new Rect(390, 1306, 1055, 244);
			GUI.Box(Options_TerrainTab_ScreenRect, "Terrain Settings", "Table Sub Header");
			GUI.Box(Options_TerrainBox_ScreenRect, string.Empty, "Tab");
			
			GUI.Box(new Rect(400, 1315, 220, 35), "Terrain Complexity", "Info text");
			GUI.Box(new Rect(400, 1355, 220, 35), "Vegetation Density", "Info text");
			GUI.Box(new Rect(400, 1395, 220, 35), "Vegetation Distance", "Info text");
			GUI.Box(new Rect(400, 1435, 220, 35), "Tree Distance", "Info text");
			GUI.Box(new Rect(400, 1475, 220, 35), "Max Mesh Trees", "Info text");
			
			// Collects a change from any of the five sliders so that terrain objects are updated
			// once, after all the sliders have been handled.
			float fSlider = 0.0f;
			bool bUpdateTerrainLOD = false;
			
			// Each slider starts from its stored value or the default shown when the key is
			// missing; all values range from 0 to 1.
			float fTerrainComplexity = PlayerPrefs.GetFloat("Terrain Complexity", 0.8f);
			float fVegetationDensity = PlayerPrefs.GetFloat("Vegetation Density", 0.5f);
			float fVegetationDistance = PlayerPrefs.GetFloat("Vegetation Distance", 0.5f);
			float fTreeDistance = PlayerPrefs.GetFloat("Tree Distance", 0.5f);
			float fMaxMeshTrees = PlayerPrefs.GetFloat("Max Mesh Trees", 0.5f);
			
			fSlider = GUI.HorizontalSlider(new Rect(680, 1325, 700, 20), fTerrainComplexity, 0, 1);
			// An exact comparison is enough because an untouched slider returns the value it was
			// given; only real movement saves a value and flags the update.
			if(fSlider != fTerrainComplexity){
				bUpdateTerrainLOD = true;
				PlayerPrefs.SetFloat("Terrain Complexity", fSlider);
			}
			
			fSlider = GUI.HorizontalSlider(new Rect(680, 1365, 700, 20), fVegetationDensity, 0, 1);
			if(fSlider != fVegetationDensity){
				bUpdateTerrainLOD = true;
				PlayerPrefs.SetFloat("Vegetation Density", fSlider);
			}
			
			fSlider = GUI.HorizontalSlider(new Rect(680, 1405, 700, 20), fVegetationDistance, 0, 1);
			if(fSlider != fVegetationDistance){
				bUpdateTerrainLOD = true;
				PlayerPrefs.SetFloat("Vegetation Distance", fSlider);
			}
			
			fSlider = GUI.HorizontalSlider(new Rect(680, 1445, 700, 20), fTreeDistance, 0, 1);
			if(fSlider != fTreeDistance){
				bUpdateTerrainLOD = true;
				PlayerPrefs.SetFloat("Tree Distance", fSlider);
			}
			
			fSlider = GUI.HorizontalSlider(new Rect(680, 1485, 700, 20), fMaxMeshTrees, 0, 1);
			if(fSlider != fMaxMeshTrees){
				bUpdateTerrainLOD = true;
				PlayerPrefs.SetFloat("Max Mesh Trees", fSlider);
			}
			
			if(bUpdateTerrainLOD){
				foreach(TerrainLOD trLOD in terrainLOD){
					if(trLOD){
						trLOD.UpdateTerrainLOD();
					}
				}
			}
			
			// Closes the outer video scroll view opened at the top of this branch.
			GUI.EndScrollView();
			
		}
		else if(CurrentTab == GI_GUIMainMenuTab.Audio && AudioManager != null){
			// Car and UI volumes are copied from the audio manager into PlayerPrefs on every draw,
			// as whole percents; for example 0.555 is stored as 55. Music and scene are written
			// only when their slider moves.
			PlayerPrefs.SetInt("Car Volume", (int)(AudioManager.GetTrackVolumeScale(GI_AudioTrack.Track1) * 100.0f));
			PlayerPrefs.SetInt("UI Volume", (int)(AudioManager.GetTrackVolumeScale(GI_AudioTrack.UI) * 100.0f));
			
			// The shadow copy is drawn 4 units lower and to the right first, so the coloured text
			// lands on top of it.
			GUI.Box(new Rect(354, 460, 220, 100), "Music", "Yellow Text Shadow");
			GUI.Box(new Rect(350, 456, 220, 100), "Music", "Yellow Text");
			
			float fNewVol = GUI.HorizontalSlider(new Rect(600, 500, 700, 100), AudioManager.GetTrackVolumeScale(GI_AudioTrack.Music), 0, 1);
			// The volume is read from the audio manager again instead of being kept from the
			// slider call, so only a real drag sets the scale and stores the percent.
			if(fNewVol != AudioManager.GetTrackVolumeScale(GI_AudioTrack.Music)){
				AudioManager.SetTrackVolumeScale(GI_AudioTrack.Music, fNewVol);
				PlayerPrefs.SetInt("Music Volume", (int)(fNewVol * 100.0f));
			}
			
			GUI.Box(new Rect(354, 560, 220, 100), "Scene", "Yellow Text Shadow");
			GUI.Box(new Rect(350, 556, 220, 100), "Scene", "Yellow Text");
			
			fNewVol = GUI.HorizontalSlider(new Rect(600, 600, 700, 100), AudioManager.GetTrackVolumeScale(GI_AudioTrack.Scene), 0, 1);
			if(fNewVol != AudioManager.GetTrackVolumeScale(GI_AudioTrack.Scene)){
				AudioManager.SetTrackVolumeScale(GI_AudioTrack.Scene, fNewVol);
				PlayerPrefs.SetInt("Scene Volume", (int)(fNewVol * 100.0f));
			}
			
			GUI.Box(new Rect(354, 660, 220, 100), "Car", "Yellow Text Shadow");
			GUI.Box(new Rect(350, 656, 220, 100), "Car", "Yellow Text");
			
			fNewVol = GUI.HorizontalSlider(new Rect(600, 700, 700, 100), AudioManager.GetTrackVolumeScale(GI_AudioTrack.Track1), 0, 1);
			if(fNewVol != AudioManager.GetTrackVolumeScale(GI_AudioTrack.Track1)){
				AudioManager.SetTrackVolumeScale(GI_AudioTrack.Track1, fNewVol);
				PlayerPrefs.SetInt("Car Volume", (int)(fNewVol * 100.0f));
			}
			
			GUI.Box(new Rect(354, 760, 220, 100), "GUI", "Yellow Text Shadow");
			GUI.Box(new Rect(350, 756, 220, 100), "GUI", "Yellow Text");
			
			fNewVol = GUI.HorizontalSlider(new Rect(600, 800, 700, 100), AudioManager.GetTrackVolumeScale(GI_AudioTrack.UI), 0, 1);
			if(fNewVol != AudioManager.GetTrackVolumeScale(GI_AudioTrack.UI)){
				AudioManager.SetTrackVolumeScale(GI_AudioTrack.UI, fNewVol);
				PlayerPrefs.SetInt("UI Volume", (int)(fNewVol * 100.0f));
			}
		}
		else if(CurrentTab == GI_GUIMainMenuTab.Game){
			// Offset for the steering wheel row: 416 + 180 places it at y 596, below the throttle
			// choices that end at 564.
			float fRowYBase = 180.0f;
			
			// Controller Throttle
			GUI.Label(new Rect(550, 440, 380, 100), "Controller Throttle Mode", "Info Text");
            GUI.Label(new Rect(549, 489, 400, 400), "If you are using a joypad, joystick or other form of controller, please choose the method with which to control acceleration and\nbraking in the game.", "Paragraph");
			
			Rect aRect = new Rect(950, 440, 246, 40);
			Rect bRect = new Rect(950, 482, 246, 40);
			Rect cRect = new Rect(950, 524, 246, 40);
			
			Rect RowSelectOverlay = new Rect(948, 441, 250, 126);
			GUI.Box(RowSelectOverlay, string.Empty, "TextArea");
			
			// Modes 0, 1 and 2 are Axis, Buttons and Triggers. A stored value outside these draws
			// none of the three rows.
			int ThrottleMode = PlayerPrefs.GetInt("Throttle Mode", 0);
			if(ThrottleMode == 0){
				GUI.Label(aRect, "Axis", "Selected Table Row");
				GUI.Label(bRect, "Buttons", "Table Row");
				GUI.Label(cRect, "Triggers (X-Box 360)", "Table Row");
				
				// Only the rows that are not selected get a click button, and each click saves to
				// disk immediately.
				if(GUI.Button(bRect, string.Empty, "Selectable Item")){
					PlayerPrefs.SetInt("Throttle Mode", 1);
					PlayerPrefs.Save();
				}
				if(GUI.Button(cRect, string.Empty, "Selectable Item")){
					PlayerPrefs.SetInt("Throttle Mode", 2);
					PlayerPrefs.Save();
				}
			}
			else if(ThrottleMode == 1){
				GUI.Label(aRect, "Axis", "Table Row");
				GUI.Label(bRect, "Buttons", "Selected Table Row");
				GUI.Label(cRect, "Triggers (X-Box 360)", "Table Row");
				
				if(GUI.Button(aRect, string.Empty, "Selectable Item")){
					PlayerPrefs.SetInt("Throttle Mode", 0);
					PlayerPrefs.Save();
				}
				if(GUI.Button(cRect, string.Empty, "Selectable Item")){
					PlayerPrefs.SetInt("Throttle Mode", 2);
					PlayerPrefs.Save();
				}
			}
			else if(ThrottleMode == 2){
				GUI.Label(aRect, "Axis", "Table Row");
				GUI.Label(bRect, "Buttons", "Table Row");
				GUI.Label(cRect, "Triggers (X-Box 360)", "Selected Table Row");
				
				if(GUI.Button(aRect, string.Empty, "Selectable Item")){
					PlayerPrefs.SetInt("Throttle Mode", 0);
					PlayerPrefs.Save();
				}
				if(GUI.Button(bRect, string.Empty, "Selectable Item")){
					PlayerPrefs.SetInt("Throttle Mode", 1);
					PlayerPrefs.Save();
				}
			}
			
			
			// Steering Wheel
			GUI.Label(new Rect(550, 416 + fRowYBase, 380, 50), "I am using a Steering Wheel", "Info Text");
			int IsWheel = PlayerPrefs.GetInt("Is Wheel", 0);
			bool bIsWheel = (IsWheel == 0) ? false : true;
			// Any nonzero stored value shows as Yes. The toggle's result is written back as 0 or 1
			// on every draw.
			PlayerPrefs.SetInt("Is Wheel", GUI.Toggle(new Rect(950, 416 + fRowYBase, 80, 50), bIsWheel, (bIsWheel) ? "  Yes" : "  No") ? 1 : 0);
			
			// Controller Sensitivity
			GUI.Box(new Rect(550, 640, 380, 50), "Controller Sensitivity", "Info Text");
			// Range 50 to 150 with a default of 100. The truncating cast stores whole numbers
			// only.
			PlayerPrefs.SetInt("Controller Sensitivity", (int)GUI.HorizontalSlider(new Rect(945, 660, 450, 20), (float)PlayerPrefs.GetInt("Controller Sensitivity", 100), 50, 150));
			
			// Virtual Sensitivity
			GUI.Box(new Rect(550, 685, 380, 50), "Virtual Camera Strength", "Info Text");
			PlayerPrefs.SetInt("Virtual Sensitivity", (int)GUI.HorizontalSlider(new Rect(945, 705, 450, 20), (float)PlayerPrefs.GetInt("Virtual Sensitivity", 100), 0, 100));
			
			// System Damage
			GUI.Label(new Rect(550, 735, 380, 50), "Car System Damage", "Info Text");
			int SysDamage = PlayerPrefs.GetInt("System Damage", 1);
			// Only exactly 1 counts as Enabled. Any other stored value shows Disabled and is
			// rewritten as 0 on the next draw; body damage below follows the same rule.
			PlayerPrefs.SetInt("System Damage", GUI.Toggle(new Rect(950, 735, 180, 30), (SysDamage == 1) ? true : false, (SysDamage == 1) ? "  Enabled" : "  Disabled") ? 1 : 0);
			
			// Body Damage
			GUI.Label(new Rect(550, 785, 380, 50), "Car Body Damage", "Info Text");
			int BodyDamage = PlayerPrefs.GetInt("Body Damage", 1);
			PlayerPrefs.SetInt("Body Damage", GUI.Toggle(new Rect(950, 785, 180, 30), (BodyDamage == 1) ? true : false, (BodyDamage == 1) ? "  Enabled" : "  Disabled") ? 1 : 0);
			
			// GUI.changed is set when any control changes value during this event, so a toggle or
			// slider change on this tab is saved to disk in the same event.
			if(GUI.changed){
				PlayerPrefs.Save();
			}
		}
	}
	
	/// <summary>
	/// Refreshes the camera manager, then draws the seven icon buttons; each button acts only in
	/// the GUI event that reports its click.
	/// </summary>
	private void ShowMainMenu () {
		CameraManager = GI_RaceCameraManager.instance;
		
		if(GameManager != null){
			
			// A career counts as under way if a tournament or stage index is above zero, or if a
			// qualifying time is set. Mathf.Infinity marks that no qualifying time exists. In that
			// case the button resumes at the next stage.
			if(GameManager.GetCurrentTournament() > 0 || GameManager.GetCurrentStage() > 0 || GameManager.GetPlayerQualifyingTime() != Mathf.Infinity){
				GUIContent BBox = new GUIContent("Career", CareerIcon);
				
				if(GUI.Button(Main_Button1_ScreenRect, BBox, "Icon Button")){
					GameManager.ShowNextStage();
				}
			}
			else{
				GUIContent BBox = new GUIContent("Career", CareerIcon);
				
				if(GUI.Button(Main_Button1_ScreenRect, BBox, "Icon Button")){
					// With no career in progress, a new season is started before the first stage
					// is shown.
					GameManager.StartNewSeason();
					GameManager.ShowNextStage();
				}
			}
		}
		
		if(GUI.Button(Main_Button2_ScreenRect, new GUIContent("Quick Race", QuickRaceIcon), "Icon Button")){
			if(GameManager != null){
				GameManager.ShowQuickRaceSelection();
			}
		}
		
		// This button and the fifth button both open the same external page through the platform's
		// URL handler.
		if(GUI.Button(Main_Button3_ScreenRect, new GUIContent("Shar Us", OptionsIcon), "Icon Button")){
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racinggame");
		}
		
		if(GUI.Button(Main_Button4_ScreenRect, new GUIContent("Profile", ProfileIcon), "Icon Button")){
			if(GameManager != null && GameManager != null){
				GameManager.ShowPlayerProfile();
			}
		}
		
		if(GUI.Button(Main_Button5_ScreenRect, new GUIContent("Rate US", TrophiesIcon), "Icon Button")){
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.racinggame");
		}
		
		if(GUI.Button(Main_Button6_ScreenRect, new GUIContent("Replays", ReplayIcon), "Icon Button")){
			if(GameManager != null){
				GameManager.ShowReplayArchive();
			}
		}
		
		if(GUI.Button(Main_Button7_ScreenRect, new GUIContent("Quit", QuitIcon), "Icon Button")){
			// Instead of quitting, this only sets a flag on the assigned menu object.
			menuoj.showrate=true;
		}
		
		
	}
	
}
