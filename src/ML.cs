/// <summary>
/// The player's level and trophies, as the clan requests send them.
/// </summary>
public static class ML
{
	public static int Level;
	public static int Trophies;
}
