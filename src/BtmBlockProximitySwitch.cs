using System.Collections.Generic;

/// <summary>
/// A switch that senses what comes next to it: an actor reaching a cell beside one of its activable
/// sides (m_activableDirs) activates that side, and the side goes off when the last one leaves. The
/// switch is active while all its activable sides are. With ToggleActivation each arrival turns
/// the side over instead; with OneShotActivation a side once activated stays so.
/// </summary>
public class BtmBlockProximitySwitch : BtmBlockSwitch
{
    // The side (direction id) of each actor in contact.
    protected Dictionary<ActorBase, int> m_contactSides = new Dictionary<ActorBase, int>();

    //////////
    public override void OnContactGridAlign(ActorBase _other, int _dirx, int _diry)
    {
        bool bNew = _other != null && !m_contactSides.ContainsKey(_other) && (_dirx != 0 || _diry != 0);
        base.OnContactGridAlign(_other, _dirx, _diry);
        if (!bNew)
        {
            return;
        }
        int side = DirIdFromDirxDiry(_dirx, _diry);
        m_contactSides[_other] = side;
        _onSideContact(side, true);
    }

    //////////
    public override void OnContactGridAlignEnd(ActorBase _other, int _dirx, int _diry)
    {
        base.OnContactGridAlignEnd(_other, _dirx, _diry);
        int side;
        if (_other == null || !m_contactSides.TryGetValue(_other, out side))
        {
            return;
        }
        m_contactSides.Remove(_other);
        if (!m_contactSides.ContainsValue(side))
        {
            _onSideContact(side, false);
        }
    }

    //////////
    /// <summary>
    /// Something arrived on (or the last one left) a side: the side's activation follows, and a
    /// change of the whole switch is told to its observers.
    /// </summary>
    protected void _onSideContact(int _side, bool _bBegin)
    {
        if (!_isSimulating() || !m_activableDirs[_side])
        {
            return;
        }
        bool bActivated = m_activatedDirs[_side];
        bool bOneShotHeld = OneShotActivation && m_bActivatedAtLeastOneTime[_side];
        if (_bBegin)
        {
            bActivated = ToggleActivation ? !bActivated : true;
        }
        else if (!ToggleActivation)
        {
            bActivated = false;
        }
        if (bOneShotHeld)
        {
            bActivated = true;
        }
        _setSideActivated(_side, bActivated);
    }

    //////////
    protected void _setSideActivated(int _side, bool _bActivated)
    {
        if (m_activatedDirs[_side] == _bActivated)
        {
            return;
        }
        bool bWasActive = IsSwitchActive();
        m_activatedDirs[_side] = _bActivated;
        if (_bActivated)
        {
            m_bActivatedAtLeastOneTime[_side] = true;
        }
        bool bActive = IsSwitchActive();
        if (bActive != bWasActive)
        {
            _switchActiveChanged(bActive);
        }
        else
        {
            m_level.NotifyObservers(this);
        }
        _onActivatedDirChanged(_side);
    }

    //////////
    /// <summary>
    /// The actors in contact come back with their own contact messages after a rewind.
    /// </summary>
    public override void PreLoad()
    {
        m_contactSides.Clear();
        base.PreLoad();
    }
}
