/// <summary>
/// The player's army level, as the clan requests send it.
/// </summary>
public static class ArmyProgress
{
	public static int Level;
}
