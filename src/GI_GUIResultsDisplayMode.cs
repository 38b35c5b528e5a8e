/*
 * Five results display modes numbered 0 to 4 in declaration order, RaceStandings first.
 */
using UnityEngine;

public enum GI_GUIResultsDisplayMode
{
    RaceStandings,
    TournamentStandings,
    SeasonStandings,
    QualifyingTimes,
    LapTimes
}
