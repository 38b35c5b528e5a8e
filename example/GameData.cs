using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The season's data on the game manager, as the inspector would hold it.
/// </summary>
public static class GameData
{
	public static void Fill(GI_GameManager gm, List<GameObject> carPrefabs)
	{
		gm.MainMenuScenes.Add("Bathurst Main Menu");
		gm.MainMenuScenes.Add("Long Beach Main Menu");
		gm.MainMenuScenes.Add("Toronto Main Menu");
	}
}
