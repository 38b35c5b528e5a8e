/// <summary>
/// The audio manager's sound list, each sound with a silent clip.
/// </summary>
public static class SoundList
{
	public static void Fill(GI_AudioManager am)
	{
	}
}
