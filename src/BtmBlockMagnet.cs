using UnityEngine;

/// <summary>
/// A device that pulls, while it works, the first block in front of it whose material a magnet
/// attracts: the block (with its group) flies toward the magnet one cell at a time and is held
/// there, neither falling nor taken elsewhere by another move. A trail of circles shows the pull
/// (Magnet* in the gameplay table).
/// </summary>
public class BtmBlockMagnet : OrientedBlockWithSwitchElectricBase, IBlockMoveHandler
{
    public CircleTrailItem TrailItemPrefab;

    /// <summary>
    /// Cells in front of the magnet it reaches; 0 for no limit.
    /// </summary>
    [SerializeField]
    protected int m_range = 10;

    protected BtmBlockBase m_target;
    protected CircleTrail m_trail;

    private static readonly BtmLevel.IsActorFilteredDelegate s_throughFilter = _isPullGoingThrough;

    //////////
    public override void Start()
    {
        base.Start();
        if (m_level != null && !m_level.IsInEditMode())
        {
            m_trail = new CircleTrail(this, TrailItemPrefab);
            BtmGameplayTable table = BtmGameplayTable.Current;
            m_trail.SetParams(table.MagnetNumTrailItemPerCell, table.MagnetShiftSpeed, table.MagnetMinMaxScale, table.MagnetMinMaxScaleOffset, table.MagnetMinMaxScaleOffsetSpeeds, null);
            _registerBlockMove();
        }
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (!_isSimulating())
        {
            return;
        }
        // A standing target is pulled on; a flying one is carried on by HandleBlockMove.
        if (m_target != null && m_target.Standing && !_isNextToMagnet(m_target))
        {
            m_target.MagnetMove(-DeviceDirX, -DeviceDirY);
        }
        if (m_trail != null)
        {
            m_trail.Update();
        }
    }

    //////////
    /// <summary>
    /// The pull reaches the first actor in front of the magnet: the target when a magnet takes it.
    /// </summary>
    protected BtmBlockBase _findTarget()
    {
        if (!m_bActivated || !m_bAlive || m_bInInventory)
        {
            return null;
        }
        BtmBlockBase block = m_level.GetFirstActorInDirection(GlobalLiID, GlobalCoID, DeviceDirX, DeviceDirY, this, m_range, s_throughFilter, true) as BtmBlockBase;
        if (block == null || !block.isAlive || block.AlwaysStatic || !_isAttracted(block))
        {
            return null;
        }
        return block;
    }

    //////////
    protected bool _isAttracted(BtmBlockBase _block)
    {
        BtmMaterialPalette rules = _materialRules();
        return rules != null ? rules.CanBeMagnetAttracted(_block.Material) : _block.Material == eMaterial.Iron;
    }

    //////////
    private static bool _isPullGoingThrough(ActorBase _actor)
    {
        return _actor.Material == eMaterial.Fence;
    }

    //////////
    protected bool _isNextToMagnet(BtmBlockBase _block)
    {
        return _block.GlobalCoID == GlobalCoID + DeviceDirX && _block.GlobalLiID == GlobalLiID + DeviceDirY;
    }

    //////////
    protected void _setTarget(BtmBlockBase _targetOrNil)
    {
        if (m_target == _targetOrNil)
        {
            return;
        }
        m_target = _targetOrNil;
        if (m_trail == null)
        {
            return;
        }
        if (m_target != null)
        {
            m_trail.SetTarget(m_target, 0, 0, 0, 0);
            m_trail.Show();
        }
        else
        {
            m_trail.Hide(true);
        }
    }

    //////////
    protected override void _onActivatedChanged(bool _bActivated)
    {
        base._onActivatedChanged(_bActivated);
        if (!_bActivated)
        {
            _setTarget(null);
        }
    }

    #region block move handler

    //////////
    public override void UpdateHandleBlockMoveArea()
    {
        _setTarget(_findTarget());
    }

    //////////
    /// <summary>
    /// The target goes toward the magnet: any other move of it is held.
    /// </summary>
    public bool CanHandleBlockMove(BtmBlockBase _block, MoveInfo _moveInfo, out int _dirx, out int _diry)
    {
        if (m_bActivated && _block != null && _block == m_target)
        {
            _dirx = -DeviceDirX;
            _diry = -DeviceDirY;
            return true;
        }
        _dirx = 0;
        _diry = 0;
        return false;
    }

    //////////
    public void HandleBlockMove(BtmBlockBase _block, int _dirx, int _diry)
    {
        if (_block == m_target && !_isNextToMagnet(_block))
        {
            _block.MagnetMove(_dirx, _diry, true);
        }
    }

    #endregion

    #region block life

    //////////
    protected override void OnGppDestroy()
    {
        base.OnGppDestroy();
        _setTarget(null);
        _unregisterBlockMove();
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        _registerBlockMove();
    }

    #endregion
}
