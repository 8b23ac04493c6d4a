/// <summary>
/// The app's names, as the server paths and the invite texts use them. The values are neutral
/// placeholders.
/// </summary>
public static class App
{
	public static string Name = "The Game";
	public static string SystemName = "Game";
	public static string EvbebexURL = "game";
}
