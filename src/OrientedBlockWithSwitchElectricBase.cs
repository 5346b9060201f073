using System;
using UnityEngine;

/// <summary>
/// A device block facing one direction (fan, ...), switched on and off by what drives it: it starts
/// on or off, the switches of its icon id all active turn it the other way, each tick of its tick
/// channel (BtmTickManager) turns it over, and a device with connectors only works while charged.
/// </summary>
public class OrientedBlockWithSwitchElectricBase : BtmBlockElectric, Observer<BtmBlockSwitch>
{
    /// <summary>
    /// Optional sprite playing "On" while the device works, "Off" otherwise.
    /// </summary>
    public tk2dAnimatedSprite m_activationSpriteOrNil;

    [SerializeField, HideInInspector]
    protected eDirection m_orientation = eDirection.North;
    [SerializeField, HideInInspector]
    protected BtmBlockSwitch.SwitchIconID m_switchID = BtmBlockSwitch.SwitchIconID.None;
    [SerializeField, HideInInspector]
    protected int m_tickChannel;
    [SerializeField, HideInInspector]
    protected bool m_bStartActivated = true;

    protected bool m_bActivated;
    protected bool m_bActivationShown;
    protected bool m_bSwitchesActive;
    protected bool m_bSwitchStateKnown = true;
    protected bool m_bTickToggled;
    protected bool m_bObservingSwitches;
    protected bool m_bObservingTicks;
    protected bool m_bDeviceStarted;

    #region editor data

    [BtmEditorDataAttribute("Orientation", "Direction the device faces")]
    public eDirection Orientation
    {
        get { return m_orientation; }
        set
        {
            m_orientation = ((int)value >= 0 && value < eDirection.Unknown) ? value : eDirection.North;
            _applyOrientation();
            _onOrientationChanged();
        }
    }

    [BtmEditorDataAttribute("SwitchID", "The switches of this ID, all active, turn the device the other way")]
    public BtmBlockSwitch.SwitchIconID SwitchID
    {
        get { return m_switchID; }
        set
        {
            m_switchID = value;
            if (m_bDeviceStarted)
            {
                _refreshSwitchState();
            }
        }
    }

    [BtmEditorDataAttribute("TickChannel", "Tick channel that turns the device over at each tick (0: none)")]
    public int TickChannel
    {
        get { return m_tickChannel; }
        set
        {
            if (m_tickChannel == value)
            {
                return;
            }
            // The tick manager files observers by channel, so the device moves to its new list.
            bool bObserving = m_bObservingTicks;
            _stopObservingTicks();
            m_tickChannel = Mathf.Max(0, value);
            if (bObserving)
            {
                _startObservingTicks();
            }
        }
    }

    [BtmEditorDataAttribute("StartActivated", "The device works at start")]
    public bool StartActivated
    {
        get { return m_bStartActivated; }
        set
        {
            m_bStartActivated = value;
            _refreshActivation();
        }
    }

    #endregion

    #region device

    //////////
    /// <summary>
    /// Whether the device works now.
    /// </summary>
    public bool Activated
    {
        get { return m_bActivated; }
    }

    public int DeviceDirX
    {
        get { return Neighbour[(int)m_orientation, 0]; }
    }

    public int DeviceDirY
    {
        get { return Neighbour[(int)m_orientation, 1]; }
    }

    //////////
    public override void Start()
    {
        base.Start();
        m_bDeviceStarted = true;
        _applyOrientation();
        if (m_level != null && !m_level.IsInEditMode())
        {
            if (!m_bObservingSwitches)
            {
                m_level.RegisterObserver(this);
                m_bObservingSwitches = true;
            }
            _startObservingTicks();
            // The switches join the level in their own Start: they are read at the first update.
            m_bSwitchStateKnown = m_switchID == BtmBlockSwitch.SwitchIconID.None;
        }
        // The first state is always shown, whatever it is.
        m_bActivated = _computeActivated();
        m_bActivationShown = m_bActivated;
        _onActivatedChanged(m_bActivated);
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
    /// A switch changed: those of the id are read again.
    /// </summary>
    public void Notify(BtmBlockSwitch _subject)
    {
        if (_subject != null && m_switchID != BtmBlockSwitch.SwitchIconID.None && _subject.SwitchID == m_switchID)
        {
            _refreshSwitchState();
        }
    }

    //////////
    /// <summary>
    /// A tick of the device's channel turns it over.
    /// </summary>
    public void Notify(BtmTickManager _tickManager)
    {
        m_bTickToggled = !m_bTickToggled;
        _refreshActivation();
    }

    //////////
    protected void _refreshSwitchState()
    {
        m_bSwitchStateKnown = true;
        m_bSwitchesActive = BlockSwitchObserver.AreSwitchesActive(m_level, m_switchID);
        _refreshActivation();
    }

    //////////
    protected bool _computeActivated()
    {
        if (!m_bAlive || m_bInInventory || m_state == eBlockState.BS_Attracting)
        {
            return false;
        }
        if (HasConnector && m_electricState != eElectricState.Charged)
        {
            return false;
        }
        bool bOn = m_bStartActivated;
        if (m_switchID != BtmBlockSwitch.SwitchIconID.None && m_bSwitchesActive)
        {
            bOn = !bOn;
        }
        if (m_bTickToggled)
        {
            bOn = !bOn;
        }
        return bOn;
    }

    //////////
    protected void _refreshActivation()
    {
        m_bActivated = _computeActivated();
        if (m_bDeviceStarted && m_bActivated != m_bActivationShown)
        {
            m_bActivationShown = m_bActivated;
            _onActivatedChanged(m_bActivated);
        }
    }

    //////////
    /// <summary>
    /// Hook for subclasses when the device starts or stops working.
    /// </summary>
    protected virtual void _onActivatedChanged(bool _bActivated)
    {
        if (m_activationSpriteOrNil != null)
        {
            m_activationSpriteOrNil.Play(_bActivated ? "On" : "Off");
        }
    }

    //////////
    /// <summary>
    /// Hook for subclasses when the device is turned toward another direction.
    /// </summary>
    protected virtual void _onOrientationChanged()
    {
        _recomputeDepthPositionning();
    }

    //////////
    /// <summary>
    /// Turns the visual toward the orientation: north is its rest orientation, turning counter
    /// clockwise to the west.
    /// </summary>
    protected void _applyOrientation()
    {
        VisualBase.localEulerAngles = new Vector3(0.0f, 0.0f, (float)(Math.Atan2(-DeviceDirX, DeviceDirY) * 180.0 / Math.PI));
    }

    //////////
    protected void _startObservingTicks()
    {
        if (!m_bObservingTicks && m_level != null && m_level.TickManager != null)
        {
            m_level.TickManager.RegisterObserver(this);
            m_bObservingTicks = true;
        }
    }

    //////////
    protected void _stopObservingTicks()
    {
        if (m_bObservingTicks)
        {
            m_bObservingTicks = false;
            if (m_level != null && m_level.TickManager != null)
            {
                m_level.TickManager.UnregisterObserver(this);
            }
        }
    }

    //////////
    protected void _stopObserving()
    {
        _stopObservingTicks();
        if (m_bObservingSwitches)
        {
            m_bObservingSwitches = false;
            if (m_level != null)
            {
                m_level.UnregisterObserver(this);
            }
        }
    }

    #endregion

    #region block life

    //////////
    protected override void _onElectricStateChanged()
    {
        base._onElectricStateChanged();
        _refreshActivation();
    }

    //////////
    protected override void _onStateChange(eBlockState _previousState, eBlockState _nextState)
    {
        base._onStateChange(_previousState, _nextState);
        _refreshActivation();
    }

    //////////
    protected override void OnGppDestroy()
    {
        base.OnGppDestroy();
        _refreshActivation();
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        _refreshActivation();
    }

    //////////
    public override bool IsEditorOrientable()
    {
        return true;
    }

    //////////
    public override void OnEditorOrientate(int _dirx, int _diry)
    {
        Orientation = (eDirection)DirIdFromDirxDiry(_dirx, _diry);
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

    #endregion

    #region rewind

    public new class FrameArchive : BtmBlockElectric.FrameArchive
    {
        public bool tickToggled;
        public bool switchesActive;

        public static new int sizeOf { get { return BtmBlockElectric.FrameArchive.sizeOf + 2; } }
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
        FrameArchive frame = (FrameArchive)_frame;
        frame.tickToggled = m_bTickToggled;
        frame.switchesActive = m_bSwitchesActive;
    }

    //////////
    public override void Load(object _frame)
    {
        base.Load(_frame);
        FrameArchive frame = (FrameArchive)_frame;
        m_bTickToggled = frame.tickToggled;
        m_bSwitchesActive = frame.switchesActive;
    }

    //////////
    /// <summary>
    /// Once every archive is loaded (charge, switches), the device works again as it did.
    /// </summary>
    public override void PostLoad(object _frame)
    {
        base.PostLoad(_frame);
        _refreshActivation();
    }

    #endregion
}
