using System;
using UnityEngine;

/// <summary>
/// An actor that walks on the blocks of the physics layer: a state machine (walking, pivoting at an
/// obstacle, shaking then falling when the ground goes, landing, jumping, carried by a block) where
/// each state runs its delegate every tick. The velocity grows with the acceleration up to the
/// maximum, is scaled by the per-state move factors and the walking direction, and is cut by the
/// collisions with the physics layer (BtmLevel.CollideWithLayer). Subclasses override the delegates
/// and _onStateChange.
/// </summary>
public class Character : ActorBase
{
    public enum eMoveState
    {
        Idle = 0,
        Walking,
        Jumping,
        ShakeFalling,
        Falling,
        FallingReception,
        Pivoting,
        Transported,
    }

    /// <summary>
    /// Model instantiated under the visual base when the character is placed.
    /// </summary>
    public GameObject AnimatedModelPrefab;

    [SerializeField]
    protected bool m_bStartLeft;
    [SerializeField]
    protected Vector2 m_maxVelocity = new Vector2(2.0f, 8.0f);
    [SerializeField]
    protected Vector2 m_acceleration = new Vector2(8.0f, 20.0f);
    [SerializeField]
    protected Vector2 m_drag = Vector2.zero;

    protected eMoveState m_moveState = eMoveState.Idle;
    protected Vector2 m_velocity = Vector2.zero;
    protected Vector2 m_velocityMove = Vector2.zero;
    protected Vector2 m_factorMoves = Vector2.zero;
    protected Vector2 m_factorDirectionMoves = new Vector2(1.0f, 0.0f);
    protected float m_helperTimeState;
    protected GameObject m_animatedModelInstance;

    private readonly BtmLevel.OnCollide _onBaseCollideXDelegate;

    //////////
    /// <summary>
    /// A character is a little narrower than a cell: BtmLevel.CollideWithLayer lets nothing fall
    /// past a box it touches by an edge, so a full-width character could not drop into a one-cell
    /// hole.
    /// </summary>
    public Character()
    {
        m_width = 0.9f;
        _onBaseCollideXDelegate = _onBaseCollideX;
    }

    #region properties

    [BtmEditorData("StartLeft", "The character starts walking to the left")]
    public bool StartLeft
    {
        get { return m_bStartLeft; }
        set
        {
            m_bStartLeft = value;
            m_factorDirectionMoves.x = value ? -1.0f : 1.0f;
        }
    }

    public eMoveState MoveState
    {
        get { return m_moveState; }
    }

    public bool FacingRight
    {
        get { return m_factorDirectionMoves.x > 0.0f; }
    }

    public override float MoveDx
    {
        get { return m_velocityMove.x; }
    }

    public override float MoveDy
    {
        get { return m_moveState == eMoveState.Falling ? m_velocityMove.y : 0.0f; }
    }

    #endregion

    #region life

    //////////
    public override void Init()
    {
        _instantiateAnimatedModel();
        base.Init();
    }

    //////////
    public override void Start()
    {
        _instantiateAnimatedModel();
        m_factorDirectionMoves.x = m_bStartLeft ? -1.0f : 1.0f;
        base.Start();
    }

    //////////
    private void _instantiateAnimatedModel()
    {
        if (m_animatedModelInstance != null || AnimatedModelPrefab == null)
        {
            return;
        }
        m_animatedModelInstance = UnityEngine.Object.Instantiate(AnimatedModelPrefab);
        m_animatedModelInstance.transform.parent = VisualBase;
        m_animatedModelInstance.transform.localPosition = Vector3.zero;
        _onAnimatedModelInstanciated();
    }

    //////////
    /// <summary>
    /// Hook run once the animated model exists (m_animatedModelInstance).
    /// </summary>
    protected virtual void _onAnimatedModelInstanciated()
    {
        m_animatedModelInstance.SetActive(Visible);
    }

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (!_isSimulating() || !m_bAlive || m_bInInventory)
        {
            return;
        }
        float dt = Time.deltaTime;
        m_helperTimeState += dt;
        switch (m_moveState)
        {
            case eMoveState.Idle: _idleDelegate(dt); break;
            case eMoveState.Walking: _walkDelegate(dt); break;
            case eMoveState.Jumping: _jumpDelegate(dt); break;
            case eMoveState.ShakeFalling: _shakeFallDelegate(dt); break;
            case eMoveState.Falling: _fallDelegate(dt); break;
            case eMoveState.FallingReception: _fallReceptionDelegate(dt); break;
            case eMoveState.Pivoting: _pivotingDelegate(dt); break;
            case eMoveState.Transported: _transportedDelegate(dt); break;
        }
        _syncTransform(false);
    }

    //////////
    public override void DestroyImmediate()
    {
        if (m_animatedModelInstance != null)
        {
            UnityEngine.Object.DestroyImmediate(m_animatedModelInstance);
            m_animatedModelInstance = null;
        }
        base.DestroyImmediate();
    }

    //////////
    protected override void _onVisibilityChanged(bool _newVisibility)
    {
        base._onVisibilityChanged(_newVisibility);
        if (m_animatedModelInstance != null)
        {
            m_animatedModelInstance.SetActive(_newVisibility);
        }
    }

    //////////
    protected override void OnGppDestroy()
    {
        m_velocity = Vector2.zero;
        m_velocityMove = Vector2.zero;
        base.OnGppDestroy();
    }

    //////////
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();
        m_helperTimeState = 0.0f;
    }

    //////////
    /// <summary>
    /// A character blocks the robot unless its material lets it through.
    /// </summary>
    public override bool IsPlayerCanPassThrough()
    {
        return base.IsPlayerCanPassThrough();
    }

    //////////
    /// <summary>
    /// Pushed sideways by a moving actor: the character turns back when it walked into the push.
    /// </summary>
    public override void BreakMoveReaction(ActorBase _actorColliding, int _repulseDirx, int _repulseDiry)
    {
        base.BreakMoveReaction(_actorColliding, _repulseDirx, _repulseDiry);
        if (_repulseDirx != 0 && m_factorDirectionMoves.x * _repulseDirx < 0.0f && (m_moveState == eMoveState.Walking || m_moveState == eMoveState.Idle))
        {
            _goToState(eMoveState.Pivoting);
        }
    }

    //////////
    public override void OnElementContact(ActorBase _sourceOrNil, eElement _element, int _dirx, int _diry)
    {
        base.OnElementContact(_sourceOrNil, _element, _dirx, _diry);
    }

    //////////
    public override void OnElementContactReaction(ActorBase _sourceOrNil, eElement _element)
    {
        if (_element == eElement.TNTBlow)
        {
            GppDestroyEndFrame();
            return;
        }
        base.OnElementContactReaction(_sourceOrNil, _element);
    }

    //////////
    /// <summary>
    /// Puts the transform on (x, y), with its depth and orientation.
    /// </summary>
    protected void _syncTransform(bool _bForce)
    {
        Vector3 p = transform.position;
        if (_bForce || p.x != m_x || p.y != m_y)
        {
            p.x = m_x;
            p.y = m_y;
            transform.position = p;
        }
        _recomputeDepthPositionning();
        _checkOrientationScale();
    }

    //////////
    protected override void _recomputeDepthPositionning()
    {
        base._recomputeDepthPositionning();
    }

    //////////
    /// <summary>
    /// Mirrors the visual to face the walking direction.
    /// </summary>
    protected virtual void _checkOrientationScale()
    {
        Transform visual = VisualBase;
        Vector3 s = visual.localScale;
        float sign = m_factorDirectionMoves.x < 0.0f ? -1.0f : 1.0f;
        if (Mathf.Sign(s.x) != sign)
        {
            s.x = Mathf.Abs(s.x) * sign;
            visual.localScale = s;
        }
    }

    #endregion

    #region states

    //////////
    public void GoToState(eMoveState _state)
    {
        _goToState(_state);
    }

    //////////
    /// <summary>
    /// Enters a state: sets the move factors of the state (only walking, jumping, carried and falling
    /// move the character), turns it round when it starts pivoting (not when the rewind restores the
    /// state), then tells _onStateChange.
    /// </summary>
    protected void _goToState(eMoveState _nextState)
    {
        eMoveState previous = m_moveState;
        if (previous == _nextState)
        {
            return;
        }
        m_moveState = _nextState;
        m_helperTimeState = 0.0f;
        switch (_nextState)
        {
            case eMoveState.Walking:
            case eMoveState.Jumping:
                m_factorMoves.x = 1.0f;
                m_factorMoves.y = 0.0f;
                break;
            case eMoveState.Falling:
                m_factorMoves.x = 0.0f;
                m_factorMoves.y = 1.0f;
                m_velocity.x = 0.0f;
                break;
            case eMoveState.FallingReception:
                m_factorMoves = Vector2.zero;
                m_velocity = Vector2.zero;
                break;
            case eMoveState.Pivoting:
                m_factorMoves = Vector2.zero;
                m_velocity.x = 0.0f;
                // A state restored by the rewind keeps the restored direction.
                if (BtmRewind.instance == null || !BtmRewind.instance.Paused)
                {
                    m_factorDirectionMoves.x = -m_factorDirectionMoves.x;
                }
                break;
            default:
                m_factorMoves = Vector2.zero;
                m_velocity.x = 0.0f;
                break;
        }
        _onStateChange(previous, _nextState);
    }

    //////////
    protected virtual void _onStateChange(eMoveState _previousState, eMoveState _nextState)
    {
        if (_nextState == eMoveState.Falling)
        {
            m_velocity.y = -m_maxVelocity.y;
        }
    }

    //////////
    /// <summary>
    /// Velocity after one step: the (signed) acceleration added, the drag share taken off, within the
    /// maximum either way. A fall's downward speed thus grows under the table's negative y acceleration.
    /// </summary>
    protected float _computeVelocity(float _dt, float _velocity, float _acceleration, float _drag, float _maxVelocity)
    {
        float velocity = _velocity + _acceleration * _dt;
        velocity -= velocity * Mathf.Clamp01(_drag * _dt);
        return Mathf.Clamp(velocity, -Mathf.Abs(_maxVelocity), Mathf.Abs(_maxVelocity));
    }

    //////////
    /// <summary>
    /// While on the ground: when the cell under the character is empty once it reaches the middle of
    /// its cell, it is put on that middle and starts to fall.
    /// </summary>
    protected void _checkFall()
    {
        if (m_level == null || _hasGroundBelow())
        {
            return;
        }
        float cx, cy;
        BtmGridUtil.SnapToGrid(GlobalLiID, GlobalCoID, out cx, out cy);
        float step = Mathf.Abs(m_velocityMove.x) + 0.001f;
        bool passedCentre = (m_x - cx) * m_factorDirectionMoves.x >= 0.0f;
        if (Mathf.Abs(m_x - cx) <= step || passedCentre || m_factorMoves.x == 0.0f)
        {
            x = cx;
            _goToState(eMoveState.ShakeFalling);
        }
    }

    //////////
    /// <summary>
    /// While falling: on reaching a cell centre with the ground under it, the character lands; out of
    /// every screen, it is gone.
    /// </summary>
    protected void _checkReception()
    {
        if (m_level == null)
        {
            return;
        }
        if (getScreen() == null)
        {
            GppDestroy();
            return;
        }
        float cx, cy;
        BtmGridUtil.SnapToGrid(GlobalLiID, GlobalCoID, out cx, out cy);
        if (m_y <= cy + 0.001f && _hasGroundBelow())
        {
            y = cy;
            m_velocity.y = 0.0f;
            _goToState(eMoveState.FallingReception);
        }
    }

    //////////
    protected virtual void _checkReceptionWalk()
    {
        _goToState(eMoveState.Walking);
    }

    //////////
    private bool _hasGroundBelow()
    {
        ActorBase below = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, GlobalLiID - 1, GlobalCoID);
        if (below == null)
        {
            return false;
        }
        BtmBlockBase block = below as BtmBlockBase;
        return block == null || block.CollisionCompatibleState;
    }

    //////////
    /// <summary>
    /// The base move: velocity, collisions with the physics layer (a side hit turns the character),
    /// then the move itself.
    /// </summary>
    protected void _moveBase(float _dt)
    {
        if (_dt <= 0.0f)
        {
            return;
        }
        m_velocity.x = _computeVelocity(_dt, m_velocity.x, m_acceleration.x, m_drag.x, m_maxVelocity.x);
        m_velocity.y = _computeVelocity(_dt, m_velocity.y, m_acceleration.y, m_drag.y, m_maxVelocity.y);
        m_velocityMove = m_velocity * _dt;
        m_velocityMove.x *= m_factorMoves.x * m_factorDirectionMoves.x;
        m_velocityMove.y *= m_factorMoves.y;
        m_level.CollideWithLayer(BtmLayer.eBtmLayerType.BLT_Physics, this, ref m_velocityMove.x, ref m_velocityMove.y, _onBaseCollideXDelegate, null, true, false, null);
        if (m_velocityMove.x != 0.0f || m_velocityMove.y != 0.0f)
        {
            x += m_velocityMove.x;
            if (m_moveState == eMoveState.Falling)
            {
                y += m_velocityMove.y;
            }
        }
    }

    //////////
    private void _onBaseCollideX(ActorBase _actor)
    {
        if (m_moveState != eMoveState.Falling)
        {
            _goToState(eMoveState.Pivoting);
        }
    }

    #endregion

    #region state delegates

    //////////
    protected virtual void _transportedDelegate(float _dt)
    {
        _moveBase(_dt);
    }

    //////////
    protected virtual void _idleDelegate(float _dt)
    {
        _checkFall();
    }

    //////////
    protected virtual void _walkDelegate(float _dt)
    {
        _moveBase(_dt);
        _checkFall();
    }

    //////////
    protected virtual void _jumpDelegate(float _dt)
    {
        _moveBase(_dt);
        _checkFall();
    }

    //////////
    protected virtual void _shakeFallDelegate(float _dt)
    {
        if (m_helperTimeState >= BtmGameplayTable.Current.SlimeTimeShake)
        {
            _goToState(eMoveState.Falling);
        }
    }

    //////////
    protected virtual void _fallDelegate(float _dt)
    {
        _moveBase(_dt);
        _checkReception();
    }

    //////////
    protected virtual void _fallReceptionDelegate(float _dt)
    {
        _checkReceptionWalk();
    }

    //////////
    protected virtual void _pivotingDelegate(float _dt)
    {
        if (m_helperTimeState >= BtmGameplayTable.Current.SlimeTimePivoting)
        {
            _goToState(eMoveState.Walking);
        }
    }

    #endregion

    #region rewind

    public class CharacterFrameArchive : ActorFrameArchive
    {
        public eMoveState moveState;
        public Vector2 velocity;
        public Vector2 factorDirectionMoves;
        public float helperTimeState;

        public static new int sizeOf { get { return ActorFrameArchive.sizeOf + 4 + 8 + 8 + 4; } }
    }

    public override bool useArchive
    {
        get { return true; }
    }

    public override Type archiveType
    {
        get { return typeof(CharacterFrameArchive); }
    }

    public override int sizeOf
    {
        get { return CharacterFrameArchive.sizeOf; }
    }

    //////////
    public override void Save(object _frame)
    {
        base.Save(_frame);
        CharacterFrameArchive frame = (CharacterFrameArchive)_frame;
        frame.moveState = m_moveState;
        frame.velocity = m_velocity;
        frame.factorDirectionMoves = m_factorDirectionMoves;
        frame.helperTimeState = m_helperTimeState;
    }

    //////////
    public override void Load(object _frame)
    {
        base.Load(_frame);
        CharacterFrameArchive frame = (CharacterFrameArchive)_frame;
        m_factorDirectionMoves = frame.factorDirectionMoves;
        _goToState(frame.moveState);
        m_velocity = frame.velocity;
        m_helperTimeState = frame.helperTimeState;
        _syncTransform(true);
    }

    #endregion
}
