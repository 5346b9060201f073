using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mouth of a pipe network, made of pipe so that the pipes around link to it. A block that
/// comes into the cell in front of the mouth, moving toward it, is swallowed: it travels through the
/// linked pipes (each swells as it passes, PipeTimeMove a pipe) to the nearest other entrance and
/// comes out in front of that one's mouth, as soon as that cell is free. Only a block alone in its
/// group goes in. No rewind key frame is taken while it travels.
/// </summary>
public class BtmBlockPipeEntrance : BtmBlockBase, IBlockMoveHandler
{
    [SerializeField, HideInInspector]
    protected eDirection m_orientation = eDirection.North;

    // the block travelling from this entrance, the pipes on its way and where it comes out
    protected BtmBlockBase m_traveller;
    protected List<BtmBlockPipe> m_travelPipes = new List<BtmBlockPipe>();
    protected BtmBlockPipeEntrance m_travelExit;
    protected float m_travelTime;
    protected int m_travelShaken;

    #region editor data

    [BtmEditorDataAttribute("Orientation", "Direction the mouth of the pipe faces")]
    public eDirection Orientation
    {
        get { return m_orientation; }
        set
        {
            m_orientation = ((int)value >= 0 && value < eDirection.Unknown) ? value : eDirection.North;
            VisualBase.localEulerAngles = new Vector3(0.0f, 0.0f, (float)(System.Math.Atan2(-MouthDirX, MouthDirY) * 180.0 / System.Math.PI));
        }
    }

    #endregion

    //////////
    protected int MouthDirX
    {
        get { return Neighbour[(int)m_orientation, 0]; }
    }

    protected int MouthDirY
    {
        get { return Neighbour[(int)m_orientation, 1]; }
    }

    //////////
    protected override void Awake()
    {
        base.Awake();
        // A piece of the pipe network: the pipes link toward pipe material.
        m_material = eMaterial.Pipe;
    }

    //////////
    public override void Start()
    {
        base.Start();
        Orientation = m_orientation;
        _registerBlockMove();
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (m_traveller != null && _isSimulating())
        {
            _updateTravel(Time.deltaTime);
        }
    }

    #region travel

    //////////
    /// <summary>
    /// Takes the block in if a way leads to another entrance.
    /// </summary>
    protected void _swallow(BtmBlockBase _block)
    {
        if (m_traveller != null || !m_bAlive || m_bInInventory || _block.AlwaysStatic || !_block.isAlive || _block.isInInventory)
        {
            return;
        }
        if (_block.Group != null && _block.Group.Count > 1)
        {
            return;
        }
        if (!_findWay())
        {
            return;
        }
        if (_block.Group != null)
        {
            _block.Group.RemoveFromGroup(_block);
        }
        m_traveller = _block;
        m_travelTime = 0.0f;
        m_travelShaken = 0;
        _block.isInInventory = true;
        _block.Unregister();
        _block.Visible = false;
        m_level.BlockManager.BeginPipeMoveHandling();
        // What leaned on the block checks its support again.
        TriggerCheckStickThisFrameAround();
    }

    //////////
    /// <summary>
    /// The shortest way through linked pipes to another entrance (breadth first over the cells).
    /// </summary>
    protected bool _findWay()
    {
        m_travelPipes.Clear();
        m_travelExit = null;
        Dictionary<ActorBase, ActorBase> cameFrom = new Dictionary<ActorBase, ActorBase>();
        Queue<ActorBase> open = new Queue<ActorBase>();
        cameFrom[this] = null;
        open.Enqueue(this);
        while (open.Count > 0)
        {
            ActorBase current = open.Dequeue();
            BtmBlockPipe currentPipe = current as BtmBlockPipe;
            for (int dirId = 0; dirId < (int)eDir.Count; ++dirId)
            {
                if (current == this ? dirId == (int)m_orientation : (currentPipe == null || !currentPipe.IsLinked(dirId)))
                {
                    continue;
                }
                ActorBase next = m_level.GetActorAt(m_layer, current.GlobalLiID + Neighbour[dirId, 1], current.GlobalCoID + Neighbour[dirId, 0]);
                if (next == null || cameFrom.ContainsKey(next) || !next.isAlive)
                {
                    continue;
                }
                BtmBlockPipe pipe = next as BtmBlockPipe;
                BtmBlockPipeEntrance exit = next as BtmBlockPipeEntrance;
                if (exit != null && (int)exit.m_orientation != (dirId ^ 1))
                {
                    // Reached from behind or the side, not through its mouth.
                    for (ActorBase step = current; step != this; step = cameFrom[step])
                    {
                        m_travelPipes.Insert(0, (BtmBlockPipe)step);
                    }
                    m_travelExit = exit;
                    return true;
                }
                if (pipe != null && !pipe.IsMoving() && pipe.IsLinked(dirId ^ 1))
                {
                    cameFrom[next] = current;
                    open.Enqueue(next);
                }
            }
        }
        return false;
    }

    //////////
    protected void _updateTravel(float _dt)
    {
        m_travelTime += _dt;
        float timePerPipe = Mathf.Max(0.0001f, BtmGameplayTable.Current.PipeTimeMove);
        int reached = Mathf.Min(m_travelPipes.Count, Mathf.FloorToInt(m_travelTime / timePerPipe) + 1);
        while (m_travelShaken < reached)
        {
            if (m_travelPipes[m_travelShaken] != null)
            {
                m_travelPipes[m_travelShaken].Shake();
            }
            ++m_travelShaken;
        }
        if (m_travelTime < timePerPipe * (m_travelPipes.Count + 1))
        {
            return;
        }
        // Out in front of the exit's mouth once that cell is free.
        if (m_travelExit == null || !m_travelExit.isAlive)
        {
            m_travelExit = this;
        }
        int li = m_travelExit.GlobalLiID + m_travelExit.MouthDirY;
        int co = m_travelExit.GlobalCoID + m_travelExit.MouthDirX;
        if (m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, li, co) != null || m_level.GetPlayerAt(li, co) != null)
        {
            return;
        }
        float x, y;
        BtmGridUtil.SnapToGrid(li, co, out x, out y);
        BtmBlockBase block = m_traveller;
        _endTravel();
        block.RejectFromInventory(m_travelExit, x, y);
    }

    //////////
    protected void _endTravel()
    {
        if (m_traveller == null)
        {
            return;
        }
        m_traveller = null;
        m_travelPipes.Clear();
        if (m_level != null && m_level.BlockManager != null)
        {
            m_level.BlockManager.EndPipeMoveHandling();
        }
    }

    #endregion

    #region block move handler

    //////////
    /// <summary>
    /// A block in front of the mouth moving toward it goes in.
    /// </summary>
    public bool CanHandleBlockMove(BtmBlockBase _block, MoveInfo _moveInfo, out int _dirx, out int _diry)
    {
        _dirx = -MouthDirX;
        _diry = -MouthDirY;
        if (_block != null && _block != this && _moveInfo != null && m_bAlive
            && _moveInfo.dirx == _dirx && _moveInfo.diry == _diry
            && _block.GlobalCoID == GlobalCoID + MouthDirX && _block.GlobalLiID == GlobalLiID + MouthDirY)
        {
            return true;
        }
        _dirx = 0;
        _diry = 0;
        return false;
    }

    //////////
    public void HandleBlockMove(BtmBlockBase _block, int _dirx, int _diry)
    {
        if (_dirx == -MouthDirX && _diry == -MouthDirY)
        {
            _swallow(_block);
        }
    }

    #endregion

    #region block life

    //////////
    public override bool IsEditorOrientable()
    {
        return true;
    }

    //////////
    public override void OnEditorOrientate(int _dirx, int _diry)
    {
        Orientation = (eDirection)DirIdFromDirxDiry(_dirx, _diry);
    }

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
    protected override void OnDestroy()
    {
        _endTravel();
        base.OnDestroy();
    }

    //////////
    /// <summary>
    /// A travel is never archived (no key frame is taken during one): the rewind drops it and the
    /// block's own archive puts it back.
    /// </summary>
    public override void PreLoad()
    {
        _endTravel();
        base.PreLoad();
    }

    #endregion
}
