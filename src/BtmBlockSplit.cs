using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A block that covers m_cellsWide x m_cellsHigh cells, the block itself in the bottom left one.
/// It splits itself into a BtmBlockSubActor for each other cell; the parts stick to each other and
/// to the block, so the group machinery moves them as one. The parts live and die with the block.
/// </summary>
public class BtmBlockSplit : BtmBlockBase
{
    [SerializeField]
    protected int m_cellsWide = 1;
    [SerializeField]
    protected int m_cellsHigh = 1;

    protected List<BtmBlockSubActor> m_parts;

    //////////
    protected int CellsWide
    {
        get { return Mathf.Max(1, m_cellsWide); }
    }

    protected int CellsHigh
    {
        get { return Mathf.Max(1, m_cellsHigh); }
    }

    //////////
    public override void Init()
    {
        base.Init();
        if (m_parts == null && m_level != null)
        {
            _createParts();
        }
    }

    //////////
    /// <summary>
    /// Makes a part on every other cell of the shape, stuck on its sides facing inside the shape
    /// (one flag of two facing sides is enough to hold them together).
    /// </summary>
    protected void _createParts()
    {
        m_parts = new List<BtmBlockSubActor>();
        for (int dli = 0; dli < CellsHigh; ++dli)
        {
            for (int dco = 0; dco < CellsWide; ++dco)
            {
                if (dli == 0 && dco == 0)
                {
                    continue;
                }
                GameObject partObject = new GameObject(name + " part " + dco + "," + dli);
                partObject.transform.parent = transform.parent;
                BtmBlockSubActor part = partObject.AddComponent<BtmBlockSubActor>();
                part.SetOwner(this);
                _setInnerSticks(part, dli, dco);
                float px, py;
                BtmGridUtil.SnapToGrid(GlobalLiID + dli, GlobalCoID + dco, out px, out py);
                part.Setup(m_level, m_layer, px, py, m_bAllowRegister);
                if (!m_bAlive)
                {
                    part.GppDestroy();
                }
                m_parts.Add(part);
            }
        }
    }

    //////////
    private void _setInnerSticks(ActorBase _cell, int _dli, int _dco)
    {
        if (_dli + 1 < CellsHigh) _cell.StickN = true;
        if (_dli > 0) _cell.StickS = true;
        if (_dco + 1 < CellsWide) _cell.StickE = true;
        if (_dco > 0) _cell.StickW = true;
    }

    //////////
    /// <summary>
    /// The part standing for a cell of the shape, the block itself for its own cell.
    /// </summary>
    public override ActorBase GetSubActorAt(int _globalLi, int _globalCo)
    {
        if (m_parts != null)
        {
            for (int i = 0; i < m_parts.Count; ++i)
            {
                BtmBlockSubActor part = m_parts[i];
                if (part != null && part.GlobalLiID == _globalLi && part.GlobalCoID == _globalCo)
                {
                    return part;
                }
            }
        }
        return this;
    }

    //////////
    /// <summary>
    /// Every cell of the shape must be free.
    /// </summary>
    public override bool IsEditorInstantiatableAt(BtmLevel _level, BtmLayer.eBtmLayerType _layerID, int _li, int _co)
    {
        for (int dli = 0; dli < CellsHigh; ++dli)
        {
            for (int dco = 0; dco < CellsWide; ++dco)
            {
                if (_level.GetActorAt(_layerID, _li + dli, _co + dco) != null)
                {
                    return false;
                }
            }
        }
        return true;
    }

    //////////
    /// <summary>
    /// The beam takes one cell: only a one-cell block can be taken.
    /// </summary>
    public override bool IsPlayerCollectable()
    {
        return CellsWide == 1 && CellsHigh == 1 && base.IsPlayerCollectable();
    }

    #region parts follow the block

    //////////
    protected override void OnGppDestroy()
    {
        base.OnGppDestroy();
        _forEachPart(_part => _part.GppDestroy());
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        _forEachPart(_part => _part.GppUndestroy());
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        base.OnEditiorDestroyed();
        _forEachPart(_part =>
        {
            _part.OnEditiorDestroyed();
            _part.DestroyEditor();
        });
        m_parts = null;
    }

    //////////
    public override void DestroyImmediate()
    {
        _forEachPart(_part => _part.DestroyImmediate());
        m_parts = null;
        base.DestroyImmediate();
    }

    //////////
    protected override void OnDestroy()
    {
        _forEachPart(_part => UnityEngine.Object.Destroy(_part.gameObject));
        m_parts = null;
        base.OnDestroy();
    }

    //////////
    private void _forEachPart(System.Action<BtmBlockSubActor> _action)
    {
        if (m_parts == null)
        {
            return;
        }
        for (int i = 0; i < m_parts.Count; ++i)
        {
            if (m_parts[i] != null)
            {
                _action(m_parts[i]);
            }
        }
    }

    #endregion
}
