using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Unfinished: the public surface only (issues 4, 5 and 8 finish it).
/// </summary>
public class GI_GameManager : MonoBehaviour
{
	public static GI_GameManager instance;

	// Season data, as the inspector holds it.
	public List<GI_Track> Tracks = new List<GI_Track>();
	public List<GI_Race> Races = new List<GI_Race>();
	public List<GI_Tournament> Tournaments = new List<GI_Tournament>();
	public List<GI_RaceCompetitor> Drivers = new List<GI_RaceCompetitor>();
	public List<GI_PlayerPrefab> PlayerPrefabs = new List<GI_PlayerPrefab>();
	public List<string> MainMenuScenes = new List<string>();

	public List<GI_RaceCompetitor> raceCompetitors = new List<GI_RaceCompetitor>();
	public GI_GameManager_RaceType raceType;
	public bool renderRaceGUI;
	public bool playStartSequence;
	public string replayFile = string.Empty;
	public string tmpReplayPath { get { return string.Empty; } }
	public string tmpReplayFile { get { return string.Empty; } }

	// Profiles
	public string CreateNewPlayerProfile() { return string.Empty; }
	public void LoadPlayerProfile(string fileName) { }
	public void LoadCurrentPlayerProfile() { }
	public void DeletePlayerProfile() { }
	public void SavePlayerProfile(bool advanceStage) { }
	public List<GI_PlayerProfile> GetProfileDirectoryInfo() { return new List<GI_PlayerProfile>(); }
	public string GetPlayerProfileFileName() { return string.Empty; }
	public string GetPlayerName() { return string.Empty; }
	public void SetPlayerName(string name) { }
	public uint GetPlayerReputation() { return 0; }
	public int GetPlayerSeasonCount() { return 0; }
	public int GetPlayerTournamentCount() { return 0; }
	public int GetPlayerRaceCount() { return 0; }
	public int GetPlayerGoldSeasons() { return 0; }
	public int GetPlayerSilverSeasons() { return 0; }
	public int GetPlayerBronzeSeasons() { return 0; }
	public int GetPlayerGoldTournaments() { return 0; }
	public int GetPlayerSilverTournaments() { return 0; }
	public int GetPlayerBronzeTournaments() { return 0; }
	public int GetPlayerGoldRaces() { return 0; }
	public int GetPlayerSilverRaces() { return 0; }
	public int GetPlayerBronzeRaces() { return 0; }
	public void IncreaseDifficulty() { }
	public void DecreaseDifficulty() { }
	public string GetDifficultyString() { return string.Empty; }
	public int GetCurrentPlayerPrefabIndex() { return 0; }
	public void SetCurrentPlayerPrefabIndex(int index) { }
	public GameObject GetPlayerPrefab(int index) { return null; }
	public int GetPlayerPrefabCount() { return 0; }
	public string GetPlayerPrefabName(int index) { return string.Empty; }
	public uint GetPlayerPrefabReputation(int index) { return 0; }
	public void GoBack() { }

	// Career and races
	public void StartNewSeason() { }
	public void StartRace(GI_GameManager_RaceType type) { }
	public void StartQuickRace(int race) { }
	public void CompleteRace(List<GI_RaceTrackManager_Competitor> results) { }
	public void CompleteQualifying(float lapTime) { }
	public int GetRaceCount() { return 0; }
	public GI_Race GetRaceData(int race) { return null; }
	public string GetRacePhotoString(int race) { return null; }
	public string GetRacePhotoString(int tournament, int stage) { return null; }
	public int GetCurrentRaceIndex() { return 0; }
	public GI_Race GetCurrentRaceInfo() { return null; }
	public GI_Track GetCurrentTrackInfo() { return null; }
	public GI_Tournament GetCurrentTournamentInfo() { return null; }
	public int GetCurrentTournament() { return 0; }
	public string GetCurrentTournamentName() { return string.Empty; }
	public int GetCurrentStage() { return 0; }
	public int GetCurrentStageCount() { return 0; }
	public int GetTournamentCount() { return 0; }
	public string GetTournamentName(int tournament) { return string.Empty; }
	public int GetCurrentTournamentPlacement() { return 0; }
	public int GetCurrentTournamentPlacement(int stage) { return -1; }
	public int GetCurrentSeasonalPlacement() { return 0; }
	public int GetCurrentSeasonalPlacement(int tournament) { return -1; }
	public int GetCurrentSeasonalPlacementsCount() { return 0; }
	public float GetPlayerQualifyingTime() { return Mathf.Infinity; }
	public void SortCompetitorsByRacePosition() { }
	public void SortCompetitorsByRaceLapTimes() { }
	public void SortCompetitorsByQualifyingTimes() { }
	public void SortCompetitorsByTournamentPosition() { }
	public void SortCompetitorsBySeasonPosition() { }

	// Replays
	public List<GI_ReplayInfo> GetReplaysDirectoryInfo() { return new List<GI_ReplayInfo>(); }
	public void LoadReplay(GI_ReplayInfo info) { }

	// Options
	public int GetControllerThrottleMode() { return 0; }
	public bool IsControllerWheel() { return false; }
	public void SetQualityLevel(int level, bool applyExpensiveChanges) { }

	// Scenes
	public void ShowMainMenu() { }
	public void ShowPlayerProfile() { }
	public void ShowQuickRaceSelection() { }
	public void ShowReplayArchive() { }
	public void ShowNextStage() { }
	public void ShowNextTournament() { }
	public void ShowTournamentStandings() { }
	public void ShowTournamentWin() { }
	public void ShowTrophyRoom() { }
}
