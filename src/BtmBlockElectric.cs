using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block that carries electric charge through its connectors (indexed by direction id: N, S, W,
/// E). Two neighbours in their cells whose facing connectors are both set are linked; the linked
/// blocks form a network. A charged generator (a battery) charges every block of its network, and a
/// network left without a charged generator goes uncharged. A charged block electrifies the slimes
/// that touch it.
/// </summary>
public class BtmBlockElectric : BtmBlockBase
{
    public enum eElectricState
    {
        Uncharged = 0,
        Charged,
    }

    /// <summary>
    /// Optional connector sprites: shown when the connector is set, playing "On" while linked to a
    /// neighbour and charged, "Off" otherwise.
    /// </summary>
    public tk2dAnimatedSprite m_linkN;
    public tk2dAnimatedSprite m_linkS;
    public tk2dAnimatedSprite m_linkW;
    public tk2dAnimatedSprite m_linkE;

    [SerializeField, HideInInspector]
    protected bool m_connectorN;
    [SerializeField, HideInInspector]
    protected bool m_connectorS;
    [SerializeField, HideInInspector]
    protected bool m_connectorW;
    [SerializeField, HideInInspector]
    protected bool m_connectorE;

    protected eElectricState m_electricState = eElectricState.Uncharged;
    protected bool m_bElectricStarted;

    // -1 unknown, 0 hidden, 1 off, 2 on: the last look given to each connector sprite.
    private readonly int[] m_linkLook = new int[] { -1, -1, -1, -1 };

    #region editor data

    [BtmEditorDataAttribute("ConnectorN", "Electric connector on the north side")]
    public bool ConnectorN
    {
        get { return m_connectorN; }
        set { m_connectorN = value; _onConnectorChanged(); }
    }

    [BtmEditorDataAttribute("ConnectorS", "Electric connector on the south side")]
    public bool ConnectorS
    {
        get { return m_connectorS; }
        set { m_connectorS = value; _onConnectorChanged(); }
    }

    [BtmEditorDataAttribute("ConnectorW", "Electric connector on the west side")]
    public bool ConnectorW
    {
        get { return m_connectorW; }
        set { m_connectorW = value; _onConnectorChanged(); }
    }

    [BtmEditorDataAttribute("ConnectorE", "Electric connector on the east side")]
    public bool ConnectorE
    {
        get { return m_connectorE; }
        set { m_connectorE = value; _onConnectorChanged(); }
    }

    #endregion

    public eElectricState ElectricState
    {
        get { return m_electricState; }
    }

    //////////
    /// <summary>
    /// Whether the block has at least one connector.
    /// </summary>
    public bool HasConnector
    {
        get { return m_connectorN || m_connectorS || m_connectorW || m_connectorE; }
    }

    //////////
    public override void Start()
    {
        base.Start();
        m_bElectricStarted = true;
        // A neighbour may have charged the block before its own start set it standing.
        _syncBlockStateToCharge();
        _checkElectrifiedNeighbours();
        _updateAnimLink();
    }

    #region links

    //////////
    /// <summary>
    /// Whether the connector on the side of the direction id is set.
    /// </summary>
    protected bool _canConnect(int _dirId)
    {
        switch ((eDir)_dirId)
        {
            case eDir.North: return m_connectorN;
            case eDir.South: return m_connectorS;
            case eDir.West: return m_connectorW;
            case eDir.East: return m_connectorE;
        }
        return false;
    }

    //////////
    /// <summary>
    /// Whether the block can carry charge now: alive, in its cell and not moving away.
    /// </summary>
    protected bool _isLinkable()
    {
        return m_bAlive && !m_bInInventory && m_bRegistered && !IsMoving();
    }

    //////////
    protected BtmBlockElectric _getNeighbour(int _dirId)
    {
        if (m_level == null)
        {
            return null;
        }
        BtmBlockElectric neighbour = m_level.GetActorAt(m_layer, m_globalCellID.y + Neighbour[_dirId, 1], m_globalCellID.x + Neighbour[_dirId, 0]) as BtmBlockElectric;
        return neighbour != this ? neighbour : null;
    }

    //////////
    /// <summary>
    /// Whether this block and _other are linked: side by side, both in their cells, each with its
    /// connector facing the other.
    /// </summary>
    public bool CanConnectWith(BtmBlockElectric _other)
    {
        if (_other == null || _other == this || !_isLinkable() || !_other._isLinkable())
        {
            return false;
        }
        int dx = _other.GlobalCoID - GlobalCoID;
        int dy = _other.GlobalLiID - GlobalLiID;
        if (dx * dx + dy * dy != 1)
        {
            return false;
        }
        int dirId = DirIdFromDirxDiry(dx, dy);
        return _canConnect(dirId) && _other._canConnect(dirId ^ 1);
    }

    //////////
    /// <summary>
    /// Takes the charge of a linked charged neighbour. A generator decides for itself (see
    /// BtmBlockBattery).
    /// </summary>
    public virtual void OnNeighbourElectricContact(BtmBlockElectric _other)
    {
        if (m_electricState != eElectricState.Charged && _other.ElectricState == eElectricState.Charged && CanConnectWith(_other))
        {
            _goToElectricState(eElectricState.Charged);
        }
    }

    //////////
    /// <summary>
    /// Takes the charge of any linked charged neighbour, and passes it on.
    /// </summary>
    protected void _checkElectrifiedNeighbours()
    {
        for (int i = 0; i < (int)eDir.Count; ++i)
        {
            if (!_canConnect(i))
            {
                continue;
            }
            BtmBlockElectric neighbour = _getNeighbour(i);
            if (neighbour != null && neighbour.ElectricState == eElectricState.Charged && CanConnectWith(neighbour))
            {
                OnNeighbourElectricContact(neighbour);
            }
        }
        if (m_electricState == eElectricState.Charged)
        {
            _propagateElectrified();
        }
    }

    //////////
    /// <summary>
    /// Spreads the charge of this block over its network: each linked block is told of the contact
    /// with a charged neighbour, and the walk goes on through the blocks that are charged then.
    /// </summary>
    protected void _propagateElectrified()
    {
        if (m_electricState != eElectricState.Charged)
        {
            return;
        }
        Queue<BtmBlockElectric> queue = new Queue<BtmBlockElectric>();
        HashSet<BtmBlockElectric> visited = new HashSet<BtmBlockElectric>();
        queue.Enqueue(this);
        visited.Add(this);
        while (queue.Count > 0)
        {
            BtmBlockElectric from = queue.Dequeue();
            for (int i = 0; i < (int)eDir.Count; ++i)
            {
                if (!from._canConnect(i))
                {
                    continue;
                }
                BtmBlockElectric neighbour = from._getNeighbour(i);
                if (neighbour == null || visited.Contains(neighbour) || !from.CanConnectWith(neighbour))
                {
                    continue;
                }
                visited.Add(neighbour);
                neighbour.OnNeighbourElectricContact(from);
                if (neighbour.ElectricState == eElectricState.Charged)
                {
                    queue.Enqueue(neighbour);
                }
            }
            from._updateAnimLink();
        }
    }

    //////////
    /// <summary>
    /// Evaluates the network of this block again (after a neighbour came or a generator changed).
    /// </summary>
    public void CheckLinks()
    {
        _recomputeNetwork(this, new HashSet<BtmBlockElectric>());
    }

    //////////
    /// <summary>
    /// Evaluates again the network of this block and those of its four neighbours, which may have
    /// split from it (the block leaves, loses its charge or changes its connectors).
    /// </summary>
    protected void _recomputeLinks()
    {
        HashSet<BtmBlockElectric> done = new HashSet<BtmBlockElectric>();
        _recomputeNetwork(this, done);
        for (int i = 0; i < (int)eDir.Count; ++i)
        {
            BtmBlockElectric neighbour = _getNeighbour(i);
            if (neighbour != null && !done.Contains(neighbour))
            {
                _recomputeNetwork(neighbour, done);
            }
        }
    }

    //////////
    /// <summary>
    /// Gathers the network of _start; with a charged generator in it the charge is spread from each
    /// one, otherwise every block that is not a generator goes uncharged.
    /// </summary>
    private static void _recomputeNetwork(BtmBlockElectric _start, HashSet<BtmBlockElectric> _done)
    {
        List<BtmBlockElectric> network = new List<BtmBlockElectric>();
        network.Add(_start);
        _done.Add(_start);
        for (int seek = 0; seek < network.Count; ++seek)
        {
            BtmBlockElectric from = network[seek];
            for (int i = 0; i < (int)eDir.Count; ++i)
            {
                if (!from._canConnect(i))
                {
                    continue;
                }
                BtmBlockElectric neighbour = from._getNeighbour(i);
                if (neighbour != null && !_done.Contains(neighbour) && from.CanConnectWith(neighbour))
                {
                    _done.Add(neighbour);
                    network.Add(neighbour);
                }
            }
        }

        bool bPowered = false;
        for (int i = 0; i < network.Count; ++i)
        {
            if (network[i].IsGenerator() && network[i].ElectricState == eElectricState.Charged)
            {
                bPowered = true;
                network[i]._propagateElectrified();
            }
        }
        if (!bPowered)
        {
            for (int i = 0; i < network.Count; ++i)
            {
                if (!network[i].IsGenerator())
                {
                    network[i]._goToElectricState(eElectricState.Uncharged);
                }
            }
        }
        for (int i = 0; i < network.Count; ++i)
        {
            network[i]._updateAnimLink();
        }
    }

    //////////
    protected virtual bool IsGenerator()
    {
        return false;
    }

    //////////
    protected void _onConnectorChanged()
    {
        // Settings read from the level come before Start, which does the first evaluation.
        if (m_bElectricStarted && m_level != null)
        {
            _recomputeLinks();
            _checkElectrifiedNeighbours();
        }
        _updateAnimLink();
    }

    #endregion

    #region electric state

    //////////
    /// <summary>
    /// Sets the charge; a block in its cell shows it by its state (electrified or standing).
    /// </summary>
    protected void _goToElectricState(eElectricState _state)
    {
        if (m_electricState == _state)
        {
            return;
        }
        m_electricState = _state;
        _syncBlockStateToCharge();
        _onElectricStateChanged();
    }

    //////////
    private void _syncBlockStateToCharge()
    {
        if (m_electricState == eElectricState.Charged && m_state == eBlockState.BS_Standing)
        {
            _goToState(eBlockState.BS_Electrified, eBlockState.BS_Unkown, false);
        }
        else if (m_electricState == eElectricState.Uncharged && m_state == eBlockState.BS_Electrified)
        {
            _goToState(eBlockState.BS_Standing, eBlockState.BS_Unkown, false);
        }
    }

    //////////
    /// <summary>
    /// Generators switch on and off (BtmBlockBattery's toggle): the network follows.
    /// </summary>
    protected void _toggleElectricalState()
    {
        if (m_electricState == eElectricState.Charged)
        {
            _goToElectricState(eElectricState.Uncharged);
            _recomputeLinks();
        }
        else
        {
            _goToElectricState(eElectricState.Charged);
            _propagateElectrified();
        }
        _updateAnimLink();
    }

    //////////
    /// <summary>
    /// The charge changed: the connector sprites of the block and of its linked neighbours follow,
    /// and a charged block electrifies the slimes beside it.
    /// </summary>
    protected virtual void _onElectricStateChanged()
    {
        _updateAnimLink();
        for (int i = 0; i < (int)eDir.Count; ++i)
        {
            BtmBlockElectric neighbour = _getNeighbour(i);
            if (neighbour != null)
            {
                neighbour._updateAnimLink();
            }
        }
        if (m_electricState == eElectricState.Charged && m_level != null)
        {
            for (int i = 0; i < (int)eDir.Count; ++i)
            {
                ActorBase actor = m_level.GetActorAt(m_layer, m_globalCellID.y + Neighbour[i, 1], m_globalCellID.x + Neighbour[i, 0]);
                if (actor is Slime)
                {
                    actor.OnElementContact(this, eElement.HighVoltageBeam, Neighbour[i, 0], Neighbour[i, 1]);
                }
            }
        }
    }

    //////////
    /// <summary>
    /// Shows each connector sprite by its connector, "On" while linked and charged.
    /// </summary>
    protected virtual void _updateAnimLink()
    {
        for (int i = 0; i < (int)eDir.Count; ++i)
        {
            tk2dAnimatedSprite link = _linkSprite(i);
            if (link == null)
            {
                continue;
            }
            int look = 0;
            if (_canConnect(i) && Visible)
            {
                BtmBlockElectric neighbour = _getNeighbour(i);
                look = (m_electricState == eElectricState.Charged && neighbour != null && CanConnectWith(neighbour)) ? 2 : 1;
            }
            if (look == m_linkLook[i])
            {
                continue;
            }
            m_linkLook[i] = look;
            link.gameObject.SetActive(look != 0);
            if (look != 0)
            {
                link.Play(look == 2 ? "On" : "Off");
            }
        }
    }

    //////////
    private tk2dAnimatedSprite _linkSprite(int _dirId)
    {
        switch ((eDir)_dirId)
        {
            case eDir.North: return m_linkN;
            case eDir.South: return m_linkS;
            case eDir.West: return m_linkW;
            case eDir.East: return m_linkE;
        }
        return null;
    }

    #endregion

    #region block life

    //////////
    /// <summary>
    /// Leaving its cell the block stops carrying charge and the networks around it are evaluated
    /// again; back in a cell it links again.
    /// </summary>
    protected override void _onStateChange(eBlockState _previousState, eBlockState _nextState)
    {
        base._onStateChange(_previousState, _nextState);
        if (IsRemovingState(_nextState) && !IsRemovingState(_previousState))
        {
            _recomputeLinks();
        }
        else if (IsRemovingState(_previousState) && !IsRemovingState(_nextState))
        {
            CheckLinks();
        }
    }

    //////////
    protected override void _onContact(ActorBase _other, int _dirx, int _diry, bool _bBegin)
    {
        base._onContact(_other, _dirx, _diry, _bBegin);
        if (_bBegin && m_electricState == eElectricState.Charged && _other is Slime)
        {
            _other.OnElementContact(this, eElement.HighVoltageBeam, _other.GlobalCoID - GlobalCoID, _other.GlobalLiID - GlobalLiID);
        }
    }

    //////////
    protected override void OnGppDestroy()
    {
        base.OnGppDestroy();
        _recomputeLinks();
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        CheckLinks();
    }

    #endregion

    #region rewind

    public new class FrameArchive : BtmBlockBase.FrameArchive
    {
        public eElectricState electricState;

        public static new int sizeOf { get { return BtmBlockBase.FrameArchive.sizeOf + 4; } }
    }

    public override Type archiveType
    {
        get { return typeof(FrameArchive); }
    }

    public override int sizeOf
    {
        get { return FrameArchive.sizeOf; }
    }

    //////////
    public override void Save(object _frame)
    {
        base.Save(_frame);
        ((FrameArchive)_frame).electricState = m_electricState;
    }

    //////////
    /// <summary>
    /// Every block of a network is archived, so the charge is restored as it was, without spreading.
    /// </summary>
    public override void Load(object _frame)
    {
        base.Load(_frame);
        m_electricState = ((FrameArchive)_frame).electricState;
    }

    //////////
    public override void PostLoad(object _frame)
    {
        base.PostLoad(_frame);
        _updateAnimLink();
    }

    #endregion
}
