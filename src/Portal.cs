using UnityEngine;

/// <summary>
/// A teleporter: portals of the same channel are linked two by two (BtmPortalManager pairs them).
/// The robot that stops on a portal is grabbed by it and comes out of the linked one; a slime that
/// walks through the middle of a portal is sent to the linked one. Which of them a portal takes is
/// set by its prefab (Portal, PortalSlime, PortalPsychobot palette slots).
/// </summary>
public class Portal : ActorBase
{
    public enum ePortalFilter
    {
        All,
        Slime,
        Psychobot,
    }

    /// <summary>
    /// The actors this portal takes.
    /// </summary>
    public ePortalFilter Filter = ePortalFilter.All;

    [SerializeField, HideInInspector]
    protected int m_channel = 0;

    private bool m_bInManager = false;

    //////////
    [BtmEditorData("Channel", "Portals of the same channel are linked two by two")]
    public int Channel
    {
        get { return m_channel; }
        set { m_channel = value; }
    }

    //////////
    /// <summary>
    /// The portal linked to this one, null while it has none.
    /// </summary>
    public Portal Destination
    {
        get
        {
            if (m_level == null || m_level.PortalManager == null)
            {
                return null;
            }
            return m_level.PortalManager.GetLinkedPortal(this);
        }
    }

    //////////
    public bool Accepts(ActorBase _actor)
    {
        switch (Filter)
        {
            case ePortalFilter.Slime:
                return _actor is Slime;
            case ePortalFilter.Psychobot:
                return _actor is Psychobot;
        }
        return _actor is Slime || _actor is Psychobot;
    }

    //////////
    public override void Init()
    {
        base.Init();
        if (m_level != null && !m_bInManager && m_level.PortalManager != null)
        {
            m_bInManager = true;
            m_level.PortalManager.Register(this);
        }
    }

    //////////
    /// <summary>
    /// Sends on a slime that reaches the middle of the portal. The slime's own teleport cooldown
    /// keeps the linked portal from sending it straight back.
    /// </summary>
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (m_bPaused || !m_bAlive || m_level == null || m_level.IsInEditMode())
        {
            return;
        }
        Slime slime = m_level.GetSlimeAt(GlobalLiID, GlobalCoID);
        if (slime == null || !slime.isAlive || !slime.Visible || !Accepts(slime))
        {
            return;
        }
        if (Mathf.Abs(slime.x - m_x) > Mathf.Abs(slime.MoveDx) + 0.001f || Mathf.Abs(slime.y - m_y) > 0.01f)
        {
            return;
        }
        Portal destination = Destination;
        if (destination != null && destination != this)
        {
            slime.Teleport(destination.GlobalLiID, destination.GlobalCoID);
        }
    }

    //////////
    public override bool IsPlayerCanPassThrough()
    {
        return true;
    }

    //////////
    public override bool IsPlayerCanCollectThrough()
    {
        return true;
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        _leaveManager();
        base.OnEditiorDestroyed();
    }

    //////////
    public override void DestroyImmediate()
    {
        _leaveManager();
        base.DestroyImmediate();
    }

    //////////
    protected override void OnDestroy()
    {
        _leaveManager();
        base.OnDestroy();
    }

    //////////
    private void _leaveManager()
    {
        if (m_bInManager)
        {
            m_bInManager = false;
            if (m_level != null && m_level.PortalManager != null)
            {
                m_level.PortalManager.Unregister(this);
            }
        }
    }
}
