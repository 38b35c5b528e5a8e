/*
 * Fills the game manager's lists in a fixed order: menu scene names, tracks, races, tournaments,
 * drivers and teams. Races refer to tracks by index and tournaments refer to races by index, so
 * the position of each AddTrack and AddRace call is part of the data. Each Add helper builds one
 * record and appends it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The season's data on the game manager, as the inspector would hold it: three tracks, six races
/// (two locked, laps kept short), two tournaments, five AI drivers and three teams. Cars are taken
/// in turn from the prefabs given, which may be none.
/// </summary>
public static class GameData
{
	/// <summary>
	/// The tracks' image names, which are the race photo strings; the photo textures of the quick
	/// race and tournament winner scenes carry the same names.
	/// </summary>
	public static readonly string[] TrackPhotoNames = { "Bathurst Photo", "Long Beach Photo", "Toronto Photo" };

	public static void Fill(GI_GameManager gm, List<GameObject> carPrefabs)
	{
		// These names must match the scene names registered in Scenes.
		gm.MainMenuScenes.Add("Bathurst Main Menu");
		gm.MainMenuScenes.Add("Long Beach Main Menu");
		gm.MainMenuScenes.Add("Toronto Main Menu");

		// The first argument matches a registered track scene; Bathurst, Long Beach and Toronto
		// are each registered to the race builder.
		AddTrack(gm, "Bathurst", "Mount Panorama", "Bathurst, New South Wales", 3.86f,
			"A public road over a mountain: a long climb, a fast run across the top and a steep, twisting drop back to the pits.");
		AddTrack(gm, "Long Beach", "Long Beach Street Circuit", "Long Beach, California", 1.97f,
			"Tight streets by the harbour, walls on every side and a long curving run along the shore.");
		AddTrack(gm, "Toronto", "Exhibition Place", "Toronto, Ontario", 1.79f,
			"A lakeside street course with a long back straight into a hairpin, bumpy and narrow in places.");

		// The third argument is the track index (0 Bathurst, 1 Long Beach, 2 Toronto), and the
		// fourth is the lap count.
		AddRace(gm, "Mountain Sprint", 0, 1, GI_RaceTrackManager_TimeOfDay.Day, GI_RaceTrackManager_Weather.Dry, GI_RaceTrackManager_Visibility.Clear, false);
		AddRace(gm, "Harbour Dash", 1, 1, GI_RaceTrackManager_TimeOfDay.Day, GI_RaceTrackManager_Weather.Dry, GI_RaceTrackManager_Visibility.Clear, false);
		AddRace(gm, "Lakeshore Lights", 2, 2, GI_RaceTrackManager_TimeOfDay.Night, GI_RaceTrackManager_Weather.Dry, GI_RaceTrackManager_Visibility.Clear, false);
		AddRace(gm, "Mountain Rain", 0, 2, GI_RaceTrackManager_TimeOfDay.Day, GI_RaceTrackManager_Weather.Wet, GI_RaceTrackManager_Visibility.LightFog, false);
		AddRace(gm, "Harbour Nights", 1, 2, GI_RaceTrackManager_TimeOfDay.Night, GI_RaceTrackManager_Weather.Dry, GI_RaceTrackManager_Visibility.Clear, true);
		AddRace(gm, "Lake Fog", 2, 1, GI_RaceTrackManager_TimeOfDay.Day, GI_RaceTrackManager_Weather.Wet, GI_RaceTrackManager_Visibility.HeavyFog, true);

		// Tournaments list race indices. The Rookie Cup runs Mountain Sprint and Harbour Dash, the
		// Coastal Series runs races 2 to 4, and Lake Fog (5) is in neither.
		AddTournament(gm, "Rookie Cup", 0, 1);
		AddTournament(gm, "Coastal Series", 2, 3, 4);

		string[] names = { "Jack Brabant", "Maria Castell", "Kenji Mori", "Lena Hartmann", "Tom Redding" };
		int[] skills = { 3, 4, 5, 6, 7 };
		for (int i = 0; i < names.Length; i++)
		{
			GI_RaceCompetitor driver = new GI_RaceCompetitor();
			driver.Name = names[i];
			// Driver i takes prefab i + 1, wrapping round the list. With three cars, the five
			// drivers get Blue, Green, Red, Blue and Green.
			driver.Prefab = Car(carPrefabs, i + 1);
			driver.Skill = skills[i];
			gm.Drivers.Add(driver);
		}

		// Each team takes the car at its own index; reputation runs 0, 5, 100.
		AddTeam(gm, "Privateer Racing", Car(carPrefabs, 0), 0);
		AddTeam(gm, "Coastline Motorsport", Car(carPrefabs, 1), 5);
		AddTeam(gm, "Apex Works", Car(carPrefabs, 2), 100);
	}

	static GameObject Car(List<GameObject> carPrefabs, int n)
	{
		// The modulo wraps any index into the list: n = 4 with three prefabs gives 1. An empty
		// list gives null instead of dividing by zero.
		return (carPrefabs.Count > 0) ? carPrefabs[n % carPrefabs.Count] : null;
	}

	static void AddTrack(GI_GameManager gm, string sceneName, string displayName, string location, float length, string description)
	{
		GI_Track track = new GI_Track();
		track.SceneName = sceneName;
		track.DisplayName = displayName;
		track.Location = location;
		track.Length = length;
		track.Description = description;
		track.Image = new Texture2D(1024, 512);
		// The image name is the photo name at the track's own index, read before the track is
		// appended. Tracks must therefore be added in the order of TrackPhotoNames, and there can
		// be no more tracks than names.
		track.Image.name = TrackPhotoNames[gm.Tracks.Count];
		gm.Tracks.Add(track);
	}

	static void AddRace(GI_GameManager gm, string name, int track, int laps, GI_RaceTrackManager_TimeOfDay timeOfDay,
		GI_RaceTrackManager_Weather weather, GI_RaceTrackManager_Visibility visibility, bool locked)
	{
		GI_Race race = new GI_Race();
		race.Name = name;
		race.Track = track;
		race.Laps = laps;
		race.TimeOfDay = timeOfDay;
		race.Weather = weather;
		race.Visibility = visibility;
		race.Locked = locked;
		gm.Races.Add(race);
	}

	static void AddTournament(GI_GameManager gm, string name, params int[] races)
	{
		GI_Tournament tournament = new GI_Tournament();
		tournament.Name = name;
		tournament.Races.AddRange(races);
		gm.Tournaments.Add(tournament);
	}

	static void AddTeam(GI_GameManager gm, string name, GameObject prefab, uint reputation)
	{
		GI_PlayerPrefab team = new GI_PlayerPrefab();
		team.Name = name;
		team.Prefab = prefab;
		team.Reputation = reputation;
		gm.PlayerPrefabs.Add(team);
	}
}
