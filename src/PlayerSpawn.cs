using UnityEngine;

/// <summary>
/// Where a robot starts the level. The level keeps the list of its spawns (the editor keeps one,
/// the publishing check wants one); the player manager makes the robot on it when the level is
/// loaded. A marker for the editor only: out of edit mode it leaves its layer and is not drawn.
/// </summary>
public class PlayerSpawn : ActorBase
{
    /// <summary>
    /// Which player starts here; Undetermined until the level gives the spawn a free id.
    /// </summary>
    public enum ePlayerID
    {
        Undetermined = -1,
        Player1 = 0,
        Player2 = 1,
    }

    [SerializeField, HideInInspector]
    protected ePlayerID m_playerID = ePlayerID.Undetermined;
    [SerializeField, HideInInspector]
    protected bool m_bStartLeft = false;

    private bool m_bAddedToLevel = false;

    //////////
    /// <summary>
    /// Giving an id takes it from any other spawn of the level that had it.
    /// </summary>
    [BtmEditorData("PlayerID", "The player that starts on this spawn")]
    public ePlayerID PlayerID
    {
        get { return m_playerID; }
        set
        {
            m_playerID = value;
            if (m_bAddedToLevel && m_level != null)
            {
                m_level.PlayerSpawnUndetermineConflictingSpawn(this);
            }
        }
    }

    //////////
    [BtmEditorData("StartLeft", "The robot starts facing left")]
    public bool StartLeft
    {
        get { return m_bStartLeft; }
        set { m_bStartLeft = value; }
    }

    //////////
    /// <summary>
    /// Joins the level's spawns and the player manager. A spawn the editor places removes the
    /// level's other spawns and takes a free player id.
    /// </summary>
    public override void Init()
    {
        base.Init();
        if (m_level == null)
        {
            return;
        }
        if (!m_bAddedToLevel)
        {
            m_bAddedToLevel = true;
            m_level.PlayerSpawnAdd(this);
            if (BtmMain.Instance != null && BtmMain.Instance.PlayerManager != null)
            {
                BtmMain.Instance.PlayerManager.RegisterSpawn(this);
            }
        }

        if (m_level.IsInEditMode())
        {
            if (!m_level.Loading)
            {
                m_level.PlayerSpawnEditorDestroyAllButThis(this);
            }
            m_level.PlayerSpawnAutoID(this);
        }
        else
        {
            // Out of edit mode the spawn would only hide what stands on its cell.
            Unregister();
            Visible = false;
        }
    }

    //////////
    /// <summary>
    /// The robot needs a free physics cell to start in.
    /// </summary>
    public override bool IsEditorInstantiatableAt(BtmLevel _level, BtmLayer.eBtmLayerType _layerID, int _li, int _co)
    {
        return base.IsEditorInstantiatableAt(_level, _layerID, _li, _co)
            && _level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, _li, _co) == null;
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
        _leaveLevel();
        base.OnEditiorDestroyed();
    }

    //////////
    public override void DestroyImmediate()
    {
        _leaveLevel();
        base.DestroyImmediate();
    }

    //////////
    protected override void OnDestroy()
    {
        _leaveLevel();
        base.OnDestroy();
    }

    //////////
    private void _leaveLevel()
    {
        if (!m_bAddedToLevel)
        {
            return;
        }
        m_bAddedToLevel = false;
        if (m_level != null)
        {
            m_level.PlayerSpawnRemove(this);
        }
        if (BtmMain.Instance != null && BtmMain.Instance.PlayerManager != null)
        {
            BtmMain.Instance.PlayerManager.UnregisterSpawn(this);
        }
    }
}
