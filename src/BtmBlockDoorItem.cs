using System;
using UnityEngine;

/// <summary>
/// A piece of a door (BtmBlockDoorBase). It never falls. When its door opens it gives way: it
/// leaves its cell and hides. When the door closes it takes its cell back, as soon as the cell is
/// free: until then it shows, shaking (DoorItemShake*), where it will close.
/// </summary>
public class BtmBlockDoorItem : BtmBlockBase
{
    protected bool m_bOpen;
    protected bool m_bClosing;
    protected int m_doorDirx;
    protected int m_doorDiry;
    protected float m_shakeTime;

    //////////
    public override bool AlwaysStatic
    {
        get { return true; }
    }

    //////////
    public override bool IsPlayerCollectable()
    {
        return false;
    }

    //////////
    /// <summary>
    /// The door opens (or closes); (_doorDirx, _doorDiry) is the door's direction.
    /// </summary>
    public void SetOpen(bool _bOpen, int _doorDirx, int _doorDiry)
    {
        m_doorDirx = _doorDirx;
        m_doorDiry = _doorDiry;
        if (_bOpen)
        {
            m_bOpen = true;
            m_bClosing = false;
            if (m_bAlive)
            {
                _unregister();
                Visible = false;
                TriggerCheckStickThisFrameAround();
            }
        }
        else if (m_bOpen)
        {
            m_bClosing = true;
            m_shakeTime = 0.0f;
            _tryClose();
        }
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (m_bClosing && _isSimulating())
        {
            _tryClose();
            if (m_bClosing)
            {
                _shake(Time.deltaTime);
            }
        }
    }

    //////////
    protected void _tryClose()
    {
        if (!m_bAlive)
        {
            return;
        }
        if (m_level.GetActorAt(m_layer, GlobalLiID, GlobalCoID) != null || m_level.GetPlayerAt(GlobalLiID, GlobalCoID) != null)
        {
            // Shown where it waits to close.
            Visible = true;
            return;
        }
        m_bOpen = false;
        m_bClosing = false;
        _moveVisual(m_x, m_y);
        Visible = true;
        _register();
        CheckGroupAffect();
    }

    //////////
    protected void _shake(float _dt)
    {
        BtmGameplayTable table = BtmGameplayTable.Current;
        m_shakeTime += _dt;
        float offset = Mathf.Sin(m_shakeTime * table.DoorItemShakeSpeed) * table.DoorItemShakeAmplitude;
        bool bAlong = table.DoorItemShakeAlongDir && (m_doorDirx != 0 || m_doorDiry != 0);
        _moveVisual(m_x + (bAlong ? m_doorDirx * offset : offset), m_y + (bAlong ? m_doorDiry * offset : 0.0f));
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        if (m_bOpen)
        {
            _unregister();
            Visible = false;
        }
    }

    #region rewind

    public new class FrameArchive : BtmBlockBase.FrameArchive
    {
        public bool open;
        public bool closing;

        public static new int sizeOf { get { return BtmBlockBase.FrameArchive.sizeOf + 2; } }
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
        frame.open = m_bOpen;
        frame.closing = m_bClosing;
    }

    //////////
    /// <summary>
    /// An open item is out of its cell: the base load registered it, it leaves again.
    /// </summary>
    public override void Load(object _frame)
    {
        base.Load(_frame);
        FrameArchive frame = (FrameArchive)_frame;
        m_bOpen = frame.open;
        m_bClosing = frame.closing;
        if (m_bOpen)
        {
            _unregister();
            Visible = false;
        }
    }

    #endregion
}
