/*
 * Keeps a bit mask of this pipe's links to neighbouring cells of pipe material, shows an arm
 * object for each linked side, and animates a swell when Shake is called. Links are rebuilt when
 * this pipe starts, is removed, destroyed, undestroyed or loaded, and most of these events also
 * make the adjacent BtmBlockPipe pieces rebuild theirs so both sides agree. Shake sets a timer and
 * TacUpdate drives the visual scale from it each frame until it runs out.
 */
using UnityEngine;

/// <summary>
/// A pipe piece. It links toward each neighbour made of pipe (pipes, pipe entrances) and shows an
/// arm on each linked side. What travels through it shakes it (Shake: its visual swells to
/// PipeScaleMove and back within PipeTimeMove), and the level tells its pipe shake listeners
/// (BtmBlockTrigger).
/// </summary>
public class BtmBlockPipe : BtmBlockBase
{
    /// <summary>
    /// Optional arms, shown on the linked sides.
    /// </summary>
    public Transform m_armN;
    public Transform m_armS;
    public Transform m_armW;
    public Transform m_armE;

    /// <summary>
    /// Bit i is set when the neighbour at Neighbour[i] is alive, of pipe material and not a moving
    /// block; for example, only direction id 2 linked gives 4.
    /// </summary>
    protected int m_linkMask;
    protected float m_shakeTime;
    /// <summary>
    /// Above zero while a shake runs; m_shakeTime keeps the full length so progress can be
    /// computed.
    /// </summary>
    protected float m_shakeTimeLeft;
    protected Vector3 m_visualRestScale = Vector3.one;

    //////////
    public bool IsLinked(int _dirId)
    {
        return (m_linkMask & (1 << _dirId)) != 0;
    }

    //////////
    public override void Start()
    {
        base.Start();
        m_visualRestScale = VisualBase.localScale;
        RecomputeLinks(null);
        // Own links first, then neighbouring pipes recompute so they also link back to this one.
        _relinkNeighbours(null);
    }

    //////////
    /// <summary>
    /// Something passes through the pipe: it swells a moment and the level tells its listeners.
    /// </summary>
    public void Shake()
    {
        // The rest scale is taken only when no shake is running; otherwise the swollen scale would
        // become the new rest.
        if (m_shakeTimeLeft <= 0.0f)
        {
            m_visualRestScale = VisualBase.localScale;
        }
        // Clamped above zero because TacUpdate divides by m_shakeTime; a shake during a shake
        // restarts the timer.
        m_shakeTime = Mathf.Max(0.0001f, BtmGameplayTable.Current.PipeTimeMove);
        m_shakeTimeLeft = m_shakeTime;
        if (m_level != null)
        {
            m_level.PipeShake(this);
        }
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (m_shakeTimeLeft > 0.0f)
        {
            m_shakeTimeLeft -= Time.deltaTime;
            if (m_shakeTimeLeft <= 0.0f)
            {
                m_shakeTimeLeft = 0.0f;
                VisualBase.localScale = m_visualRestScale;
            }
            else
            {
                // t runs from 0 to 1 and sin(t·π) rises from 0 to 1 and back, so with
                // PipeScaleMove 1.2 the scale is 1.2 at t 0.5 and about 1.14 at t 0.25.
                float t = 1.0f - m_shakeTimeLeft / m_shakeTime;
                float scale = Mathf.Lerp(1.0f, BtmGameplayTable.Current.PipeScaleMove, Mathf.Sin(t * Mathf.PI));
                VisualBase.localScale = m_visualRestScale * scale;
            }
        }
    }

    #region links

    //////////
    /// <summary>
    /// Links toward the neighbours made of pipe, leaving out _excludeOrNil (a pipe going away); a
    /// pipe on the move links to nothing.
    /// </summary>
    public void RecomputeLinks(ActorBase _excludeOrNil)
    {
        int mask = 0;
        // Missing level, dead, in inventory or moving gives mask 0, which hides every arm.
        if (m_level != null && m_bAlive && !m_bInInventory && !IsMoving())
        {
            for (int i = 0; i < (int)eDir.Count; ++i)
            {
                ActorBase neighbour = m_level.GetActorAt(m_layer, m_globalCellID.y + Neighbour[i, 1], m_globalCellID.x + Neighbour[i, 0]);
                if (neighbour == null || neighbour == this || neighbour == _excludeOrNil || !neighbour.isAlive || neighbour.Material != eMaterial.Pipe)
                {
                    continue;
                }
                // Actors that are not blocks link whenever they are pipe material; blocks link
                // only while not moving.
                BtmBlockBase block = neighbour as BtmBlockBase;
                if (block == null || !block.IsMoving())
                {
                    mask |= 1 << i;
                }
            }
        }
        m_linkMask = mask;
        _showArms();
    }

    //////////
    protected void _relinkNeighbours(ActorBase _excludeOrNil)
    {
        if (m_level == null)
        {
            return;
        }
        for (int i = 0; i < (int)eDir.Count; ++i)
        {
            BtmBlockPipe pipe = m_level.GetActorAt(m_layer, m_globalCellID.y + Neighbour[i, 1], m_globalCellID.x + Neighbour[i, 0]) as BtmBlockPipe;
            // Only BtmBlockPipe neighbours keep a mask; _excludeOrNil lets them ignore a pipe that
            // is leaving.
            if (pipe != null && pipe != this)
            {
                pipe.RecomputeLinks(_excludeOrNil);
            }
        }
    }

    //////////
    protected void _showArms()
    {
        _showArm(m_armN, (int)eDir.North);
        _showArm(m_armS, (int)eDir.South);
        _showArm(m_armW, (int)eDir.West);
        _showArm(m_armE, (int)eDir.East);
    }

    //////////
    private void _showArm(Transform _arm, int _dirId)
    {
        if (_arm != null)
        {
            // Both visible and linked are needed, so hiding the pipe hides all its arms.
            _arm.gameObject.SetActive(Visible && IsLinked(_dirId));
        }
    }

    #endregion

    #region block life

    //////////
    protected override void _onStateChange(eBlockState _previousState, eBlockState _nextState)
    {
        base._onStateChange(_previousState, _nextState);
        // On entering a removing state neighbours drop this pipe first; on leaving it, own links
        // are rebuilt before the neighbours'.
        if (IsRemovingState(_nextState) && !IsRemovingState(_previousState))
        {
            _relinkNeighbours(this);
            RecomputeLinks(null);
        }
        else if (IsRemovingState(_previousState) && !IsRemovingState(_nextState))
        {
            RecomputeLinks(null);
            _relinkNeighbours(null);
        }
    }

    //////////
    protected override void _onVisibilityChanged(bool _newVisibility)
    {
        base._onVisibilityChanged(_newVisibility);
        _showArms();
    }

    //////////
    protected override void OnGppDestroy()
    {
        base.OnGppDestroy();
        // Passing this makes the neighbours stop linking to the destroyed pipe.
        _relinkNeighbours(this);
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        RecomputeLinks(null);
        _relinkNeighbours(null);
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        // Neighbours are relinked, excluding this pipe, before the base teardown runs.
        _relinkNeighbours(this);
        base.OnEditiorDestroyed();
    }

    //////////
    public override void PostLoad(object _frame)
    {
        base.PostLoad(_frame);
        // This class saves no link mask, so it is rebuilt from the grid after a load.
        RecomputeLinks(null);
    }

    #endregion
}
