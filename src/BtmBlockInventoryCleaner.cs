/*
 * Runs only in play: Start builds the trail, and without it TacUpdate returns at once. Each tick
 * TacUpdate picks a robot beside the block that holds items, keeps it in m_cleaning with its own
 * timer, and pops one item per interval; PreLoad clears that state.
 */
using UnityEngine;

/// <summary>
/// Empties the robot's inventory: while the robot stands beside it, the block on top of the
/// inventory is taken away (destroyed) every CleanerInventorySlotCleanTime, a trail of circles
/// (Cleaner* in the gameplay table) running between them.
/// </summary>
public class BtmBlockInventoryCleaner : BtmBlockBase
{
    public CircleTrailItem TrailItemPrefab;

    protected CircleTrail m_trail;
    protected Psychobot m_cleaning;
    protected float m_cleanTime;

    //////////
    public override void Start()
    {
        base.Start();
        if (m_level != null && !m_level.IsInEditMode())
        {
            m_trail = new CircleTrail(this, TrailItemPrefab);
            BtmGameplayTable table = BtmGameplayTable.Current;
            m_trail.SetParams(table.CleanerNumTrailItemPerCell, table.CleanerShiftSpeed, table.CleanerMinMaxScale, table.CleanerMinMaxScaleOffset, table.CleanerMinMaxScaleOffsetSpeeds, table.CleanerFadeCurve);
        }
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (!_isSimulating() || m_trail == null)
        {
            return;
        }
        Psychobot player = (m_bAlive && !m_bInInventory) ? _playerBeside() : null;
        // A robot with an empty inventory counts as absent, so once its last item is gone the
        // trail hides.
        if (player != null && !player.Inventory.HaveItem())
        {
            player = null;
        }
        // A change of target, or losing it, restarts the timer, so a new robot gets a full
        // interval before its first item goes.
        if (player != m_cleaning)
        {
            m_cleaning = player;
            m_cleanTime = 0.0f;
            if (player != null)
            {
                m_trail.SetTarget(player, 0, 0, 0, 0);
                m_trail.Show();
            }
            else
            {
                m_trail.Hide(true);
            }
        }
        if (m_cleaning == null)
        {
            return;
        }
        m_trail.Update();
        m_cleanTime += Time.deltaTime;
        if (m_cleanTime >= BtmGameplayTable.Current.CleanerInventorySlotCleanTime)
        {
            m_cleanTime = 0.0f;
            // One item per interval, the last one pushed; nothing is destroyed when the pop gives
            // null.
            ActorBase cleaned = m_cleaning.Inventory.PopLastActor();
            if (cleaned != null)
            {
                cleaned.GppDestroy();
            }
        }
    }

    //////////
    protected Psychobot _playerBeside()
    {
        // Cells are checked in eDir order, and the first robot found wins.
        for (int i = 0; i < (int)eDir.Count; ++i)
        {
            Psychobot player = m_level.GetPlayerAt(GlobalLiID + Neighbour[i, 1], GlobalCoID + Neighbour[i, 0]);
            if (player != null)
            {
                return player;
            }
        }
        return null;
    }

    //////////
    public override void PreLoad()
    {
        // With the target forgotten, the next tick sees a robot beside the block as new, so it
        // shows the trail again and restarts the timer.
        m_cleaning = null;
        if (m_trail != null)
        {
            m_trail.Hide(true);
        }
        base.PreLoad();
    }
}
