/// <summary>
/// The race GUI and the crash particles of a track scene (the camera/GUI developer fills this in).
/// </summary>
public static class RaceHud
{
	public static void Build()
	{
	}
}
