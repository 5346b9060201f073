using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An electric block that links networks without wires: the antennas of one switch id share their
/// charge. An antenna is charged while one of them (itself included) sits in a wired network that
/// holds a charged battery, and it then charges its own network. It shows its id on its icon,
/// lit while charged.
/// </summary>
public class BtmBlockElectricAntenna : BtmBlockElectric
{
    public SwitchIcon m_switchIconOrNil;

    [SerializeField, HideInInspector]
    protected BtmBlockSwitch.SwitchIconID m_switchID = BtmBlockSwitch.SwitchIconID.Triangle;

    protected bool m_bListed;

    private static readonly List<BtmBlockElectricAntenna> s_antennas = new List<BtmBlockElectricAntenna>();

    //////////
    [BtmEditorDataAttribute("SwitchID", "The antennas of this ID share their charge", typeof(BtmBlockSwitch.SwitchIDFilter))]
    public BtmBlockSwitch.SwitchIconID SwitchID
    {
        get { return m_switchID; }
        set
        {
            m_switchID = value;
            _showIcon();
        }
    }

    //////////
    public override void Init()
    {
        base.Init();
        _showIcon();
    }

    //////////
    public override void Start()
    {
        base.Start();
        if (m_level != null && !m_level.IsInEditMode() && !m_bListed)
        {
            m_bListed = true;
            s_antennas.Add(this);
        }
    }

    //////////
    /// <summary>
    /// An antenna decides its own charge, from the batteries of all the antennas of its id.
    /// </summary>
    protected override bool IsGenerator()
    {
        return true;
    }

    //////////
    public override void OnNeighbourElectricContact(BtmBlockElectric _other)
    {
        // The charge of an antenna only comes from the batteries behind the antennas of its id.
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (!_isSimulating())
        {
            return;
        }
        bool bCharged = m_bAlive && !m_bInInventory && _isIdPowered();
        if (bCharged != (m_electricState == eElectricState.Charged))
        {
            _goToElectricState(bCharged ? eElectricState.Charged : eElectricState.Uncharged);
            if (bCharged)
            {
                _propagateElectrified();
            }
            else
            {
                _recomputeLinks();
            }
        }
    }

    //////////
    /// <summary>
    /// Whether an antenna of the id sits in a wired network with a charged battery.
    /// </summary>
    protected bool _isIdPowered()
    {
        for (int i = 0; i < s_antennas.Count; ++i)
        {
            BtmBlockElectricAntenna antenna = s_antennas[i];
            if (antenna != null && antenna.m_level == m_level && antenna.m_switchID == m_switchID && antenna.m_bAlive && antenna._hasChargedBattery())
            {
                return true;
            }
        }
        return false;
    }

    //////////
    /// <summary>
    /// Walks the wired network of the antenna (through linked connectors) for a charged battery.
    /// </summary>
    protected bool _hasChargedBattery()
    {
        if (!_isLinkable())
        {
            return false;
        }
        List<BtmBlockElectric> network = new List<BtmBlockElectric>();
        network.Add(this);
        for (int seek = 0; seek < network.Count; ++seek)
        {
            BtmBlockElectric from = network[seek];
            for (int i = 0; i < (int)eDir.Count; ++i)
            {
                BtmBlockElectric neighbour = m_level.GetActorAt(m_layer, from.GlobalLiID + Neighbour[i, 1], from.GlobalCoID + Neighbour[i, 0]) as BtmBlockElectric;
                if (neighbour == null || network.Contains(neighbour) || !from.CanConnectWith(neighbour))
                {
                    continue;
                }
                if (neighbour is BtmBlockBattery && neighbour.ElectricState == eElectricState.Charged)
                {
                    return true;
                }
                network.Add(neighbour);
            }
        }
        return false;
    }

    //////////
    protected override void _onElectricStateChanged()
    {
        base._onElectricStateChanged();
        _showIcon();
    }

    //////////
    protected void _showIcon()
    {
        if (m_switchIconOrNil != null)
        {
            m_switchIconOrNil.Type(m_switchID);
            m_switchIconOrNil.ForceRefreshAnim();
            m_switchIconOrNil.Light(m_electricState == eElectricState.Charged);
        }
    }

    //////////
    protected void _unlist()
    {
        if (m_bListed)
        {
            m_bListed = false;
            s_antennas.Remove(this);
        }
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        _unlist();
        base.OnEditiorDestroyed();
    }

    //////////
    protected override void OnDestroy()
    {
        _unlist();
        base.OnDestroy();
    }
}
