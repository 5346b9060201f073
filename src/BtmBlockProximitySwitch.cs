using System.Collections.Generic;

/// <summary>
/// A switch that senses what comes next to it: an actor reaching a cell beside one of its activable
/// sides (m_activableDirs), or running into it there, activates that side, and the side goes off
/// when the last one has left. The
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
        base.OnContactGridAlign(_other, _dirx, _diry);
        _beginContact(_other, _dirx, _diry);
    }

    //////////
    /// <summary>
    /// Something ran into the switch: it is beside it as well.
    /// </summary>
    public override void OnContact(ActorBase _other, int _dirx, int _diry)
    {
        base.OnContact(_other, _dirx, _diry);
        if (_other != null && _dirx == 0 && _diry == 0)
        {
            DxDyFromMove(_other.x - m_x, _other.y - m_y, out _dirx, out _diry);
        }
        _beginContact(_other, _dirx, _diry);
    }

    //////////
    public override void OnContactGridAlignEnd(ActorBase _other, int _dirx, int _diry)
    {
        base.OnContactGridAlignEnd(_other, _dirx, _diry);
        _endContact(_other);
    }

    //////////
    /// <summary>
    /// A contact that got no end message ends once its actor is no longer beside that side.
    /// </summary>
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (m_contactSides.Count == 0)
        {
            return;
        }
        List<ActorBase> gone = null;
        foreach (KeyValuePair<ActorBase, int> contact in m_contactSides)
        {
            ActorBase other = contact.Key;
            if (other == null || !other.isAlive || other.GlobalCoID != GlobalCoID + Neighbour[contact.Value, 0] || other.GlobalLiID != GlobalLiID + Neighbour[contact.Value, 1])
            {
                if (gone == null)
                {
                    gone = new List<ActorBase>();
                }
                gone.Add(other);
            }
        }
        if (gone != null)
        {
            for (int i = 0; i < gone.Count; ++i)
            {
                _endContact(gone[i]);
            }
        }
    }

    //////////
    protected void _beginContact(ActorBase _other, int _dirx, int _diry)
    {
        if (_other == null || _other == this || (_dirx == 0 && _diry == 0) || m_contactSides.ContainsKey(_other))
        {
            return;
        }
        int side = DirIdFromDirxDiry(_dirx, _diry);
        m_contactSides[_other] = side;
        _onSideContact(side, true);
    }

    //////////
    protected void _endContact(ActorBase _other)
    {
        int side;
        if ((object)_other == null || !m_contactSides.TryGetValue(_other, out side))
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
