using UnityEngine.SceneManagement;

/// <summary>
/// Every scene the game loads, each with the builder that creates what the scene holds.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		SceneManager.RegisterScene("Boot", BootScene.Build);
		SceneManager.RegisterScene("Bathurst Main Menu", () => MenuScenes.BuildMainMenu("Bathurst Main Menu"));
		SceneManager.RegisterScene("Long Beach Main Menu", () => MenuScenes.BuildMainMenu("Long Beach Main Menu"));
		SceneManager.RegisterScene("Toronto Main Menu", () => MenuScenes.BuildMainMenu("Toronto Main Menu"));
		SceneManager.RegisterScene("Options", MenuScenes.BuildOptions);
		SceneManager.RegisterScene("Closing Credits", CreditsScene.Build);
	}
}
