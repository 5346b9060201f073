/// <summary>
/// Big Mama, the block a Big Mama level is about (LevelGoal.BigMama): the level counts the Big
/// Mamas it holds (BtmBlockManager.AddBigMama/RemoveBigMama), the publishing check wants one, and
/// the exit only takes the robot once none is left. Whatever destroys her (a blast, a crush the
/// material rules allow) beats her; the rewind brings her back and counts her again.
/// </summary>
public class BtmBlockBigMama : BtmBlockSplit
{
    protected bool m_bCounted;

    //////////
    public override void Start()
    {
        base.Start();
        _count(m_bAlive && m_level != null);
    }

    //////////
    protected void _count(bool _bCounted)
    {
        if (_bCounted == m_bCounted)
        {
            return;
        }
        m_bCounted = _bCounted;
        if (_bCounted)
        {
            BtmBlockManager.AddBigMama();
        }
        else
        {
            BtmBlockManager.RemoveBigMama();
        }
    }

    //////////
    protected override void OnGppDestroy()
    {
        base.OnGppDestroy();
        _count(false);
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        _count(m_level != null);
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        _count(false);
        base.OnEditiorDestroyed();
    }

    //////////
    protected override void OnDestroy()
    {
        _count(false);
        base.OnDestroy();
    }
}
