/*
 * Drives a grid-based slime enemy that walks, pivots, falls, rides moving blocks and dies when a
 * block crushes it, with a matching slime block it can turn into. Each TacUpdate first applies any
 * deferred element change, then lets the base class run the state delegates, which mostly call
 * _move before checking for falls or landings. _move integrates velocity, collides against the
 * physics layer, tracks contacts in two swapped frame lists and sends material begin and end
 * messages from them, and then checks overlaps for crushing and bumping. The element drives
 * textures and looping effects, spreads to neutral slimes it bumps, and is passed on to contacted
 * actors. Position, direction, element and move state are saved and restored per frame through the
 * rewind archive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Lacquer;

public class Slime : Character, IBlockMoveHandler, IArchivable
{
    /// <summary>
    /// Palette slot of the slime block, cast to an int so BtmFactory.CreateActor can take it when
    /// the associated block is made.
    /// </summary>
    private const int SlimeBlockID = (int)BtmBlockPalette.PaletteSlot.SlimeBlock;

    /// <summary>
    /// Current and target downward shift of the visual while standing on pipes. offset eases toward
    /// targetOffset by PipeOffset of the gap each update: from 0 toward 0.1 it goes 0.01, 0.019,
    /// 0.0271 and so on.
    /// </summary>
    private float offset = 0.0f;
    private float targetOffset = 0.0f;
    private const float PipeOffset = 0.1f;
    /// <summary>
    /// Visual's local y captured at the end of Start; the pipe offset is subtracted from this, not
    /// from the current position.
    /// </summary>
    private float offsetBase;
    public Transform Visual;
    public DecalShadow DecalShadowPrefab;
    public Transform WalkingScaleTrOrNil;
    public bool WalkingScaleRightFactorPositive = true;
    /// <summary>
    /// Handle of the looping elemental effect; creation only starts one while this is null and the
    /// element is not Neutral.
    /// </summary>
    private FeedbackManager.LoopInstance feedbackH;

    protected SlimeTextureChanger m_slimeTexturechanger;
    protected SlimeAnimationPlayer m_slimeAnimationPlayer;

    /// <summary>
    /// Deferred element change, set by SetNextAutoElement and applied at the start of the next
    /// TacUpdate through the SlimeElement setter.
    /// </summary>
    protected eElement m_nextAutoElement;
    protected bool m_bautoChangeElement;

    /// <summary>
    /// Moving block the slime is riding; while set, _move pins the slime 1.01 above it and it is
    /// never counted as a crusher.
    /// </summary>
    protected BtmBlockBase m_transportingBlock;
    /// <summary>
    /// Frames left before Teleport is accepted again; set to 3 on teleport and decreased once per
    /// TacUpdate.
    /// </summary>
    protected int m_teleportCoolDownFrame;

    /// <summary>
    /// Guards AddBlockMoveHandler and RemoveBlockMoveHandler so each is called once per
    /// registration, whatever the order of visibility, destroy and undestroy events.
    /// </summary>
    protected bool m_bRegisteredBlockMove;

    protected DecalShadow m_shadowInstance;

    /// <summary>
    /// Double-buffered contact sets: overlap callbacks fill m_contactThisFrame, and
    /// _resolveContactBeginEnd compares it with m_contactLastFrame, then swaps the two lists and
    /// clears the new this-frame list.
    /// </summary>
    protected List<ActorBase> m_contactLastFrame = new List<ActorBase>();
    protected List<ActorBase> m_contactThisFrame = new List<ActorBase>();

    /// <summary>
    /// Position before the current move step, or the carrier's position while transported;
    /// _resolveContactGridAlign measures movement from it.
    /// </summary>
    protected Vector2 m_oldPos = Vector2.zero;

    /// <summary>
    /// Block form of this slime, created already destroyed in _checkBlockSlimeCreated and revived
    /// by TransformIntoSlimeBlock.
    /// </summary>
    protected BtmBlockSlime m_associatedSlimeBlock;
    
    [HideInInspector, SerializeField]
    protected eElement m_element = eElement.Neutral;

    #region IBlockMoveHandler Impl
    /// <summary>
    /// Cached door item ID; _allowOverlapFilter treats that block as able to crush even when it
    /// stands still.
    /// </summary>
    private static int DoorItem = BtmBlockPalette.DoorItemID;
    void IBlockMoveHandler.UpdateHandleBlockMoveArea() { }
    bool IBlockMoveHandler.CanTriggerMaterialChange(BtmBlockBase _block)
    {
        return false;
    }
    /// <summary>
    /// Never claims the block move: the out directions stay zero and the result is false. Its only
    /// effect is to crush a visible slime, with a splash, when the moving block is in the same or
    /// an adjacent cell on both axes and covers 90% of it; a block two columns away gives 2 * 2 = 4
    /// and is skipped.
    /// </summary>
    bool IBlockMoveHandler.CanHandleBlockMove(BtmBlockBase _block, MoveInfo _moveInfo, out int _dirx, out int _diry)
    {
        _dirx = 0;
        _diry = 0;
        if (Visible)
        {
            // Squares below 2 mean the block is in the same or an adjacent cell on each axis.
            int dtCO = _block.GlobalCoID - GlobalCoID;
            int dtLI = _block.GlobalLiID - GlobalLiID;
            if ((dtCO * dtCO) < 2 && (dtLI * dtLI) < 2 && _block.Overlap(this, 0.90f, 0.90f))
            {
                _crushByActor(_block, _moveInfo, true);
            }
        }
        return false;
    }
    void IBlockMoveHandler.HandleBlockMove(BtmBlockBase _block, int _dirx, int _diry)
    {
    }
    #endregion

    /// <summary>
    /// x at the moment ShakeFalling begins; the shake oscillates around it and restores it before
    /// falling.
    /// </summary>
    private float startShakePosX;
    /// <summary>
    /// Handle of the falling loop, shared by ShakeFalling and Falling so the sound carries across
    /// the change between them.
    /// </summary>
    private FeedbackManager.LoopInstance feedbackFallH;

    /// <summary>
    /// Starts the elemental loop only in a level, when none is playing and the element is not
    /// Neutral. Fire gets the fire loop with a small extra offset; HighVoltageBeam and any other
    /// element get the electric loop.
    /// </summary>
    private void checkElementalFeedbackCreation()
    {
        if (m_level == null)
            return;
        if (feedbackH == null && SlimeElement != eElement.Neutral)
        {
            FeedbackLoop feedbackLoop;
            // Local attach offset relative to VisualBase; it hides the pipe offset field inside
            // this method.
            Vector3 offset = new Vector3(0.0f, 0.0f, -0.08f);
            switch (SlimeElement)
            {
                case eElement.HighVoltageBeam:
                    feedbackLoop = FeedbackBank.block.slimeElectrifying;
                    break;
                case eElement.Fire:
                    feedbackLoop = FeedbackBank.block.slimeFiring;
                    offset.x += -0.03807425f;
                    offset.y += 0.1599119f;
                    break;
                default:
                    feedbackLoop = FeedbackBank.block.slimeElectrifying;
                    break;
            }
            // Played at the origin and then attached to VisualBase with the offset, so it follows
            // the slime; without a particle it stays unattached.
            feedbackH = Manager.feedback.play(feedbackLoop, getScreen(), Vector3.zero, this);
            if (feedbackH.particle != null)
            {
                feedbackH.AttachTo(VisualBase, offset);
            }
        }
    }
    /// <summary>
    /// Stops the elemental loop when forced or when the element has gone back to Neutral, detaching
    /// the particle first if there is one.
    /// </summary>
    private void checkElementalFeedbackDestruction(bool _bForceDestruction)
    {
        if (feedbackH != null)
        {
            if (_bForceDestruction || SlimeElement == eElement.Neutral)
            {
                if (feedbackH.particle != null)
                {
                    feedbackH.Unattach();
                }
                Manager.feedback.stop(ref feedbackH);
            }
        }
    }

    #region BtmEditorLiveDebugView
    [BtmEditorLiveDebugViewData("Tranporting block", null)]
    public string DebugTransportingBlock { get { return m_transportingBlock != null ? m_transportingBlock.name : "none"; } }
    #endregion

    #region Public API
    public BtmBlockSlime AssociatedBlockSlime
    {
        get { return m_associatedSlimeBlock; }
    }
    /// <summary>
    /// These tuning properties read and write the shared gameplay table on BtmMain.Instance, so a
    /// write changes the value for every slime that reads it.
    /// </summary>
    public float TimePivoting
    {
        get { return BtmMain.Instance.GameplayTable.SlimeTimePivoting; }
        set { BtmMain.Instance.GameplayTable.SlimeTimePivoting = value; }
    }
    public float AnimSpeedPivoting
    {
        get { return BtmMain.Instance.GameplayTable.SlimeAnimSpeedPivoting; }
        set { BtmMain.Instance.GameplayTable.SlimeAnimSpeedPivoting = value; }
    }
    public float AnimSpeedReception
    {
        get { return BtmMain.Instance.GameplayTable.SlimeAnimSpeedReception; }
    }
    public float AnimSpeedWalking
    {
        get { return BtmMain.Instance.GameplayTable.SlimeAnimSpeedWalking; }
        set { BtmMain.Instance.GameplayTable.SlimeAnimSpeedWalking = value; }
    }
    /// <summary>
    /// Cap, drag and acceleration per axis, fed to _computeVelocity in _move; MaxVelocity.y also
    /// sets the starting fall speed.
    /// </summary>
    public Vector2 MaxVelocity
    {
        get { return BtmMain.Instance.GameplayTable.SlimeMaxVelocity; }
        set { BtmMain.Instance.GameplayTable.SlimeMaxVelocity = value; }
    }
    public Vector2 Drag
    {
        get { return BtmMain.Instance.GameplayTable.SlimeDrag; }
        set { BtmMain.Instance.GameplayTable.SlimeDrag = value; }
    }
    public Vector2 Acceleration
    {
        get { return BtmMain.Instance.GameplayTable.SlimeAcceleration; }
        set { BtmMain.Instance.GameplayTable.SlimeAcceleration = value; }
    }
    [BtmEditorData("SlimeElement", "The elemental slime property", typeof(ActorBase.GenericSlimeElemEnumFilter))]
    public eElement SlimeElement
    {
        get
        {
            return m_element;
        }
        // The change hook runs only when the value differs, so assigning the current element
        // leaves textures and effects alone.
        set
        {
            if (m_element != value)
            {
                m_element = value;
                _onElementChanged();
            }
        }
    }
    #endregion
    #region Gameplay Implementation
    /// <summary>
    /// Order matters: the base class starts first, then Walking sets the walk animation, then the
    /// slime block is created and block-move handling registered. The shadow is only made inside a
    /// level, and offsetBase is read last, from the visual's resting position.
    /// </summary>
    public override void Start()
    {
        base.Start();
        _goToState(eMoveState.Walking);
        _checkBlockSlimeCreated();
        _registerBlockMove();

        if (m_level != null)
        {
            m_shadowInstance = UnityEngine.Object.Instantiate(DecalShadowPrefab, Vector3.zero, Quaternion.identity) as DecalShadow;
            m_shadowInstance.transform.parent = VisualBase.transform;
            m_shadowInstance.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
            m_shadowInstance.owner = this;
            m_shadowInstance.ScaleFactor = new Vector3(1.81f, 2.44f, 1.0f);
        }

        offsetBase = VisualBase.localPosition.y;
    }

    /// <summary>
    /// Registers only inside a level that is not in edit mode, so editor-placed slimes are never
    /// asked about block moves.
    /// </summary>
    protected void _registerBlockMove()
    {
        if (!m_bRegisteredBlockMove && m_level != null && !m_level.IsInEditMode())
        {
            m_bRegisteredBlockMove = true;
            m_level.BlockManager.AddBlockMoveHandler(this);
        }
    }

    protected void _unregisterBlockMove()
    {
        if (m_bRegisteredBlockMove)
        {
            m_bRegisteredBlockMove = false;
            m_level.BlockManager.RemoveBlockMoveHandler(this);
        }
    }

    /// <summary>
    /// Creates the block form once, only during play. It is destroyed right away so it stays
    /// inactive until TransformIntoSlimeBlock, linked back to this slime, and added to the rewind
    /// archive by hand.
    /// </summary>
    protected void _checkBlockSlimeCreated()
    {
        if (m_level == null || m_level.IsInEditMode())
        {
            return;
        }
        // Unity's equality treats a destroyed block as null, so one destroyed by Unity is made
        // again. The check that follows is the same test.
        if (m_associatedSlimeBlock != null)
        {
            return;
        }
        if (m_associatedSlimeBlock != null)
            return;
        m_associatedSlimeBlock = BtmFactory.CreateActor(SlimeBlockID, x, y, m_level, BtmLayer.eBtmLayerType.BLT_Physics, false, true) as BtmBlockSlime;
        m_associatedSlimeBlock.GppDestroy();
        m_associatedSlimeBlock.SetAssociatedSlime(this);

        BtmRewind.instance.ManuallyAddArchive(m_associatedSlimeBlock);
    }

    /// <summary>
    /// Forces the elemental loop off whatever the element, and stops the fall loop if one is
    /// running.
    /// </summary>
    private void _stopAllFeedback()
    {
        checkElementalFeedbackDestruction(true);
        Manager.feedback.stopIfNotNil(ref feedbackFallH);
    }

    /// <summary>
    /// The cooldown ticks first. The deferred element is applied before base.TacUpdate so this tick
    /// already moves with the new element, and the pipe offset and crush check run after movement,
    /// on the updated position and contacts.
    /// </summary>
    public override void TacUpdate()
    {
        if (m_teleportCoolDownFrame > 0)
        {
            --m_teleportCoolDownFrame;
        }

        if (m_bautoChangeElement)
        {
            m_bautoChangeElement = false;
            SlimeElement = m_nextAutoElement;
        }

        base.TacUpdate();
        _updateOffset();
        _updateDeath();
    }

    public void SetAssociatedSlimeBlock(BtmBlockSlime _slimeBlock)
    {
        m_associatedSlimeBlock = _slimeBlock;
    }

    /// <summary>
    /// Removes the slime first, then has the associated block build itself from this slime at the
    /// given coordinates; Start or RewindRegisterSelfAndBlock must have set the block.
    /// </summary>
    public void TransformIntoSlimeBlock(float _x, float _y)
    {
        GppDestroy();
        m_associatedSlimeBlock.CreateFromSlime(this, _x, _y);
    }
    /// <summary>
    /// Contact begin messages are only sent when the base class allowed registration; the end
    /// messages in _unregister are always sent.
    /// </summary>
    protected override void _register()
    {
        base._register();
        if (m_bAllowRegister)
        {
            PropagateContactBeginMessage(BtmLayer.eBtmLayerType.BLT_Physics);
        }
    }

    protected override void _unregister()
    {
        base._unregister();
        PropagateContactEndMessage(BtmLayer.eBtmLayerType.BLT_Physics);
    }

    /// <summary>
    /// Effects are stopped before the base teardown so no loop is left attached to a removed
    /// visual.
    /// </summary>
    public override void DestroyImmediate()
    {
        _stopAllFeedback();
        base.DestroyImmediate();
    }
    /// <summary>
    /// Block-move registration follows visibility, so a hidden slime is not crushed through
    /// CanHandleBlockMove; the shadow is shown or hidden to match.
    /// </summary>
    protected override void _onVisibilityChanged(bool _newVisibility)
    {
        base._onVisibilityChanged(_newVisibility);
        if (_newVisibility)
        {
            _registerBlockMove();
        }
        else
        {
            _unregisterBlockMove();
        }
        if (m_shadowInstance != null)
        {
            m_shadowInstance.visible = _newVisibility;
        }
    }

    /// <summary>
    /// Clearing this frame's contacts before resolving ends every contact from last frame, so
    /// neighbours get their end message before the slime goes away. The kill counter rises here and
    /// falls in OnGppUndestroy, which keeps it balanced across rewinds.
    /// </summary>
    protected override void OnGppDestroy()
    {
        m_contactThisFrame.Clear();
        _resolveContactBeginEnd();
        m_contactLastFrame.Clear();

        _unregisterBlockMove();
        ++Level.slimeKillCount;
        _stopAllFeedback();

        base.OnGppDestroy();
    }
    /// <summary>
    /// Mirrors OnGppDestroy: re-register, undo the kill count, resync the shadow with visibility,
    /// and restart the elemental loop that destroy stopped.
    /// </summary>
    protected override void OnGppUndestroy()
    {
        base.OnGppUndestroy();

        _registerBlockMove();

        --Level.slimeKillCount;

        if (m_shadowInstance != null)
        {
            m_shadowInstance.visible = Visible;
        }

        checkElementalFeedbackCreation();
    }
    public override bool IsPlayerCanPassThrough()
    {
        return false;
    }
    /// <summary>
    /// Only a horizontal repulsion while Walking or Pivoting moves the slime. It is put one unit
    /// past the collider: with the collider at x = 5 and dirx = +1 the slime goes to 6. If that
    /// cell holds a physics actor, or cell li - 1 of that column is empty, the slime returns to 5
    /// and the collider is pushed to 4. The slime pivots when it faced against the push.
    /// </summary>
    public override void BreakMoveReaction(ActorBase _actorColliding, int _repulseDirx, int _repulseDiry)
    {
        if ((m_moveState == eMoveState.Walking || m_moveState == eMoveState.Pivoting) && (_repulseDiry == 0 && _repulseDirx != 0))
        {
            x = _actorColliding.x + (float)_repulseDirx * 1.0f;
            int li, co;
            BtmGridUtil.GetCellID(x, y, out li, out co);

            if (m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, li, co) != null
                || m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, li - 1, co) == null)
            {
                x -= (float)_repulseDirx * 1.0f;
                _actorColliding.x = x - (float)_repulseDirx * 1.0f;
            }
            if (m_factorDirectionMoves.x * _repulseDirx < 0.0f)
            {
                _goToState(eMoveState.Pivoting);
            }
        }
    }
    /// <summary>
    /// A TNT blast destroys the slime at the end of the frame; any other element goes through the
    /// element-change rules.
    /// </summary>
    public override void OnElementContact(ActorBase _sourceOrNil, eElement _element, int _dirx, int _diry)
    {
        if (_element == eElement.TNTBlow)
        {
            GppDestroyEndFrame();
        }
        else
        {
            _tryChangeElement(_element, _dirx, _diry);
        }
    }
    public override void OnElementContactReaction(ActorBase _sourceOrNil, eElement _element)
    {
        _tryChangeElement(_element, 0, 0);
    }
    #endregion

    protected override void _recomputeDepthPositionning()
    {
        if (Visual != null && m_level != null)
        {
            Vector3 position = Visual.position;
            DepthSorter.ComputeDepth(0, ref position, -0.5f, -0.5f);
            Visual.position = position;
        }
    }

    /// <summary>
    /// Left empty so the base orientation scaling does not run; _updateSpecialScale handles the
    /// walking mirror instead.
    /// </summary>
    protected override void _checkOrientationScale() { }

    #region State Delegates
    /// <summary>
    /// While carried the slime only follows _move, which keeps it pinned to the block, and checks
    /// neither falling nor landing.
    /// </summary>
    protected override void _transportedDelegate(float _dt)
    {
        _move(_dt);
    }
    protected override void _idleDelegate(float _dt)
    {
        _move(_dt);
        _checkFall();
    }
    protected override void _walkDelegate(float _dt)
    {
        _move(_dt);
        _checkFall();
    }
    protected override void _jumpDelegate(float _dt)
    {
        _move(_dt);
        _checkFall();
    }
    /// <summary>
    /// No movement here: x swings as sin(freq * t) * amplitude around startShakePosX until
    /// SlimeTimeShake has passed, then is put back exactly before Falling starts, so the shake
    /// leaves no drift.
    /// </summary>
    protected override void _shakeFallDelegate(float _dt)
    {
        if (m_helperTimeState >= BtmGameplayTable.Current.SlimeTimeShake)
        {
            x = startShakePosX;
            _goToState(eMoveState.Falling);
        }
        else
        {
            x = startShakePosX + Mathf.Sin(BtmGameplayTable.Current.SlimeFreqShake * m_helperTimeState) * BtmGameplayTable.Current.SlimeAmplitudeShake;
        }
    }
    protected override void _fallDelegate(float _dt)
    {
        _move(_dt);
        _checkReception();
    }
    protected override void _fallReceptionDelegate(float _dt)
    {
        _move(_dt);
        _checkReceptionWalk();
    }
    #endregion

    #region Animation Smart Transition
    /// <summary>
    /// Waits for the rise animation to finish before the base class may leave the landing state.
    /// </summary>
    protected override void _checkReceptionWalk()
    {
        if (m_slimeAnimationPlayer.IsPlaying(m_slimeAnimationPlayer.nodeRise))
        {
            return;
        }
        base._checkReceptionWalk();
    }
    #endregion
    /// <summary>
    /// The helper time is clamped to TimePivoting, and once it reaches that value the pivot ends by
    /// going back to Walking.
    /// </summary>
    protected override void _pivotingDelegate(float _dt)
    {
        _move(_dt);
        if (m_helperTimeState >= TimePivoting)
        {
            m_helperTimeState = TimePivoting;
        }
        if (m_helperTimeState >= TimePivoting)
        {
            _goToState(eMoveState.Walking);
        }
    }
    #region States Change
    /// <summary>
    /// The fall loop keeps going from ShakeFalling into Falling and is stopped on any other exit
    /// from those two states. startFallingFeedback does nothing while a handle is held, so it does
    /// not restart.
    /// </summary>
    protected override void _onStateChange(eMoveState _previousState, eMoveState _nextState)
    {
        switch (_previousState)
        {
            case eMoveState.ShakeFalling:
                if (_nextState != eMoveState.Falling)
                {
                    stopFallingFeedback();
                }
                break;
            case eMoveState.Falling:
                stopFallingFeedback();
                break;
        }
        switch (_nextState)
        {
            case eMoveState.Pivoting:
                m_slimeAnimationPlayer.nodeTurn.speed = AnimSpeedPivoting;
                m_slimeAnimationPlayer.Play(m_slimeAnimationPlayer.nodeTurn);
                Manager.feedback.play(FeedbackBank.block.slimeStartMove, getScreen(), position, this);
                break;
            // A deferred walking direction from leaving a carrier takes priority; its sign picks
            // the direction, it is reset to 0, and the left or right walk animation is chosen from
            // the result.
            case eMoveState.Walking:
                if (WalkingDirDeffered != 0)
                {
                    m_factorDirectionMoves.x = WalkingDirDeffered > 0 ? 1.0f : -1.0f;
                    WalkingDirDeffered = 0;
                }
                var anim = m_factorDirectionMoves.x > 0.0f ? m_slimeAnimationPlayer.nodeWalkRight : m_slimeAnimationPlayer.nodeWalkLeft;
                anim.speed = AnimSpeedWalking;
                m_slimeAnimationPlayer.Play(anim);
                Manager.feedback.play(FeedbackBank.block.slimeStartMove, getScreen(), position, this);
                break;
            case eMoveState.ShakeFalling:
                startShakePosX = x;
                m_slimeAnimationPlayer.Play(m_slimeAnimationPlayer.nodeFall);
                startFallingFeedback();
                break;
            case eMoveState.Falling:
                // The fall begins at the full downward speed instead of speeding up from rest.
                m_velocity.y = -MaxVelocity.y;
                startFallingFeedback();
                break;
            case eMoveState.FallingReception:
                m_slimeAnimationPlayer.nodeRise.speed = AnimSpeedReception;
                m_slimeAnimationPlayer.Play(m_slimeAnimationPlayer.nodeRise);
                Manager.feedback.play(FeedbackBank.block.slimeLand, getScreen(), position, this);
                break;
        }
        _updateSpecialScale(_previousState, _nextState);
    }

    /// <summary>
    /// The scale is made uniform from |x|; for Walking, x gets a sign from the facing direction and
    /// WalkingScaleRightFactorPositive. With scale (-1.5, 2) and walking right with the flag set,
    /// the result is (1.5, 1.5). The write is skipped when coming from Walking, so the mirror is
    /// set on entering Walking and cleared on the next change after it.
    /// </summary>
    private void _updateSpecialScale(eMoveState _previousState, eMoveState _nextState)
    {
        if (WalkingScaleTrOrNil != null)
        {
            Vector3 localScale = WalkingScaleTrOrNil.localScale;
            localScale.x = Mathf.Abs(localScale.x);
            localScale.y = localScale.x;
            if (_nextState == eMoveState.Walking)
            {
                if (m_factorDirectionMoves.x > 0.0f)
                {
                    localScale.x *= WalkingScaleRightFactorPositive ? 1.0f : -1.0f;
                }
                else
                {
                    localScale.x *= WalkingScaleRightFactorPositive ? -1.0f : 1.0f;
                }
            }
            if (_previousState != eMoveState.Walking)
            {
                WalkingScaleTrOrNil.localScale = localScale;
            }
        }
    }

    private void startFallingFeedback()
    {
        if (feedbackFallH == null)
            feedbackFallH = Manager.feedback.play(FeedbackBank.block.slimeFall, getScreen(), position, this);
    }

    private void stopFallingFeedback()
    {
        if (feedbackFallH != null)
        {
            Manager.feedback.stop(ref feedbackFallH);
        }
    }
    #endregion
    /// <summary>
    /// Caches the texture changer and animation player from the new model; element changes and
    /// state animations use them, so they need the model to be instantiated first.
    /// </summary>
    protected override void _onAnimatedModelInstanciated()
    {
        m_animatedModelInstance.transform.localScale = new Vector3(2.0f, 2.0f, 0.001f);
        m_slimeTexturechanger = m_animatedModelInstance.GetComponent<SlimeTextureChanger>();
        m_slimeAnimationPlayer = m_slimeTexturechanger.AnimationPlayer;
    }
    /// <summary>
    /// Crushes a living slime when a physics block at its position, other than its carrier, covers
    /// 80% of it; the splash is made only if that block has a nonzero direction.
    /// </summary>
    private void _updateDeath()
    {
        if (isAlive && m_level != null)
        {
            BtmBlockBase overlappingBlock = (BtmBlockBase)m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, x, y);
            if (overlappingBlock && (overlappingBlock != m_transportingBlock) && overlappingBlock.Overlap(this, 0.80f, 0.80f))
            {
                _crushByActor(overlappingBlock, null, (overlappingBlock.Dirx != 0 || overlappingBlock.Diry != 0));
            }
        }
    }

    #region Pipe Offset
    /// <summary>
    /// Looks only at contacts below the slime's y. The visual sinks by PipeOffset only when at
    /// least one such contact exists and all of them are pipes; otherwise it eases back up to
    /// offsetBase.
    /// </summary>
    protected void _updateOffset()
    {
        if (m_level == null)
        {
            return;
        }

        targetOffset = 0.0f;
        bool allPipeMaterial = true;
        bool lowerThanSlime = false;

        for (int i = 0; i < m_contactThisFrame.Count; ++i)
        {
            var actor = m_contactThisFrame[i];
            if (actor.y < y)
            {
                if (actor.Material != eMaterial.Pipe)
                {
                    allPipeMaterial = false;
                }
                lowerThanSlime = true;
            }
        }

        if (lowerThanSlime && allPipeMaterial)
        {
            targetOffset = PipeOffset;
        }
        if (targetOffset != offset)
        {
            offset += (targetOffset - offset) * PipeOffset;
            var LPos = VisualBase.localPosition;
            LPos.y = offsetBase - offset;
            VisualBase.localPosition = LPos;
        }
    }
    #endregion

    #region Logic
    protected void _onPivotComplete()
    {

    }

    /// <summary>
    /// Maps Fire and HighVoltageBeam to their textures and everything else to Neutral, then
    /// restarts the elemental loop so the effect matches the new element.
    /// </summary>
    protected void _onElementChanged()
    {
        switch (m_element)
        {
            case eElement.Fire:
                m_slimeTexturechanger.ToElement(eElement.Fire);
                break;
            case eElement.HighVoltageBeam:
                m_slimeTexturechanger.ToElement(eElement.HighVoltageBeam);
                break;
            default:
                m_slimeTexturechanger.ToElement(eElement.Neutral);
                break;
        }
        checkElementalFeedbackDestruction(true);
        checkElementalFeedbackCreation();
    }

    /// <summary>
    /// High voltage electrifies a neutral slime only, and a laser or fire ignites a neutral slime
    /// only; air puts out a burning slime. A charged slime hit by the other element keeps its
    /// element, and all other elements are ignored.
    /// </summary>
    protected void _tryChangeElement(eElement _element, int _dirx, int _diry)
    {
        if (m_element != _element)
        {
            if (_element == eElement.HighVoltageBeam)
            {
                if (SlimeElement == eElement.Neutral)
                {
                    SlimeElement = eElement.HighVoltageBeam;
                }
            }
            else if (_element == eElement.LaserBeam || _element == eElement.Fire)
            {
                if (SlimeElement == eElement.Neutral)
                {
                    SlimeElement = eElement.Fire;
                }
            }
            else if (_element == eElement.Air && SlimeElement == eElement.Fire)
            {
                SlimeElement = eElement.Neutral;
            }
        }
    }
    #endregion
    #region Simulation
    /// <summary>
    /// A zero or negative step skips everything, including contact resolution and crush checks.
    /// </summary>
    protected void _move(float _dt)
    {
        if (_dt <= 0.0f)
        {
            return;
        }

        // State transfert if necessaire
        if (m_transportingBlock != null)
        {
            // A moving carrier pins the slime on top of it; once the carrier stops, releasing it
            // puts the slime on the block and goes back to Walking.
            if (m_transportingBlock.IsMoving())
            {
                x = m_transportingBlock.x;
                y = m_transportingBlock.y + 1.01f;
                if (m_moveState != eMoveState.Transported)
                {
                    _goToState(eMoveState.Transported);
                }
            }
            else
            {
                _setTransportingBlock(null);
            }
        }

        m_velocity.x = _computeVelocity(_dt, m_velocity.x, Acceleration.x, Drag.x, MaxVelocity.x);
        m_velocity.y = _computeVelocity(_dt, m_velocity.y, Acceleration.y, Drag.y, MaxVelocity.y);
        // The horizontal step is scaled by the move factor and facing direction; the vertical one
        // only by the move factor.
        m_velocityMove = m_velocity * _dt;
        m_velocityMove.x *= m_factorMoves.x * m_factorDirectionMoves.x;
        m_velocityMove.y *= m_factorMoves.y;

        // The step is clipped against the physics layer: horizontal hits make the slime pivot,
        // vertical hits may start a ride, and _collideAgainstAllowed lets it pass through shaking
        // or attracting blocks.
        m_level.CollideWithLayer(BtmLayer.eBtmLayerType.BLT_Physics,
            this,
            ref m_velocityMove.x, ref m_velocityMove.y,
            _onCollideXDelegate, _onCollideYDelegate,
            true,
            false,
            _collideAgainstAllowedDelegate);

        if (m_transportingBlock != null)
        {
            m_oldPos.x = m_transportingBlock.x;
            m_oldPos.y = m_transportingBlock.y;
        }
        else
        {
            m_oldPos.x = x;
            m_oldPos.y = y;
        }

        // x always takes the clipped step, but y only moves while Falling; in other states the
        // vertical step is dropped and height comes from landing or the carrier.
        if (m_velocityMove.x != 0.0f || m_velocityMove.y != 0.0f)
        {
            x += m_velocityMove.x;
            if (m_moveState == eMoveState.Falling)
            {
                y += m_velocityMove.y;
            }
        }

        // Resolves the contacts gathered by the previous call's overlap queries; the queries below
        // fill the list again, and _updateOffset reads it before the next resolve.
        _resolveContactBeginEnd();
        _resolveContactGridAlign();

        // Check overlap et crush slime si mobile
        // Check pour les mobiles
        ActorBase overlappingActor = m_level.GetOverlappingActor(this, BtmLayer.eBtmLayerType.BLT_Physics, GlobalLiID, GlobalCoID, 3, 0.8f, _allowOverlapFilterDelegate);
        if (overlappingActor != null)
        {
            _crushByActor(overlappingActor, null, true);
        }
        else
        {
            // With no crusher, two thin probes widened on one axis each, 1.05 by 0.95 and 0.95 by
            // 1.05, collect neighbours touching the sides and the top or bottom.
            m_level.OverlapActor(this, BtmLayer.eBtmLayerType.BLT_Physics, GlobalLiID, GlobalCoID, 3, 1.05f, 0.95f, null, _overlapCallbackDelegate);
            m_level.OverlapActor(this, BtmLayer.eBtmLayerType.BLT_Physics, GlobalLiID, GlobalCoID, 3, 0.95f, 1.05f, null, _overlapCallbackDelegate);
        }
        // check pour le joueur
        if (m_moveState != eMoveState.Falling)
        {
            overlappingActor = m_level.GetOverlappingActor(this, BtmLayer.eBtmLayerType.BLT_Player, GlobalLiID, GlobalCoID, 3, 1.00f, _allowOverlapFilterDelegate);
            if (overlappingActor != null)
            {
                Slime otherSlime = overlappingActor as Slime;
                if (otherSlime != null)
                {
                    Bump(otherSlime);
                    otherSlime.Bump(this);
                }
                else
                {
                    Psychobot pBot = overlappingActor as Psychobot;
                    if (pBot != null)
                    {
                        BumpActor(pBot);
                    }
                }
            }
        }
    }

    public void TriggerExternalCrush(ActorBase _actor)
    {
        _crushByActor(_actor, null, true);
    }
    /// <summary>
    /// Transported, Idle and any state not listed cannot be crushed.
    /// </summary>
    private bool crushCompatibleState()
    {
        switch (MoveState)
        {
            case eMoveState.Walking:
            case eMoveState.Jumping:
            case eMoveState.ShakeFalling:
            case eMoveState.Falling:
            case eMoveState.FallingReception:
            case eMoveState.Pivoting:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Frame stamp that allows at most one crush attempt per Unity frame.
    /// </summary>
    int crushByActorFrame = 0;

    /// <summary>
    /// The stamp is written before the visibility, life and carrier checks, so a rejected attempt
    /// still blocks any later one in the same frame. The direction comes from the block's move
    /// info, then from the actor's motion, then from the larger axis of the offset: dx = 0.3 and dy
    /// = -0.7 give South, and a tie picks the vertical axis.
    /// </summary>
    protected void _crushByActor(ActorBase overlappingActor, MoveInfo _blockMoveInfoOrNil, bool _bMakeSplash = true)
    {
        if (!crushCompatibleState())
            return;

        if (crushByActorFrame == Time.frameCount)
            return;
        crushByActorFrame = Time.frameCount;

        if (Visible && isAlive)
        {
            if (m_transportingBlock == overlappingActor)
            {
                return;
            }
            int dirId;
            if (_blockMoveInfoOrNil != null)
            {
                dirId = ActorBase.DirIdFromDirxDiry(_blockMoveInfoOrNil.dirx, _blockMoveInfoOrNil.diry);
            }
            else
            {
                if (overlappingActor.MoveDx != 0.0f || overlappingActor.MoveDy != 0.0f)
                {
                    dirId = ActorBase.DirIdFromMove(overlappingActor.MoveDx, overlappingActor.MoveDy);
                }
                else
                {
                    float dx = overlappingActor.x - x;
                    float dy = overlappingActor.y - y;

                    if (Math.Abs(dx) > Math.Abs(dy))
                        dirId = (dx > 0.0f) ? (int)eDir.East : (int)eDir.West;
                    else
                        dirId = (dy > 0.0f) ? (int)eDir.North : (int)eDir.South;
                }
            }
            if (_bMakeSplash)
            {
                overlappingActor.StickSplashFrom(x + ActorBase.Neighbour[dirId, 0], y + ActorBase.Neighbour[dirId, 1], true);
            }

            _triggerMaterialContact(overlappingActor, true);

            GppDestroyEndFrame();

            Manager.feedback.play(FeedbackBank.block.slimeDeath, getScreen(), transform.position, this);

            if (overlappingActor is Psychobot)
            {
                Manager.achievement.checkKillBigMamarinaAchievement(Level);
            }
        }
    }

    /// <summary>
    /// A new carrier first releases the old one, which puts the slime on the old block and sets
    /// Walking, and the slime only switches to Transported if the new block is already moving.
    /// Passing null places the slime 1.01 above the carrier and resumes walking.
    /// </summary>
    protected void _setTransportingBlock(BtmBlockBase _block)
    {
        if (_block != null)
        {
            if (m_transportingBlock != null)
            {
                // remove old one
                _setTransportingBlock(null);
            }
            m_transportingBlock = _block;
            if (_block.IsMoving())
            {
                _goToState(eMoveState.Transported);
            }
        }
        else
        {
            if (m_transportingBlock != null)
            {
                y = m_transportingBlock.y + 1.01f;
                m_transportingBlock = null;
                _goToState(eMoveState.Walking);
            }
        }
    }

    /// <summary>
    /// Reacts only when the actor is ahead in the facing direction, so dx and the facing factor
    /// have the same sign; an actor directly on top or behind changes nothing.
    /// </summary>
    public void BumpActor(ActorBase _actor)
    {
        float dx = _actor.x - x;
        if (dx != 0.0f && (dx * m_factorDirectionMoves.x > 0.0f))
        {
            _goToState(eMoveState.Pivoting);
            _actor.OnContact(this, 0, 0);
        }
    }

    /// <summary>
    /// Same ahead test. A charged slime passes Fire or HighVoltageBeam to a neutral one through the
    /// deferred change, which the other applies on its next TacUpdate.
    /// </summary>
    public void Bump(Slime _other)
    {
        float dx = _other.x - x;
        if (dx != 0.0f && (dx * m_factorDirectionMoves.x > 0.0f))
        {
            if (_other.SlimeElement == eElement.Neutral && SlimeElement != eElement.Neutral)
            {
                if (SlimeElement == eElement.Fire)
                {
                    _other.SetNextAutoElement(eElement.Fire);
                }
                else if (SlimeElement == eElement.HighVoltageBeam)
                {
                    _other.SetNextAutoElement(eElement.HighVoltageBeam);
                }
            }
            _goToState(eMoveState.Pivoting);
        }
    }

    /// <summary>
    /// Ignored during cooldown. The slime snaps to the target cell, leaves its carrier, sets
    /// m_oldPos and x, y to that point, and syncs the transform at once; the cooldown of 3 stops a
    /// repeat teleport in the next updates.
    /// </summary>
    public void Teleport(int _globalLi, int _globalCo)
    {
        if (m_teleportCoolDownFrame <= 0)
        {
            float tx;
            float ty;
            BtmGridUtil.SnapToGrid(_globalLi, _globalCo, out tx, out ty);

            _detachTransportingBlock();

            m_oldPos.x = tx;
            m_oldPos.y = ty;
            x = tx;
            y = ty;

            m_teleportCoolDownFrame = 3;

            _syncTransform(true);
        }
    }

    /// <summary>
    /// Every branch ends in Walking; a horizontally moving carrier also stores its direction, so
    /// the walk goes on the way the block was going before the release.
    /// </summary>
    private void _detachTransportingBlock()
    {
        if (m_transportingBlock != null)
        {
            if (m_transportingBlock.MoveDx != 0.0f)
            {
                WalkingDirDeffered = m_transportingBlock.MoveDx > 0.0f ? 1 : -1;
                GoToState(eMoveState.Walking);
            }
            else if (m_transportingBlock.MoveDy != 0.0f)
            {
                GoToState(eMoveState.Walking);
            }
            else
            {
                GoToState(eMoveState.Walking);
            }

            _setTransportingBlock(null);
        }
    }

    public void SetNextAutoElement(eElement _nextElement)
    {
        m_bautoChangeElement = true;
        m_nextAutoElement = _nextElement;
    }

    /// <summary>
    /// Bound once in the constructor so each _move passes the same delegate objects, without making
    /// new ones every frame.
    /// </summary>
    private readonly BtmLevel.CollideAgainstAllowed _collideAgainstAllowedDelegate;
    private readonly BtmLevel.OnCollide _onCollideXDelegate;
    private readonly BtmLevel.OnCollide _onCollideYDelegate;
    private readonly BtmLevel.AllowOverlapFilterDelegate _allowOverlapFilterDelegate;
    private readonly BtmLevel.OverlapCallback _overlapCallbackDelegate;

    public Slime()
        : base()
    {
        _collideAgainstAllowedDelegate = _collideAgainstAllowed;
        _onCollideXDelegate = _onCollideX;
        _onCollideYDelegate = _onCollideY;
        _allowOverlapFilterDelegate = _allowOverlapFilter;
        _overlapCallbackDelegate = _overlapCallback;
    }

    /// <summary>
    /// Adds each actor at most once; an actor already in contact last frame is kept even if its
    /// state is no longer collision compatible, so its contact does not end and begin again. The
    /// cast assumes a physics-layer block.
    /// </summary>
    private void _overlapCallback(ActorBase _overlappingActor)
    {
        if (!m_contactThisFrame.Contains(_overlappingActor))
        {
            if (m_contactLastFrame.Contains(_overlappingActor) || ((BtmBlockBase)_overlappingActor).CollisionCompatibleState)
            {
                m_contactThisFrame.Add(_overlappingActor);
            }
        }
    }

    /// <summary>
    /// Decides which actors can crush the slime: always-static actors never can, and neither can
    /// the carrier. Falling or unstanding blocks always can, and so can any block while the slime
    /// is carried. Moving blocks can unless they are a canon, and the door item always can.
    /// </summary>
    private bool _allowOverlapFilter(ActorBase _other)
    {
        if (_other.AlwaysStatic)
        {
            return false;
        }
        BtmBlockBase block = _other as BtmBlockBase;
        if (block != null)
        {
            if (m_transportingBlock == block)
            {
                return false;
            }
            if (!block.Standing)
            {
                return true;
            }
            if (m_transportingBlock != null)
            {
                return true;
            }
            if (block.ID != BtmBlockPalette.CanonID && block.IsMoving())
            {
                return true;
            }
            if (block.ID == DoorItem)
            {
                return true;
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// Horizontal movement is checked before vertical, and only one axis is reported per step. A
    /// half cell is probed ahead in the move direction, and a change of column or row between the
    /// old and new probe calls _onGridAlign.
    /// </summary>
    protected void _resolveContactGridAlign()
    {
        float dx = x - m_oldPos.x;
        float dy = y - m_oldPos.y;
        if (m_transportingBlock != null)
        {
            dx = m_transportingBlock.x - m_oldPos.x;
            dy = m_transportingBlock.y - m_oldPos.y + 1.0f;
        }

        if (dx * dx > 0.0f)
        {
            float offsetX = 1.0f * (dx > 0.0f ? 0.5f : -0.5f);
            int dir = (offsetX > 0.0f) ? 1 : -1;
            int li;
            int co;
            BtmGridUtil.GetCellID(x + offsetX, y, out li, out co);
            int oldLi;
            int oldCo;
            BtmGridUtil.GetCellID(m_oldPos.x + offsetX, m_oldPos.y, out oldLi, out oldCo);
            if (oldCo != co)
            {
                BtmGridUtil.GetCellID(x, y, out li, out co);
                // Utilise des offsets non tronqués
                oldCo = co + dir;
                _onGridAlign(oldLi, oldCo, li, co, true, false);
            }
        }
        else if (dy * dy > 0.0f)
        {
            float offsetY = 1.0f * (dy > 0.0f ? 0.5f : -0.5f);
            int dir = (offsetY > 0.0f) ? 1 : -1;
            int li;
            int co;
            BtmGridUtil.GetCellID(x, y + offsetY, out li, out co);
            int oldLi;
            int oldCo;
            BtmGridUtil.GetCellID(m_oldPos.x, m_oldPos.y + offsetY, out oldLi, out oldCo);
            if (oldLi != li)
            {
                BtmGridUtil.GetCellID(x, y, out li, out co);
                oldLi = li + dir;
                _onGridAlign(oldLi, oldCo, li, co, false, true);
            }
        }
    }
    /// <summary>
    /// For the three cells across the move axis, the old line's neighbours get an end message when
    /// the cell changed, and the new line's neighbours get an align message. The direction passed
    /// is (0, -i) for a horizontal move and (-i, 0) for a vertical one. The slime is then recorded
    /// as aligned for this frame.
    /// </summary>
    protected void _onGridAlign(int _oldLi, int _oldCo, int _li, int _co, bool _bHorizontal, bool _bVertical)
    {
        if (_bHorizontal)
        {
            for (int i = -1; i <= 1; ++i)
            {
                if (_oldLi != _li || _oldCo != _co)
                {
                    ActorBase oldNeighbour = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, _oldLi + i, _oldCo);
                    if (oldNeighbour != null)
                    {
                        oldNeighbour.OnContactGridAlignEnd(this, 0, -i);
                    }
                }

                ActorBase neighbour = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, _li + i, _co);
                if (neighbour != null)
                {
                    neighbour.OnContactGridAlign(this, 0, -i);
                }
            }
        }
        if (_bVertical)
        {
            for (int i = -1; i <= 1; ++i)
            {
                if (_oldLi != _li || _oldCo != _co)
                {
                    ActorBase oldNeighbour = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, _oldLi, _oldCo + i);
                    if (oldNeighbour != null)
                    {
                        oldNeighbour.OnContactGridAlignEnd(this, -i, 0);
                    }
                }

                ActorBase neighbour = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, _li, _co + i);
                if (neighbour != null)
                {
                    neighbour.OnContactGridAlign(this, -i, 0);
                }
            }
        }
        m_level.AddActorGridAlignedThisFrame(this, 0, 0, BtmBlockBase.eBlockState.BS_Unkown);
    }
    /// <summary>
    /// New contacts get a begin message and vanished ones an end message, then the lists swap so
    /// this frame becomes last frame without allocating; both empty returns at once.
    /// </summary>
    protected void _resolveContactBeginEnd()
    {
        if (m_contactThisFrame.Count <= 0 && m_contactLastFrame.Count <= 0)
        {
            return;
        }

        for (int seekContactThisFrame = 0, endContactThisFrame = m_contactThisFrame.Count; seekContactThisFrame < endContactThisFrame; ++seekContactThisFrame)
        {
            ActorBase neighbour = m_contactThisFrame[seekContactThisFrame];

            if (!m_contactLastFrame.Contains(neighbour))
            {
                _triggerMaterialContact(neighbour, true);
            }
        }

        for (int seekContactLastFrame = 0, endContactLastFrame = m_contactLastFrame.Count; seekContactLastFrame < endContactLastFrame; ++seekContactLastFrame)
        {
            ActorBase neighbour = m_contactLastFrame[seekContactLastFrame];

            if (!m_contactThisFrame.Contains(neighbour))
            {
                _triggerMaterialContact(neighbour, false);
            }
        }

        List<ActorBase> temp = m_contactLastFrame;
        m_contactLastFrame = m_contactThisFrame;
        m_contactThisFrame = temp;
        m_contactThisFrame.Clear();
    }
    protected void _onCollidePlayerX(ActorBase _actor)
    {
        if (_actor != null && _actor != this)
        {
            Slime asSlime = _actor as Slime;
            if (asSlime != null)
            {
                _goToState(eMoveState.Pivoting);
                asSlime.Bump(this);
            }
        }
    }

    protected void _onCollidePlayerY(ActorBase _actor)
    {
    }

    /// <summary>
    /// Actors already in contact always block, which keeps touching neighbours solid; otherwise
    /// shaking or attracting blocks do not block the slime.
    /// </summary>
    private bool _collideAgainstAllowed(ActorBase _actor)
    {
        if (m_contactLastFrame.Contains(_actor))
        {
            return true;
        }
        BtmBlockBase block = (BtmBlockBase)_actor;
        if (block.State == BtmBlockBase.eBlockState.BS_Shaking || block.IsAttracting())
        {
            return false;
        }
        return true;
    }

    private void _onCollideX(ActorBase _actor)
    {
        if (m_moveState != eMoveState.Falling)
        {
            _goToState(Character.eMoveState.Pivoting);
            if (_actor != null)
            {
                _actor.OnContact(this, 0, 0);
            }
        }
    }

    /// <summary>
    /// Only an actor below that is a moving block, other than the current carrier, starts a ride.
    /// </summary>
    private void _onCollideY(ActorBase _actor)
    {
        if (_actor != null && _actor.y < y)
        {
            BtmBlockBase block = _actor as BtmBlockBase;
            if (block != null && block.IsMoving() && (m_transportingBlock != block))
            {
                _setTransportingBlock(block);
            }
        }
    }

    /// <summary>
    /// Neutral slimes send nothing. On begin the direction is the grid offset to the actor, with
    /// diagonals reduced to their vertical part: an actor at co + 1, li - 1 gives (0, -1).
    /// </summary>
    protected void _triggerMaterialContact(ActorBase _actor, bool _bBegin)
    {
        if (_actor != null && m_element != eElement.Neutral)
        {
            if (_bBegin)
            {
                int dirx = _actor.GlobalCoID - GlobalCoID;
                int diry = _actor.GlobalLiID - GlobalLiID;
                if (dirx * diry != 0)
                {
                    dirx = 0;
                }
                _actor.OnElementContact(this, m_element, dirx, diry);
            }
            else
            {
                _actor.OnElementContactEnd(this, m_element);
            }
        }
    }

    #endregion

    #region Rewind Archive

    /// <summary>
    /// Per-frame rewind snapshot of the slime's position, facing, element and move state.
    /// </summary>
    public class FrameArchive
    {
        public bool isAlive;
        public Vector3 position;
        public float x;
        public float y;
        public Vector2 m_factorDirectionMoves;
        public eElement slimeElement;
        public eMoveState moveState;
        public static int sizeOf { get { return 37; } }
    }


    public bool useArchive { get { return true; } }
    public Type archiveType { get { return typeof(FrameArchive); } }
    public int sizeOf { get { return FrameArchive.sizeOf; } }

    public object Save()
    {
        FrameArchive frame = new FrameArchive();
        Save(frame);
        return frame;
    }
    /// <summary>
    /// Fills a frame passed in, so the archive can reuse storage; the parameterless Save allocates
    /// a new frame.
    /// </summary>
    public void Save(object _frame)
    {
        FrameArchive frame = (FrameArchive)_frame;
        frame.isAlive = isAlive;
        frame.position = transform.position;
        frame.x = x;
        frame.y = y;
        frame.m_factorDirectionMoves = m_factorDirectionMoves;
        frame.slimeElement = SlimeElement;
        frame.moveState = MoveState;
    }
    /// <summary>
    /// Unregisters before loading so stale grid registration is dropped; Load registers again at
    /// the restored position.
    /// </summary>
    public void PreLoad()
    {
        Unregister();
    }
    public void PostLoad(object _frame)
    {
    }

    /// <summary>
    /// Position and facing are restored before the element and state, so the change handlers they
    /// trigger run on the restored values. The slime is registered again only if it is not in the
    /// inventory.
    /// </summary>
    public void Load(object _frame)
    {
        FrameArchive frame = (FrameArchive)_frame;
        isAlive = frame.isAlive;
        transform.position = frame.position;
        x = frame.x;
        y = frame.y;
        m_factorDirectionMoves = frame.m_factorDirectionMoves;

        SlimeElement = frame.slimeElement;
        GoToState(frame.moveState);
        _updateSpecialScale(frame.moveState, frame.moveState);

        if (!isInInventory)
        {
            Register();
        }
    }
    public void Pause()
    {
    }

    public void Unpause()
    {
    }

    /// <summary>
    /// Adds this slime to the rewind archive, then makes sure its block form exists, which archives
    /// the block too.
    /// </summary>
    internal void RewindRegisterSelfAndBlock()
    {
        BtmRewind.instance.ManuallyAddArchive(this);
        _checkBlockSlimeCreated();
    }

    /// <summary>
    /// Pending walk direction: 0 means none, and the sign sets the facing the next time Walking is
    /// entered.
    /// </summary>
    public int WalkingDirDeffered
    {
        get { return m_walkingDirDeffered; }
        set { m_walkingDirDeffered = value; }
    }
    #endregion
    private int m_walkingDirDeffered = 0;

    /// <summary>
    /// Releases only when the given block is the current carrier, so a block can detach the slime
    /// only from itself.
    /// </summary>
    public void DetachTransportingBlock(BtmBlockBase _block)
    {
        if (m_transportingBlock == _block)
        {
            _detachTransportingBlock();
        }
    }
}
