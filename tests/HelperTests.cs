using UnityEngine;
using Xunit;

public class HelperTests
{
	[Fact]
	public void PositionsTakeTheirEnglishSuffixes()
	{
		Assert.Equal("1st", GI_StringUtility.FormatPosition(1));
		Assert.Equal("2nd", GI_StringUtility.FormatPosition(2));
		Assert.Equal("3rd", GI_StringUtility.FormatPosition(3));
		Assert.Equal("4th", GI_StringUtility.FormatPosition(4));
		Assert.Equal("11th", GI_StringUtility.FormatPosition(11));
		Assert.Equal("21st", GI_StringUtility.FormatPosition(21));
		Assert.Equal("111th", GI_StringUtility.FormatPosition(111));
	}

	[Fact]
	public void TimesShowMinutesSecondsAndHundredths()
	{
		Assert.Equal("00:07:25", GI_StringUtility.FormatTime(7.25f));
		Assert.Equal("01:23:45", GI_StringUtility.FormatTime(83.456f));
		Assert.Equal("61:01:00", GI_StringUtility.FormatTime(3661f));
	}

	[Fact]
	public void SpheresOnCrossingPathsMeetAndParallelOnesDoNot()
	{
		float u0 = 1f, u1 = 1f;
		// Head on along x: gap of 10 closing at 10 per unit, touching when the gap is 2.
		Assert.True(GI_Math.SphereSweepSphere(1f, Vector3.zero, new Vector3(5f, 0f, 0f), 1f, new Vector3(10f, 0f, 0f), new Vector3(5f, 0f, 0f), ref u0, ref u1));
		Assert.Equal(0.8f, u0, 3);
		Assert.Equal(1.2f, u1, 3);

		// Side by side 5 apart, moving the same way: they never touch.
		u0 = u1 = 1f;
		Assert.False(GI_Math.SphereSweepSphere(1f, Vector3.zero, new Vector3(0f, 0f, 10f), 1f, new Vector3(5f, 0f, 0f), new Vector3(5f, 0f, 10f), ref u0, ref u1));

		// Already overlapping: contact at once.
		Assert.True(GI_Math.SphereSweepSphere(1f, Vector3.zero, Vector3.zero, 1f, new Vector3(1f, 0f, 0f), new Vector3(3f, 0f, 0f), ref u0, ref u1));
		Assert.Equal(0f, u0);
	}
}
