using System;
using UnityEngine;

/// <summary>
/// An invisible marker that tells of a discovery (its TriggerEventType, which FaceblockPopup turns
/// into a popup) when the player reaches a cell within its range, or when a pipe within its range
/// shakes. It tells once per level.
/// </summary>
public class BtmBlockTrigger : InvisibleBlockBase, IPlayerGridAlignedListerner
{
    public static Action<TriggerEventType, Psychobot> onPlayerTrigger;

    [SerializeField, HideInInspector]
    protected TriggerEventType m_eventType = TriggerEventType.DiscoverFence;

    /// <summary>
    /// Cells counted on each axis from the trigger's cell: 1 takes the cell and the eight around it.
    /// </summary>
    [SerializeField]
    protected int m_range = 1;

    protected bool m_bTriggered;
    protected bool m_bListening;

    [BtmEditorDataAttribute("EventType", "Discovery told when the player comes by")]
    public TriggerEventType EventType
    {
        get { return m_eventType; }
        set { m_eventType = value; }
    }

    //////////
    public override void Start()
    {
        base.Start();
        if (m_level != null && !m_level.IsInEditMode() && !m_bListening)
        {
            m_bListening = true;
            m_level.Register(this);
            m_level.RegisterPipeShakeListener(this);
        }
    }

    //////////
    public void OnPlayerGridAlign(Psychobot _psychobot, int _li, int _co)
    {
        if (_inRange(_li, _co))
        {
            _trigger(_psychobot);
        }
    }

    //////////
    public void OnPipeShake(BtmBlockPipe _pipe)
    {
        if (_pipe != null && _inRange(_pipe.GlobalLiID, _pipe.GlobalCoID))
        {
            _trigger(m_level.Player);
        }
    }

    //////////
    protected bool _inRange(int _globalLi, int _globalCo)
    {
        return Mathf.Abs(_globalLi - GlobalLiID) <= m_range && Mathf.Abs(_globalCo - GlobalCoID) <= m_range;
    }

    //////////
    protected void _trigger(Psychobot _psychobot)
    {
        if (m_bTriggered || !m_bAlive)
        {
            return;
        }
        m_bTriggered = true;
        if (onPlayerTrigger != null)
        {
            onPlayerTrigger(m_eventType, _psychobot);
        }
    }

    //////////
    protected void _stopListening()
    {
        if (m_bListening)
        {
            m_bListening = false;
            if (m_level != null)
            {
                m_level.UnRegister(this);
                m_level.UnregisterPipeShakeListener(this);
            }
        }
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        _stopListening();
        base.OnEditiorDestroyed();
    }

    //////////
    protected override void OnDestroy()
    {
        _stopListening();
        base.OnDestroy();
    }
}
