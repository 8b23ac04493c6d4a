using System;

/// <summary>
/// The clock that the clan screens read: the current time in seconds.
/// </summary>
public static class BuildingTicker
{
	public static int NowTime;

	public static void UpdateTime()
	{
		NowTime = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}
}
