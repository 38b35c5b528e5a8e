using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Serializable so Unity can store it with its owner.
/// </summary>
[System.Serializable]
public class GI_PlayerProfile
{
    public int SeasonCount;
    public int RaceCount;            // Total number of races completed

    public int TournamentCount;      // Number of tournaments entered
    public int CurrentTournament;    // index of current tournament
    public int CurrentStage;         // Stage of current tournament
    public int GoldRaces;            // Number of gold medals won from races
    public int SilverRaces;          // Number of silver medals won from races
    public int BronzeRaces;          // Number of bronze medals won from races

    public int GoldTournaments;     // Number of gold medals won from tournaments
    public int SilverTournaments;   // Number of silver medals won from tournaments
    public int BronzeTournaments;   // Number of bronze medals won from tournaments

    public int GoldSeasons;         // Number of gold medals won from Seasons
    public int SilverSeasons;       // number of silver medals won from Seasons
    public int BronzeSeasons;       // number of bronze medals won from Seasons

    /// <summary>
    /// Unsigned, so it never goes negative; subtracting below zero wraps to a large value unless
    /// checked.
    /// </summary>
    public uint Reputation;

    public int PlayerPrefabCurrentIndex;
    public string FileName = String.Empty;
    public string Name = String.Empty;
    public GI_GameManager_Difficulty Difficulty = GI_GameManager_Difficulty.Medium;
    /// <summary>
    /// Both lists start empty rather than null, so a new profile can be added to at once.
    /// </summary>
    public List<int> CurrentTournamentPlacements = new ();
    public List<int> CurrentSeasonalPlacements = new ();
    public List<int> FieldTournamentPoints = new ();   // Tournament points of the field, by competitor ID
    public List<int> FieldSeasonPoints = new ();       // Season points of the field, by competitor ID
}
