using System;
using UnityEngine;

/// <summary>
/// The robot the player moves. It flies from cell to cell in the four directions (moveLeft,
/// moveRight, moveUp, moveDown), stopped by what the physics layer holds unless the material lets it
/// through, and faces left or right. Its beam pulls the block highlighted on either side into its
/// inventory (grab, through BtmGrabHandler), and it puts the last block taken back into the cell it
/// faces (drop). Each action that starts from rest marks a rewind keyframe, and rewind goes back to
/// the last one. A portal it stops on sends it to the linked portal; an exit ends the level when the
/// level's goal lets it count.
/// </summary>
public class Psychobot : Character
{
    /// <summary>
    /// Time a portal or the exit takes to swallow the robot.
    /// </summary>
    private const float kPortalGrabDuration = 0.5f;
    /// <summary>
    /// A move cut shorter than this by a collision is taken as a rounding, not as a hit.
    /// </summary>
    private const float kCollideTolerance = 0.001f;

    private static readonly BtmLayer.eBtmLayerType[] s_portalLayers = new BtmLayer.eBtmLayerType[]
    {
        BtmLayer.eBtmLayerType.BLT_Player,
        BtmLayer.eBtmLayerType.BLT_Background1,
        BtmLayer.eBtmLayerType.BLT_Foreground1,
        BtmLayer.eBtmLayerType.BLT_Physics,
    };

    /// <summary>
    /// One circle of the beam (BtmGrabHandler's CircleTrail).
    /// </summary>
    public CircleTrailItem CircleTrailPrefab;
    /// <summary>
    /// Made under the robot when it is placed; lights up toward a block it pushes out or bumps.
    /// </summary>
    public PsychobotShield ShieldPrefab;
    /// <summary>
    /// Height of the beam's start above the robot's centre.
    /// </summary>
    public float BeamAnchorOffsetY = 0.0f;

    protected BtmAlimentaryStack m_inventory;
    protected BtmGrabHandler m_grabHandler;
    protected PsychobotShield m_shield;

    protected int m_moveDirx;
    protected int m_moveDiry;
    protected Vector2 m_moveFrom;
    protected Vector2 m_moveTo;
    protected bool m_bBouncing;

    protected ActorBase m_grabbedActor;
    protected Vector2 m_attractionSource;
    protected float m_actionCooldown;

    protected ActorBase m_portalGrabber;
    protected float m_portalGrabTime;

    private bool m_bInPlayerManager;

    private readonly BtmLevel.CollideAgainstAllowed _collideAllowedDelegate;
    private readonly BtmLevel.OnCollide _onCollideDelegate;
    private static readonly FilterActorSearch s_filterPortal = _isPortal;

    //////////
    /// <summary>
    /// The robot is smaller than its cell, so blocks on the diagonal never stop a move.
    /// </summary>
    public Psychobot()
        : base()
    {
        m_width = 0.8f;
        m_height = 0.8f;
        _collideAllowedDelegate = _collideAllowed;
        _onCollideDelegate = _onCollide;
    }

    #region properties

    public BtmAlimentaryStack Inventory
    {
        get { return m_inventory; }
    }

    /// <summary>
    /// The level's inventory size (the editor's while editing).
    /// </summary>
    public int MaxItemInInventory
    {
        get { return m_level != null ? m_level.InventoryMaxSize : 0; }
    }

    /// <summary>
    /// How many cells away the beam reaches.
    /// </summary>
    public int ManualCollectRange
    {
        get { return BtmGameplayTable.Current.PsychobotManualCollectRange; }
    }

    /// <summary>
    /// Kept in StartLeft too, so the facing given before the first frame survives Start.
    /// </summary>
    public bool facingRight
    {
        get { return FacingRight; }
        set
        {
            StartLeft = !value;
            _checkOrientationScale();
        }
    }

    public bool PortalGrabbed
    {
        get { return m_portalGrabber != null; }
    }

    public override float MoveDy
    {
        get { return m_moveState == eMoveState.Walking ? m_velocityMove.y : 0.0f; }
    }

    //////////
    /// <summary>
    /// Between two cells (the game's timed devices wait for it, see BtmTime).
    /// </summary>
    public bool IsMoving()
    {
        return m_moveState == eMoveState.Walking;
    }

    //////////
    /// <summary>
    /// Height the beam starts from: the robot's anchor, or the middle of another actor.
    /// </summary>
    public float GetAnchorY(ActorBase _actor)
    {
        if (_actor == this)
        {
            return m_y + BeamAnchorOffsetY;
        }
        return _actor != null ? _actor.y : m_y;
    }

    //////////
    /// <summary>
    /// Where the block being pulled comes from; the robot keeps facing it.
    /// </summary>
    public void SetAttractionSource(float _x, float _y)
    {
        m_attractionSource.x = _x;
        m_attractionSource.y = _y;
        if (_x != m_x)
        {
            facingRight = _x > m_x;
        }
    }

    #endregion

    #region life

    //////////
    protected override void Awake()
    {
        base.Awake();
        m_inventory = new BtmAlimentaryStack(this);
        m_grabHandler = null;
        m_shield = null;
    }

    //////////
    /// <summary>
    /// Placed in a level: joins the player manager, makes its shield and its grab handler.
    /// </summary>
    public override void Init()
    {
        if (m_inventory == null)
        {
            m_inventory = new BtmAlimentaryStack(this);
        }
        base.Init();
        if (m_level == null)
        {
            return;
        }

        BtmAlimentaryStack.instance = m_inventory;
        BtmMain main = BtmMain.Instance;
        if (!m_bInPlayerManager && main != null && main.PlayerManager != null)
        {
            m_bInPlayerManager = true;
            main.PlayerManager.RegisterPlayer(this);
        }

        if (m_shield == null && ShieldPrefab != null)
        {
            m_shield = UnityEngine.Object.Instantiate(ShieldPrefab);
            m_shield.transform.parent = transform;
            m_shield.transform.localPosition = Vector3.zero;
            m_shield.Init(this);
        }

        // The handler's hints come from the decoration palette; without one the robot cannot grab.
        if (m_grabHandler == null && main != null && main.GameplayTable != null && main.GameplayTable.m_decorationPalette != null
            && main.GameplayTable.m_decorationPalette.GetItem(DecorationType.GrabHintCode) != null)
        {
            m_grabHandler = new BtmGrabHandler(this, m_level.Root);
            m_grabHandler.Enabled = !m_level.IsInEditMode();
        }
    }

    //////////
    /// <summary>
    /// The robot belongs to the spawn, which is what the level file keeps.
    /// </summary>
    public override bool CanBeSaved()
    {
        return false;
    }

    //////////
    public override void DestroyImmediate()
    {
        _leavePlayerManager();
        base.DestroyImmediate();
    }

    //////////
    protected override void OnDestroy()
    {
        _leavePlayerManager();
        base.OnDestroy();
    }

    //////////
    private void _leavePlayerManager()
    {
        if (m_bInPlayerManager)
        {
            m_bInPlayerManager = false;
            if (BtmMain.Instance != null && BtmMain.Instance.PlayerManager != null)
            {
                BtmMain.Instance.PlayerManager.UnregisterPlayer(this);
            }
        }
    }

    //////////
    /// <summary>
    /// Hidden, the robot leaves its layer (nothing finds it); shown, it takes its cell back.
    /// </summary>
    protected override void _onVisibilityChanged(bool _newVisibility)
    {
        base._onVisibilityChanged(_newVisibility);
        if (_newVisibility && m_bAlive && !m_bInInventory)
        {
            Register();
        }
        else
        {
            Unregister();
        }
        if (!_newVisibility && m_shield != null)
        {
            m_shield.HideAll(true);
        }
    }

    //////////
    /// <summary>
    /// Editing: hidden and off its layer, with whatever it was doing dropped.
    /// </summary>
    public void Hide()
    {
        _stopActions();
        Visible = false;
    }

    //////////
    /// <summary>
    /// The level entered or left edit mode: actions stop; the hints only show out of edit mode.
    /// </summary>
    public void OnEditModeChanged()
    {
        _stopActions();
        if (m_grabHandler != null)
        {
            m_grabHandler.Enabled = m_level != null && !m_level.IsInEditMode() && Visible;
        }
    }

    //////////
    /// <summary>
    /// Puts the robot at rest on a world position (the editor's placement).
    /// </summary>
    public void DebugRepositionnate(float _wx, float _wy)
    {
        _stopActions();
        Unregister();
        _setPosition(_wx, _wy, false);
        if (m_bVisible && m_bAlive)
        {
            Register();
        }
        _syncTransform(true);
    }

    //////////
    private void _stopActions()
    {
        if (m_grabHandler != null)
        {
            m_grabHandler.ReinitState();
        }
        m_grabbedActor = null;
        m_portalGrabber = null;
        m_portalGrabTime = 0.0f;
        m_actionCooldown = 0.0f;
        m_bBouncing = false;
        m_velocity = Vector2.zero;
        m_velocityMove = Vector2.zero;
        sx = 1.0f;
        sy = 1.0f;
        _goToState(eMoveState.Idle);
    }

    #endregion

    #region update

    //////////
    public override void TacUpdate()
    {
        // Also when the robot is gone: the rewind is what brings it back.
        if (!m_bPaused && _levelInputAllowed() && Manager.action.rewind.isPressed && BtmRewind.instance != null)
        {
            BtmRewind.instance.undoUntilLastKeyframe();
        }

        base.TacUpdate();

        if (m_bPaused || m_level == null)
        {
            return;
        }
        if (m_inventory != null)
        {
            m_inventory.Update(Time.deltaTime);
        }
        if (m_grabHandler != null)
        {
            m_grabHandler.Enabled = m_bAlive && m_bVisible && m_portalGrabber == null && !m_level.IsInEditMode();
            m_grabHandler.TryShow();
        }
    }

    //////////
    /// <summary>
    /// At rest: finishes what runs (portal, beam, drop cooldown), else reads the actions.
    /// </summary>
    protected override void _idleDelegate(float _dt)
    {
        m_velocityMove = Vector2.zero;
        if (m_portalGrabber != null)
        {
            _updatePortalGrab(_dt);
            return;
        }
        if ((object)m_grabbedActor != null)
        {
            _updateGrab();
            return;
        }
        if (m_actionCooldown > 0.0f)
        {
            m_actionCooldown -= _dt;
            return;
        }
        if (!_inputAllowed())
        {
            return;
        }

        BtmInputProfile action = Manager.action;
        if (action.grab.isPressed)
        {
            _tryGrab();
            return;
        }
        if (action.drop.isPressed)
        {
            _tryDrop();
            return;
        }

        int dirx, diry;
        bool bPressed;
        if (_readDirection(out dirx, out diry, out bPressed))
        {
            _tryStartMove(dirx, diry, true, bPressed);
        }
    }

    //////////
    /// <summary>
    /// Flies toward the next cell centre; a block that comes in the way sends the robot back.
    /// </summary>
    protected override void _walkDelegate(float _dt)
    {
        if (_dt <= 0.0f)
        {
            return;
        }
        float remaining = Mathf.Abs(m_moveTo.x - m_x) + Mathf.Abs(m_moveTo.y - m_y);
        float step = Mathf.Min(BtmGameplayTable.Current.moveMaxSpeed * _dt, remaining);
        float wantedDx = m_moveDirx * step;
        float wantedDy = m_moveDiry * step;
        float dx = wantedDx;
        float dy = wantedDy;
        m_level.CollideWithLayer(BtmLayer.eBtmLayerType.BLT_Physics, this, ref dx, ref dy, _onCollideDelegate, _onCollideDelegate, false, false, _collideAllowedDelegate);

        m_velocityMove.x = dx;
        m_velocityMove.y = dy;
        _setPosition(m_x + dx, m_y + dy, true);

        if (Mathf.Abs(wantedDx - dx) + Mathf.Abs(wantedDy - dy) > kCollideTolerance)
        {
            _bounceBack();
            return;
        }
        if (remaining - (Mathf.Abs(dx) + Mathf.Abs(dy)) <= kCollideTolerance)
        {
            _onArrival();
        }
    }

    #endregion

    #region moves

    //////////
    /// <summary>
    /// Game input reaches the robot only in a running level, out of menus, pauses and rewinds.
    /// </summary>
    private bool _inputAllowed()
    {
        return m_bVisible && m_bAlive && _levelInputAllowed();
    }

    //////////
    private bool _levelInputAllowed()
    {
        if (Manager.action == null || m_level == null)
        {
            return false;
        }
        if (Manager.input != null && Manager.input.paused)
        {
            return false;
        }
        if (m_level.IsInEditMode() || m_level.State != BtmLevel.LevelState.Active)
        {
            return false;
        }
        if (BtmMain.Instance != null && BtmMain.Instance.paused)
        {
            return false;
        }
        return BtmRewind.instance == null || !BtmRewind.instance.isUndoingUntilLastKeyframe;
    }

    //////////
    /// <summary>
    /// The held direction (left/right before up/down); _bPressed when its key went down this frame.
    /// </summary>
    private static bool _readDirection(out int _dirx, out int _diry, out bool _bPressed)
    {
        BtmInputProfile action = Manager.action;
        _dirx = 0;
        _diry = 0;
        _bPressed = false;
        if (action.moveRight.isDown)
        {
            _dirx = 1;
            _bPressed = action.moveRight.isPressed;
        }
        else if (action.moveLeft.isDown)
        {
            _dirx = -1;
            _bPressed = action.moveLeft.isPressed;
        }
        else if (action.moveUp.isDown)
        {
            _diry = 1;
            _bPressed = action.moveUp.isPressed;
        }
        else if (action.moveDown.isDown)
        {
            _diry = -1;
            _bPressed = action.moveDown.isPressed;
        }
        return _dirx != 0 || _diry != 0;
    }

    //////////
    /// <summary>
    /// Whether the robot may fly into the global cell: a screen holds it, it is not the void border,
    /// nothing stops it on the physics layer and no other robot is there. _blocker is the physics
    /// actor in the way, if any.
    /// </summary>
    private bool _canEnter(int _li, int _co, out ActorBase _blocker)
    {
        _blocker = null;
        if (m_level.GetScreenAtSafe(_li, _co) == null || BtmGridUtil.IsBorderVoidAt(m_level, _li, _co, false))
        {
            return false;
        }
        ActorBase actor = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, _li, _co);
        if (actor != null && actor != this && !actor.IsPlayerCanPassThrough())
        {
            _blocker = actor;
            return false;
        }
        Psychobot other = m_level.GetPlayerAt(_li, _co);
        return other == null || other == this;
    }

    //////////
    /// <summary>
    /// Starts a move of one cell. Blocked, the robot only turns, and a key just pressed bumps what
    /// stands there. A move that starts from rest is a new action: it marks a rewind keyframe first.
    /// </summary>
    private bool _tryStartMove(int _dirx, int _diry, bool _bFromRest, bool _bPressed)
    {
        if (_dirx != 0)
        {
            facingRight = _dirx > 0;
        }
        int li = GlobalLiID + _diry;
        int co = GlobalCoID + _dirx;
        ActorBase blocker;
        if (!_canEnter(li, co, out blocker))
        {
            if (_bPressed && blocker != null)
            {
                blocker.OnContact(this, -_dirx, -_diry);
                Shock(blocker, _dirx, _diry);
            }
            return false;
        }

        if (_bFromRest)
        {
            _markKeyFrame();
        }
        PropagateContactEndMessage(BtmLayer.eBtmLayerType.BLT_Physics);
        m_moveDirx = _dirx;
        m_moveDiry = _diry;
        m_moveFrom.x = m_x;
        m_moveFrom.y = m_y;
        BtmGridUtil.SnapToGrid(li, co, out m_moveTo.x, out m_moveTo.y);
        m_bBouncing = false;
        _goToState(eMoveState.Walking);
        return true;
    }

    //////////
    /// <summary>
    /// Something took the cell ahead: back to the cell the move came from. Blocked there too, the
    /// robot stays in the cell it is in.
    /// </summary>
    private void _bounceBack()
    {
        if (m_bBouncing)
        {
            float cx, cy;
            BtmGridUtil.SnapToGrid(GlobalLiID, GlobalCoID, out cx, out cy);
            m_moveTo.x = cx;
            m_moveTo.y = cy;
            _onArrival();
            return;
        }
        m_bBouncing = true;
        Vector2 from = m_moveTo;
        m_moveTo = m_moveFrom;
        m_moveFrom = from;
        m_moveDirx = -m_moveDirx;
        m_moveDiry = -m_moveDiry;
    }

    //////////
    /// <summary>
    /// On a cell centre: counts the move, tells the neighbours and the level, enters a portal or
    /// the exit standing there, else goes on while a direction is held.
    /// </summary>
    private void _onArrival()
    {
        bool bBounced = m_bBouncing;
        m_bBouncing = false;
        _setPosition(m_moveTo.x, m_moveTo.y, true);
        m_velocityMove = Vector2.zero;
        if (!bBounced)
        {
            m_level.IncreaseMoveCount(1);
        }
        PropagateContactBeginMessage(BtmLayer.eBtmLayerType.BLT_Physics);
        m_level.NotifyPlayerGridAlign(this, GlobalLiID, GlobalCoID);

        if (_enterPortalAt(GlobalLiID, GlobalCoID))
        {
            _goToState(eMoveState.Idle);
            return;
        }

        int dirx, diry;
        bool bPressed;
        if (_inputAllowed() && _readDirection(out dirx, out diry, out bPressed) && _tryStartMove(dirx, diry, false, false))
        {
            return;
        }
        _goToState(eMoveState.Idle);
    }

    //////////
    private bool _collideAllowed(ActorBase _actor)
    {
        return _actor != this && !_actor.IsPlayerCanPassThrough();
    }

    //////////
    private void _onCollide(ActorBase _actor)
    {
        if (_actor != null)
        {
            _actor.OnContact(this, -m_moveDirx, -m_moveDiry);
        }
    }

    #endregion

    #region grab and drop

    //////////
    /// <summary>
    /// Pulls the block highlighted on the side the robot faces, else on the other side.
    /// </summary>
    private void _tryGrab()
    {
        if (m_grabHandler == null)
        {
            return;
        }
        ActorBase target = m_grabHandler.GetHilightedActor(FacingRight);
        if (target == null)
        {
            target = m_grabHandler.GetHilightedActor(!FacingRight);
        }
        if (target == null)
        {
            return;
        }
        // The keyframe is only worth marking when the grab can go through; a refused grab still
        // reaches StartGrab, which blinks the full inventory.
        if (ActorBase.IsMaterialMetaGameCollectable(target.Material) || (!m_inventory.IsFull() && m_inventory.RoomForMoreThan(m_level.BlockManager.BlocksInAttractionNumber)))
        {
            _markKeyFrame();
        }
        if (m_grabHandler.StartGrab(target))
        {
            m_grabbedActor = target;
            m_level.IncreaseMoveCount(1);
        }
    }

    //////////
    /// <summary>
    /// While the beam pulls: once the block has arrived it goes into the inventory.
    /// </summary>
    private void _updateGrab()
    {
        ActorBase actor = m_grabbedActor;
        if (!actor)
        {
            // Destroyed while pulled.
            m_grabbedActor = null;
            m_grabHandler.ReinitState();
            return;
        }
        if (!m_grabHandler.GrabUpdate())
        {
            return;
        }
        m_grabbedActor = null;
        m_grabHandler.ReinitState();
        if (actor.IsAttracted())
        {
            m_inventory.Collect(actor);
        }
    }

    //////////
    /// <summary>
    /// Puts the last block taken back into the cell the robot faces, if that cell is free.
    /// </summary>
    private void _tryDrop()
    {
        ActorBase actor = m_inventory.PeekLastActor();
        if (actor == null)
        {
            return;
        }
        int dirx = FacingRight ? 1 : -1;
        int li = GlobalLiID;
        int co = GlobalCoID + dirx;
        if (!_canDropAt(li, co))
        {
            return;
        }

        _markKeyFrame();
        m_inventory.PopItem();
        float tx, ty;
        BtmGridUtil.SnapToGrid(li, co, out tx, out ty);
        actor.RejectFromInventory(this, tx, ty);

        BtmBlockBase block = actor as BtmBlockBase;
        if (m_shield != null && block != null)
        {
            m_shield.ImpulseBlock(ActorBase.DirIdFromDirxDiry(dirx, 0), block, false);
        }
        m_level.IncreaseMoveCount(1);
        m_actionCooldown = BtmGameplayTable.Current.PsyRejectCooldownTime;
    }

    //////////
    private bool _canDropAt(int _li, int _co)
    {
        if (m_level.GetScreenAtSafe(_li, _co) == null || BtmGridUtil.IsBorderVoidAt(m_level, _li, _co, false))
        {
            return false;
        }
        return m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, _li, _co) == null && m_level.GetPlayerAt(_li, _co) == null;
    }

    //////////
    private void _markKeyFrame()
    {
        if (BtmRewind.instance != null)
        {
            BtmRewind.instance.MarkLastFrameAsKeyFrame();
        }
    }

    #endregion

    #region shocks

    //////////
    /// <summary>
    /// Something hit the robot or the robot ran into it, from the side (_dirx, _diry) as seen from
    /// the robot: the shield flashes toward a block, and the level's shock observers are told.
    /// </summary>
    public void Shock(ActorBase _source, int _dirx, int _diry)
    {
        if (!m_bAlive || m_level == null)
        {
            return;
        }
        BtmBlockBase block = _source as BtmBlockBase;
        if (m_shield != null && block != null && (_dirx != 0 || _diry != 0))
        {
            m_shield.ImpulseBlock(ActorBase.DirIdFromDirxDiry(_dirx, _diry), block, true);
        }
        m_level.NotifyPsychobotShockObservers(this);
    }

    //////////
    /// <summary>
    /// A slime (or anything moving) ran into the robot.
    /// </summary>
    public override void OnContact(ActorBase _other, int _dirx, int _diry)
    {
        base.OnContact(_other, _dirx, _diry);
        if (_other != null && _other != this)
        {
            int dirx = _dirx;
            int diry = _diry;
            if (dirx == 0 && diry == 0)
            {
                DxDyFromMove(_other.x - m_x, _other.y - m_y, out dirx, out diry);
            }
            Shock(_other, dirx, diry);
        }
    }

    //////////
    /// <summary>
    /// Electricity, fire or a laser reaching the robot shock it; a TNT blast destroys it.
    /// </summary>
    public override void OnElementContactReaction(ActorBase _sourceOrNil, eElement _element)
    {
        base.OnElementContactReaction(_sourceOrNil, _element);
        switch (_element)
        {
            case eElement.HighVoltageBeam:
            case eElement.Fire:
            case eElement.LaserBeam:
                Shock(_sourceOrNil, 0, 0);
                break;
        }
    }

    #endregion

    #region portals and exit

    //////////
    private static bool _isPortal(ActorBase _actor)
    {
        return _actor is Portal || _actor is PortalExit;
    }

    //////////
    /// <summary>
    /// A portal on the cell that takes the robot and is linked swallows it; so does an exit that
    /// counts.
    /// </summary>
    private bool _enterPortalAt(int _li, int _co)
    {
        for (int i = 0; i < s_portalLayers.Length; ++i)
        {
            ActorBase actor = m_level.GetActorAt(s_portalLayers[i], _li, _co, s_filterPortal);
            if (actor == null || !actor.isAlive)
            {
                continue;
            }
            if (actor is PortalExit)
            {
                if (ReachExit(actor))
                {
                    return true;
                }
                continue;
            }
            Portal portal = actor as Portal;
            if (portal != null && portal.Accepts(this))
            {
                Portal destination = portal.Destination;
                if (destination != null && destination != portal)
                {
                    _portalGrab(portal);
                    return true;
                }
            }
        }
        return false;
    }

    //////////
    /// <summary>
    /// Whether reaching an exit ends the level: a Big Mama level needs its Big Mama beaten first;
    /// the other goals (memory blocks, bonus key) are scored at the end and never hold the exit.
    /// </summary>
    public bool ExitCounts()
    {
        if (m_level == null)
        {
            return false;
        }
        if (m_level.goal == LevelGoal.BigMama)
        {
            return BtmBlockManager.BigMamaCount == 0;
        }
        return true;
    }

    //////////
    /// <summary>
    /// The robot reached an exit (a PortalExit, or another exit the level lists): when the exit
    /// counts it is swallowed and the level ends.
    /// </summary>
    public bool ReachExit(ActorBase _exit)
    {
        if (_exit == null || m_portalGrabber != null || !m_bAlive || !ExitCounts())
        {
            return false;
        }
        _portalGrab(_exit);
        return true;
    }

    //////////
    private void _portalGrab(ActorBase _portal)
    {
        if (m_grabHandler != null)
        {
            m_grabHandler.ReinitState();
        }
        m_portalGrabber = _portal;
        m_portalGrabTime = 0.0f;
        m_velocityMove = Vector2.zero;
        _goToState(eMoveState.Idle);
    }

    //////////
    /// <summary>
    /// The robot shrinks into the portal, then comes out of the linked one, or ends the level.
    /// </summary>
    private void _updatePortalGrab(float _dt)
    {
        m_portalGrabTime += _dt;
        float t = Mathf.Clamp01(m_portalGrabTime / kPortalGrabDuration);
        sx = 1.0f - t;
        sy = 1.0f - t;
        if (t < 1.0f)
        {
            return;
        }

        Portal portal = m_portalGrabber as Portal;
        if (portal == null)
        {
            // The exit: the robot stays swallowed while the level ends.
            if (m_level.State == BtmLevel.LevelState.Active && BtmMain.Instance != null)
            {
                BtmMain.Instance.LevelFinished();
            }
            return;
        }

        Portal destination = portal.Destination;
        m_portalGrabber = null;
        m_portalGrabTime = 0.0f;
        sx = 1.0f;
        sy = 1.0f;
        if (destination != null)
        {
            _teleport(destination.GlobalLiID, destination.GlobalCoID);
        }
    }

    //////////
    private void _teleport(int _li, int _co)
    {
        PropagateContactEndMessage(BtmLayer.eBtmLayerType.BLT_Physics);
        Unregister();
        float tx, ty;
        BtmGridUtil.SnapToGrid(_li, _co, out tx, out ty);
        _setPosition(tx, ty, false);
        if (m_bVisible && m_bAlive)
        {
            Register();
        }
        _syncTransform(true);
        PropagateContactBeginMessage(BtmLayer.eBtmLayerType.BLT_Physics);
        m_level.NotifyPlayerGridAlign(this, GlobalLiID, GlobalCoID);
    }

    #endregion

    #region state queries

    //////////
    /// <summary>
    /// Only a robot at rest doing nothing may be snapshot for a keyframe.
    /// </summary>
    public bool IsInRewindIncompatibleState()
    {
        return !m_bAlive || m_moveState != eMoveState.Idle || m_portalGrabber != null || (object)m_grabbedActor != null;
    }

    //////////
    /// <summary>
    /// Gone, or at rest with nothing left to do: no cell to fly to, nothing to pull in, nowhere to put
    /// a block back. Only the rewind helps then.
    /// </summary>
    public bool IsStuck()
    {
        if (m_level == null)
        {
            return false;
        }
        if (!m_bAlive)
        {
            return true;
        }
        if (!m_bVisible)
        {
            return false;
        }
        if (m_moveState != eMoveState.Idle || m_portalGrabber != null || (object)m_grabbedActor != null)
        {
            return false;
        }

        ActorBase blocker;
        for (int i = 0; i < (int)eDir.Count; ++i)
        {
            if (_canEnter(GlobalLiID + Neighbour[i, 1], GlobalCoID + Neighbour[i, 0], out blocker))
            {
                return false;
            }
        }
        if (m_grabHandler != null && m_grabHandler.HasHilightedActor() && !m_inventory.IsFull())
        {
            return false;
        }
        if (m_inventory.HaveItem() && (_canDropAt(GlobalLiID, GlobalCoID - 1) || _canDropAt(GlobalLiID, GlobalCoID + 1)))
        {
            return false;
        }
        return true;
    }

    #endregion

    #region rewind

    public class PsychobotFrameArchive : CharacterFrameArchive
    {
        public int moveDirx;
        public int moveDiry;
        public Vector2 moveFrom;
        public Vector2 moveTo;
        public bool bouncing;
        public float actionCooldown;

        public static new int sizeOf { get { return CharacterFrameArchive.sizeOf + 4 + 4 + 8 + 8 + 1 + 4; } }
    }

    public override Type archiveType
    {
        get { return typeof(PsychobotFrameArchive); }
    }

    public override int sizeOf
    {
        get { return PsychobotFrameArchive.sizeOf; }
    }

    //////////
    public override void Save(object _frame)
    {
        base.Save(_frame);
        PsychobotFrameArchive frame = (PsychobotFrameArchive)_frame;
        frame.moveDirx = m_moveDirx;
        frame.moveDiry = m_moveDiry;
        frame.moveFrom = m_moveFrom;
        frame.moveTo = m_moveTo;
        frame.bouncing = m_bBouncing;
        frame.actionCooldown = m_actionCooldown;
    }

    //////////
    /// <summary>
    /// Keyframes are taken at rest, so a beam or a portal under way is simply dropped.
    /// </summary>
    public override void Load(object _frame)
    {
        if (m_grabHandler != null)
        {
            m_grabHandler.ReinitState();
        }
        m_grabbedActor = null;
        m_portalGrabber = null;
        m_portalGrabTime = 0.0f;
        if (m_shield != null)
        {
            m_shield.HideAll(true);
        }

        base.Load(_frame);
        PsychobotFrameArchive frame = (PsychobotFrameArchive)_frame;
        m_moveDirx = frame.moveDirx;
        m_moveDiry = frame.moveDiry;
        m_moveFrom = frame.moveFrom;
        m_moveTo = frame.moveTo;
        m_bBouncing = frame.bouncing;
        m_actionCooldown = frame.actionCooldown;
        m_velocityMove = Vector2.zero;
    }

    #endregion
}
