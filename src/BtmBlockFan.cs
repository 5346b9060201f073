using UnityEngine;

/// <summary>
/// A device that blows wind along its direction while it works (ZenritroWindArea): the wind tells
/// what it reaches about the air, pushes standing cloud blocks and carries flying blocks caught in
/// it, as a block move handler of the block manager. The fan shakes while it blows.
/// </summary>
public class BtmBlockFan : OrientedBlockWithSwitchElectricBase, IBlockMoveHandler
{
    public BeamImpact BeamImpactEndPrefab;
    public CircleTrailItem WindTrailItemPrefab;

    /// <summary>
    /// Optional transform that shakes while the fan blows.
    /// </summary>
    public Transform m_shakeRootOrNil;

    [SerializeField]
    protected int m_windRange = 10;
    [SerializeField]
    protected float m_windWidth = 1.0f;
    [SerializeField]
    protected Color m_windColor = Color.white;

    protected ZenritroWindArea m_windArea;
    protected float m_shakeTime;
    protected Vector3 m_shakeRootRest;

    //////////
    /// <summary>
    /// The wind of the fan, null outside a level.
    /// </summary>
    public ZenritroWindArea WindArea
    {
        get { return m_windArea; }
    }

    //////////
    public override void Start()
    {
        // The wind exists before the first activation is shown by the base.
        if (m_level != null && m_windArea == null)
        {
            m_windArea = new ZenritroWindArea(this, m_windWidth, Orientation, m_windRange, m_windColor, WindTrailItemPrefab);
            m_windArea.EditorPreview = m_level.IsInEditMode();
        }
        if (m_shakeRootOrNil != null)
        {
            m_shakeRootRest = m_shakeRootOrNil.localPosition;
        }
        base.Start();
        _registerBlockMove();
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        // The wind pushes blocks: it only blows in play, not in the editor.
        if (m_windArea != null && m_bActivated && !m_level.IsInEditMode())
        {
            m_windArea.Update();
            _updateShake(Time.deltaTime);
        }
    }

    //////////
    protected override void _onActivatedChanged(bool _bActivated)
    {
        base._onActivatedChanged(_bActivated);
        if (m_windArea != null)
        {
            if (_bActivated && !m_level.IsInEditMode())
            {
                m_windArea.Start();
            }
            else
            {
                m_windArea.Stop();
            }
        }
        if (!_bActivated && m_shakeRootOrNil != null)
        {
            m_shakeTime = 0.0f;
            m_shakeRootOrNil.localPosition = m_shakeRootRest;
        }
    }

    //////////
    protected override void _onOrientationChanged()
    {
        base._onOrientationChanged();
        if (m_windArea != null)
        {
            m_windArea.SetDir(Orientation);
        }
    }

    //////////
    private void _updateShake(float _dt)
    {
        if (m_shakeRootOrNil == null)
        {
            return;
        }
        BtmGameplayTable table = BtmGameplayTable.Current;
        m_shakeTime += _dt;
        float phase = m_shakeTime * table.BlockFanShakeSpeed;
        Vector2 amplitude = table.BlockFanShakeAmplitudeXY;
        m_shakeRootOrNil.localPosition = m_shakeRootRest + new Vector3(Mathf.Sin(phase) * amplitude.x, Mathf.Cos(phase) * amplitude.y, 0.0f);
    }

    #region block move handler

    //////////
    public override void UpdateHandleBlockMoveArea()
    {
        if (m_windArea != null && m_windArea.Visible)
        {
            m_windArea.UpdateHandleBlockMoveArea();
        }
    }

    //////////
    public bool CanHandleBlockMove(BtmBlockBase _block, MoveInfo _moveInfo, out int _dirx, out int _diry)
    {
        if (m_windArea == null || !m_windArea.Visible)
        {
            _dirx = 0;
            _diry = 0;
            return false;
        }
        return m_windArea.CanHandleBlockMove(_block, _moveInfo, out _dirx, out _diry);
    }

    //////////
    public void HandleBlockMove(BtmBlockBase _block, int _dirx, int _diry)
    {
        if (m_windArea != null)
        {
            m_windArea.HandleBlockMove(_block, _dirx, _diry);
        }
    }

    #endregion

    #region block life

    //////////
    protected override void OnGppDestroy()
    {
        base.OnGppDestroy();
        _unregisterBlockMove();
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        _registerBlockMove();
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        if (m_windArea != null)
        {
            m_windArea.Stop();
        }
        base.OnEditiorDestroyed();
    }

    #endregion
}
