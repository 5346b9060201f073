using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block that watches the switches of one icon id through BtmLevel's Observer&lt;BtmBlockSwitch&gt;
/// registry. It is switched on while every switch of its id is active; when one of them changes,
/// the link feedback flies from the switches to it.
/// </summary>
public class BlockSwitchObserver : BtmBlockBase, Observer<BtmBlockSwitch>
{
    /// <summary>
    /// Optional sprite playing "On" while the switches of the id are all active, "Off" otherwise.
    /// </summary>
    public tk2dAnimatedSprite m_stateSpriteOrNil;

    /// <summary>
    /// Optional point the link feedback ends on (the block position otherwise).
    /// </summary>
    public Transform m_linkAnchorOrNil;

    [SerializeField]
    protected BtmBlockSwitch.SwitchIconID m_switchID = BtmBlockSwitch.SwitchIconID.Triangle;

    protected bool m_bSwitchActive;
    protected bool m_bSwitchStateKnown;
    protected bool m_bObserving;

    //////////
    public virtual BtmBlockSwitch.SwitchIconID GetSwitchID()
    {
        return m_switchID;
    }

    //////////
    public virtual Vector3 GetLinkAnchor()
    {
        return m_linkAnchorOrNil != null ? m_linkAnchorOrNil.position : position;
    }

    //////////
    /// <summary>
    /// Whether the level holds at least one switch of the id and all of those in play are active.
    /// </summary>
    public static bool AreSwitchesActive(BtmLevel _level, BtmBlockSwitch.SwitchIconID _id)
    {
        if (_level == null || _id == BtmBlockSwitch.SwitchIconID.None)
        {
            return false;
        }
        bool bFound = false;
        List<BtmBlockSwitch> switches = _level.Switches;
        for (int i = 0; i < switches.Count; ++i)
        {
            BtmBlockSwitch blockSwitch = switches[i];
            if (blockSwitch == null || blockSwitch.SwitchID != _id || !blockSwitch.isAlive || blockSwitch.isInInventory)
            {
                continue;
            }
            bFound = true;
            if (!blockSwitch.IsSwitchActive())
            {
                return false;
            }
        }
        return bFound;
    }

    //////////
    public override void Start()
    {
        base.Start();
        if (m_level != null && !m_level.IsInEditMode() && !m_bObserving)
        {
            m_level.RegisterObserver(this);
            m_bObserving = true;
        }
        // The switches join the level in their own Start: the first evaluation waits for the update.
        m_bSwitchStateKnown = false;
        _showSwitchState();
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (!m_bSwitchStateKnown)
        {
            _refreshSwitchState();
        }
    }

    //////////
    /// <summary>
    /// A switch changed: one of the id sends its link feedback (not while the rewind replays) and
    /// the observer evaluates its switches again.
    /// </summary>
    public void Notify(BtmBlockSwitch _subject)
    {
        if (_subject == null || GetSwitchID() == BtmBlockSwitch.SwitchIconID.None || _subject.SwitchID != GetSwitchID())
        {
            return;
        }
        bool bRewinding = BtmRewind.instance != null && BtmRewind.instance.Paused;
        if (!bRewinding && m_level != null && m_level.SwitchFeedbackLinkManager != null && m_bAlive && !m_bInInventory)
        {
            m_level.SwitchFeedbackLinkManager.AddFeedback(this);
        }
        _refreshSwitchState();
    }

    //////////
    protected void _refreshSwitchState()
    {
        m_bSwitchStateKnown = true;
        bool bActive = AreSwitchesActive(m_level, GetSwitchID());
        if (bActive != m_bSwitchActive)
        {
            m_bSwitchActive = bActive;
            _onSwitchActiveChanged(bActive);
        }
    }

    //////////
    /// <summary>
    /// Hook for subclasses when the switches of the id all turn active, or one turns inactive.
    /// </summary>
    protected virtual void _onSwitchActiveChanged(bool _bActive)
    {
        _showSwitchState();
    }

    //////////
    protected void _showSwitchState()
    {
        if (m_stateSpriteOrNil != null)
        {
            m_stateSpriteOrNil.Play(m_bSwitchActive ? "On" : "Off");
        }
    }

    //////////
    protected void _stopObserving()
    {
        if (m_bObserving)
        {
            m_bObserving = false;
            if (m_level != null)
            {
                m_level.UnregisterObserver(this);
            }
        }
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        _stopObserving();
        base.OnEditiorDestroyed();
    }

    //////////
    protected override void OnDestroy()
    {
        _stopObserving();
        base.OnDestroy();
    }

    //////////
    /// <summary>
    /// The switches restore their own state; the observer reads it again once all are loaded.
    /// </summary>
    public override void PostLoad(object _frame)
    {
        base.PostLoad(_frame);
        _refreshSwitchState();
    }
}
