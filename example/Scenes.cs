/*
 * Registers each scene name with the builder that fills it; Program calls this before it loads
 * Boot.
 */
using UnityEngine.SceneManagement;

/// <summary>
/// Every scene the game loads, each with the builder that creates what the scene holds.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		SceneManager.RegisterScene("Boot", BootScene.Build);
		// Each lambda passes its own scene name, which BuildMainMenu uses to pick the menu's scene
		// manager. These names match GameData's main menu list.
		SceneManager.RegisterScene("Bathurst Main Menu", () => MenuScenes.BuildMainMenu("Bathurst Main Menu"));
		SceneManager.RegisterScene("Long Beach Main Menu", () => MenuScenes.BuildMainMenu("Long Beach Main Menu"));
		SceneManager.RegisterScene("Toronto Main Menu", () => MenuScenes.BuildMainMenu("Toronto Main Menu"));
		// Options builds a whole Toronto main menu and then switches its GUI to options.
		SceneManager.RegisterScene("Options", MenuScenes.BuildOptions);
		SceneManager.RegisterScene("Controller Warning", CareerScenes.BuildControllerWarning);
		SceneManager.RegisterScene("Profile", CareerScenes.BuildProfile);
		SceneManager.RegisterScene("Quick Race", CareerScenes.BuildQuickRace);
		SceneManager.RegisterScene("Next Stage", CareerScenes.BuildNextStage);
		// Race Results and Tournament Standings share one builder and differ only in the display
		// mode handed to the results GUI.
		SceneManager.RegisterScene("Race Results", () => CareerScenes.BuildResults(GI_GUIResultsDisplayMode.RaceStandings));
		SceneManager.RegisterScene("Tournament Standings", () => CareerScenes.BuildResults(GI_GUIResultsDisplayMode.TournamentStandings));
		SceneManager.RegisterScene("Tournament Winner", CareerScenes.BuildTournamentWinner);
		SceneManager.RegisterScene("Next Tournament", CareerScenes.BuildNextTournament);
		SceneManager.RegisterScene("Trophy Room", CareerScenes.BuildTrophyRoom);
		SceneManager.RegisterScene("Replay Archive", CareerScenes.BuildReplayArchive);
		SceneManager.RegisterScene("Closing Credits", CreditsScene.Build);
		// The three track scenes share one builder, so they all get the same ring. Their names
		// match the tracks' scene names in GameData.
		SceneManager.RegisterScene("Bathurst", TrackScene.BuildRace);
		SceneManager.RegisterScene("Long Beach", TrackScene.BuildRace);
		SceneManager.RegisterScene("Toronto", TrackScene.BuildRace);
		SceneManager.RegisterScene("Default", TrackScene.BuildDefault);
	}
}
