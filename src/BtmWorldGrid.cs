/// <summary>
/// The level's graph of cells for path finding (A*). BtmLevel makes one per level and keeps it;
/// nothing in the game queries it yet, so it holds no graph.
/// </summary>
public class BtmWorldGrid
{
}
