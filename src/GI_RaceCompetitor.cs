/*
 * Serializable record of one race entrant, with its prefab, skill value, qualifying and lap times,
 * and separate race, bonus, tournament and season point totals.
 */
using UnityEngine;
using System;

[Serializable]
public class GI_RaceCompetitor
{
	public string Name;
	public GameObject Prefab;
	public int Skill;
	public float QualifyingTime;
	public float FastestLap;
	public int FinalPosition;
	public int SeasonPoints;
	public int TournamentPoints;
	public int RacePoints;
	public int RaceBonusPoints;
	public bool Retired;
	public bool IsPlayer;
	public int ID;
	public bool Open;
}
