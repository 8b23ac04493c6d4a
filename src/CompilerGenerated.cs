/// <summary>
/// The callback that a button listener hands its index to.
/// </summary>
public static class CompilerGenerated
{
	public delegate void IndexCallback(int Index);
}
