using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base of a door: the door items lined up from it along its orientation are its door. While
/// every switch of its id is active the door is open (its items give way); otherwise it is closed.
/// </summary>
public class BtmBlockDoorBase : BlockSwitchObserver
{
    [SerializeField, HideInInspector]
    protected eDirection m_orientation = eDirection.North;

    protected List<BtmBlockDoorItem> m_items = new List<BtmBlockDoorItem>();
    protected bool m_bOpen;

    #region editor data

    [BtmEditorDataAttribute("SwitchID", "The switches of this ID, all active, open the door", typeof(BtmBlockSwitch.SwitchIDFilter))]
    public BtmBlockSwitch.SwitchIconID SwitchID
    {
        get { return m_switchID; }
        set
        {
            m_switchID = value;
            // Read again at the next update.
            m_bSwitchStateKnown = false;
        }
    }

    [BtmEditorDataAttribute("Orientation", "Direction the door goes from its base")]
    public eDirection Orientation
    {
        get { return m_orientation; }
        set
        {
            m_orientation = ((int)value >= 0 && value < eDirection.Unknown) ? value : eDirection.North;
            VisualBase.localEulerAngles = new Vector3(0.0f, 0.0f, (float)(System.Math.Atan2(-DoorDirX, DoorDirY) * 180.0 / System.Math.PI));
        }
    }

    #endregion

    //////////
    protected int DoorDirX
    {
        get { return Neighbour[(int)m_orientation, 0]; }
    }

    protected int DoorDirY
    {
        get { return Neighbour[(int)m_orientation, 1]; }
    }

    //////////
    public override void Start()
    {
        base.Start();
        Orientation = m_orientation;
        if (m_level != null && !m_level.IsInEditMode())
        {
            _collectItems();
        }
    }

    //////////
    /// <summary>
    /// The door is the line of door items that starts next to the base.
    /// </summary>
    protected void _collectItems()
    {
        m_items.Clear();
        int li = GlobalLiID + DoorDirY;
        int co = GlobalCoID + DoorDirX;
        BtmBlockDoorItem item = m_level.GetActorAt(m_layer, li, co) as BtmBlockDoorItem;
        while (item != null && !m_items.Contains(item))
        {
            m_items.Add(item);
            li += DoorDirY;
            co += DoorDirX;
            item = m_level.GetActorAt(m_layer, li, co) as BtmBlockDoorItem;
        }
    }

    //////////
    protected override void _onSwitchActiveChanged(bool _bActive)
    {
        base._onSwitchActiveChanged(_bActive);
        m_bOpen = _bActive;
        for (int i = 0; i < m_items.Count; ++i)
        {
            if (m_items[i] != null)
            {
                m_items[i].SetOpen(m_bOpen, DoorDirX, DoorDirY);
            }
        }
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
}
