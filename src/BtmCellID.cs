/// <summary>
/// A cell of the level grid: x is the column (co), y the line (li). Global ids count cells from the
/// level origin, local ids from the corner of a screen.
/// </summary>
public struct BtmCellID
{
	public int x;
	public int y;

	//////////
	public BtmCellID(int _x, int _y)
	{
		x = _x;
		y = _y;
	}

	//////////
	public override string ToString()
	{
		return "(" + x + "," + y + ")";
	}
}
