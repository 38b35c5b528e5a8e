using UnityEngine;

/// <summary>
/// Text forms of race positions and lap times for the result tables and messages.
/// </summary>
public static class GI_StringUtility
{
	/// <summary>
	/// 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th ... 21st, 22nd, 23rd ... 111th.
	/// </summary>
	public static string FormatPosition(int position)
	{
		int lastTwo = Mathf.Abs(position) % 100;
		if (lastTwo >= 11 && lastTwo <= 13)
		{
			return position + "th";
		}

		switch (lastTwo % 10)
		{
		case 1: return position + "st";
		case 2: return position + "nd";
		case 3: return position + "rd";
		default: return position + "th";
		}
	}

	/// <summary>
	/// Seconds as minutes : seconds : hundredths, the shape of the tables' "- - : - - : - -"
	/// placeholder; 83.456 gives "01:23:45".
	/// </summary>
	public static string FormatTime(float seconds)
	{
		int hundredths = Mathf.FloorToInt(Mathf.Max(seconds, 0f) * 100f);
		return (hundredths / 6000).ToString("00") + ":" + (hundredths / 100 % 60).ToString("00") + ":" + (hundredths % 100).ToString("00");
	}
}
