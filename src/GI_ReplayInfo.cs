/// <summary>
/// Replay metadata record in which weather, visibility and time of day are plain strings rather
/// than enum values.
/// </summary>
public class GI_ReplayInfo
{
	public string PlayerName;
	public string CarName;
	public int RaceIndex;
	public int SampleRate;
	public string LevelName;
	public string Weather;
	public string Visibility;
	public string TimeOfDay;
	public string Created;
	public string FileName;
}
