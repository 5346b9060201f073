using UnityEngine;

/// <summary>
/// An exit of the level (the publishing check counts it, BtmLevel.RegisterExit) that is revealed
/// once every collectable of the level (memory blocks, bonus key) is in the robot's inventory:
/// from then on the robot next to it is taken in and the level ends (when the exit
/// counts for the level's goal).
/// </summary>
public class BtmBlockCollector : BtmBlockBase
{
    /// <summary>
    /// Optional sprite playing "On" once the exit is revealed, "Off" before.
    /// </summary>
    public tk2dAnimatedSprite m_revealSpriteOrNil;

    protected bool m_bRegisteredExit;
    protected bool m_bRevealed;
    protected bool m_bRevealShown;

    //////////
    public override void Init()
    {
        base.Init();
        _registerExit();
    }

    //////////
    public override void Start()
    {
        base.Start();
        m_bRevealed = m_level != null && !m_level.IsInEditMode() && m_level.AllCollectableInInventory();
        _showReveal(true);
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (!_isSimulating())
        {
            return;
        }
        m_bRevealed = m_bAlive && m_level.AllCollectableInInventory();
        _showReveal(false);
        if (m_bRevealed)
        {
            // The robot may already stand beside it when it opens.
            for (int i = 0; i < (int)eDir.Count; ++i)
            {
                Psychobot player = m_level.GetPlayerAt(GlobalLiID + Neighbour[i, 1], GlobalCoID + Neighbour[i, 0]);
                if (player != null && player.ReachExit(this))
                {
                    break;
                }
            }
        }
    }

    //////////
    protected void _showReveal(bool _bForce)
    {
        if (m_revealSpriteOrNil != null && (_bForce || m_bRevealShown != m_bRevealed))
        {
            m_revealSpriteOrNil.Play(m_bRevealed ? "On" : "Off");
        }
        m_bRevealShown = m_bRevealed;
    }

    //////////
    public override bool IsPlayerCollectable()
    {
        return false;
    }

    #region exit

    //////////
    protected void _registerExit()
    {
        if (m_level != null && !m_bRegisteredExit && m_bAlive)
        {
            m_bRegisteredExit = true;
            m_level.RegisterExit(this);
        }
    }

    //////////
    protected void _unregisterExit()
    {
        if (m_bRegisteredExit)
        {
            m_bRegisteredExit = false;
            if (m_level != null)
            {
                m_level.UnregisterExit(this);
            }
        }
    }

    //////////
    protected override void OnGppDestroy()
    {
        _unregisterExit();
        base.OnGppDestroy();
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        _registerExit();
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        _unregisterExit();
        base.OnEditiorDestroyed();
    }

    //////////
    protected override void OnDestroy()
    {
        _unregisterExit();
        base.OnDestroy();
    }

    #endregion
}
