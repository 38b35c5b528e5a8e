/// <summary>
/// An AI driver's survey of the traffic around it, refilled each physics step: how many cars and
/// their summed speed, and per race line the distance and speed of the nearest car. A line with no
/// car keeps an infinite distance.
/// </summary>
public class GI_RaceDriverLaneSpeedInfo
{
	/// <summary>
	/// A track interface holds at most five race lines.
	/// </summary>
	public const int MaxRaceLines = 5;

	public int CarCount;
	public float CarSpeedSum;
	public float[] Distance = new float[MaxRaceLines];
	public float[] Speed = new float[MaxRaceLines];

	public GI_RaceDriverLaneSpeedInfo()
	{
		Clear();
	}

	public void Clear()
	{
		CarCount = 0;
		CarSpeedSum = 0f;
		for (int i = 0; i < MaxRaceLines; i++)
		{
			Distance[i] = float.PositiveInfinity;
			Speed[i] = 0f;
		}
	}
}
