/// <summary>
/// The race cameras of a track scene (the camera/GUI developer fills this in).
/// </summary>
public static class CameraRig
{
	public static void Build()
	{
	}
}
