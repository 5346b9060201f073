using UnityEngine;

/// <summary>
/// The level's exit: listed by the level (BtmLevel.RegisterExit, which the publishing check
/// counts). The robot that stops on it is grabbed and the level ends, when the level's goal lets
/// the exit count (see Psychobot.ExitCounts).
/// </summary>
public class PortalExit : ActorBase
{
    private bool m_bRegisteredExit = false;

    //////////
    public override void Init()
    {
        base.Init();
        if (m_level != null && !m_bRegisteredExit)
        {
            m_bRegisteredExit = true;
            m_level.RegisterExit(this);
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
    protected override void OnGppDestroy()
    {
        _unregisterExit();
        base.OnGppDestroy();
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        if (m_level != null && !m_bRegisteredExit)
        {
            m_bRegisteredExit = true;
            m_level.RegisterExit(this);
        }
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        _unregisterExit();
        base.OnEditiorDestroyed();
    }

    //////////
    public override void DestroyImmediate()
    {
        _unregisterExit();
        base.DestroyImmediate();
    }

    //////////
    protected override void OnDestroy()
    {
        _unregisterExit();
        base.OnDestroy();
    }

    //////////
    private void _unregisterExit()
    {
        if (m_bRegisteredExit)
        {
            m_bRegisteredExit = false;
            if (m_level != null)
            {
                m_level.UnregisterExit(this);
            }
        }
    }
}
