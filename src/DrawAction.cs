/// <summary>
/// One stroke on the drawing pad, for undo and redo: the cells it painted, and in cols the colour it
/// painted followed by each cell's colour from before.
/// </summary>
public class DrawAction
{
	public int[] spots;
	public int[] cols;

	public DrawAction(int[] spots, int[] cols)
	{
		this.spots = spots;
		this.cols = cols;
	}
}
