using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block of paint: a block that comes to a cell beside it is turned into its paint material
/// (the material rules then apply to it: stick, fall, fly...). Static blocks, the void ground and
/// the collectables of the meta game keep their material. The rewind gives the painted blocks their
/// material back.
/// </summary>
public class BtmBlockPaint : BtmBlockBase, IBlockMoveHandler
{
    [SerializeField, HideInInspector]
    protected eMaterial m_paintMaterial = eMaterial.Wood;

    // the blocks painted, in order, with the material each had before
    protected List<BtmBlockBase> m_painted = new List<BtmBlockBase>();
    protected List<eMaterial> m_paintedFrom = new List<eMaterial>();

    //////////
    [BtmEditorDataAttribute("PaintMaterial", "The material the blocks coming next to it take")]
    public eMaterial PaintMaterial
    {
        get { return m_paintMaterial; }
        set { m_paintMaterial = value; }
    }

    //////////
    public override void Start()
    {
        base.Start();
        _registerBlockMove();
    }

    #region block move handler

    //////////
    /// <summary>
    /// A block that reached a cell beside the paint takes its material.
    /// </summary>
    public override bool CanTriggerMaterialChange(BtmBlockBase _block)
    {
        if (!m_bAlive || m_bInInventory || !m_bRegistered || _block == null || _block == this || !_block.isAlive)
        {
            return false;
        }
        int dx = _block.GlobalCoID - GlobalCoID;
        int dy = _block.GlobalLiID - GlobalLiID;
        if (dx * dx + dy * dy != 1)
        {
            return false;
        }
        eMaterial material = _block.Material;
        return material != m_paintMaterial && !_block.AlwaysStatic && !IsMaterialMetaGameCollectable(material);
    }

    //////////
    /// <summary>
    /// The paint never moves a block.
    /// </summary>
    public bool CanHandleBlockMove(BtmBlockBase _block, MoveInfo _moveInfo, out int _dirx, out int _diry)
    {
        _dirx = 0;
        _diry = 0;
        return false;
    }

    //////////
    public void HandleBlockMove(BtmBlockBase _block, int _dirx, int _diry)
    {
        if (_dirx == 0 && _diry == 0 && CanTriggerMaterialChange(_block))
        {
            m_painted.Add(_block);
            m_paintedFrom.Add(_block.Material);
            _applyMaterial(_block, m_paintMaterial);
        }
    }

    //////////
    /// <summary>
    /// Gives the block the material and the look of it, then lets it stick again by the new rules.
    /// </summary>
    protected void _applyMaterial(BtmBlockBase _block, eMaterial _material)
    {
        _block.Material = _material;
        int spriteId = -1;
        tk2dSprite sprite = _block.VisualBase.GetComponent<tk2dSprite>();
        if (sprite != null && m_level.ActorPalette != null && m_level.ActorPalette.GetMaterialSpriteId(_material, ref spriteId) && spriteId >= 0)
        {
            sprite.spriteId = spriteId;
        }
        if (_block.Registered && !m_level.IsInEditMode() && !_isRewindLoading())
        {
            _block.CheckGroupAffect();
            _block.TriggerCheckStickThisFrameAround();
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

    #endregion

    #region rewind

    public new class FrameArchive : BtmBlockBase.FrameArchive
    {
        public int paintedCount;

        public static new int sizeOf { get { return BtmBlockBase.FrameArchive.sizeOf + 4; } }
    }

    public override Type archiveType
    {
        get { return typeof(FrameArchive); }
    }

    public override int sizeOf
    {
        get { return FrameArchive.sizeOf; }
    }

    //////////
    public override void Save(object _frame)
    {
        base.Save(_frame);
        ((FrameArchive)_frame).paintedCount = m_painted.Count;
    }

    //////////
    /// <summary>
    /// The blocks painted after the frame get back the material they had.
    /// </summary>
    public override void Load(object _frame)
    {
        base.Load(_frame);
        int count = Mathf.Max(0, ((FrameArchive)_frame).paintedCount);
        for (int i = m_painted.Count - 1; i >= count; --i)
        {
            if (m_painted[i] != null)
            {
                _applyMaterial(m_painted[i], m_paintedFrom[i]);
            }
            m_painted.RemoveAt(i);
            m_paintedFrom.RemoveAt(i);
        }
    }

    #endregion
}
