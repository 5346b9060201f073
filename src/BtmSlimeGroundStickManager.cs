/// <summary>
/// Per-level manager of the slime that sticks to the ground. The level makes it with itself and
/// disposes it with its other managers; the slimes' sticking runs in the actors themselves.
/// </summary>
public class BtmSlimeGroundStickManager : System.IDisposable
{
	protected BtmLevel m_level = null;

	//////////
	public BtmSlimeGroundStickManager(BtmLevel _level)
	{
		m_level = _level;
	}

	//////////
	public BtmLevel Level
	{
		get { return m_level; }
	}

	//////////
	public void Dispose()
	{
		m_level = null;
	}
}
