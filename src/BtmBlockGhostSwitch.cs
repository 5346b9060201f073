using UnityEngine;

/// <summary>
/// A switch with no body: what moves passes through it, and it is active ("full") while an actor
/// (a block, a slime, the robot) is on its cell, inactive ("empty") otherwise. It never falls nor
/// joins a group of blocks.
/// </summary>
public class BtmBlockGhostSwitch : BtmBlockSwitch
{
    //////////
    public override void Init()
    {
        base.Init();
        _setRequireManualActivation(true);
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (_isSimulating() && m_bAlive && !m_bInInventory)
        {
            _setManualActivation(_isFilled());
        }
    }

    //////////
    protected bool _isFilled()
    {
        ActorBase occupant = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, GlobalLiID, GlobalCoID);
        if (occupant != null && occupant != this && occupant.isAlive)
        {
            return true;
        }
        return m_level.GetPlayerAt(GlobalLiID, GlobalCoID) != null;
    }

    //////////
    protected override void _playActivationFeedback(bool _isActive)
    {
        FeedbackOneshot feedback = _isActive ? FeedbackBank.block.switchGhostFull : FeedbackBank.block.switchGhostEmpty;
        Manager.feedback.play(feedback, getScreen(), transform.position, this);
    }

    //////////
    public override bool AlwaysStatic
    {
        get { return true; }
    }

    //////////
    public override bool CanBeGrouped()
    {
        return false;
    }

    //////////
    public override bool IsPlayerCanPassThrough()
    {
        return true;
    }

    //////////
    public override bool IsPlayerCollectable()
    {
        return false;
    }
}
