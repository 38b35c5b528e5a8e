/*
 * Builds a main menu on top of the shared track and cameras, choosing the scene manager by scene
 * name. The options screen is the Toronto menu switched into its options mode.
 */
using UnityEngine;

/// <summary>
/// The three main menus (a track racing behind the menu) and the options screen.
/// </summary>
public static class MenuScenes
{
	public static void BuildMainMenu(string sceneName)
	{
		// BuildTrack must run first, because it creates the Terrain object that the Find below
		// looks up.
		TrackScene.BuildTrack();
		CameraRig.Build();
		GameObject menu = new GameObject("Main Menu");
		switch (sceneName)
		{
		case "Bathurst Main Menu": menu.AddComponent<GI_SceneManager_BathurstMainMenu>(); break;
		case "Long Beach Main Menu": menu.AddComponent<GI_SceneManager_LongBeachMainMenu>(); break;
		default: menu.AddComponent<GI_SceneManager_TorontoMainMenu>(); break;
		}
		GI_MainMenuGUIManager gui = menu.AddComponent<GI_MainMenuGUIManager>();
		gui.menuoj = menu.AddComponent<MainMenu>();
		gui.terrainLOD = new TerrainLOD[] { GameObject.Find("Terrain").GetComponent<TerrainLOD>() };
	}

	public static void BuildOptions()
	{
		BuildMainMenu("Toronto Main Menu");
		GameObject.Find("Main Menu").GetComponent<GI_MainMenuGUIManager>().DisplayMode = GI_GUIMainMenuDisplayMode.Options;
	}
}
