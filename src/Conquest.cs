/// <summary>
/// The player's league in the weekly contest, as the clan requests send it.
/// </summary>
public static class Conquest
{
	public static int League;
}
