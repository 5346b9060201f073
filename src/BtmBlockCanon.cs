using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A device that shoots the block standing in front of it: the block (with its group) flies along
/// the canon's direction until something stops it, a canon shield around it and a trail of circles
/// (Canon* in the gameplay table) behind it. What the block breaks into is destroyed if the
/// material rules let a canon slide break it, and the block itself is destroyed by what destroys
/// canon projectiles (DestroyCanonProjectile). In Auto mode it shoots, while it works, every
/// CanonTimeReject; in Manu mode when the player touches it; in Multi mode like Auto, without
/// waiting for the last block to stop.
/// </summary>
public class BtmBlockCanon : OrientedBlockWithSwitchElectricBase, IBlockMoveHandler
{
    public Canon m_canonOrNil;
    public CircleTrailItem TrailItemPrefab;

    [SerializeField, HideInInspector]
    protected Canon.eMode m_mode = Canon.eMode.Auto;

    protected List<BtmBlockBase> m_projectiles = new List<BtmBlockBase>();
    protected float m_reloadTime;
    protected CircleTrail m_trail;
    protected bool m_bEmptyShown;

    //////////
    [BtmEditorDataAttribute("Mode", "Auto: shoots by itself, Manu: when touched, Multi: by itself, several blocks at once")]
    public Canon.eMode Mode
    {
        get { return m_mode; }
        set
        {
            m_mode = value;
            _showCenter(true);
        }
    }

    //////////
    public override void Start()
    {
        base.Start();
        if (m_level != null && !m_level.IsInEditMode())
        {
            m_trail = new CircleTrail(this, TrailItemPrefab);
            BtmGameplayTable table = BtmGameplayTable.Current;
            m_trail.SetParams(table.CanonNumTrailItemPerCell, table.CanonShiftSpeed, table.CanonMinMaxScale, table.CanonMinMaxScaleOffset, table.CanonMinMaxScaleOffsetSpeeds, table.CanonFadeCurve);
            _registerBlockMove();
        }
        _showCenter(true);
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (!_isSimulating())
        {
            return;
        }
        m_reloadTime -= Time.deltaTime;
        _updateProjectiles();
        if (m_mode != Canon.eMode.Manu && m_bActivated && m_reloadTime <= 0.0f && (m_mode == Canon.eMode.Multi || m_projectiles.Count == 0))
        {
            _shoot();
        }
        _showCenter(false);
        if (m_trail != null)
        {
            m_trail.Update();
        }
    }

    #region shots

    //////////
    /// <summary>
    /// The block in front of the canon, if it can be shot.
    /// </summary>
    protected BtmBlockBase _frontBlock()
    {
        if (m_level == null)
        {
            return null;
        }
        BtmBlockBase block = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, GlobalLiID + DeviceDirY, GlobalCoID + DeviceDirX) as BtmBlockBase;
        // A block stuck to the canon would take the canon with it.
        if (block == null || block == this || !block.isAlive || !block.Standing || block.AlwaysStatic || m_projectiles.Contains(block) || (m_group != null && block.Group == m_group))
        {
            return null;
        }
        return block;
    }

    //////////
    protected void _shoot()
    {
        BtmBlockBase block = _frontBlock();
        if (block == null)
        {
            return;
        }
        block.MagnetMove(DeviceDirX, DeviceDirY);
        if (block.State != BtmBlockBase.eBlockState.BS_MagnetGroupFlying)
        {
            return;
        }
        m_projectiles.Add(block);
        m_reloadTime = BtmGameplayTable.Current.CanonTimeReject;
        if (BtmMain.Instance != null && BtmMain.Instance.RejectCanonShieldManager != null)
        {
            BtmMain.Instance.RejectCanonShieldManager.StartCanonShield(block, m_orientation);
        }
        if (m_canonOrNil != null && m_canonOrNil.AnimationPlayer != null && m_canonOrNil.AnimationPlayer.nodeShoot != null && m_canonOrNil.AnimationPlayer.nodeShoot.animation != null)
        {
            m_canonOrNil.AnimationPlayer.Play(m_canonOrNil.AnimationPlayer.nodeShoot);
        }
        if (m_trail != null)
        {
            m_trail.SetTarget(block, 0, 0, 0, 0);
            m_trail.Show();
        }
    }

    //////////
    /// <summary>
    /// A projectile destroyed or taken on its way is given up.
    /// </summary>
    protected void _updateProjectiles()
    {
        for (int i = m_projectiles.Count - 1; i >= 0; --i)
        {
            BtmBlockBase block = m_projectiles[i];
            if (block != null && block.isAlive && !block.isInInventory)
            {
                continue;
            }
            m_projectiles.RemoveAt(i);
            if (block != null)
            {
                _endFlight(block);
            }
        }
    }

    //////////
    protected void _hit(BtmBlockBase _block)
    {
        ActorBase hit = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, _block.GlobalLiID + DeviceDirY, _block.GlobalCoID + DeviceDirX);
        if (hit == null || hit == _block)
        {
            return;
        }
        BtmMaterialPalette rules = _materialRules();
        if (rules != null && !hit.AlwaysStatic && rules.CanBeDestroyedByCanonSlide(hit.Material))
        {
            hit.GppDestroyEndFrame();
        }
        if (hit.DestroyCanonProjectile())
        {
            _block.GppDestroyEndFrame();
        }
    }

    //////////
    protected void _endFlight(BtmBlockBase _block)
    {
        if (BtmMain.Instance != null && BtmMain.Instance.RejectCanonShieldManager != null)
        {
            BtmMain.Instance.RejectCanonShieldManager.StopShield(_block);
        }
        if (m_trail != null)
        {
            if (m_projectiles.Count > 0)
            {
                m_trail.SetTarget(m_projectiles[m_projectiles.Count - 1], 0, 0, 0, 0);
            }
            else
            {
                m_trail.Hide(true);
            }
        }
    }

    //////////
    /// <summary>
    /// Plays the centre of the canon for its mode and whether a block waits in front of it.
    /// </summary>
    protected void _showCenter(bool _bForce)
    {
        if (m_canonOrNil == null || m_canonOrNil.CenterAnimSprite == null)
        {
            return;
        }
        bool bEmpty = _frontBlock() == null;
        if (_bForce || bEmpty != m_bEmptyShown)
        {
            m_bEmptyShown = bEmpty;
            m_canonOrNil.PlayCenterAnim(m_mode, bEmpty);
        }
    }

    #endregion

    #region manual shots

    //////////
    public override bool NeedInputFocus()
    {
        return m_mode == Canon.eMode.Manu && m_level != null && !m_level.IsInEditMode() && m_bAlive && !m_bInInventory;
    }

    //////////
    public override void OnInputFocusBegin()
    {
        base.OnInputFocusBegin();
        if (_isSimulating() && m_bActivated && m_projectiles.Count == 0 && _frontBlock() != null)
        {
            if (BtmRewind.instance != null)
            {
                BtmRewind.instance.MarkLastFrameAsKeyFrame();
            }
            _shoot();
        }
        if (m_level != null)
        {
            m_level.ReleaseInputFocus(this, true);
        }
    }

    #endregion

    #region block move handler

    //////////
    /// <summary>
    /// A projectile goes on along the canon's direction: it neither falls nor turns on its way.
    /// </summary>
    public bool CanHandleBlockMove(BtmBlockBase _block, MoveInfo _moveInfo, out int _dirx, out int _diry)
    {
        if (_block != null && m_projectiles.Contains(_block))
        {
            _dirx = DeviceDirX;
            _diry = DeviceDirY;
            return true;
        }
        _dirx = 0;
        _diry = 0;
        return false;
    }

    //////////
    /// <summary>
    /// The projectile reached a cell: on it goes, or, stopped, it hits what is in front of it.
    /// </summary>
    public void HandleBlockMove(BtmBlockBase _block, int _dirx, int _diry)
    {
        _block.MagnetMove(_dirx, _diry, true);
        if (_block.State != BtmBlockBase.eBlockState.BS_MagnetGroupFlying && m_projectiles.Remove(_block))
        {
            _hit(_block);
            _endFlight(_block);
        }
    }

    #endregion

    #region block life

    //////////
    protected void _dropProjectiles()
    {
        for (int i = m_projectiles.Count - 1; i >= 0; --i)
        {
            BtmBlockBase block = m_projectiles[i];
            m_projectiles.RemoveAt(i);
            if (block != null)
            {
                _endFlight(block);
            }
        }
    }

    //////////
    protected override void OnGppDestroy()
    {
        base.OnGppDestroy();
        _dropProjectiles();
        _unregisterBlockMove();
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        _registerBlockMove();
    }

    //////////
    /// <summary>
    /// Flights are not archived: the rewind puts the blocks back where they were.
    /// </summary>
    public override void PreLoad()
    {
        _dropProjectiles();
        base.PreLoad();
    }

    #endregion
}
