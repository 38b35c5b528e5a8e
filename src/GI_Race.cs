/*
 * Serializable data record holding one race's track, lap count, conditions and lock flags as
 * public fields.
 */
using System;

[Serializable]
public class GI_Race {

	public string Name = string.Empty;
	public int Track;
	public int Laps;
	public GI_RaceTrackManager_TimeOfDay TimeOfDay;
	public GI_RaceTrackManager_Weather Weather;
	public GI_RaceTrackManager_Visibility Visibility;
	/// <summary>
	/// A new race starts locked.
	/// </summary>
	public bool Locked = true;
	public bool Open;
}
