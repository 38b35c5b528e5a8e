using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boot: the game and audio managers (kept across loads), the prefabs they hand out, and the
/// intro, which plays its clip and then opens the main menu.
/// </summary>
public static class BootScene
{
	public static void Build()
	{
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		Object.DontDestroyOnLoad(prefabs);
		List<GameObject> carPrefabs = CarPrefab.BuildAll(prefabs.transform);

		GI_GameManager gameManager = new GameObject("Game Manager").AddComponent<GI_GameManager>();
		GameData.Fill(gameManager, carPrefabs);

		GI_AudioManager audioManager = new GameObject("Audio Manager").AddComponent<GI_AudioManager>();
		SoundList.Fill(audioManager);

		GameObject intro = new GameObject("Intro");
		AudioSource introMusic = intro.AddComponent<AudioSource>();
		introMusic.clip = AudioClip.Create("Intro", 44100 * 4, 1, 44100, false);
		introMusic.playOnAwake = false;
		GI_SceneManager_BootStrapper bootStrapper = intro.AddComponent<GI_SceneManager_BootStrapper>();
		bootStrapper.IntroMusic = introMusic;
	}
}
