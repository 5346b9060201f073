using System;
using UnityEngine;

/// <summary>
/// A block of the physics layer. It stands (or stands electrified), shakes a moment when it loses
/// its support, falls one cell at a time, flies with a magnet group or the wind, and is pulled away
/// by the robot's beam. Blocks stuck to each other by their stick flags (and the material rules) form
/// a BtmBlockGroup that the block manager moves as one: the group decides when its blocks shake,
/// fall or stand, each block then moves itself in its TacUpdate.
/// </summary>
public class BtmBlockBase : ActorBase
{
    public enum eBlockState
    {
        BS_Unkown = 0,
        BS_Standing,
        BS_Shaking,
        BS_Falling,
        BS_Electrified,
        BS_MagnetGroupFlying,
        BS_Attracting,
    }

    /// <summary>
    /// The glue drawn on the sides of a block that sticks: one sprite per side (the block's
    /// m_stickSprite fields), shown by its flag and kept just in front of the block.
    /// </summary>
    public class StickBehavior
    {
        public const float DepthOffset = -0.01f;

        private readonly BtmBlockBase m_owner;

        //////////
        public StickBehavior(BtmBlockBase _owner)
        {
            m_owner = _owner;
        }

        //////////
        public void UpdateStickCropAndCustomOffset()
        {
            _apply(m_owner.m_stickSpriteN, m_owner.StickN);
            _apply(m_owner.m_stickSpriteS, m_owner.StickS);
            _apply(m_owner.m_stickSpriteE, m_owner.StickE);
            _apply(m_owner.m_stickSpriteW, m_owner.StickW);
        }

        //////////
        private void _apply(Transform _stick, bool _bShown)
        {
            if (_stick == null)
            {
                return;
            }
            _stick.gameObject.SetActive(_bShown && m_owner.Visible);
            Vector3 p = _stick.position;
            p.z = m_owner.VisualBase.position.z + DepthOffset;
            _stick.position = p;
        }
    }

    public Transform m_stickSpriteN;
    public Transform m_stickSpriteS;
    public Transform m_stickSpriteE;
    public Transform m_stickSpriteW;

    protected StickBehavior m_stickBehavior;

    protected eBlockState m_state = eBlockState.BS_Unkown;
    protected int m_dirx;
    protected int m_diry;
    protected BtmBlockGroup m_group;
    protected float m_stateTime;

    // cell move in progress
    protected Vector2 m_moveFrom;
    protected float m_moveElapsed;
    protected float m_moveDx;
    protected float m_moveDy;

    protected bool m_bRegisteredBlockMove;
    protected BtmLevel m_collectedFromLevel;

    protected delegate void StateDelegate(float _dt);
    protected StateDelegate m_stateDelegate;

    #region properties

    public eBlockState State
    {
        get { return m_state; }
    }

    public bool Standing
    {
        get { return m_state == eBlockState.BS_Standing || m_state == eBlockState.BS_Electrified || m_state == eBlockState.BS_Unkown; }
    }

    public int Dirx
    {
        get { return m_dirx; }
    }

    public int Diry
    {
        get { return m_diry; }
    }

    public BtmBlockGroup Group
    {
        get { return m_group; }
        set { m_group = value; }
    }

    /// <summary>
    /// Whether a moving actor that meets this block now takes it as a contact (not while it is
    /// being pulled away).
    /// </summary>
    public bool CollisionCompatibleState
    {
        get { return m_bAlive && m_state != eBlockState.BS_Attracting && !m_bInInventory; }
    }

    /// <summary>
    /// Whether the beam may take the block now: it must be at rest in its cell.
    /// </summary>
    public bool GrabableState
    {
        get { return Standing && !IsAttracting() && m_bAlive; }
    }

    public bool CanFly
    {
        get
        {
            if (AlwaysStatic)
            {
                return false;
            }
            BtmMaterialPalette rules = _materialRules();
            return rules != null && rules.CanFly(m_material);
        }
    }

    /// <summary>
    /// Whether the block may fall when nothing holds it.
    /// </summary>
    public bool CanFall
    {
        get
        {
            if (AlwaysStatic)
            {
                return false;
            }
            BtmMaterialPalette rules = _materialRules();
            return rules == null || rules.CanFall(m_material);
        }
    }

    /// <summary>
    /// Set on the prefab, and always true for the void ground, which never moves.
    /// </summary>
    public override bool AlwaysStatic
    {
        get { return base.AlwaysStatic || IsConsideredAsVoidGround(); }
    }

    public override float MoveDx
    {
        get { return m_moveDx; }
    }

    public override float MoveDy
    {
        get { return m_moveDy; }
    }

    //////////
    public bool IsMoving()
    {
        switch (m_state)
        {
            case eBlockState.BS_Falling:
            case eBlockState.BS_MagnetGroupFlying:
            case eBlockState.BS_Attracting:
                return true;
        }
        return false;
    }

    //////////
    /// <summary>
    /// States in which the block leaves its place (neighbours relying on it must check again).
    /// </summary>
    public static bool IsRemovingState(eBlockState _state)
    {
        return _state == eBlockState.BS_Falling || _state == eBlockState.BS_MagnetGroupFlying || _state == eBlockState.BS_Attracting;
    }

    //////////
    public virtual bool IsConsideredAsVoidGround()
    {
        return m_material == eMaterial.VoidGlitch || m_material == eMaterial.VoidMecanic || m_material == eMaterial.VoidSlime || m_material == eMaterial.VoidWater;
    }

    //////////
    public virtual bool CanBeGrouped()
    {
        return m_bAlive && !m_bInInventory;
    }

    //////////
    /// <summary>
    /// A block at rest in its cell whose material the beam takes (memory blocks and keys always).
    /// </summary>
    public override bool IsPlayerCollectable()
    {
        if (!m_bAlive || m_bInInventory || AlwaysStatic || !Standing || m_attractor != null)
        {
            return false;
        }
        if (IsMaterialMetaGameCollectable(m_material))
        {
            return true;
        }
        BtmMaterialPalette rules = _materialRules();
        return rules == null || rules.CanBeBeamCollected(m_material);
    }

    #endregion

    #region life

    //////////
    public override void Init()
    {
        base.Init();
        if (m_stickBehavior == null)
        {
            m_stickBehavior = new StickBehavior(this);
        }
        m_stickBehavior.UpdateStickCropAndCustomOffset();
    }

    //////////
    public override void Start()
    {
        base.Start();
        if (m_state == eBlockState.BS_Unkown)
        {
            _goToState(eBlockState.BS_Standing, eBlockState.BS_Unkown, false);
        }
        if (m_level != null && !m_level.IsInEditMode() && m_bRegistered)
        {
            CheckGroupAffect();
        }
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        m_moveDx = 0.0f;
        m_moveDy = 0.0f;
        if (!_isSimulating() || !m_bAlive || m_bInInventory)
        {
            return;
        }
        if (m_stateDelegate != null)
        {
            m_stateTime += Time.deltaTime;
            m_stateDelegate(Time.deltaTime);
        }
    }

    //////////
    protected override void OnDestroy()
    {
        _unregisterBlockMove();
        if (m_group != null)
        {
            m_group.RemoveFromGroup(this);
        }
        base.OnDestroy();
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        _unregisterBlockMove();
        base.OnEditiorDestroyed();
        if (m_group != null)
        {
            m_group.RemoveFromGroup(this);
        }
    }

    //////////
    protected override void OnGppDestroy()
    {
        if (m_group != null)
        {
            m_group.RemoveFromGroup(this, true);
        }
        base.OnGppDestroy();
        if (!_isRewindLoading())
        {
            TriggerCheckStickThisFrameAround();
        }
    }

    //////////
    /// <summary>
    /// Back in the level the block joins its neighbours; while the rewind loads, the groups are
    /// rebuilt once everything is loaded (BtmLevel.CheckGroupAffectAfterRewind).
    /// </summary>
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        if (m_bRegistered && m_level != null && !m_level.IsInEditMode() && !_isRewindLoading())
        {
            CheckGroupAffect();
        }
    }

    //////////
    protected static bool _isRewindLoading()
    {
        return BtmRewind.instance != null && BtmRewind.instance.Paused;
    }

    //////////
    protected override void _onStickChanged()
    {
        base._onStickChanged();
        if (m_stickBehavior != null)
        {
            m_stickBehavior.UpdateStickCropAndCustomOffset();
        }
    }

    //////////
    protected override void _onVisibilityChanged(bool _newVisibility)
    {
        base._onVisibilityChanged(_newVisibility);
        if (m_stickBehavior != null)
        {
            m_stickBehavior.UpdateStickCropAndCustomOffset();
        }
    }

    //////////
    public override void StickSplashFrom(float _x, float _y, bool _bApplyNow)
    {
        base.StickSplashFrom(_x, _y, _bApplyNow);
        if (_bApplyNow && m_bRegistered && m_level != null && !m_level.IsInEditMode())
        {
            CheckGroupAffect();
        }
    }

    #endregion

    #region states

    //////////
    public void GoToState(eBlockState _state)
    {
        _goToState(_state, eBlockState.BS_Unkown, false);
    }

    //////////
    /// <summary>
    /// Changes state. With a _groupState other than BS_Unkown the block's group is asked to bring
    /// its other blocks to that state too, at once or when the manager resolves the groups
    /// (_bDeferredGroupHandling).
    /// </summary>
    protected void _goToState(eBlockState _state, eBlockState _groupState, bool _bDeferredGroupHandling)
    {
        if (m_state != _state)
        {
            eBlockState previous = m_state;
            m_state = _state;
            m_stateTime = 0.0f;
            _enterState(previous, _state);
            _onStateChange(previous, _state);
        }
        if (_groupState != eBlockState.BS_Unkown && m_group != null)
        {
            m_group.CheckStateSyncThisFrame(_groupState, _bDeferredGroupHandling);
        }
    }

    //////////
    /// <summary>
    /// What the base does on entering a state: place and direction, and the update to run.
    /// </summary>
    private void _enterState(eBlockState _previous, eBlockState _state)
    {
        switch (_state)
        {
            case eBlockState.BS_Standing:
            case eBlockState.BS_Electrified:
                if (IsRemovingState(_previous) || _previous == eBlockState.BS_Shaking)
                {
                    _snapToCell();
                }
                m_dirx = 0;
                m_diry = 0;
                break;
            case eBlockState.BS_Shaking:
                m_moveFrom = new Vector2(m_x, m_y);
                break;
            case eBlockState.BS_Falling:
                m_dirx = 0;
                m_diry = -1;
                _startCellMove();
                break;
            case eBlockState.BS_MagnetGroupFlying:
                _startCellMove();
                break;
        }
        ReinitStandingDelegate();

        // Leaving its place: whoever leaned on the block checks again.
        if (IsRemovingState(_state) && !IsRemovingState(_previous))
        {
            TriggerCheckStickThisFrameAround();
        }
    }

    //////////
    /// <summary>
    /// Hook for subclasses, after the base took the new state.
    /// </summary>
    protected virtual void _onStateChange(eBlockState _previousState, eBlockState _nextState)
    {
        if (_nextState == eBlockState.BS_Standing && IsRemovingState(_previousState) && m_level != null)
        {
            m_level.AddActorGridAlignedThisFrame(this, 0, 0, _nextState);
        }
    }

    //////////
    /// <summary>
    /// Picks the update of the current state again (and restarts its timer when the block stands),
    /// before a group is rebuilt around it.
    /// </summary>
    public void ReinitStandingDelegate()
    {
        switch (m_state)
        {
            case eBlockState.BS_Shaking:
                m_stateDelegate = _shakeDelegate;
                break;
            case eBlockState.BS_Falling:
                m_stateDelegate = _fallDelegate;
                break;
            case eBlockState.BS_MagnetGroupFlying:
                m_stateDelegate = _flyDelegate;
                break;
            default:
                m_stateDelegate = null;
                m_stateTime = 0.0f;
                break;
        }
    }

    //////////
    /// <summary>
    /// The group brings the block to its synced state (no message back to the group).
    /// </summary>
    public void GroupSyncState(eBlockState _state)
    {
        if (m_state == eBlockState.BS_Attracting || m_bInInventory || !m_bAlive)
        {
            return;
        }
        // An electrified block standing in its group stays electrified.
        if (_state == eBlockState.BS_Standing && m_state == eBlockState.BS_Electrified)
        {
            return;
        }
        if (_state == eBlockState.BS_Falling && !CanFall)
        {
            return;
        }
        _goToState(_state, eBlockState.BS_Unkown, false);
    }

    //////////
    /// <summary>
    /// Starts a move of the block in a state and direction, even if it already moves.
    /// </summary>
    public void ForceMoveState(eBlockState _state, int _dirx, int _diry)
    {
        m_dirx = _dirx;
        m_diry = _diry;
        if (m_state == _state)
        {
            if (IsRemovingState(_state))
            {
                _startCellMove();
            }
            ReinitStandingDelegate();
            return;
        }
        eBlockState previous = m_state;
        m_state = _state;
        m_stateTime = 0.0f;
        if (IsRemovingState(_state))
        {
            _startCellMove();
        }
        ReinitStandingDelegate();
        if (!IsRemovingState(previous) && IsRemovingState(_state))
        {
            TriggerCheckStickThisFrameAround();
        }
        _onStateChange(previous, _state);
    }

    //////////
    public void SyncDir(int _dirx, int _diry)
    {
        m_dirx = _dirx;
        m_diry = _diry;
    }

    //////////
    /// <summary>
    /// Pushes a standing block one cell along (_dirx, _diry) with its group (magnet, wind). A move
    /// handler continuing a flight passes _bContinue, which is allowed while flying.
    /// </summary>
    public void MagnetMove(int _dirx, int _diry, bool _bContinue = false)
    {
        if (m_level == null || !m_bAlive || m_bInInventory || AlwaysStatic || (_dirx == 0 && _diry == 0))
        {
            return;
        }
        if (!Standing && !(_bContinue && m_state == eBlockState.BS_MagnetGroupFlying))
        {
            return;
        }
        if (m_group != null && m_group.StaticGroup)
        {
            return;
        }
        if (!m_level.BlockManager.PropagateGroupForMove(this, eBlockState.BS_MagnetGroupFlying, _dirx, _diry, true))
        {
            return;
        }
        ForceMoveState(eBlockState.BS_MagnetGroupFlying, _dirx, _diry);
        if (m_group != null)
        {
            m_group.ForceMoveState(this, eBlockState.BS_MagnetGroupFlying, _dirx, _diry);
        }
    }

    #endregion

    #region state updates

    //////////
    private void _shakeDelegate(float _dt)
    {
        BtmGameplayTable table = BtmGameplayTable.Current;
        if (m_stateTime >= table.BlockTimeShake)
        {
            _moveVisual(m_moveFrom.x, m_moveFrom.y);
            if (CanFall)
            {
                _goToState(eBlockState.BS_Falling, eBlockState.BS_Falling, true);
            }
            else
            {
                _goToState(eBlockState.BS_Standing, eBlockState.BS_Standing, true);
            }
            return;
        }
        float shake = Mathf.Sin(table.BlockFreqShake * m_stateTime) * table.BlockAmplitudeShake;
        _moveVisual(m_moveFrom.x + shake, m_moveFrom.y);
    }

    //////////
    private void _fallDelegate(float _dt)
    {
        if (_updateCellMove(_dt, BtmGameplayTable.Current.BlockTimeFall))
        {
            if (getScreen() == null)
            {
                // Fell out of every screen.
                GppDestroy();
                return;
            }
            m_level.AddActorGridAlignedThisFrame(this, 0, -1, m_state);
            if (m_level.BlockManager.PropagateGroupForMove(this, eBlockState.BS_Falling, 0, -1, true))
            {
                _startCellMove();
            }
            else
            {
                _goToState(eBlockState.BS_Standing, eBlockState.BS_Standing, false);
                CheckGroupAffect();
                TriggerCheckStickThisFrameAround();
            }
        }
    }

    //////////
    private void _flyDelegate(float _dt)
    {
        float time = m_material == eMaterial.Cloud ? BtmGameplayTable.Current.BlockTimeWindFly : BtmGameplayTable.Current.BlockTimeMagnetFly;
        if (_updateCellMove(_dt, time))
        {
            m_level.AddActorGridAlignedThisFrame(this, m_dirx, m_diry, m_state);
            // One cell per push: a magnet or the wind pushes again to go on.
            _goToState(eBlockState.BS_Standing, eBlockState.BS_Standing, false);
            CheckGroupAffect();
            TriggerCheckStickThisFrameAround();
        }
    }

    //////////
    private void _startCellMove()
    {
        _snapToCell();
        m_moveFrom = new Vector2(m_x, m_y);
        m_moveElapsed = 0.0f;
    }

    //////////
    /// <summary>
    /// Advances the one-cell move; true when the block reached the next cell's centre.
    /// </summary>
    private bool _updateCellMove(float _dt, float _timePerCell)
    {
        m_moveElapsed += _dt;
        float t = _timePerCell > 0.0f ? Mathf.Clamp01(m_moveElapsed / _timePerCell) : 1.0f;
        float nx = m_moveFrom.x + m_dirx * t;
        float ny = m_moveFrom.y + m_diry * t;
        m_moveDx = nx - m_x;
        m_moveDy = ny - m_y;
        _setPosition(nx, ny, true);
        _recomputeDepthPositionning();
        return t >= 1.0f;
    }

    //////////
    private void _snapToCell()
    {
        float sx, sy;
        BtmGridUtil.SnapToGrid(m_globalCellID.y, m_globalCellID.x, out sx, out sy);
        _setPosition(sx, sy, true);
    }

    #endregion

    #region groups

    //////////
    /// <summary>
    /// Joins the group of the neighbours the block sticks to (merging their groups), or a new group
    /// of its own, and asks the group to check its support this frame.
    /// </summary>
    public void CheckGroupAffect()
    {
        if (m_level == null || !CanBeGrouped() || !m_bRegistered || m_state == eBlockState.BS_Attracting)
        {
            return;
        }
        for (int i = 0; i < (int)eDir.Count; ++i)
        {
            BtmBlockBase neighbour = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, GlobalLiID + Neighbour[i, 1], GlobalCoID + Neighbour[i, 0]) as BtmBlockBase;
            if (neighbour == null || neighbour == this || neighbour.Group == null || !neighbour.CanBeGrouped() || !_movesLike(neighbour))
            {
                continue;
            }
            if (!SticksWith(neighbour, i))
            {
                continue;
            }
            if (m_group == null)
            {
                neighbour.Group.AddToGroup(this);
            }
            else if (neighbour.Group != m_group)
            {
                m_group.AddGroupToGroup(neighbour.Group, true);
            }
        }
        if (m_group == null)
        {
            BtmBlockGroup group = m_level.BlockManager.CreateGroup();
            group.AddToGroup(this);
        }
        if (m_group != null)
        {
            m_group.CheckStickingThisFrame();
        }
    }

    //////////
    /// <summary>
    /// Blocks only join when both rest, or both make the same move.
    /// </summary>
    private bool _movesLike(BtmBlockBase _other)
    {
        if (Standing || m_state == eBlockState.BS_Shaking)
        {
            return _other.Standing || _other.m_state == eBlockState.BS_Shaking;
        }
        return m_state == _other.m_state && m_dirx == _other.m_dirx && m_diry == _other.m_diry;
    }

    //////////
    /// <summary>
    /// Whether this block and the one in direction _dirId hold together: a stick flag on either
    /// facing side, or the material rules (same material that sticks, or one that sticks others
    /// with one that takes it).
    /// </summary>
    public bool SticksWith(BtmBlockBase _other, int _dirId)
    {
        int opposite = _dirId ^ 1;
        if (GetStick(_dirId) || _other.GetStick(opposite))
        {
            return true;
        }
        BtmMaterialPalette rules = _materialRules();
        if (rules == null)
        {
            return false;
        }
        if (m_material == _other.m_material)
        {
            return rules.CanStick(m_material);
        }
        return (rules.CanStickOtherMaterials(m_material) && rules.CanStickWithOtherMaterial(_other.m_material))
            || (rules.CanStickOtherMaterials(_other.m_material) && rules.CanStickWithOtherMaterial(m_material));
    }

    //////////
    /// <summary>
    /// Asks the groups of the block and of its four neighbours to check their support this frame.
    /// </summary>
    public void TriggerCheckStickThisFrameAround()
    {
        if (m_group != null)
        {
            m_group.CheckStickingThisFrame();
        }
        if (m_level == null)
        {
            return;
        }
        for (int i = 0; i < (int)eDir.Count; ++i)
        {
            BtmBlockBase neighbour = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, GlobalLiID + Neighbour[i, 1], GlobalCoID + Neighbour[i, 0]) as BtmBlockBase;
            if (neighbour == null || neighbour == this)
            {
                continue;
            }
            if (neighbour.Group != null)
            {
                neighbour.Group.CheckStickingThisFrame();
            }
            else
            {
                neighbour.CheckGroupAffect();
            }
        }
    }

    //////////
    /// <summary>
    /// Draws the block again with the group's highlight material, slightly in front.
    /// </summary>
    public void DrawGroupStickHilight(Vector3 _offset, Material _material)
    {
        MeshFilter filter = VisualBase.GetComponent<MeshFilter>();
        if (filter == null || filter.sharedMesh == null || !Visible)
        {
            return;
        }
        Transform tr = filter.transform;
        Graphics.DrawMesh(filter.sharedMesh, tr.position + _offset, tr.rotation, _material, tr.gameObject.layer);
    }

    //////////
    public Texture GetMainTexture()
    {
        Renderer r = VisualBase.GetComponent<Renderer>();
        return (r != null && r.sharedMaterial != null) ? r.sharedMaterial.mainTexture : null;
    }

    //////////
    public Texture GetMainAlphaTexture()
    {
        Renderer r = VisualBase.GetComponent<Renderer>();
        return (r != null && r.sharedMaterial != null) ? r.sharedMaterial.mainAlphaTexture() : null;
    }

    #endregion

    #region attraction

    //////////
    protected override void _onAttractionStart()
    {
        base._onAttractionStart();
        if (m_group != null)
        {
            m_group.RemoveFromGroup(this, true);
        }
        _goToState(eBlockState.BS_Attracting, eBlockState.BS_Unkown, false);
    }

    //////////
    protected override void _onAttracted()
    {
        base._onAttracted();
        TriggerCheckStickThisFrameAround();
        // A slime riding the block is let go once the block is in the inventory.
        Slime rider = m_level != null ? m_level.GetSlimeAt(m_globalCellID.y + 1, m_globalCellID.x) : null;
        if (rider != null)
        {
            rider.DetachTransportingBlock(this);
        }
        if (LeavesLevelWhenCollected && m_level != null)
        {
            m_collectedFromLevel = m_level;
            m_level = null;
        }
    }

    //////////
    /// <summary>
    /// Whether the beam takes the block out of its level (the collectables of the meta game: key and
    /// memory blocks; their Level is then null, which BtmLevel.AllCollectableInInventory counts on).
    /// </summary>
    protected virtual bool LeavesLevelWhenCollected
    {
        get { return false; }
    }

    //////////
    protected void _backToLevel()
    {
        if (m_level == null && m_collectedFromLevel != null)
        {
            m_level = m_collectedFromLevel;
        }
    }

    //////////
    /// <summary>
    /// Back from the inventory, the block stands in its cell and joins its neighbours; its group
    /// then finds out whether it holds or falls.
    /// </summary>
    public override void RejectFromInventory(ActorBase _rejecter, float _x, float _y)
    {
        _backToLevel();
        base.RejectFromInventory(_rejecter, _x, _y);
        m_dirx = 0;
        m_diry = 0;
        _goToState(eBlockState.BS_Standing, eBlockState.BS_Unkown, false);
        if (m_level != null && !m_level.IsInEditMode())
        {
            CheckGroupAffect();
            TriggerCheckStickThisFrameAround();
        }
    }

    //////////
    /// <summary>
    /// Debug collect: the block goes to the grabber at once.
    /// </summary>
    public void DebugGrab(ActorBase _grabber)
    {
        ShakeAttrack(_grabber);
        if (IsAttracting())
        {
            _stopAttraction(false);
        }
    }

    #endregion

    #region block move handler

    //////////
    /// <summary>
    /// For the blocks that are an IBlockMoveHandler: the block manager asks them while they are alive
    /// in play (OnDestroy and OnEditiorDestroyed take them off).
    /// </summary>
    protected void _registerBlockMove()
    {
        if (!m_bRegisteredBlockMove && m_level != null && !m_level.IsInEditMode() && m_bAlive)
        {
            m_bRegisteredBlockMove = true;
            m_level.BlockManager.AddBlockMoveHandler((IBlockMoveHandler)this);
        }
    }

    //////////
    protected void _unregisterBlockMove()
    {
        if (m_bRegisteredBlockMove)
        {
            m_bRegisteredBlockMove = false;
            if (m_level != null && m_level.BlockManager != null)
            {
                m_level.BlockManager.RemoveBlockMoveHandler((IBlockMoveHandler)this);
            }
        }
    }

    //////////
    /// <summary>
    /// Most handlers reach cells that never change (or follow their blocks in their update).
    /// </summary>
    public virtual void UpdateHandleBlockMoveArea()
    {
        // Nothing to find again: the area stays where the handler put it.
    }

    //////////
    /// <summary>
    /// Most handlers move blocks and leave their material alone.
    /// </summary>
    public virtual bool CanTriggerMaterialChange(BtmBlockBase _block)
    {
        return false;
    }

    #endregion

    #region rewind

    public class FrameArchive : ActorFrameArchive
    {
        public eBlockState state;
        public int dirx;
        public int diry;
        public float stateTime;
        public Vector2 moveFrom;
        public float moveElapsed;
        public bool stickN;
        public bool stickS;
        public bool stickE;
        public bool stickW;

        public static new int sizeOf { get { return ActorFrameArchive.sizeOf + 4 + 4 + 4 + 4 + 8 + 4 + 4; } }
    }

    public override bool useArchive
    {
        get { return true; }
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
        FrameArchive frame = (FrameArchive)_frame;
        frame.state = m_state;
        frame.dirx = m_dirx;
        frame.diry = m_diry;
        frame.stateTime = m_stateTime;
        frame.moveFrom = m_moveFrom;
        frame.moveElapsed = m_moveElapsed;
        frame.stickN = m_bStickN;
        frame.stickS = m_bStickS;
        frame.stickE = m_bStickE;
        frame.stickW = m_bStickW;
    }

    //////////
    public override void PreLoad()
    {
        // Groups are rebuilt after the load (BtmLevel.CheckGroupAffectAfterRewind).
        if (m_group != null)
        {
            m_group.RemoveFromGroup(this);
        }
        base.PreLoad();
    }

    //////////
    public override void Load(object _frame)
    {
        // A frame from before a key or memory block was taken puts it back into its level.
        if (m_collectedFromLevel != null && !((ActorFrameArchive)_frame).isInInventory)
        {
            _backToLevel();
        }
        base.Load(_frame);
        FrameArchive frame = (FrameArchive)_frame;
        m_state = frame.state;
        m_dirx = frame.dirx;
        m_diry = frame.diry;
        m_stateTime = frame.stateTime;
        m_moveFrom = frame.moveFrom;
        m_moveElapsed = frame.moveElapsed;
        m_bStickN = frame.stickN;
        m_bStickS = frame.stickS;
        m_bStickE = frame.stickE;
        m_bStickW = frame.stickW;
        ReinitStandingDelegate();
        if (m_state == eBlockState.BS_Shaking)
        {
            _moveVisual(m_moveFrom.x, m_moveFrom.y);
        }
        _onStickChanged();
    }

    #endregion
}
