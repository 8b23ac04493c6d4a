/// <summary>
/// Countdowns that the device keeps between server checks.
/// </summary>
public static class LocalClock
{
	/// <summary>
	/// True once a countdown of that many seconds has run out.
	/// </summary>
	public static bool IsLocalTimeFilled(int Seconds)
	{
		return Seconds <= 0;
	}
}
