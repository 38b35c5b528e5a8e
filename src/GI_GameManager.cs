using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using System.Text.Json;
using System.Collections.Generic;

/// <summary>
/// Lives in the Boot scene and is kept across loads: holds the season's data, the driver profile
/// in use (one file per profile under Profiles), this season's field, and loads every scene of the
/// career, the quick race, the profile screen and the replay archive.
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

	public string tmpReplayPath { get { return Path.Combine(Application.persistentDataPath, "Replays"); } }

	/// <summary>
	/// A new file name from the clock each time it is read; a number is added when a replay of the
	/// same second exists.
	/// </summary>
	public string tmpReplayFile
	{
		get
		{
			string name = Path.Combine(tmpReplayPath, "Replay " + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss"));
			string file = name + ".rpl";
			for (int n = 2; File.Exists(file); n++)
			{
				file = name + " " + n + ".rpl";
			}
			return file;
		}
	}

	private const string ReplayMagic = "GI Racing 2 Replay File v1.0";
	private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	private GI_PlayerProfile _profile;
	private string _profileReturnScene = string.Empty;
	private int _raceIndex;     // the race picked for a quick race, or the one a replay recorded

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		LoadCurrentPlayerProfile();
	}

	// Profiles

	private string ProfilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "Profiles"); }
	}

	/// <summary>
	/// Null when the file is missing or does not hold a profile.
	/// </summary>
	private GI_PlayerProfile ReadProfile(string fileName)
	{
		try
		{
			GI_PlayerProfile p = JsonSerializer.Deserialize<GI_PlayerProfile>(File.ReadAllText(Path.Combine(ProfilePath, fileName)), _jsonOptions);
			if (p != null)
			{
				p.FileName = fileName;
			}
			return p;
		}
		catch (Exception)
		{
			return null;
		}
	}

	public string CreateNewPlayerProfile()
	{
		Directory.CreateDirectory(ProfilePath);
		int n = 1;
		while (File.Exists(Path.Combine(ProfilePath, "Profile " + n + ".json")))
		{
			n++;
		}
		GI_PlayerProfile p = new GI_PlayerProfile();
		p.FileName = "Profile " + n + ".json";
		File.WriteAllText(Path.Combine(ProfilePath, p.FileName), JsonSerializer.Serialize(p, _jsonOptions));
		return p.FileName;
	}

	/// <summary>
	/// Makes the profile the one in use and remembers it across starts. Another profile gets a new
	/// field, built with the points its file holds; the same one read again keeps the field and
	/// moves it on to what the file holds: qualifying times go with a new stage, tournament points
	/// with a new tournament.
	/// </summary>
	public void LoadPlayerProfile(string fileName)
	{
		GI_PlayerProfile p = ReadProfile(fileName);
		// A file that cannot be read is not loaded: the profile in use stays, and with none in use
		// (a first start, or a broken current file) a new one is made and used.
		if (p == null)
		{
			if (_profile != null)
			{
				return;
			}
			p = ReadProfile(CreateNewPlayerProfile());
		}

		if (_profile == null || _profile.FileName != p.FileName)
		{
			raceCompetitors.Clear();
		}
		else
		{
			foreach (GI_RaceCompetitor c in raceCompetitors)
			{
				if (p.CurrentStage != _profile.CurrentStage || p.CurrentTournament != _profile.CurrentTournament)
				{
					c.QualifyingTime = float.PositiveInfinity;
				}
				if (p.CurrentTournament != _profile.CurrentTournament)
				{
					c.TournamentPoints = 0;
				}
			}
		}
		_profile = p;
		PlayerPrefs.SetString("Current Profile", p.FileName);
		PlayerPrefs.Save();
	}

	public void LoadCurrentPlayerProfile()
	{
		LoadPlayerProfile(PlayerPrefs.GetString("Current Profile", string.Empty));
	}

	/// <summary>
	/// Removes the profile in use; the first one left in the folder (or a new one) takes its place.
	/// </summary>
	public void DeletePlayerProfile()
	{
		File.Delete(Path.Combine(ProfilePath, _profile.FileName));
		List<GI_PlayerProfile> left = GetProfileDirectoryInfo();
		_profile = null;
		LoadPlayerProfile(left.Count > 0 ? left[0].FileName : string.Empty);
	}

	/// <summary>
	/// With advanceStage the file gets the next stage (after a tournament's last stage the next
	/// tournament, after the season's last the first again) while the profile in memory keeps the
	/// race just run for the result screens, which read the file on Continue. The file also keeps
	/// the field's points by ID, which a field built after a start takes up again; the next
	/// tournament's points start from none, as the field's do when the file is read again.
	/// </summary>
	public void SavePlayerProfile(bool advanceStage)
	{
		foreach (GI_RaceCompetitor c in raceCompetitors)
		{
			SetPlacement(_profile.FieldTournamentPoints, c.ID, c.TournamentPoints);
			SetPlacement(_profile.FieldSeasonPoints, c.ID, c.SeasonPoints);
		}
		string json = JsonSerializer.Serialize(_profile, _jsonOptions);
		if (advanceStage)
		{
			GI_PlayerProfile p = JsonSerializer.Deserialize<GI_PlayerProfile>(json, _jsonOptions);
			p.CurrentStage++;
			if (p.CurrentStage >= GetCurrentStageCount())
			{
				p.CurrentStage = 0;
				p.CurrentTournamentPlacements.Clear();
				p.FieldTournamentPoints.Clear();
				p.CurrentTournament++;
				if (p.CurrentTournament >= GetTournamentCount())
				{
					p.CurrentTournament = 0;
				}
			}
			json = JsonSerializer.Serialize(p, _jsonOptions);
		}
		Directory.CreateDirectory(ProfilePath);
		File.WriteAllText(Path.Combine(ProfilePath, _profile.FileName), json);
	}

	/// <summary>
	/// Every profile in the folder; a file that cannot be read is passed over.
	/// </summary>
	public List<GI_PlayerProfile> GetProfileDirectoryInfo()
	{
		List<GI_PlayerProfile> profiles = new List<GI_PlayerProfile>();
		if (!Directory.Exists(ProfilePath))
		{
			return profiles;
		}
		string[] files = Directory.GetFiles(ProfilePath, "*.json");
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files)
		{
			GI_PlayerProfile p = ReadProfile(Path.GetFileName(file));
			if (p != null)
			{
				profiles.Add(p);
			}
		}
		return profiles;
	}

	public string GetPlayerProfileFileName() { return _profile.FileName; }
	public string GetPlayerName() { return _profile.Name; }

	public void SetPlayerName(string name)
	{
		_profile.Name = name;
		GI_RaceCompetitor player = GetPlayerCompetitor();
		if (player != null)
		{
			player.Name = name;
		}
	}

	public uint GetPlayerReputation() { return _profile.Reputation; }
	public int GetPlayerSeasonCount() { return _profile.SeasonCount; }
	public int GetPlayerTournamentCount() { return _profile.TournamentCount; }
	public int GetPlayerRaceCount() { return _profile.RaceCount; }
	public int GetPlayerGoldSeasons() { return _profile.GoldSeasons; }
	public int GetPlayerSilverSeasons() { return _profile.SilverSeasons; }
	public int GetPlayerBronzeSeasons() { return _profile.BronzeSeasons; }
	public int GetPlayerGoldTournaments() { return _profile.GoldTournaments; }
	public int GetPlayerSilverTournaments() { return _profile.SilverTournaments; }
	public int GetPlayerBronzeTournaments() { return _profile.BronzeTournaments; }
	public int GetPlayerGoldRaces() { return _profile.GoldRaces; }
	public int GetPlayerSilverRaces() { return _profile.SilverRaces; }
	public int GetPlayerBronzeRaces() { return _profile.BronzeRaces; }

	public void IncreaseDifficulty()
	{
		if (_profile.Difficulty < GI_GameManager_Difficulty.Hard)
		{
			_profile.Difficulty++;
		}
	}

	public void DecreaseDifficulty()
	{
		if (_profile.Difficulty > GI_GameManager_Difficulty.Auto)
		{
			_profile.Difficulty--;
		}
	}

	public string GetDifficultyString() { return _profile.Difficulty.ToString(); }
	public GI_GameManager_Difficulty GetDifficulty() { return _profile.Difficulty; }
	public int GetCurrentPlayerPrefabIndex() { return _profile.PlayerPrefabCurrentIndex; }
	public void SetCurrentPlayerPrefabIndex(int index) { _profile.PlayerPrefabCurrentIndex = index; }

	public GameObject GetPlayerPrefab(int index)
	{
		return (index >= 0 && index < PlayerPrefabs.Count) ? PlayerPrefabs[index].Prefab : null;
	}

	public int GetPlayerPrefabCount() { return PlayerPrefabs.Count; }

	public string GetPlayerPrefabName(int index)
	{
		return (index >= 0 && index < PlayerPrefabs.Count) ? PlayerPrefabs[index].Name : string.Empty;
	}

	public uint GetPlayerPrefabReputation(int index)
	{
		return (index >= 0 && index < PlayerPrefabs.Count) ? PlayerPrefabs[index].Reputation : 0;
	}

	/// <summary>
	/// Back to the scene that opened the profile screen.
	/// </summary>
	public void GoBack()
	{
		if (_profileReturnScene != string.Empty)
		{
			SceneManager.LoadScene(_profileReturnScene);
		}
		else
		{
			ShowMainMenu();
		}
	}

	// Career and races

	/// <summary>
	/// A new field: the player (ID 0) and then each of the Drivers, with no times and with the
	/// points the profile keeps for each ID (none where it keeps none).
	/// </summary>
	private void NewField()
	{
		raceCompetitors.Clear();
		GI_RaceCompetitor player = new GI_RaceCompetitor();
		player.Name = _profile.Name;
		player.Prefab = GetPlayerPrefab(_profile.PlayerPrefabCurrentIndex);
		player.IsPlayer = true;
		raceCompetitors.Add(player);
		foreach (GI_RaceCompetitor d in Drivers)
		{
			GI_RaceCompetitor c = new GI_RaceCompetitor();
			c.Name = d.Name;
			c.Prefab = d.Prefab;
			c.Skill = d.Skill;
			raceCompetitors.Add(c);
		}
		for (int i = 0; i < raceCompetitors.Count; i++)
		{
			raceCompetitors[i].ID = i;
			raceCompetitors[i].QualifyingTime = float.PositiveInfinity;
			raceCompetitors[i].FastestLap = float.PositiveInfinity;
			raceCompetitors[i].TournamentPoints = (i < _profile.FieldTournamentPoints.Count) ? _profile.FieldTournamentPoints[i] : 0;
			raceCompetitors[i].SeasonPoints = (i < _profile.FieldSeasonPoints.Count) ? _profile.FieldSeasonPoints[i] : 0;
		}
	}

	private GI_RaceCompetitor GetPlayerCompetitor()
	{
		return raceCompetitors.Find(c => c.IsPlayer);
	}

	public void StartNewSeason()
	{
		_profile.FieldTournamentPoints.Clear();
		_profile.FieldSeasonPoints.Clear();
		NewField();
		_profile.CurrentTournament = 0;
		_profile.CurrentStage = 0;
		_profile.CurrentTournamentPlacements.Clear();
		_profile.CurrentSeasonalPlacements.Clear();
		SavePlayerProfile(false);
	}

	public void StartRace(GI_GameManager_RaceType type)
	{
		if (raceCompetitors.Count == 0)
		{
			NewField();
		}
		raceType = type;
		SceneManager.LoadScene(GetCurrentTrackInfo().SceneName);
	}

	public void StartQuickRace(int race)
	{
		_raceIndex = race;
		StartRace(GI_GameManager_RaceType.QuickRace);
	}

	/// <summary>
	/// The track manager's results (GameManagerID = the competitor's ID) after a Race or a
	/// QuickRace. A quick race fills its own results table and counts for the player's races and
	/// medals; only a career race adds to tournament and season points, reputation and placements
	/// and moves the stage on.
	/// </summary>
	public void CompleteRace(List<GI_RaceTrackManager_Competitor> results)
	{
		foreach (GI_RaceTrackManager_Competitor r in results)
		{
			GI_RaceCompetitor c = raceCompetitors.Find(f => f.ID == r.GameManagerID);
			c.FinalPosition = r.FinalPosition;
			c.FastestLap = (r.BestLapTime > 0f) ? r.BestLapTime : float.PositiveInfinity;
			c.Retired = r.Retired;
			// Points for a place: the field size minus the position plus one, so last place gets
			// one; a retired driver gets none.
			c.RacePoints = c.Retired ? 0 : results.Count - c.FinalPosition + 1;
			c.RaceBonusPoints = 0;
		}

		// Bonus points: one for the fastest lap of a driver who did not retire.
		SortCompetitorsByRaceLapTimes();
		GI_RaceCompetitor fastest = raceCompetitors.Find(c => !c.Retired && c.FastestLap != float.PositiveInfinity);
		if (fastest != null)
		{
			fastest.RaceBonusPoints = 1;
		}

		GI_RaceCompetitor player = GetPlayerCompetitor();
		_profile.RaceCount++;
		if (!player.Retired)
		{
			AddMedal(player.FinalPosition, ref _profile.GoldRaces, ref _profile.SilverRaces, ref _profile.BronzeRaces);
		}

		if (raceType == GI_GameManager_RaceType.Race)
		{
			foreach (GI_RaceCompetitor c in raceCompetitors)
			{
				c.TournamentPoints += c.RacePoints + c.RaceBonusPoints;
				c.SeasonPoints += c.RacePoints + c.RaceBonusPoints;
			}
			// Reputation grows by the points the player earned.
			_profile.Reputation += (uint)(player.RacePoints + player.RaceBonusPoints);
			SetPlacement(_profile.CurrentTournamentPlacements, _profile.CurrentStage, player.FinalPosition);

			if (_profile.CurrentStage == GetCurrentStageCount() - 1)
			{
				int tournamentPlace = GetCurrentTournamentPlacement();
				SetPlacement(_profile.CurrentSeasonalPlacements, _profile.CurrentTournament, tournamentPlace);
				_profile.TournamentCount++;
				AddMedal(tournamentPlace, ref _profile.GoldTournaments, ref _profile.SilverTournaments, ref _profile.BronzeTournaments);

				if (_profile.CurrentTournament == GetTournamentCount() - 1)
				{
					_profile.SeasonCount++;
					AddMedal(GetCurrentSeasonalPlacement(), ref _profile.GoldSeasons, ref _profile.SilverSeasons, ref _profile.BronzeSeasons);
				}
			}
		}

		SavePlayerProfile(raceType == GI_GameManager_RaceType.Race);
		SceneManager.LoadScene("Race Results");
	}

	/// <summary>
	/// Medals: gold for 1st, silver for 2nd, bronze for 3rd.
	/// </summary>
	private static void AddMedal(int place, ref int gold, ref int silver, ref int bronze)
	{
		switch (place)
		{
		case 1: gold++; break;
		case 2: silver++; break;
		case 3: bronze++; break;
		}
	}

	private static void SetPlacement(List<int> placements, int index, int place)
	{
		while (placements.Count <= index)
		{
			placements.Add(-1);
		}
		placements[index] = place;
	}

	/// <summary>
	/// Qualifying is the player's lap alone; the next-stage screen then offers the race.
	/// </summary>
	public void CompleteQualifying(float lapTime)
	{
		GetPlayerCompetitor().QualifyingTime = lapTime;
		ShowNextStage();
	}

	public int GetRaceCount() { return Races.Count; }

	public GI_Race GetRaceData(int race)
	{
		return (race >= 0 && race < Races.Count) ? Races[race] : null;
	}

	/// <summary>
	/// The name of the race's track image, which the photo textures carry; null when none.
	/// </summary>
	public string GetRacePhotoString(int race)
	{
		GI_Race r = GetRaceData(race);
		if (r == null || r.Track < 0 || r.Track >= Tracks.Count || Tracks[r.Track].Image == null)
		{
			return null;
		}
		return Tracks[r.Track].Image.name;
	}

	public string GetRacePhotoString(int tournament, int stage)
	{
		return GetRacePhotoString(Tournaments[tournament].Races[stage]);
	}

	public int GetCurrentRaceIndex()
	{
		if (raceType == GI_GameManager_RaceType.QuickRace || raceType == GI_GameManager_RaceType.Replay)
		{
			return _raceIndex;
		}
		return Tournaments[_profile.CurrentTournament].Races[_profile.CurrentStage];
	}

	public GI_Race GetCurrentRaceInfo() { return Races[GetCurrentRaceIndex()]; }
	public GI_Track GetCurrentTrackInfo() { return Tracks[GetCurrentRaceInfo().Track]; }
	public GI_Tournament GetCurrentTournamentInfo() { return Tournaments[_profile.CurrentTournament]; }
	public int GetCurrentTournament() { return _profile.CurrentTournament; }
	public string GetCurrentTournamentName() { return GetCurrentTournamentInfo().Name; }
	public int GetCurrentStage() { return _profile.CurrentStage; }
	public int GetCurrentStageCount() { return GetCurrentTournamentInfo().Races.Count; }
	public int GetTournamentCount() { return Tournaments.Count; }
	public string GetTournamentName(int tournament) { return Tournaments[tournament].Name; }

	/// <summary>
	/// The player's rank in the field sorted by the comparison; 0 without a field.
	/// </summary>
	private int GetPlayerRank(Comparison<GI_RaceCompetitor> comparison)
	{
		List<GI_RaceCompetitor> field = new List<GI_RaceCompetitor>(raceCompetitors);
		field.Sort(comparison);
		return field.FindIndex(c => c.IsPlayer) + 1;
	}

	public int GetCurrentTournamentPlacement() { return GetPlayerRank(ByTournamentPosition); }

	public int GetCurrentTournamentPlacement(int stage)
	{
		return (stage >= 0 && stage < _profile.CurrentTournamentPlacements.Count) ? _profile.CurrentTournamentPlacements[stage] : -1;
	}

	public int GetCurrentSeasonalPlacement() { return GetPlayerRank(BySeasonPosition); }

	public int GetCurrentSeasonalPlacement(int tournament)
	{
		return (tournament >= 0 && tournament < _profile.CurrentSeasonalPlacements.Count) ? _profile.CurrentSeasonalPlacements[tournament] : -1;
	}

	public int GetCurrentSeasonalPlacementsCount() { return _profile.CurrentSeasonalPlacements.Count; }

	public float GetPlayerQualifyingTime()
	{
		GI_RaceCompetitor player = GetPlayerCompetitor();
		return (player != null) ? player.QualifyingTime : Mathf.Infinity;
	}

	// The sorts. Equal keys keep the field's order (ID), the player first.
	private static int ByRacePosition(GI_RaceCompetitor a, GI_RaceCompetitor b)
	{
		// Retired drivers come after those who finished.
		int order = a.Retired.CompareTo(b.Retired);
		if (order == 0)
		{
			order = a.FinalPosition.CompareTo(b.FinalPosition);
		}
		return (order != 0) ? order : a.ID.CompareTo(b.ID);
	}

	private static int ByRaceLapTimes(GI_RaceCompetitor a, GI_RaceCompetitor b)
	{
		int order = a.FastestLap.CompareTo(b.FastestLap);
		return (order != 0) ? order : a.ID.CompareTo(b.ID);
	}

	private static int ByQualifyingTimes(GI_RaceCompetitor a, GI_RaceCompetitor b)
	{
		int order = a.QualifyingTime.CompareTo(b.QualifyingTime);
		return (order != 0) ? order : a.ID.CompareTo(b.ID);
	}

	private static int ByTournamentPosition(GI_RaceCompetitor a, GI_RaceCompetitor b)
	{
		int order = b.TournamentPoints.CompareTo(a.TournamentPoints);
		return (order != 0) ? order : a.ID.CompareTo(b.ID);
	}

	private static int BySeasonPosition(GI_RaceCompetitor a, GI_RaceCompetitor b)
	{
		int order = b.SeasonPoints.CompareTo(a.SeasonPoints);
		return (order != 0) ? order : a.ID.CompareTo(b.ID);
	}

	public void SortCompetitorsByRacePosition() { raceCompetitors.Sort(ByRacePosition); }
	public void SortCompetitorsByRaceLapTimes() { raceCompetitors.Sort(ByRaceLapTimes); }
	public void SortCompetitorsByQualifyingTimes() { raceCompetitors.Sort(ByQualifyingTimes); }
	public void SortCompetitorsByTournamentPosition() { raceCompetitors.Sort(ByTournamentPosition); }
	public void SortCompetitorsBySeasonPosition() { raceCompetitors.Sort(BySeasonPosition); }

	// Replays

	/// <summary>
	/// The header of each file in the replays folder, read in the order
	/// GI_RacingReplaySystem.SaveCompressed writes it; a file with another header is passed over.
	/// </summary>
	public List<GI_ReplayInfo> GetReplaysDirectoryInfo()
	{
		List<GI_ReplayInfo> replays = new List<GI_ReplayInfo>();
		if (!Directory.Exists(tmpReplayPath))
		{
			return replays;
		}
		string[] files = Directory.GetFiles(tmpReplayPath);
		Array.Sort(files, StringComparer.Ordinal);
		foreach (string file in files)
		{
			try
			{
				using (BinaryReader br = new BinaryReader(File.OpenRead(file)))
				{
					if (br.ReadString() != ReplayMagic)
					{
						continue;
					}
					GI_ReplayInfo info = new GI_ReplayInfo();
					info.SampleRate = br.ReadInt32();
					info.LevelName = br.ReadString();
					info.Weather = br.ReadString();
					info.Visibility = br.ReadString();
					info.TimeOfDay = br.ReadString();
					info.PlayerName = br.ReadString();
					info.CarName = br.ReadString();
					br.ReadInt32();
					info.RaceIndex = br.ReadInt32();
					info.FileName = Path.GetFileName(file);
					info.Created = File.GetCreationTime(file).ToString("yyyy-MM-dd HH:mm:ss");
					replays.Add(info);
				}
			}
			catch (Exception)
			{
				// Too short to hold a header: not a replay.
			}
		}
		return replays;
	}

	public void LoadReplay(GI_ReplayInfo info)
	{
		// The recording's cars are found by their IDs, so a replay opened first builds the field as
		// a race does.
		if (raceCompetitors.Count == 0)
		{
			NewField();
		}
		replayFile = info.FileName;
		_raceIndex = info.RaceIndex;
		raceType = GI_GameManager_RaceType.Replay;
		SceneManager.LoadScene(info.LevelName);
	}

	// Options

	public int GetControllerThrottleMode() { return PlayerPrefs.GetInt("Throttle Mode", 0); }
	public bool IsControllerWheel() { return PlayerPrefs.GetInt("Is Wheel", 0) != 0; }

	public void SetQualityLevel(int level, bool applyExpensiveChanges)
	{
		QualitySettings.SetQualityLevel(level, applyExpensiveChanges);
	}

	// Scenes

	public void ShowMainMenu()
	{
		SceneManager.LoadScene(MainMenuScenes[UnityEngine.Random.Range(0, MainMenuScenes.Count)]);
	}

	public void ShowPlayerProfile()
	{
		_profileReturnScene = SceneManager.GetActiveScene().name;
		SceneManager.LoadScene("Profile");
	}

	public void ShowQuickRaceSelection() { SceneManager.LoadScene("Quick Race"); }
	public void ShowReplayArchive() { SceneManager.LoadScene("Replay Archive"); }

	public void ShowNextStage()
	{
		if (raceCompetitors.Count == 0)
		{
			NewField();
		}
		SceneManager.LoadScene("Next Stage");
	}

	public void ShowNextTournament() { SceneManager.LoadScene("Next Tournament"); }
	// The race results lead on to these two after any race: a quick race goes back to the quick
	// race picker, and only a career race goes on to the career's screens.
	public void ShowTournamentStandings() { SceneManager.LoadScene((raceType == GI_GameManager_RaceType.QuickRace) ? "Quick Race" : "Tournament Standings"); }
	public void ShowTournamentWin() { SceneManager.LoadScene((raceType == GI_GameManager_RaceType.QuickRace) ? "Quick Race" : "Tournament Winner"); }
	public void ShowTrophyRoom() { SceneManager.LoadScene("Trophy Room"); }
}
