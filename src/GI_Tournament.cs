/*
 * Serializable tournament record whose Races list starts empty and holds integer entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GI_Tournament {

	public string Name = string.Empty;
	public int SkillBias;
	public bool Open;
	public List<int> Races = new List<int>();
}
