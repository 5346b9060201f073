/// <summary>
/// The bonus key block of a level, a collectable of the meta game. The level keeps it
/// (BtmLevel.AddKeyBlock); once the robot's beam has taken it, it is out of the level and its Level
/// is null, which BtmLevel.AllCollectableInInventory counts on. The rewind can bring it back into its
/// level.
/// </summary>
public class BtmBlockKey : BtmBlockBase
{
    //////////
    public override void Start()
    {
        base.Start();
        if (m_level != null)
        {
            m_level.AddKeyBlock(this);
        }
    }

    //////////
    protected override bool LeavesLevelWhenCollected
    {
        get { return true; }
    }
}
