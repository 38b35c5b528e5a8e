using UnityEngine;

/// <summary>
/// The audio manager's sound list, each sound with a silent clip: the music and the car's layers
/// loop, the rest play once.
/// </summary>
public static class SoundList
{
	public static void Fill(GI_AudioManager am)
	{
		Add(am, "Game Music 1", 120f, true);
		Add(am, "Game Music 2", 120f, true);
		Add(am, "Trophy Music", 60f, true);
		Add(am, "GI Racing Song", 180f, true);
		Add(am, "Stamp", 0.5f, false);
		Add(am, "Crowd", 10f, true);
		Add(am, "Car Engine D", 2f, true);
		Add(am, "Car Engine E", 2f, true);
		Add(am, "Car Engine F", 2f, true);
		Add(am, "Car Engine L", 2f, true);
		Add(am, "Skid Sound", 2f, true);
		Add(am, "Gravel and Grass", 2f, true);
		Add(am, "Screech Metal", 2f, true);
		for (int i = 1; i <= 3; i++)
		{
			Add(am, "Big Crash " + i, 1.5f, false);
			Add(am, "Small Crash " + i, 0.5f, false);
		}
		for (int i = 1; i <= 4; i++)
		{
			Add(am, "Kerb Hit " + i, 0.3f, false);
		}
		Add(am, "Warning Lights", 1f, false);
	}

	static void Add(GI_AudioManager am, string name, float seconds, bool loop)
	{
		GI_SoundData sound = new GI_SoundData();
		sound.Name = name;
		sound.Audio = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
		sound.Volume = 1f;
		sound.Distance = 100f;
		sound.Loop = loop;
		am.Sounds.Add(sound);
	}
}
