using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows the robots of the loaded level and their spawns. When a level is loaded it takes the robot
/// the level data holds, or makes one on the level's spawn (player 1 first; without a spawn, on the
/// first free cell of the current screen, for the editor), hidden while editing. Answers the
/// questions the game asks about all players (portal grab, stuck, rewind-compatible state).
/// </summary>
public class BtmPlayerManager
{
    protected BtmMain m_main = null;
    protected List<Psychobot> m_players = new List<Psychobot>(2);
    protected List<PlayerSpawn> m_spawns = new List<PlayerSpawn>(2);

    //////////
    public BtmPlayerManager(BtmMain _main)
    {
        m_main = _main;
    }

    //////////
    /// <summary>
    /// The robot the game follows (the first one), null without a level.
    /// </summary>
    public Psychobot CurrentPlayer
    {
        get { return m_players.Count > 0 ? m_players[0] : null; }
    }

    #region registration

    //////////
    /// <summary>
    /// A robot made by the level data (not by this manager) reports itself.
    /// </summary>
    public void RegisterPlayer(Psychobot _player)
    {
        if (!m_players.Contains(_player))
        {
            m_players.Add(_player);
        }
    }

    //////////
    public void UnregisterPlayer(Psychobot _player)
    {
        m_players.Remove(_player);
    }

    //////////
    public void RegisterSpawn(PlayerSpawn _spawn)
    {
        if (!m_spawns.Contains(_spawn))
        {
            m_spawns.Add(_spawn);
        }
    }

    //////////
    public void UnregisterSpawn(PlayerSpawn _spawn)
    {
        m_spawns.Remove(_spawn);
    }

    #endregion

    #region level

    //////////
    public void OnLevelLoaded()
    {
        BtmLevel level = m_main.Level;
        if (level == null)
        {
            return;
        }

        // Only what belongs to this level counts; leftovers of a previous level are dropped.
        m_players.RemoveAll(p => !p || p.Level != level);
        m_spawns.RemoveAll(s => !s || s.Level != level);

        if (m_players.Count == 0)
        {
            Psychobot player = _createPlayer(level);
            if (player != null)
            {
                RegisterPlayer(player);
            }
        }

        if (level.IsInEditMode())
        {
            HidePlayers();
        }
    }

    //////////
    /// <summary>
    /// The level is about to be destroyed, and the robots with it.
    /// </summary>
    public void OnLevelUnloaded()
    {
        m_players.Clear();
        m_spawns.Clear();
        BtmAlimentaryStack.instance = null;
    }

    //////////
    private Psychobot _createPlayer(BtmLevel _level)
    {
        float px, py;
        bool bStartLeft = false;
        PlayerSpawn spawn = _getMainSpawn();
        if (spawn != null)
        {
            px = spawn.x;
            py = spawn.y;
            bStartLeft = spawn.StartLeft;
        }
        else if (!_getFirstFreeCell(_level, out px, out py))
        {
            return null;
        }

        Psychobot player = BtmFactory.CreateActor(BtmBlockPalette.PsychobotID, px, py, _level, BtmLayer.eBtmLayerType.BLT_Player, true, true) as Psychobot;
        if (player != null)
        {
            player.facingRight = !bStartLeft;
        }
        return player;
    }

    //////////
    /// <summary>
    /// Player 1's spawn, else the first one.
    /// </summary>
    private PlayerSpawn _getMainSpawn()
    {
        PlayerSpawn result = null;
        for (int i = 0; i < m_spawns.Count; ++i)
        {
            PlayerSpawn spawn = m_spawns[i];
            if (spawn.PlayerID == PlayerSpawn.ePlayerID.Player1)
            {
                return spawn;
            }
            if (result == null)
            {
                result = spawn;
            }
        }
        return result;
    }

    //////////
    private static bool _getFirstFreeCell(BtmLevel _level, out float _x, out float _y)
    {
        _x = 0.0f;
        _y = 0.0f;
        BtmLevelScreen screen = _level.CurrentScreen;
        if (screen == null)
        {
            return false;
        }
        BtmCellID cell = new BtmCellID(0, 0);
        if (!screen.GetFirstEmptyBlockID(BtmLayer.eBtmLayerType.BLT_Physics, ref cell, false))
        {
            return false;
        }
        BtmGridUtil.LocalCellIDtoGlobalCellID(screen, ref cell);
        BtmGridUtil.SnapToGrid(ref cell, out _x, out _y);
        return true;
    }

    #endregion

    #region queries

    //////////
    public Psychobot GetPlayerAt(int _globalLi, int _globalCo)
    {
        for (int i = 0; i < m_players.Count; ++i)
        {
            Psychobot player = m_players[i];
            if (player && player.isAlive && player.GlobalLiID == _globalLi && player.GlobalCoID == _globalCo)
            {
                return player;
            }
        }
        return null;
    }

    //////////
    /// <summary>
    /// Editing: the robots leave their layer and are not drawn.
    /// </summary>
    public void HidePlayers()
    {
        for (int i = 0; i < m_players.Count; ++i)
        {
            if (m_players[i])
            {
                m_players[i].Hide();
            }
        }
    }

    //////////
    public bool AnyPlayerPortalGrabbed
    {
        get
        {
            for (int i = 0; i < m_players.Count; ++i)
            {
                if (m_players[i] && m_players[i].PortalGrabbed)
                {
                    return true;
                }
            }
            return false;
        }
    }

    //////////
    public bool AnyPlayerStuck
    {
        get
        {
            for (int i = 0; i < m_players.Count; ++i)
            {
                if (m_players[i] && m_players[i].IsStuck())
                {
                    return true;
                }
            }
            return false;
        }
    }

    //////////
    public bool AnyPlayerInRewindIncompatibleState()
    {
        for (int i = 0; i < m_players.Count; ++i)
        {
            if (m_players[i] && m_players[i].IsInRewindIncompatibleState())
            {
                return true;
            }
        }
        return false;
    }

    #endregion
}
