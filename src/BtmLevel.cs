/*
 * Runs one grid-based game level: it owns a fixed 100 by 100 grid of screens, each FullScreenW by
 * FullScreenH cells, and the block, portal, tick, slime and switch-feedback managers, which the
 * constructor builds and hands this level to. Update and LateUpdate are meant to be driven once
 * per frame, in that order. They run tick events, input focus, the static tacUpdate and
 * tacLateUpdate actor lists, the rewind hooks, the editor and the managers' late updates, and then
 * flush the work that was deferred during the frame. Lookups turn a global cell id into a screen
 * plus a local cell, taken modulo the full screen size, and the collision, overlap and directional
 * searches are built on them. Load fills the settings and screens from Factory.Data.Level,
 * OnLevelLoaded picks the starting screen and music, and Dispose tears down content, managers and
 * editor.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// As the Subject of switch blocks, the level keeps a list of switch observers and relays each
/// NotifyObservers call to every one of them, in registration order.
/// </summary>
public class BtmLevel : System.IDisposable, Subject<BtmBlockSwitch>
{

    #region const and enums

    public enum LevelMode
    {
        Play = 0,
        Test,
        Edit,
    }

    public enum LevelState
    {
        Unactive,
        Active,
        Finished,
    }

    public enum LevelType
    {
        GamePackage,    //game level, cannot be exported
        Community,      //community level, can be exported
    }

    public const int DefaultScreenBlockWidth = 17;
    public const int DefaultScreenBlockHeight = 11;
    /// <summary>
    /// Playable sizes in blocks, read by getScreenSize and by the screenSize setter, with the
    /// LevelScreenSize value cast to an int index. The screenSize getter maps the widths back: 9,
    /// 11 and 15.
    /// </summary>
    public static readonly Vector2[] screenSizes = new Vector2[] { new Vector2(9, 5), new Vector2(11, 7), new Vector2(15, 9) };
    private const float AttenuationSpeed = 0.5f;

    public static bool KeepRatio = true;
    public static int ResizeMask = 0;

    #endregion

    #region member
    //stats & blocks
    public int slimeKillCount,
               rewindUseCount;

    protected bool m_bLoading = false;

    protected BtmCamera m_mainCamera = null;       //camera that renders the screen
    protected GameObject m_root = null;        //base gameobject

    protected Transform m_transformRoot = null; //base transform

    protected BtmEditor m_editor = null;        //edition mode manager
    protected BtmWorldGrid m_worldGrid = null;      //graph of blocks and other stuff for A* pathfinding

    protected BtmGrid<BtmLevelScreen> m_screenGrid = null;

    protected BtmLevelScreen m_currentScreen = null;   //currently visible screen

    protected BtmMain m_main = null;

    /// <summary>
    /// Scratch cell id shared by ExitEditModeDeferred and DebugRepositionnateOnFirstEmptyBlock.
    /// Each of them overwrites it before reading it.
    /// </summary>
    protected BtmCellID m_helperCellID;

    //managers
    protected BtmBlockManager          m_blockManager          = null; //block flows through each update... the manager deals with it
    protected BtmPortalManager         m_portalManager         = null;
    protected BtmTickManager           m_tickManager           = null; //tick based events
    protected BtmSlimeGroundStickManager m_slimeGroundStickManager = null; //manage slime
    protected SwitchLinkFeedbackManager m_switchLinkFeedbackManager = null;


    //screen dimensions
    protected int m_screenW = DefaultScreenBlockWidth;                  //number of blocks : horizontally
    protected int m_screenH = DefaultScreenBlockHeight;                 //number of blocks : vertically

    //void... where you fall
    protected int m_screenVoidWidth = 0;                                //width used for both sides
    protected int m_screenVoidHeight = 0;                               //height used for both top and bottom

    /// <summary>
    /// A value of -1 (or anything up to 0) means "not set yet": the ForSave getters then fall back
    /// to the live sizes and store them.
    /// </summary>
    protected int m_screenWforSave = -1;
    protected int m_screenHforSave = -1;
    /// <summary>
    /// Grid position (line, column) of the screen that was being edited. It is set by ExitEditMode
    /// and Load and read back by OnLevelLoaded in Edit mode. A value of -1 makes
    /// GetScreenAtLocalIDSafe return null, which ChangeScreen ignores.
    /// </summary>
    protected int m_lastEditedScreenLiID = -1;
    protected int m_lastEditedScreenCoID = -1;

    protected bool m_ignoreEmptyScreens = false;

    protected int m_screenVoidWidthForSave = -1;                        //width used for both sides
    protected int m_screenVoidHeightForSave = -1;                     //height used for both top and bottom

    //bounds for background and camera clamping
    protected bool m_bBoundsDirty = true;
    /// <summary>
    /// The min starts high and the max starts low in _recomputeBounds, so the first screen scanned
    /// replaces both. The ID fields only move when a smaller or larger bound is found.
    /// </summary>
    protected Vector2 m_boundMin = Vector2.zero,                //game bounds, it's the Vector2.Min of all screens
                      m_boundMax = Vector2.zero;                //game bounds, it's the Vector2.Max of all screens
    protected BtmCellID m_boundMinID;
    protected BtmCellID m_boundMaxID;

    protected BtmLevel.LevelMode m_mode = BtmLevel.LevelMode.Play; //play or edit

    protected LevelType m_type = LevelType.GamePackage;

    protected BtmBlockPalette.PaletteSlot m_groundSkin = BtmBlockPalette.PaletteSlot.VoidWater;    //which skin type is used for this level
    protected int m_groundSkinID = BtmBlockPalette.VoidWaterID; //redundant of above but capable of anything in assembly since it is int

    protected BtmBlockPalette m_actorPalette = null;//actor references (model pool)

    protected ActorBase m_actorInputFocus = null;   //currently selected actor that has input focus (need allowInputFocus == true)
    /// <summary>
    /// Set by ReleaseInputFocus when the release is asked for at the end of the frame. LateUpdate
    /// consumes it after the editor and managers have run.
    /// </summary>
    protected bool m_bReleaseInputFocus = false;

    public ulong workshopId;
    public string title;
    public string description;

    /// <summary>
    /// -1 means no par. MoveParDone needs MoveCount &lt;= MovePar with MoveCount &gt; 0, so it
    /// can't be true while the par is -1.
    /// </summary>
    private int m_movePar = -1;
    public LevelGoal goal;

    private int m_customBackgroundMusicID = 0;

    protected int m_subSkinID = 0;

    /// <summary>
    /// Two limits: the editor gets a larger inventory (10) than play (6). InventoryMaxSize chooses
    /// between them by mode.
    /// </summary>
    private int m_inventoryMaxSize = 6;
    private int m_inventoryEditorSize = 10;

    private LevelFile _file;

    /// <summary>
    /// Fades from 1 toward 0 while the level is Finished, and goes back to 1 on every state entry.
    /// </summary>
    private float m_soundAttenuationFactor = 1.0f;

    #endregion

    #region accessors

    public int CustomBackgroundMusicID
    {
        get { return m_customBackgroundMusicID; }
        set { m_customBackgroundMusicID = value; }
    }

    public BtmBlockPalette.PaletteSlot GroundSkin
    {
        get { return m_groundSkin; }
        // Keeps the int skin id in step with the enum, so SkinID always matches the last slot set
        // through this property.
        set { m_groundSkin = value; m_groundSkinID = (int)m_groundSkin; }
    }

    public int SkinID
    {
        get { return m_groundSkinID; }
    }

    public int SubSkinID
    {
        get { return m_subSkinID; }
        set { m_subSkinID = value; }
    }

    public bool Loading
    {
        get { return m_bLoading; }
    }

    public BtmBlockPalette ActorPalette
    {
        get { return m_actorPalette; }
        set { m_actorPalette = value; }
    }

    public LevelType Type
    {
        get { return m_type; }
        set { m_type = value; }
    }

    /// <summary>
    /// A void screen is used to allow player to fall down or on edge of the screen without ending the level.
    /// </summary>
    public int ScreenVoidWidth
    {
        get { return m_screenVoidWidth; }
        // Negative widths are clamped to 0, and the saved value is overwritten too, so the live
        // and saved void widths stay equal after each assignment.
        set
        {
            m_screenVoidWidth = Mathf.Max(value, 0);
            ScreenVoidWidthForSave = m_screenVoidWidth;
        }
    }

    public int ScreenVoidHeight
    {
        get { return m_screenVoidHeight; }
        set
        {
            m_screenVoidHeight = Mathf.Max(value, 0);
            ScreenVoidHeightForSave = m_screenVoidHeight;
        }
    }

    public BtmLevelScreen CurrentScreen
    {
        get { return m_currentScreen; }
    }

    public Transform Root
    {
        get { return m_transformRoot; }
    }

    public BtmBlockManager BlockManager
    {
        get { return m_blockManager; }
    }

    public BtmPortalManager PortalManager
    {
        get { return m_portalManager; }
    }

    public BtmTickManager TickManager
    {
        get { return m_tickManager; }
    }

    public BtmSlimeGroundStickManager SlimeGroundManager
    {
        get { return m_slimeGroundStickManager; }
    }

    public SwitchLinkFeedbackManager SwitchFeedbackLinkManager
    {
        get { return m_switchLinkFeedbackManager; }
    }

    public Psychobot Player
    {
        get { return m_main.MainPlayer; }
    }

    public BtmMain Main
    {
        get { return m_main; }
    }

    public BtmEditor editor
    {
        get { return m_editor; }
    }

    public int PlayableScreenW
    {
        get { return m_screenW; }
    }

    public int PlayableScreenH
    {
        get { return m_screenH; }
    }

    public int FullScreenW
    {
        // Playable width plus the void on both sides. For example, 17 playable blocks with a void
        // width of 1 gives 17 + 2 * 1 = 19 cells per screen column.
        get { return m_screenW + 2 * ScreenVoidWidth; }
    }

    public int FullScreenH
    {
        get { return m_screenH + 2 * ScreenVoidHeight; }
    }

    /// <summary>
    /// Lazily fills an unset (&lt;= 0) saved width from the current playable width and then stores
    /// it, so later changes to m_screenW no longer affect it unless it is set again.
    /// </summary>
    public int ScreenWforSave
    {
        get
        {
            if (m_screenWforSave <= 0)
            {
                m_screenWforSave = PlayableScreenW;
            }
            return m_screenWforSave;
        }
        set { m_screenWforSave = value; }
    }

    public int ScreenHforSave
    {
        get
        {
            if (m_screenHforSave <= 0)
            {
                m_screenHforSave = PlayableScreenH;
            }
            return m_screenHforSave;
        }
        set { m_screenHforSave = value; }
    }

    /// <summary>
    /// A saved void of 0 is treated as unset and re-read from the live void each time. Since the
    /// setter of ScreenVoidWidth copies into it, the two usually agree.
    /// </summary>
    public int ScreenVoidWidthForSave
    {
        get
        {
            if (m_screenVoidWidthForSave <= 0)
            {
                m_screenVoidWidthForSave = m_screenVoidWidth;
            }
            return m_screenVoidWidthForSave;
        }
        set { m_screenVoidWidthForSave = Mathf.Max(value, 0); }
    }

    public int ScreenVoidHeightForSave
    {
        get
        {
            if (m_screenVoidHeightForSave <= 0)
            {
                m_screenVoidHeightForSave = m_screenVoidHeight;
            }
            return m_screenVoidHeightForSave;
        }
        set { m_screenVoidHeightForSave = Mathf.Max(value, 0); }
    }

    public int VersionNumber { get; set; }
    private const int LevelVersionNumber = 1;

    public int MovePar
    {
        get { return m_movePar; }
        set { m_movePar = value; }
    }

    /// <summary>
    /// Reads 10 while the editor is active and the stored in-game size otherwise. The setter always
    /// writes the in-game size, whatever the mode.
    /// </summary>
    public int InventoryMaxSize
    {
        get { return IsInEditMode() ? m_inventoryEditorSize : m_inventoryMaxSize; }
        set { m_inventoryMaxSize = value; }
    }

    public int InventoryMaxSizeInGame
    {
        get { return m_inventoryMaxSize; }
        set { m_inventoryMaxSize = value; }
    }

    public bool IgnoreEmptyScreens
    {
        get { return m_ignoreEmptyScreens; }
        set { m_ignoreEmptyScreens = value; }
    }

    /// <summary>
    /// Forces a full rescan that skips editor-empty screens other than the current one, so the ids
    /// reflect only screens with content, or the one being looked at.
    /// </summary>
    public BtmCellID BoundMinID
    {
        get
        {
            _recomputeBounds(true, true);
            return m_boundMinID;
        }
    }

    public BtmCellID BoundMaxID
    {
        get
        {
            _recomputeBounds(true, true);
            return m_boundMaxID;
        }
    }

    /// <summary>
    /// Rescans only while the dirty flag is set. It starts set and each pass clears it, so after
    /// the first pass these return cached values until a forced pass runs.
    /// </summary>
    public Vector2 BoundMin
    {
        get
        {
            _recomputeBounds(false, false);
            return m_boundMin;
        }
    }

    public Vector2 BoundMax
    {
        get
        {
            _recomputeBounds(false, false);
            return m_boundMax;
        }
    }

    public LevelMode Mode
    {
        get { return m_mode; }
    }

    #endregion

    /// <summary>
    /// The palette and references are stored first, then the managers are built with this level, so
    /// they can reach its grid and accessors. The state is forced to Unactive so _onEnterState runs
    /// once even though the field already holds Unactive.
    /// </summary>
    public BtmLevel(BtmMain _main, BtmCamera _mainCamera, GameObject _root, BtmLevel.LevelMode _startMode, LevelType _type, BtmBlockPalette.PaletteSlot _skin = BtmBlockPalette.PaletteSlot.VoidMecanic, int _subSkin = 0)
    {
        m_actorPalette = BtmFactory.GetPalette();

        m_main = _main;
        m_mainCamera = _mainCamera;
        m_root = _root;
        m_transformRoot = _root.transform;
        m_type = _type;

        // 100 by 100 screens. Many loops below hard-code 100, so they must change together with
        // this size.
        m_screenGrid = new BtmGrid<BtmLevelScreen>(100, 100);

        m_blockManager = new BtmBlockManager(this);
        m_portalManager = new BtmPortalManager(this);
        m_tickManager = new BtmTickManager(this);
        m_slimeGroundStickManager = new BtmSlimeGroundStickManager(this);
        m_switchLinkFeedbackManager = new SwitchLinkFeedbackManager(this);

        m_worldGrid = new BtmWorldGrid();

        m_mode = _startMode;

        GroundSkin = _skin;
        SubSkinID = _subSkin;

        GoToState(LevelState.Unactive, true);
        BtmGameplayTable.Current.m_defaultBackgroundPalette.ApplyPlayGroundBackgroundColors(GroundSkin, SubSkinID, true);
    }

    /// <summary>
    /// Static and shared by every level instance: actors register here, Update and LateUpdate walk
    /// them by index, and Dispose clears both.
    /// </summary>
    public static readonly List<ActorBase>  tacUpdate = new List<ActorBase>(200),
                                            tacLateUpdate = new List<ActorBase>(50);

    private void clearTacUpdateCallback()
    {
        tacUpdate.Clear();
        tacLateUpdate.Clear();
    }

    /// <summary>
    /// Indexes screenSizes directly by the enum's int value, so any value outside the table's three
    /// entries throws.
    /// </summary>
    public static void getScreenSize(LevelScreenSize _size, out int _x, out int _y)
    {
        Vector2 dimensions = screenSizes[(int)_size];
        _x = (int)dimensions.x;
        _y = (int)dimensions.y;
    }

    /// <summary>
    /// Width 9 maps to Small and 15 to Large; 11 and every other width fall to Medium. The setter
    /// writes both saved dimensions from the table, for example 11 by 7.
    /// </summary>
    public LevelScreenSize screenSize
    {
        get
        {
            switch (ScreenWforSave)
            {
                case 9:
                    return LevelScreenSize.Small;
                case 11:
                default:
                    return LevelScreenSize.Medium;
                case 15:
                    return LevelScreenSize.Large;
            }
        }
        set
        {
            Vector2 dimensions = screenSizes[(int)value];
            ScreenWforSave = (int)dimensions.x;
            ScreenHforSave = (int)dimensions.y;
        }
    }
    #region file related code

    public LevelContext Context { get; set; }

    public LevelFile file
    {
        get
        {
            return _file;
        }
        set
        {
            // Also copies the file's id into the read-only id property, so a null file here throws
            // before either field changes.
            _file = value;
            this.id = _file.id;
        }
    }

    public string id { get; private set; }

    public override string ToString()
    {
        return "{0} ({1})".format(id, title);
    }

    #endregion

    #region creation

    /// <summary>
    /// Initialisation method.
    /// It creates a screen if non existing (or louded one).
    /// The screen is a void one.
    /// </summary>
    /// <param name="_width">Width.</param>
    /// <param name="_height">Height.</param>
    public void CreateDefaultScreen(int _width, int _height)
    {
        //set screen width (playable)
        m_screenW = _width;
        m_screenH = _height;

        //create initial screen
        BtmLevelScreen lScreen = _createScreenAt(0, 0);

        // ChangeScreen does nothing when the screen is already current, so the camera is centred
        // again just below to cover a reused (0,0) screen.
        ChangeScreen(lScreen, true);

        _centerCamera();

        lScreen.EditorEmpty = false;

        //create initial background (only if no screen loaded)
        lScreen.CreateBackgroundIfUnexisting(true);

        //create void (start screen)
        lScreen.CreateVoid();

    }

    /// <summary>
    /// Create the level editor
    /// </summary>
    public void CreateEditor()
    {
        // The editor starts active only when the level was built in Edit mode. Load also creates
        // an editor, replacing any made here.
        m_editor = new BtmEditor(this, m_mode == BtmLevel.LevelMode.Edit);
    }

    #endregion

    #region update
    private bool isPaused
    {
        // A time scale of exactly 0 is the pause signal: Update skips all gameplay, and LateUpdate
        // only flushes deferred destroys.
        get{return Time.timeScale == 0f;}
    }

    /// <summary>
    /// The state is updated before the pause check, so the finished-level sound fade uses
    /// Time.deltaTime even while paused. Ticks, input blocker pruning and focus then run before the
    /// rewind and actor TacUpdate, so the actors see this frame's focus.
    /// </summary>
    public void Update()
    {
        //manage level state
        _updateDependingState();

        if (isPaused) return;

        //manage block flow
        m_tickManager.Update();
        _updateAllowInputFocus();
        _updateInputFocus();

        // Rewind runs before the actors, and when it undoes this frame the actor pass is skipped,
        // so actors don't act on a state that was just rolled back.
        BtmRewind.instance.TacUpdate();
        if (State == LevelState.Active && !BtmRewind.instance.UndoThisFrame)
            for (int i = 0; i < tacUpdate.Count; ++i)
                tacUpdate[i].TacUpdate();
    }

    /// <summary>
    /// Order matters: the actor late pass runs first, then the checks and activation queued during
    /// the frame, and then the editor and managers. After them the per-frame grid-aligned records
    /// are cleared, deferred destroys run, and focus is released last, so nothing later this frame
    /// can reach a destroyed or unfocused actor.
    /// </summary>
    public void LateUpdate()
    {
        if (State == LevelState.Active && !BtmRewind.instance.UndoThisFrame)
            for (int i = 0; i < tacLateUpdate.Count; ++i)
                tacLateUpdate[i].TacLateUpdate();

        // Set by _onEnterState or CanEnterPlayMode, and consumed once so the validation runs a
        // single time per request.
        if (m_bCheckIntegrityThisFrame)
        {
            m_bCheckIntegrityThisFrame = false;
            CheckIntegrity();
        }
        // Activation is queued by ActivateThisFrame and only moves an Unactive level to Active. A
        // Finished level counts as Activated and is left alone.
        if (m_activateThisFrame)
        {
            m_activateThisFrame = false;
            if (!Activated)
            {
                GoToState(LevelState.Active);
            }
        }

        // While paused, only the deferred destroys are flushed. Input, the editor, the managers
        // and the focus release wait until time resumes.
        if (isPaused)
        {
            _destroyDeffered();
            return;
        }

        //manage input key to enter and exit edition mode
        _checkInput();

        //manage edit mode stuff
        m_editor.Update();

        //update block manager
        if (!BtmRewind.instance.UndoThisFrame)
        {
            // Manager late updates are skipped on an undo frame, but the grid-aligned list below
            // is still cleared, so the records from that frame are dropped unseen.
            m_blockManager.LateUpdateManaged();
            m_portalManager.LateUpdateManaged();
            m_switchLinkFeedbackManager.LateUpdateManaged();

        }
        // The four parallel grid-aligned lists only hold one frame's records. They are cleared
        // right after the managers have read them.
        _clearActorGridAlignedThisFrameDeferred();

        //manage block destroy
        _destroyDeffered();

        //manage input focus
        _releaseInputFocusDeffered();

        // The rewind late hook runs only while Active, after every other late step of the frame.
        if (State == LevelState.Active)
        {
            BtmRewind.instance.TacLateUpdate();
        }
    }
    #endregion

    #region Level Management

    #region level state

    public LevelState State
    {
        get { return m_levelState; }
    }

    private LevelState m_levelState = LevelState.Unactive;
    /// <summary>
    /// _bForce re-runs the leave and enter handlers for the same state. The field is updated before
    /// both handlers run, so the handlers already see the new State.
    /// </summary>
    public void GoToState(LevelState _state, bool _bForce = false)
    {
        if (_bForce || m_levelState != _state)
        {
            LevelState lLastState = m_levelState;
            m_levelState = _state;

            _onLeaveState(lLastState);
            _onEnterState(_state);
        }
    }

    /// <summary>
    /// Every state entry resets the audio attenuation to full volume. Finished then stops the
    /// ambient track, and Active may queue a publish check and hide the other screens.
    /// </summary>
    protected void _onEnterState(LevelState _state)
    {
        m_soundAttenuationFactor = 1.0f;
        Manager.audio.LevelAttenuationFactor = 1.0f;
        switch (_state)
        {
            case LevelState.Finished:
                Manager.audio.MusicPlayer.StopAmbiantTrack();
                break;
            case LevelState.Active:
                // Only a Play run started for publish validation queues CheckIntegrity. It runs in
                // the next LateUpdate.
                if (m_mode == LevelMode.Play && Context == LevelContext.EditorValidateForPublishing)
                {
                    m_bCheckIntegrityThisFrame = true;
                }
                // On activation every screen but the current one is deactivated, as long as hiding
                // of the other screens is on.
                if (m_currentScreen != null && deactivateOtherScreen)
                    debugToggleScreenActivation(m_currentScreen);
                break;
        }
    }

    protected void _onLeaveState(LevelState _state)
    {
    }

    private void _updateDependingState()
    {
        if (m_levelState == LevelState.Finished)
        {
            // At 0.5 per second the factor goes from 1 to 0 in 2 seconds, for example 1 - 0.016 *
            // 0.5 = 0.992 after a 16 ms frame. The clamp keeps it at 0 afterwards.
            m_soundAttenuationFactor = Mathf.Clamp(m_soundAttenuationFactor - Time.deltaTime * AttenuationSpeed, 0.0f, 1.0f);
            Manager.audio.LevelAttenuationFactor = MathfExt.Smooth(m_soundAttenuationFactor);
        }
    }

    #endregion

    #region positions & visibility

    /// <summary>
    /// Determines whether the requested world position is inside the visible screen or not.
    /// </summary>
    /// <returns><c>true</c> if the specified World position (<em>_x</em>,<em>_y</em>) is inside the visible screen; otherwise, <c>false</c>.</returns>
    public bool IsInsideVisibleScreen(float x, float y)
    {
        return Manager.feedback.IsInsideVisibleScreen(x, y);
    }

    #endregion

    #region Input Focus

    /// <summary>
    /// Determines whether any actor requiring input focus is currently focused
    /// </summary>
    public bool IsAnyActorRequiringInputFocus()
    {
        return m_actorInputFocus != null;
    }

    /// <summary>
    /// Determines whether the specified actor is focused
    /// </summary>
    public bool IsInputFocus(ActorBase _actor)
    {
        if (m_actorInputFocus == _actor) return true;

        return false;
    }

    /// <summary>
    /// Determines whether the specified actor is allowed to be focused
    /// </summary>
    public bool InputFocusAllowed(ActorBase _actor)
    {
        // True when this actor already has focus or nobody does, so only a different focused actor
        // blocks it.
        if (m_actorInputFocus == _actor || m_actorInputFocus == null) // already focused or no actor focused currently (none)
            return true;

        return false;
    }

    /// <summary>
    /// Request for focus
    /// </summary>
    public void AskInputFocus(ActorBase _actor)
    {
        _setInputFocus(_actor);
    }

    /// <summary>
    /// Release focus
    /// </summary>
    public void ReleaseInputFocus(ActorBase _actor, bool _bEndOfFrame)
    {
        // Only the focused actor can release focus. An end-of-frame release is delayed until
        // LateUpdate, so input handled later in this frame still reaches the actor.
        if (m_actorInputFocus == _actor)
        {
            if (_bEndOfFrame) m_bReleaseInputFocus = true;
            else _setInputFocus(null);
        }
    }

    /// <summary>
    /// Focus can only be given while no input blocker is registered. A blocked request clears focus
    /// instead (see _setInputFocus).
    /// </summary>
    protected bool AllowInputFocus
    {
        get { return m_inputBlockers.Count == 0; }
    }

    /// <summary>
    /// Blockers that report they no longer block are gathered first and removed in a second loop,
    /// so m_inputBlockers isn't changed while it is being indexed.
    /// </summary>
    private void _updateAllowInputFocus()
    {
        for (int i = 0; i < m_inputBlockers.Count; ++i)
        {
            IInputBlocker blocker = m_inputBlockers[i];
            if (!blocker.IsBlockingInput())
                m_inputBlockersDone.Add(blocker);
        }
        for (int i = 0; i < m_inputBlockersDone.Count; ++i)
        {
            m_inputBlockers.Remove(m_inputBlockersDone[i]);
        }
        m_inputBlockersDone.Clear();
    }

    /// <summary>
    /// The second list is only scratch for _updateAllowInputFocus and is empty between calls.
    /// </summary>
    private List<IInputBlocker> m_inputBlockers = new List<IInputBlocker>(10),
                                m_inputBlockersDone = new List<IInputBlocker>(10);
    public bool IsBlockingInput(IInputBlocker _inputBlocker)
    {
        return m_inputBlockers.Contains(_inputBlocker);
    }

    /// <summary>
    /// Duplicates are ignored, so one blocker is removed with one pass of _updateAllowInputFocus,
    /// however often it was declared.
    /// </summary>
    public void DeclareInputBlocker(IInputBlocker _inputBlocker)
    {
        if (!m_inputBlockers.Contains(_inputBlocker))
            m_inputBlockers.Add(_inputBlocker);
    }

    /// <summary>
    /// Also called from OnLevelLoaded, so blockers from before a load can't keep focus disabled.
    /// </summary>
    public void ClearInputBlocker()
    {
        m_inputBlockers.Clear();
    }


    /// <summary>
    /// Changes focus and notifies both sides: the old actor gets OnInputFocusEnd before the new one
    /// gets OnInputFocusBegin. Setting the same actor again does nothing.
    /// </summary>
    protected void _setInputFocus(ActorBase _actor)
    {
        // A blocked request drops the current focus rather than keeping it. The recursive call
        // passes null, which skips this guard.
        if (_actor != null && !AllowInputFocus)
        {
            _setInputFocus(null);
            return;
        }

        if (m_actorInputFocus != _actor)
        {
            ActorBase lLastFocused = m_actorInputFocus;
            // The field is switched before the callbacks, so IsInputFocus already answers for the
            // new actor inside them.
            m_actorInputFocus = _actor;

            if (lLastFocused != null)
            {
                lLastFocused.OnInputFocusEnd();
            }

            if (_actor != null)
            {
                _actor.OnInputFocusBegin();
            }
        }
    }

    /// <summary>
    /// release focused actor at the end of frame (to avoid letting the later input call actor... that is not focused anymore
    /// </summary>
    protected void _releaseInputFocusDeffered()
    {
        if (m_bReleaseInputFocus)
        {
            m_bReleaseInputFocus = false;
            _setInputFocus(null);
        }
    }
    #endregion

    #region screen navigation

    /// <summary>
    /// A null screen or the current screen is ignored. Otherwise the instant path fires "changing"
    /// and then "changed", and during both callbacks CurrentScreen still holds the old screen.
    /// </summary>
    public void ChangeScreen(BtmLevelScreen _nextScreen, bool _bInstant)
    {
        if (_nextScreen != null && _nextScreen != m_currentScreen)
        {
            // Without _bInstant only the "changed" notification fires, so the screens in between
            // are not activated for a transition.
            if (_bInstant) // instant set on screen when controlling through non camera
                onScreenChanging(m_currentScreen, _nextScreen);

            onScreenChanged(m_currentScreen, _nextScreen);

            // Assigned only after both notifications, so the handlers can compare the old current
            // screen with _to.
            m_currentScreen = _nextScreen;

            _centerCamera();
        }
    }

    /// <summary>
    /// Passing null activates every screen. Passing a screen leaves only that one active.
    /// </summary>
    private void debugToggleScreenActivation(BtmLevelScreen _screen)
    {
        int lineCount = m_screenGrid.LineCount;
        int columnCount = m_screenGrid.ColumnCount;

        for (int li = 0; li < lineCount; ++li)
        {
            for (int co = 0; co < columnCount; ++co)
            {
                BtmLevelScreen screen = m_screenGrid.GetElemAt(li, co);
                if (screen == null)
                    continue;

                screen.active = _screen == null || screen == _screen;
            }
        }
    }

    /// <summary>
    /// Toggles each screen's first background layer: with _onlyCurrentActive only the current
    /// screen's layer stays visible, otherwise all are shown.
    /// </summary>
    public void debugToggleBackgtoundActivation(bool _onlyCurrentActive)
    {
        int lineCount = m_screenGrid.LineCount;
        int columnCount = m_screenGrid.ColumnCount;

        for (int li = 0; li < lineCount; ++li)
        {
            for (int co = 0; co < columnCount; ++co)
            {
                BtmLevelScreen screen = m_screenGrid.GetElemAt(li, co);
                if (screen == null)
                    continue;

                BtmLayer backgroundLayer = screen.GetLayer(BtmLayer.eBtmLayerType.BLT_Background1);
                backgroundLayer.Root.gameObject.SetActive( !_onlyCurrentActive || screen == m_currentScreen);
                    
            }
        }
    }

    /// <summary>
    /// Static, so listeners stay registered across level instances until they unregister.
    /// </summary>
    static Action<BtmLevelScreen, BtmLevelScreen> onScreenChangingAction;

    public static void onScreenChangingRegister(Action<BtmLevelScreen, BtmLevelScreen> _action)
    {
        BtmLevel.onScreenChangingAction += _action;
    }

    public static void onScreenChangingUnregister(Action<BtmLevelScreen, BtmLevelScreen> _action)
    {
        BtmLevel.onScreenChangingAction -= _action;
    }

    /// <summary>
    /// Dispatches to whichever level BtmMain currently holds, not to a particular instance, and
    /// then to the static listeners.
    /// </summary>
    public static void onScreenChanging(BtmLevelScreen _from, BtmLevelScreen _to)
    {
        if (BtmMain.Instance.Level != null)
        {
            BtmMain.Instance.Level.onScreenChangingCallback(_from, _to);
        }
        if (onScreenChangingAction != null)
            onScreenChangingAction(_from, _to);
    }

    static Action<BtmLevelScreen, BtmLevelScreen> onScreenChangedAction;

    public static void onScreenChangedRegister(Action<BtmLevelScreen, BtmLevelScreen> _action)
    {
        BtmLevel.onScreenChangedAction += _action;
    }

    public static void onScreenChangedUnregister(Action<BtmLevelScreen, BtmLevelScreen> _action)
    {
        BtmLevel.onScreenChangedAction -= _action;
    }

    public static void onScreenChanged(BtmLevelScreen _from, BtmLevelScreen _to)
    {
        if (BtmMain.Instance.Level != null)
        {
            BtmMain.Instance.Level.onscreenChangedCallback(_from, _to);
        }
        if (onScreenChangedAction != null)
            onScreenChangedAction(_from, _to);
    }

    private bool m_deactivateOtherScreen = true;
    /// <summary>
    /// Turning this on hides every screen but the current one. Turning it off reactivates all
    /// screens at once.
    /// </summary>
    public bool deactivateOtherScreen
    {
        get
        {
            return m_deactivateOtherScreen;
        }
        set
        {
            if (m_deactivateOtherScreen == value)
                return;

            m_deactivateOtherScreen = value;
            debugToggleScreenActivation(m_deactivateOtherScreen ? m_currentScreen : null);
        }
    }

    /// <summary>
    /// During a transition both screens are made active so that both can show. Nothing is done
    /// before activation, while hiding is off, or when either screen is null.
    /// </summary>
    private void onScreenChangingCallback(BtmLevelScreen _from, BtmLevelScreen _to)
    {
        if (!Activated || !deactivateOtherScreen || _from == null || _to == null)
            return;

        _from.active = true;
        _to.active = true;

    }
    /// <summary>
    /// After the change completes, only the new screen is left active.
    /// </summary>
    private void onscreenChangedCallback(BtmLevelScreen _from, BtmLevelScreen _to)
    {
        if (!Activated || !deactivateOtherScreen || _to == null)
            return;
        debugToggleScreenActivation(_to);
    }

    /// <summary>
    /// Scans from _fromId along the direction and returns the first screen found. With _dirx 0 the
    /// inner loop tests one column per line, and with _diry 0 the outer loop runs once. Both loops
    /// stay inside 0..99.
    /// </summary>
    private BtmLevelScreen _getNextNotNulScreen(BtmCellID _fromId, int _dirx, int _diry)
    {
        //hm ugly but ok
        for (int li = _fromId.y; li < 100 && li >= 0; li += _diry)
        {
            for (int co = _fromId.x; co < 100 && co >= 0; co += _dirx)
            {
                BtmLevelScreen scr = m_screenGrid.GetElemAt(li, co);
                if (scr != null)
                    return scr;
                if (_dirx == 0)
                    break;
            }
            if (_diry == 0)
                break;
        }
        return null;
    }

    /// <summary>
    /// allow to shift current screen id 
    /// (generaly when add or remove a screen which is the first one or at left/bottom) 
    /// and change current screen with the good one
    /// </summary>
    /// <param name="_shiftx">Shiftx.</param>
    /// <param name="_shifty">Shifty.</param>
    /// <param name="_createIfNotExisting">If set to <c>true</c> _create if not existing.</param>
    /// <param name="_bFindNextNotNulSCreen">If set to <c>true</c> find next non null S screen.</param>
    public void ShiftScreen(int _shiftx, int _shifty, bool _createIfNotExisting, bool _bFindNextNotNulSCreen)
    {
        // Copies the current screen id and offsets it. Outside Edit mode a target off the grid
        // aborts the whole shift.
        BtmCellID lid = m_currentScreen.ID;
        lid.x += _shiftx;
        lid.y += _shifty;

        if (Mode != LevelMode.Edit)
        {
            if (lid.x < 0 || lid.y < 0 || lid.x >= m_screenGrid.ColumnCount || lid.y >= m_screenGrid.LineCount)
                return;
        }

        // When asked, an empty target cell is replaced by the first existing screen further along
        // the same direction. If none is found, the empty target is kept.
        if (_bFindNextNotNulSCreen)
        {
            if (_shiftx != 0 || _shifty != 0)
            {
                BtmLevelScreen scr = _getNextNotNulScreen(lid, _shiftx, _shifty);
                if (scr != null)
                {
                    lid = scr.ID;
                }
            }
        }
        int decalx = 0;
        int decaly = 0;

        if (lid.x < 0)
        {
            decalx = -lid.x;
        }
        if (lid.y < 0)
        {
            decaly = -lid.y;
        }

        if ((decalx != 0) || (decaly != 0))
        {
            m_screenGrid.ShiftElem(decaly, decalx);
            for (int li = 0; li < 100; ++li)
            {
                for (int co = 0; co < 100; ++co)
                {
                    BtmLevelScreen scr = m_screenGrid.GetElemAt(li, co);
                    if (scr != null)
                        scr.ShiftScreenID(co, li);
                }
            }
        }

        //change next screen
        lid.x = Mathf.Clamp(lid.x, 0, 99);
        // After the shift the negative coordinate clamps to 0, which is now the freed cell.
        // Coordinates past 99 (Edit mode only) clamp to 99.
        lid.y = Mathf.Clamp(lid.y, 0, 99);

        // In the editor a missing target can be created; it is marked EditorEmpty so bounds with
        // empty screens excluded ignore it until content is added.
        BtmLevelScreen lScreen = m_screenGrid.GetElemAt(lid.y, lid.x);
        if (lScreen == null && _createIfNotExisting)
        {
            lScreen = _createScreenAt(lid.x, lid.y);
            lScreen.EditorEmpty = true;
        }
        _setNextScene(lScreen, true);

        // Forced, and with empty screens included, since the screen set or ids may just have
        // changed.
        _recomputeBounds(true, false);
    }

    /// <summary>
    /// Finds the screen line and column that hold the global cell and creates a screen there if it
    /// is inside the grid. The existing screen is looked up first, so only a newly created screen
    /// gets its void and background and is flagged non-empty.
    /// </summary>
    public bool CreateScreenEditor(int _globalLi, int _globalCo)
    {
        int screenRow, screenColumn;

        BtmGridUtil.GetScreenIdFromGlobalCellID(this, _globalLi, _globalCo, out screenRow, out screenColumn);
        if ((screenRow >= 0) && (screenColumn >= 0))
        {
            if (screenRow < m_screenGrid.LineCount && screenColumn < m_screenGrid.ColumnCount)
            {
                BtmLevelScreen screenFrom = GetScreenAtLocalIDSafe(screenRow, screenColumn);
                BtmLevelScreen screenTo = _createScreenAt(screenColumn, screenRow);
                if (screenFrom == null)
                {
                    screenTo.CreateVoid();
                    screenTo.CreateBackgroundIfUnexisting(true);
                    screenTo.EditorEmpty = false;
                }
                _recomputeBounds(true);
            }
        }
        return false;
    }


    /// <summary>
    /// A player that is hidden or not registered counts as absent.
    /// </summary>
    public Psychobot GetPlayerAt(int _globalLi, int _globalCo)
    {
        Psychobot player = m_main.PlayerManager.GetPlayerAt(_globalLi, _globalCo);
        if (player != null && player.Visible && player.Registered) return player;
        return null;
    }

    public Slime GetSlimeAt(int _globalLi, int _globalCo)
    {
        ActorBase actor = GetActorAt(BtmLayer.eBtmLayerType.BLT_Player, _globalLi, _globalCo, _filterSlimeDelegate);
        return actor as Slime;
    }
    /// <summary>
    /// Static delegate instance, so GetSlimeAt passes the same filter on each call without building
    /// a new delegate.
    /// </summary>
    private static readonly FilterActorSearch _filterSlimeDelegate = new FilterActorSearch(_filterSlime);
    private static bool _filterSlime(ActorBase actor)
    {
        return actor is Slime;
    }

    protected bool showCenterCamButtonRequested = false;

    public void ShowCenterCamButton()
    {
        showCenterCamButtonRequested = true;
    }

    public void HideCenterCamButton()
    {
        showCenterCamButtonRequested = false;
    }

    /// <summary>
    /// The request clears itself once the camera contains the main player's position. Until then it
    /// reports true each call.
    /// </summary>
    public bool RequestReturnToPsychobotIcon()
    {
        if (showCenterCamButtonRequested && Main.MainCamera.Contains(Main.MainPlayer.x, Main.MainPlayer.y))
        {
            showCenterCamButtonRequested = false;
        }
        return showCenterCamButtonRequested;
    }

    /// <summary>
    /// Debug shortcuts are denied only during publish validation and community play. Every other
    /// context allows them.
    /// </summary>
    public bool CanUseDebugShortcut
    {
        get
        {
            if(Context == LevelContext.EditorValidateForPublishing || Context == LevelContext.CommunityPlay)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Editing is allowed only while creating a level or validating it for publishing.
    /// </summary>
    public bool CanEdit
    {
        get
        {
            if(Context == LevelContext.EditorCreate || Context == LevelContext.EditorValidateForPublishing)
            {
                return true;
            }
            return false;
        }
    }
    #endregion

    #region Actor management

    /// <summary>
    /// Returns null when no editor exists. Otherwise the editor does the instantiation.
    /// </summary>
    public ActorBase EditorInstanciateAt(BtmLevelScreen _screen, ActorBase _model, BtmLevel _level, BtmLayer _layer, float _x, float _y, int _globalLi, int _globalCo)
    {
        if (m_editor == null)
            return null;

        return m_editor.InstanciateAt(_screen, _model, _level, _layer, _x, _y, _globalLi, _globalCo);
    }

    public void EditorDestroyAt(BtmLayer.eBtmLayerType _layerType, int _globalLi, int _globalCo, ActorBase _avoidDestroyOrNil)
    {
        m_editor.EditorDestroyAt(_layerType, _globalLi, _globalCo, _avoidDestroyOrNil);
    }

    public delegate bool AllowOverlapFilterDelegate(ActorBase _actorToConsider);

    /// <summary>
    /// Checks the centre cell first and returns a hit at once. Otherwise it scans a square kernel
    /// around it and returns the first actor the filter accepts and whose inflated bounds overlap
    /// _actorToOverlap.
    /// </summary>
    public ActorBase GetOverlappingActor(ActorBase _actorToOverlap, BtmLayer.eBtmLayerType _layer, int _globalLi, int _globalCo, int _kernelSize, float _inflateFactorAABB, AllowOverlapFilterDelegate _filterOrNil)
    {
        // The kernel must be odd so it has a centre. For example, a size of 2 becomes 3, giving
        // offsets -1..1.
        if (_kernelSize % 2 == 0)
            _kernelSize += 1;

        // The centre cell is tested again only when the searched layer differs from the actor's
        // own layer. On its own layer the centre cell holds the actor itself.
        bool lCenterKernel = (_actorToOverlap.LayerID != _layer);

        ActorBase overlappingActor = null;

        BtmLevelScreen screen = GetScreenAtSafe(_globalLi, _globalCo);
        if (screen != null)
        {
            //get local screen ID
            int localli = _globalLi % FullScreenH;
            // The local cell is the global cell modulo the full screen size. For example, global
            // column 40 with FullScreenW 19 is 40 % 19 = 2. Offsets that leave the screen are
            // passed on to the screen as they are.
            int localco = _globalCo % FullScreenW;

            //test on single block
            overlappingActor = _getOverlappingActor(_actorToOverlap, screen, _layer, localli, localco, _inflateFactorAABB, _inflateFactorAABB, _filterOrNil);

            //test on neighbours
            if (overlappingActor == null)//test neighbours
            {
                // Integer half size: 3 gives 1 and 5 gives 2, so the loops cover a 3 by 3 or 5 by
                // 5 block.
                int kernelhalfsize = _kernelSize / 2;
                for (int dli = -kernelhalfsize; dli <= kernelhalfsize; ++dli)
                {
                    for (int dco = -kernelhalfsize; dco <= kernelhalfsize; ++dco)
                    {
                        if (lCenterKernel || dco != 0 || dli != 0)
                        {
                            overlappingActor = _getOverlappingActor(_actorToOverlap, screen, _layer, localli + dli, localco + dco, _inflateFactorAABB, _inflateFactorAABB, _filterOrNil);
                            if (overlappingActor != null)
                                return overlappingActor;
                        }
                    }
                }
            }
        }

        return overlappingActor;
    }

    /// <summary>
    /// Same kernel walk as GetOverlappingActor, but it doesn't stop at the first hit: every
    /// overlapping actor found is passed to _overlapCallback, with separate x and y inflation.
    /// </summary>
    public void OverlapActor(ActorBase _actorToOverlap, BtmLayer.eBtmLayerType _layer, int _globalLi, int _globalCo, int _kernelSize, float _inflateFactorAABBx, float _inflateFactorAABBy, AllowOverlapFilterDelegate _filterOrNil, OverlapCallback _overlapCallback)
    {
        if (_kernelSize % 2 == 0)
            _kernelSize += 1;

        bool lCenterKernel = (_actorToOverlap.LayerID != _layer);

        ActorBase overlappingActor = null;

        BtmLevelScreen screen = GetScreenAtSafe(_globalLi, _globalCo);
        if (screen != null)
        {
            //get local screen ID
            int localli = _globalLi % FullScreenH;
            int localco = _globalCo % FullScreenW;

            //test on neighbours
            int kernelhalfsize = _kernelSize / 2;
            for (int dli = -kernelhalfsize; dli <= kernelhalfsize; ++dli)
            {
                for (int dco = -kernelhalfsize; dco <= kernelhalfsize; ++dco)
                {
                    if (lCenterKernel || dco != 0 || dli != 0)
                    {
                        overlappingActor = _getOverlappingActor(_actorToOverlap, screen, _layer, localli + dli, localco + dco, _inflateFactorAABBx, _inflateFactorAABBy, _filterOrNil);
                        if (overlappingActor != null)
                            _overlapCallback(overlappingActor);
                    }
                }
            }
        }
    }

    public delegate void OverlapCallback(ActorBase _overlappingActor);

    /// <summary>
    /// Null when the cell is empty, holds _actorToOverlap itself, is refused by the filter, or its
    /// bounds (inflated by the factors) don't overlap the other actor.
    /// </summary>
    protected ActorBase _getOverlappingActor(ActorBase _actorToOverlap, BtmLevelScreen _screen, BtmLayer.eBtmLayerType _layer, int _localLi, int _localCo, float _inflateFactorAABBx, float _inflateFactorAABBy, AllowOverlapFilterDelegate _filterOrNil)
    {
        ActorBase result = _screen.GetActorAt(_layer, _localLi, _localCo, null);
        if (result != null)
        {
            if (result != _actorToOverlap)
            {
                if (_filterOrNil == null || _filterOrNil(result))
                {
                    if (result.Overlap(_actorToOverlap, _inflateFactorAABBx, _inflateFactorAABBy))
                        return result;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Picks the actor under a world point in the given layer.
    /// </summary>
    public ActorBase GetIsometricActorAt(BtmLayer.eBtmLayerType _layer, float _globalx, float _globaly)
    {
        int globalli, globalco;

        BtmGridUtil.GetCellID(_globalx, _globaly, out globalli, out globalco);

        ActorBase result = null;

        BtmLevelScreen screen = GetScreenAtSafe(globalli, globalco);
        if (screen != null)
        {
            //get local screen id
            int localli = globalli % FullScreenH;
            int localco = globalco % FullScreenW;

            //priority to back-up blocks
            for (int backup = 1; backup >= -1; --backup)
            {
                //search around
                for (int dco = -1; dco <= 1; ++dco)
                {
                    // Cells of the line above are tried first (backup 1, then 0, then -1), and
                    // each line from left to right. The grid actor is then narrowed to the
                    // sub-actor at that global cell.
                    result = screen.GetActorAt(_layer, localli + backup, localco + dco, null);
                    if (result != null)
                        result = result.GetSubActorAt(globalli + backup, globalco + dco);

                    if (result != null)
                    {
                        // An actor that doesn't use isometric picking is accepted only when it
                        // sits in the exact cell under the point, without a bounds test.
                        if (!result.UseIsometricPicking() && backup == 0 && dco == 0)
                            return result;

                        // Static actors are picked with slightly shrunk bounds (0.9) and others
                        // with enlarged ones (1.25), so moving actors are easier to hit.
                        float factor = result.AlwaysStatic ? 0.9f : 1.25f;
                        if (result.Overlap(_globalx, _globaly, factor, factor))
                            return result;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Neighbour holds offsets by direction: column 1 is the line offset and column 0 the column
    /// offset.
    /// </summary>
    public ActorBase GetActorAround(BtmLayer.eBtmLayerType _layer, ActorBase _around, eDirection _dir, FilterActorSearch _filterActorSearch = null)
    {
        return GetActorAt(_layer, _around.GlobalLiID + ActorBase.Neighbour[(int)_dir, 1], _around.GlobalCoID + ActorBase.Neighbour[(int)_dir, 0], _filterActorSearch);
    }

    /// <summary>
    /// Gets the actor on the exact position
    /// </summary>
    /// <returns>The actor.</returns>
    /// <param name="_layer">Layer.</param>
    /// <param name="_x">The x world position.</param>
    /// <param name="_y">The y world position.</param>
    public ActorBase GetActorAt(BtmLayer.eBtmLayerType _layer, float _x, float _y, FilterActorSearch _filterActorSearch = null)
    {
        int globalli, globalco;
        BtmGridUtil.GetCellID(_x, _y, out globalli, out globalco);
        return GetActorAt(_layer, globalli, globalco, _filterActorSearch);
    }

    /// <summary>
    /// Null when the cell lies outside every existing screen. Otherwise the local cell is found by
    /// modulo, as in the overlap search.
    /// </summary>
    public ActorBase GetActorAt(BtmLayer.eBtmLayerType _layer, int _globalLi, int _globalCo, FilterActorSearch _filterActorSearch = null)
    {
        BtmLevelScreen lScreen = GetScreenAtSafe(_globalLi, _globalCo);
        if (lScreen != null)
        {
            int lLocalLi = _globalLi % FullScreenH;
            int lLocalCo = _globalCo % FullScreenW;

            return lScreen.GetActorAt(_layer, lLocalLi, lLocalCo, _filterActorSearch);
        }

        return null;
    }

    /// <summary>
    /// Gets the screen that contains the specified global cell ID (see BtmGridUtil for this notion).
    /// </summary>
    /// <returns>The screen at.</returns>
    /// <param name="_globalLi">Global li.</param>
    /// <param name="_globalCo">Global co.</param>
    public BtmLevelScreen GetScreenAtSafeOrCreate(int _globalLi, int _globalCo)
    {
        int lScreenLi = 0;
        int lScreenCo = 0;
        BtmGridUtil.GetScreenIdFromGlobalCellID(this, _globalLi, _globalCo, out lScreenLi, out lScreenCo);

        // Only screen ids inside 0..99 are used. A missing screen there is created, so callers get
        // null only for cells outside the grid.
        if ((lScreenLi >= 0) && (lScreenCo >= 0))
        {
            if (lScreenLi < 100 && lScreenCo < 100)
            {
                BtmLevelScreen screen = m_screenGrid.GetElemAt(lScreenLi, lScreenCo);
                if (screen == null)
                {
                    return _createScreenAt(lScreenCo, lScreenLi);
                }
                else
                {
                    return screen;
                }


            }
        }

        return null;
    }

    /// <summary>
    /// Gets the screen that contains the specified world position (_x, _y).
    /// </summary>
    /// <returns>The screen at.</returns>
    /// <param name="_x">The x world position.</param>
    /// <param name="_y">The y world position.</param>
    public BtmLevelScreen GetScreenAtSafe(float _x, float _y)
    {
        BtmCellID lCellID;

        BtmGridUtil.GetCellID(_x, _y, out lCellID);

        return GetScreenAtSafe(lCellID.y, lCellID.x);
    }

    /// <summary>
    /// Gets the screen that contains the specified global cell ID (see BtmGridUtil for this notion).
    /// </summary>
    /// <returns>The screen at.</returns>
    /// <param name="_globalLi">Global li.</param>
    /// <param name="_globalCo">Global co.</param>
    public BtmLevelScreen GetScreenAtSafe(int _globalLi, int _globalCo)
    {
        int lScreenLi = 0;
        int lScreenCo = 0;
        BtmGridUtil.GetScreenIdFromGlobalCellID(this, _globalLi, _globalCo, out lScreenLi, out lScreenCo);

        // Range-checked, unlike GetScreenAt just below, which hands the indices to the grid
        // directly.
        if (lScreenLi >= 0 && lScreenCo >= 0 && lScreenLi < 100 && lScreenCo < 100)
        {
            return m_screenGrid.GetElemAt(lScreenLi, lScreenCo);
        }

        return null;
    }

    public BtmLevelScreen GetScreenAt(int _screenLi, int _screenCo)
    {
        return m_screenGrid.GetElemAt(_screenLi, _screenCo);
    }

    /// <summary>
    /// Both indices must lie in 0..99, otherwise null. The BtmCellID overload reads y as the line
    /// and x as the column.
    /// </summary>
    public BtmLevelScreen GetScreenAtLocalIDSafe(int _screenLiID, int _screenCoID)
    {
        if (_screenCoID < 0 || _screenCoID >= 100)
            return null;

        if (_screenLiID < 0 || _screenLiID >= 100)
            return null;

        return m_screenGrid.GetElemAt(_screenLiID, _screenCoID);
    }

    public BtmLevelScreen GetScreenAtLocalIDSafe(BtmCellID _id)
    {
        return GetScreenAtLocalIDSafe(_id.y, _id.x);
    }

    /// <summary>
    /// This allow user to select screen and copy in the current screen, the content of selected
    /// </summary>
    /// <param name="_copyScreen">Copy screen.</param>
    public void PasteScreenInCurrentScreen(BtmLevelScreen _copyScreen)
    {
        // Pasting a screen onto itself, or with no current screen, does nothing.
        BtmLevelScreen actualScreen = CurrentScreen;
        if ((actualScreen != null) && (_copyScreen != null))
        {
            if (actualScreen != _copyScreen)
            {
                actualScreen.CopyContentEditor(_copyScreen);
            }
        }
    }

    public void ClearScreenContaining(int _globalLi, int _globalCo)
    {
        int lScreenLi = _globalLi / FullScreenH;
        int lScreenCo = _globalCo / FullScreenW;

        if (lScreenLi < 100 && lScreenCo < 100)
        {
            BtmLevelScreen screen = m_screenGrid.GetElemAt(lScreenLi, lScreenCo);
            if (screen != null)
            {
                screen.ClearContent();
            }
        }
    }

    /// <summary>
    /// Needed by cam control, so that we clamp screens correctly
    /// </summary>
    /// <param name="_minBounds"></param>
    /// <param name="_maxBounds"></param>
    /// <param name="_minx"></param>
    /// <param name="_miny"></param>
    /// <param name="_maxx"></param>
    /// <param name="_maxy"></param>
    public void UpdateBoundsByCollidingEmptyScreens(ref Vector2 _minBounds, ref Vector2 _maxBounds, float _minx, float _miny, float _maxx, float _maxy)
    {
        // The view rectangle is shrunk by half a cell on each side, so an edge that lies exactly
        // on a screen border doesn't pull in the neighbouring screen.
        float checkOffset = 0.5f;
        _minx += checkOffset;
        _miny += checkOffset;
        _maxx -= checkOffset;
        _maxy -= checkOffset;

        int globalMinLi, globalMinCo, globalMaxLi, globalMaxCo;
        // The corners are turned into screen ids, and every screen id between them is scanned for
        // existing screens.
        BtmGridUtil.GetCellID(_minx, _miny, out globalMinLi, out globalMinCo);
        BtmGridUtil.GetCellID(_maxx, _maxy, out globalMaxLi, out globalMaxCo);

        int screenMinLi, screenMinCo, screenMaxLi, screenMaxCo;
        BtmGridUtil.GetScreenIdFromGlobalCellID(this, globalMinLi, globalMinCo, out screenMinLi, out screenMinCo);
        BtmGridUtil.GetScreenIdFromGlobalCellID(this, globalMaxLi, globalMaxCo, out screenMaxLi, out screenMaxCo);

        int minPosScreenLi = int.MaxValue;
        int maxPosScreenLi = int.MinValue;
        int minPosScreenCo = int.MaxValue;
        int maxPosScreenCo = int.MinValue;

        // Records the outermost lines and columns that actually hold a screen inside the visible
        // range.
        for (int li = screenMinLi; li <= screenMaxLi; ++li)
        {
            for (int co = screenMinCo; co <= screenMaxCo; ++co)
            {
                BtmLevelScreen screen = GetScreenAtLocalIDSafe(li, co);
                if (screen != null)
                {
                    if (li < minPosScreenLi) minPosScreenLi = li;
                    if (li > maxPosScreenLi) maxPosScreenLi = li;
                    if (co < minPosScreenCo) minPosScreenCo = co;
                    if (co > maxPosScreenCo) maxPosScreenCo = co;
                }
            }
        }

        if (minPosScreenLi != int.MaxValue)
        {
            float candiateMinY = minPosScreenLi * 1.0f * FullScreenH;
            if (candiateMinY > _minBounds.y)
                _minBounds.y = candiateMinY;
        }
        if ( maxPosScreenLi != int.MinValue)
        {
            float candiateMaxY = (maxPosScreenLi + 1) * 1.0f * FullScreenH;
            if (candiateMaxY < _maxBounds.y )
                _maxBounds.y = candiateMaxY;
        }
        if (minPosScreenCo != int.MaxValue)
        {
            float candiateMinX = minPosScreenCo * 1.0f * FullScreenW;
            if (candiateMinX > _minBounds.x)
                _minBounds.x = candiateMinX;

        }
        if (maxPosScreenCo != int.MinValue)
        {
            float candiateMaxX = (maxPosScreenCo + 1) * 1.0f * FullScreenW;
            if (candiateMaxX < _maxBounds.x )
                _maxBounds.x = candiateMaxX;
        }
    }

    /// <summary>
    /// Destroys the level
    /// </summary>
    public void Destroy()
    {
        Dispose();
    }

    /// <summary>
    /// Clear the loaded level (set back to empty level)
    /// </summary>
    public void Clear()
    {
        // Empties each screen's content but keeps the screens in the grid.
        for (int li = 0; li < 100; ++li)
        {
            for (int co = 0; co < 100; ++co)
            {
                BtmLevelScreen screen = m_screenGrid.GetElemAt(li, co);
                if (screen != null)
                {
                    screen.ClearContent();
                }
            }
        }
    }

    #endregion

    #region edition

    /// <summary>
    /// False while no editor exists, even in Edit mode.
    /// </summary>
    public bool IsInEditMode()
    {
        if (m_editor == null) return false;
        return m_editor.Active;
    }

    /// <summary>
    /// Asks for enter edit mode.
    /// </summary>
    public void EnterEditMode()
    {
        // Order: the level is reloaded through BtmMain, players are hidden, the editor enters, and
        // the player is told last.
        m_main.HotReloadLoadLevel();
        m_main.PlayerManager.HidePlayers();

        m_editor.OnEnterEditMode();
        m_main.MainPlayer.OnEditModeChanged();
    }

    /// <summary>
    /// Asks for exit edit mode.
    /// </summary>
    /// <param name="_startMode">The resulting level mode when exiting edition</param>
    public void ExitEditMode(LevelMode _startMode)
    {
        // Remembers which screen was being edited (or -1 when there is none) before BtmMain
        // handles the exit later.
        m_lastEditedScreenLiID = m_currentScreen != null ? m_currentScreen.ID.y : -1;
        m_lastEditedScreenCoID = m_currentScreen != null ? m_currentScreen.ID.x : -1;

        m_main.ExitEditModeDeferred(_startMode);
    }

    /// <summary>
    /// Called through BtmMain. When leaving for Test or Play, the player is moved to a free cell
    /// unless it already stands on an empty physics cell of the current screen, and is then shown.
    /// </summary>
    public void ExitEditModeDeferred(LevelMode _startMode)
    {
        if (_startMode != LevelMode.Edit)
        {
            // Stays true if the player is outside the current screen or stands on a physics actor.
            // Only an empty physics cell inside the screen keeps the current position.
            bool placePlayerOnFirstEmptyBlock = true;
            if (m_currentScreen.Contains(m_main.MainPlayer.x, m_main.MainPlayer.y))
            {
                BtmGridUtil.GetCellID(m_main.MainPlayer.x, m_main.MainPlayer.y, out m_helperCellID);
                BtmGridUtil.GlobalCellIDtoLocalCellID(this, ref m_helperCellID);

                ActorBase actorInPhysicLayer = m_currentScreen.GetLayer(BtmLayer.eBtmLayerType.BLT_Physics).GetActorAtSafe(m_helperCellID.y, m_helperCellID.x, null);
                if ( actorInPhysicLayer == null)
                    placePlayerOnFirstEmptyBlock = false;
            }

            if (placePlayerOnFirstEmptyBlock) DebugRepositionnateOnFirstEmptyBlock(false);

            m_main.MainPlayer.Visible = true;
        }

        m_editor.OnExitEditMode(_startMode); //could be done later, or on update cycle
        m_main.MainPlayer.OnEditModeChanged();
    }

    /// <summary>
    /// Does nothing in Play mode or when the screen reports no empty block. Otherwise the local id
    /// is made global and snapped to a world position before the player is moved there.
    /// </summary>
    public void DebugRepositionnateOnFirstEmptyBlock(bool _bIncludeVoid)
    {
        if (Mode != LevelMode.Play)
        {
            if (m_currentScreen.GetFirstEmptyBlockID(BtmLayer.eBtmLayerType.BLT_Physics, ref m_helperCellID, _bIncludeVoid))
            {
                BtmGridUtil.LocalCellIDtoGlobalCellID(m_currentScreen, ref m_helperCellID);

                float wx, wy;
                BtmGridUtil.SnapToGrid(ref m_helperCellID, out wx, out wy);
                m_main.MainPlayer.DebugRepositionnate(wx, wy);
            }
        }
    }


    /// <summary>
    /// Compares the main player's global cell only. The other players aren't checked.
    /// </summary>
    public bool IsPlayerAt(int _globalLi, int _globalCo)
    {
        return m_main.MainPlayer.GlobalLiID == _globalLi && m_main.MainPlayer.GlobalCoID == _globalCo;
    }
    #endregion

    #region Editor Update

    /// <summary>
    /// Both are ignored when there is no editor.
    /// </summary>
    public void RegisterEditorUpdate(ActorBase _actor)
    {
        if (m_editor != null)
        {
            m_editor.RegisterEditorUpdate(_actor);
        }
    }

    public void UnregisterEditorUpdate(ActorBase _actor)
    {
        if (m_editor != null)
        {
            m_editor.UnregisterEditorUpdate(_actor);
        }
    }

    #endregion

    #region Actor Register / Unregister

    /// <summary>
    /// Registers actor on its first screen.
    /// </summary>
    /// <param name="_actor">The actor to register.</param>
    public bool RegisterActor(ActorBase _actor)
    {
        // The screen comes from the actor's first cell (GlobalCellIDy/x), and an actor whose first
        // cell has no screen is not registered. The result is false either way.
        int lScreenLi, lScreenCo;

        // get1 st cell screen id...
        BtmGridUtil.GetScreenIdFromGlobalCellID(this, _actor.GlobalCellIDy, _actor.GlobalCellIDx, out lScreenLi, out lScreenCo);

        // screen we found...
        BtmLevelScreen lScreen = m_screenGrid.GetElemAt(lScreenLi, lScreenCo);
        if (lScreen != null)
        {
            lScreen.RegisterActorAA(_actor);
        }

        return false;
    }

    /// <summary>
    /// registers game object to correct screen for rendering pass (so ti can be easily culled)
    /// IMPORTANT reparent have a massive cost on unity so use it rarely
    /// </summary>
    /// <param name="_actor">The actor to register.</param>
    public void AttachActorToRoot(ActorBase _actor)
    {
        // Uses the same first-cell screen as RegisterActor, so the actor is parented under the
        // screen it is registered on.
        int lScreenLi, lScreenCo;

        // get1 st cell screen id...
        BtmGridUtil.GetScreenIdFromGlobalCellID(this, _actor.GlobalCellIDy, _actor.GlobalCellIDx, out lScreenLi, out lScreenCo);

        // screen we found...
        BtmLevelScreen lScreen = m_screenGrid.GetElemAt(lScreenLi, lScreenCo);
        if (lScreen != null)
        {
            lScreen.AttachActorToRoot(_actor);
        }
    }

    /// <summary>
    /// Unregisters the specified actor from the screen.
    /// </summary>
    /// <param name="_actor">The actor to unregister.</param>
    public bool UnregisterActor(ActorBase _actor)
    {
        // get1 st cell screen id...
        int lScreenLi, lScreenCo;
        // Finds the screen from GlobalLiID/GlobalCoID and calls it without a null check, so the
        // actor must be inside an existing screen.
        BtmGridUtil.GetScreenIdFromGlobalCellID(this, _actor.GlobalLiID, _actor.GlobalCoID, out lScreenLi, out lScreenCo);

        // screen we found...
        BtmLevelScreen lScreen = m_screenGrid.GetElemAt(lScreenLi, lScreenCo);
        lScreen.UnregisterActorAA(_actor);

        return false;
    }

    #endregion

    #region Actor Collision

    /// <summary>
    /// Both delegates are used by CollideWithLayer: OnCollide reports the actor that stopped a
    /// move, and CollideAgainstAllowed can drop a candidate before it is tested.
    /// </summary>
    public delegate void OnCollide(ActorBase _actor);
    public delegate bool CollideAgainstAllowed(ActorBase _actor);

    /// <summary>
    /// Collides with a selected layer of the game
    /// </summary>
    /// <param name="_layer">Against which layer should we collide</param>
    /// <param name="_actor">The actor tht wants to move</param>
    /// <param name="_dx">Movement to perform along X axis</param>
    /// <param name="_dy">Movement to perform along Y axis</param>
    /// <param name="_xCollideOrNil">Notify this actor when target was found on X axis</param>
    /// <param name="_yCollideOrNil">Notify this actor when target was found on Y axis</param>
    /// <param name="_bCollideXvoid">Should we stick on Xaxis screen edge</param>
    /// <param name="_bCollideYvoid">Should we stick on Yaxis screen edge</param>
    /// <returns>If a collision happend (and so _dx or _dy param modification)</returns>
    public bool CollideWithLayer(BtmLayer.eBtmLayerType _layer, ActorBase _actor, ref float _dx, ref float _dy, OnCollide _xCollideOrNil, OnCollide _yCollideOrNil, bool _bCollideXvoid, bool _bCollideYvoid, CollideAgainstAllowed _collideAgainstAllowedOrNil)
    {
        // Extends the actor's bounds in the direction of the move to cover every cell it could
        // touch. Each candidate is then tested with _collideActorOrVoid, which shortens _dx or _dy
        // to the gap before the first obstacle.
        bool bCollide = false;

        bool bCollideXfound = false;
        bool bCollideYfound = false;

        // move is of 1 cell, so only extract 1 area cell
        Vector2 lActorOffsetMin = _actor.m_collider.minBounds;
        Vector2 lActorOffsetMax = _actor.m_collider.maxBounds;

        // get boundaries
        if (_dx < 0)
        {
            // Only the side the actor moves toward grows. For example, bounds x 2..3 with _dx =
            // -0.4 give a swept range of 1.6..3.
            lActorOffsetMin.x += _dx;
        }
        else
        {
            lActorOffsetMax.x += _dx;
        }

        if (_dy < 0)
        {
            lActorOffsetMin.y += _dy;
        }
        else
        {
            lActorOffsetMax.y += _dy;
        }

        // get id
        BtmCellID l_CellIDMin;
        // The cell range is taken once from the full move. Hits shorten _dx and _dy, but the loops
        // still visit every cell of the first range.
        BtmGridUtil.GetCellID(lActorOffsetMin.x, lActorOffsetMin.y, out l_CellIDMin);
        BtmCellID l_CellIDMax;
        BtmGridUtil.GetCellID(lActorOffsetMax.x, lActorOffsetMax.y, out l_CellIDMax);

        //test all of it ! 
        Vector2 lActorBoundsMin = _actor.m_collider.minBounds;
        // The unswept bounds are what each candidate is compared against; the movement itself is
        // carried in _dx and _dy.
        Vector2 lActorBoundsMax = _actor.m_collider.maxBounds;

        ActorBase targetActor;

        ActorBase blockBelow;
        Vector2 targetActorBoundsMin, targetActorBoundsMax;

        // column
        for (int li = l_CellIDMax.y; li >= l_CellIDMin.y; --li)
        {
            // row
            for (int co = l_CellIDMin.x; co <= l_CellIDMax.x; ++co)
            {
                // test si collide bloc
                targetActor = GetActorAt(_layer, li, co, null);
                // A candidate refused by the filter is treated like an empty cell, so it can still
                // count as a void edge below.
                if (_collideAgainstAllowedOrNil != null && targetActor != null)
                    if (!_collideAgainstAllowedOrNil(targetActor))
                        targetActor = null;

                // Each hit can only shorten the move further, because _collideActorOrVoid requires
                // the new gap to be smaller than the current _dx or _dy. The nearest obstacle wins
                // whatever the scan order.
                if (targetActor != null)
                {
                    targetActorBoundsMin = targetActor.m_collider.minBounds;
                    targetActorBoundsMax = targetActor.m_collider.maxBounds;

                    bCollide |= _collideActorOrVoid(true, true, _actor, ref lActorBoundsMin, ref lActorBoundsMax, targetActor, ref targetActorBoundsMin, ref targetActorBoundsMax, ref _dx, ref _dy, _xCollideOrNil, _yCollideOrNil, ref bCollideXfound, ref bCollideYfound);
                }
                else
                {
                    //verifier si void 
                    //cinematic physics only
                    if (_layer == BtmLayer.eBtmLayerType.BLT_Physics && li > 0)
                    {
                        if (_bCollideXvoid || _bCollideYvoid)
                        {
                            blockBelow = GetActorAt(_layer, li - 1, co, null);
                            if (_collideAgainstAllowedOrNil != null && blockBelow != null)
                                if (!_collideAgainstAllowedOrNil(blockBelow))
                                    blockBelow = null;


                            if (blockBelow == null)
                            {
                                // The void cell's own bounds stand in for an actor. The target
                                // passed to the callbacks is null in this case.
                                BtmGridUtil.GetCollideBounds(li, co, out targetActorBoundsMin, out targetActorBoundsMax);
                                bCollide |= _collideActorOrVoid(_bCollideXvoid, _bCollideYvoid, _actor, ref lActorBoundsMin, ref lActorBoundsMax, targetActor, ref targetActorBoundsMin, ref targetActorBoundsMax, ref _dx, ref _dy, _xCollideOrNil, _yCollideOrNil, ref bCollideXfound, ref bCollideYfound);
                            }
                        }
                    }
                }
            }
        }

        return bCollide;
    }

    /// <summary>
    /// compare move agains actr or void
    /// </summary>
    /// <returns><c>true</c>, if collision found, <c>false</c> otherwise.</returns>
    /// <param name="_bCollideX">If set to <c>true</c> collide x.</param>
    /// <param name="_bCollideY">If set to <c>true</c> collide y.</param>
    /// <param name="_actorToCollide">Actor to collide.</param>
    /// <param name="_actorToCollideBoundsMin">Actor to collide bounds minimum.</param>
    /// <param name="_actorToCollideBoundsMax">Actor to collide bounds max.</param>
    /// <param name="_actorToCollideAgainst">Actor to collide against.</param>
    /// <param name="_actorToCollideAgainstBoundsMin">Actor to collide against bounds minimum.</param>
    /// <param name="_actorToCollideAgainstBoundsMax">Actor to collide against bounds max.</param>
    /// <param name="_dx">The x component.</param>
    /// <param name="_dy">The y component.</param>
    /// <param name="_xCollideOrNil">X collide or nil.</param>
    /// <param name="_yCollideOrNil">Y collide or nil.</param>
    /// <param name="bCollideXfound">If set to <c>true</c> b collide xfound.</param>
    /// <param name="bCollideYfound">If set to <c>true</c> b collide yfound.</param>
    protected bool _collideActorOrVoid(bool _bCollideX, bool _bCollideY, ActorBase _actorToCollide, ref Vector2 _actorToCollideBoundsMin, ref Vector2 _actorToCollideBoundsMax, ActorBase _actorToCollideAgainst, ref Vector2 _actorToCollideAgainstBoundsMin, ref Vector2 _actorToCollideAgainstBoundsMax, ref float _dx, ref float _dy, OnCollide _xCollideOrNil, OnCollide _yCollideOrNil, ref bool bCollideXfound, ref bool bCollideYfound)
    {
        // For each enabled axis with a non-zero move, the gap between the facing edges is
        // measured. If the gap lies between 0 and the move, and the other axis overlaps, the move
        // is cut to the gap and the callback fires.
        bool bCollide = false;

        if (_bCollideX && (_dx != 0.0f))
        {
            if (_dx > 0.0f)
            {
                // x axis : test candidate
                float lNewX = (_actorToCollideAgainstBoundsMin.x - _actorToCollideBoundsMax.x);

                // compare x
                if ((lNewX >= 0.0f) && (lNewX < _dx))
                {
                    // Example: actor max x 2.0, target min x 2.3, _dx 0.5: the gap 0.3 is at least
                    // 0 and below 0.5, so if either y edge of the actor falls within the target's
                    // y span, _dx becomes 0.3.
                    if ((((_actorToCollideBoundsMin.y >= _actorToCollideAgainstBoundsMin.y) && (_actorToCollideBoundsMin.y < _actorToCollideAgainstBoundsMax.y))) || ((_actorToCollideBoundsMax.y > _actorToCollideAgainstBoundsMin.y) && (_actorToCollideBoundsMax.y <= _actorToCollideAgainstBoundsMax.y)))
                    {
                        _dx = lNewX;
                        bCollide = true;
                        bCollideXfound = true;
                        if (_xCollideOrNil != null)
                            _xCollideOrNil(_actorToCollideAgainst);
                    }
                }
            }
            else
            {
                // x axis : test candidate
                float lNewX = (_actorToCollideAgainstBoundsMax.x - _actorToCollideBoundsMin.x);

                // compare x
                if ((lNewX <= 0.0f) && (lNewX > _dx))
                {
                    // Leftward mirror: the gap is the target's max x minus the actor's min x and
                    // must lie in (_dx, 0]. For example, a gap of -0.2 with _dx -0.5 limits the
                    // move to -0.2.
                    if ((((_actorToCollideBoundsMin.y >= _actorToCollideAgainstBoundsMin.y) && (_actorToCollideBoundsMin.y < _actorToCollideAgainstBoundsMax.y))) || ((_actorToCollideBoundsMax.y > _actorToCollideAgainstBoundsMin.y) && (_actorToCollideBoundsMax.y <= _actorToCollideAgainstBoundsMax.y)))
                    {
                        _dx = lNewX;
                        bCollide = true;
                        bCollideXfound = true;
                        if (_xCollideOrNil != null)
                            _xCollideOrNil(_actorToCollideAgainst);
                    }
                }
            }
        }
        if (_bCollideY && (_dy != 0.0f))
        {
            if (_dy > 0.0f)
            {
                float lNewY = (_actorToCollideAgainstBoundsMin.y - _actorToCollideBoundsMax.y);

                // compare y	
                if ((lNewY >= 0.0f) && (lNewY < _dy))
                {
                    // On the y axis the x overlap test includes both edges, so an actor touching
                    // the target only at a corner column still lands on it, unlike the half-open y
                    // test for x moves.
                    if ((((_actorToCollideBoundsMin.x >= _actorToCollideAgainstBoundsMin.x) && (_actorToCollideBoundsMin.x <= _actorToCollideAgainstBoundsMax.x))) || ((_actorToCollideBoundsMax.x >= _actorToCollideAgainstBoundsMin.x) && (_actorToCollideBoundsMax.x <= _actorToCollideAgainstBoundsMax.x)))
                    {
                        _dy = lNewY;
                        bCollide = true;
                        bCollideYfound = true;
                        if (_yCollideOrNil != null)
                            _yCollideOrNil(_actorToCollideAgainst);
                    }
                }
            }
            else
            {
                float lNewY = (_actorToCollideAgainstBoundsMax.y - _actorToCollideBoundsMin.y);

                // compare y	
                if ((lNewY <= 0.0f) && (lNewY > _dy))
                {
                    if ((((_actorToCollideBoundsMin.x >= _actorToCollideAgainstBoundsMin.x) && (_actorToCollideBoundsMin.x <= _actorToCollideAgainstBoundsMax.x))) || ((_actorToCollideBoundsMax.x >= _actorToCollideAgainstBoundsMin.x) && (_actorToCollideBoundsMax.x <= _actorToCollideAgainstBoundsMax.x)))
                    {
                        _dy = lNewY;
                        bCollide = true;
                        bCollideYfound = true;
                        if (_yCollideOrNil != null)
                            _yCollideOrNil(_actorToCollideAgainst);
                    }
                }
            }
        }

        return bCollide;
    }

    #endregion

    #region grid aligned status push
    /// <summary>
    /// Readers walk the list by count and index during LateUpdate, before
    /// _clearActorGridAlignedThisFrameDeferred empties it.
    /// </summary>
    public int GetActorGridAlignedThisFrameListCount()
    {
        return m_actorGridAlignedThisFrame.Count;
    }

    /// <summary>
    /// The four lists are parallel: index _id gives the actor together with its direction and block
    /// state from the same Add call.
    /// </summary>
    public void GetActorGridAlignedThisFrameList(int _id, out ActorBase _actor, out int _dirx, out int _diry, out BtmBlockBase.eBlockState _state)
    {
        _actor = m_actorGridAlignedThisFrame[_id];
        _dirx = m_actorGridAlignedThisFrameDx[_id];
        _diry = m_actorGridAlignedThisFrameDy[_id];
        _state = m_actorGridAlignedThisFrameState[_id];
    }

    /// <summary>
    /// All four lists must be appended together to keep their indices aligned. Duplicates are
    /// allowed.
    /// </summary>
    public void AddActorGridAlignedThisFrame(ActorBase _actor, int _dirx, int _diry, BtmBlockBase.eBlockState _state)
    {
        m_actorGridAlignedThisFrame.Add(_actor);
        m_actorGridAlignedThisFrameDx.Add(_dirx);
        m_actorGridAlignedThisFrameDy.Add(_diry);
        m_actorGridAlignedThisFrameState.Add(_state);
    }

    protected List<ActorBase> m_actorGridAlignedThisFrame = new List<ActorBase>(100);
    protected List<int> m_actorGridAlignedThisFrameDx = new List<int>(100);
    protected List<int> m_actorGridAlignedThisFrameDy = new List<int>(100);
    protected List<BtmBlockBase.eBlockState> m_actorGridAlignedThisFrameState = new List<BtmBlockBase.eBlockState>(100);
    /// <summary>
    /// Clears all four lists together, keeping them the same length.
    /// </summary>
    protected void _clearActorGridAlignedThisFrameDeferred()
    {
        m_actorGridAlignedThisFrame.Clear();
        m_actorGridAlignedThisFrameDx.Clear();
        m_actorGridAlignedThisFrameDy.Clear();
        m_actorGridAlignedThisFrameState.Clear();
    }

    #endregion

    #region memory blocks

    /// <summary>
    /// Destroys memory blocks.
    /// </summary>
    public void EditorDestroyAllMemoryBlocks()
    {
        // we use this function only from editor, and specifically from playtest mode
        if (!IsInEditMode()) return;

        // Only runs while the editor is active. Each slot is destroyed at once and emptied, so
        // AllCollectableInInventory and the integrity check no longer see it.
        for (int i = 0; i < m_memoryBlocks.Length; ++i)
        {
            if (m_memoryBlocks[i] != null)
            {
                m_memoryBlocks[i].DestroyImmediate();
                m_memoryBlocks[i] = null;
            }
        }
    }

    public void EditorDestroyKeyBlock()
    {
        // we use this function only from editor, and specifically from playtest mode
        if (!IsInEditMode()) return;

        if (m_keyBlock != null)
        {
            m_keyBlock.DestroyImmediate();
            m_keyBlock = null;
        }
    }

    /// <summary>
    /// One slot per memory block type, indexed by the int value of MemoryType. Three slots in all.
    /// </summary>
    protected BtmBlockMemory[] m_memoryBlocks = new BtmBlockMemory[3];
    public void AddMemoryBlock(BtmBlockMemory btmBlockMemory)
    {
        // A second block of the same type replaces the first, which is destroyed at once. The
        // check relies on the type's bool conversion.
        int index = (int)btmBlockMemory.MemoryType;
        if (m_memoryBlocks[index]) m_memoryBlocks[index].DestroyImmediate();
        m_memoryBlocks[index] = btmBlockMemory;
    }

    private BtmBlockKey m_keyBlock = null;
    /// <summary>
    /// Only one key block is kept: adding another destroys the previous one at once.
    /// </summary>
    public void AddKeyBlock(BtmBlockKey btmBlockKey)
    {
        if (m_keyBlock) m_keyBlock.DestroyImmediate();
        m_keyBlock = btmBlockKey;
    }

    public bool HasKey
    {
        get { return m_keyBlock != null; }
    }

    /// <summary>
    /// Are all collectable block in inventory ?
    /// </summary>
    /// <returns></returns>
    public bool AllCollectableInInventory()
    {
        // A block or key that still reports a Level is counted as not collected. Empty slots count
        // as collected.
        for (int i = 0; i < 3; ++i)
            if (m_memoryBlocks[i] != null && m_memoryBlocks[i].Level != null) return false;
        if (m_keyBlock != null && m_keyBlock.Level != null) return false;
        return true;
    }

    #endregion

    #region gpp specifics
    /// <summary>
    /// Destroy requests wait here until LateUpdate, and a request that is already queued is
    /// ignored, so GppDestroy runs once per actor per flush.
    /// </summary>
    protected List<ActorBase> m_toDestroy = new List<ActorBase>(20);
    public void GppDefferedDestroyAdd(ActorBase _actorToDestroy)
    {
        if (!m_toDestroy.Contains(_actorToDestroy))
        {
            m_toDestroy.Add(_actorToDestroy);
        }
    }

    public bool WillBeGppDestroy(ActorBase _actor)
    {
        return m_toDestroy.Contains(_actor);
    }

    /// <summary>
    /// Runs from LateUpdate even while paused. The list is cleared only after every queued actor
    /// has been destroyed.
    /// </summary>
    protected void _destroyDeffered()
    {
        if (m_toDestroy.Count > 0)
        {
            for (int i = 0; i < m_toDestroy.Count; ++i)
            {
                m_toDestroy[i].GppDestroy();
            }

            m_toDestroy.Clear();
        }
    }

    #endregion

    #region Psychobot Shock

    /// <summary>
    /// Unlike exits and pipe listeners, these observers aren't de-duplicated, so one registered
    /// twice is notified twice.
    /// </summary>
    protected List<IPsychobotShockListerner> m_psychobotShockOberser = new List<IPsychobotShockListerner>(10);
    public void RegisterObserver(IPsychobotShockListerner _listerner)
    {
        m_psychobotShockOberser.Add(_listerner);
    }

    public void UnregisterObserver(IPsychobotShockListerner _listerner)
    {
        m_psychobotShockOberser.Remove(_listerner);
    }

    public void NotifyPsychobotShockObservers(Psychobot _psy)
    {
        for (int i = 0; i < m_psychobotShockOberser.Count; ++i)
        {
            m_psychobotShockOberser[i].OnShock(_psy);
        }
    }

    #endregion

    #region Switches

    /// <summary>
    /// Observers and switches are kept separately: AddSwitch only records a switch for the Switches
    /// list and doesn't notify anyone.
    /// </summary>
    protected List<Observer<BtmBlockSwitch>> m_switchObservers = new List<Observer<BtmBlockSwitch>>(10);
    protected List<BtmBlockSwitch> m_switches = new List<BtmBlockSwitch>(10);

    /// <summary>
    /// A subject's observer are all interested in knowing if one subject (F.E. one block) is toggled
    /// </summary>
    /// <param name="_observer"></param>
    public void RegisterObserver(Observer<BtmBlockSwitch> _observer)
    {
        m_switchObservers.Add(_observer);
    }

    public void UnregisterObserver(Observer<BtmBlockSwitch> _observer)
    {
        m_switchObservers.Remove(_observer);
    }

    /// <summary>
    /// Observers are called in registration order.
    /// </summary>
    public void NotifyObservers(BtmBlockSwitch _subject)
    {
        for (int i = 0; i < m_switchObservers.Count; ++i)
        {
            m_switchObservers[i].Notify(_subject);
        }
    }

    public List<BtmBlockSwitch> Switches
    {
        get { return m_switches; }
    }

    public void AddSwitch(BtmBlockSwitch _switch)
    {
        m_switches.Add(_switch);
    }

    #endregion

    #region player spawn handling

    protected List<PlayerSpawn> m_playerSpawns = new List<PlayerSpawn>(10);

    /// <summary>
    /// No duplicate check. PlayerSpawnCount feeds CanEnterPlayMode and the integrity check.
    /// </summary>
    public void PlayerSpawnAdd(PlayerSpawn _spawn)
    {
        m_playerSpawns.Add(_spawn);
    }

    public int PlayerSpawnCount()
    {
        return m_playerSpawns.Count;
    }

    /// <summary>
    /// Works on a snapshot, so changes to the live list during the editor destroys don't upset the
    /// loop. Afterwards only _spawn remains. With no spawns recorded, nothing is added.
    /// </summary>
    public void PlayerSpawnEditorDestroyAllButThis(PlayerSpawn _spawn)
    {
        if (m_playerSpawns.Count > 0)
        {
            List<PlayerSpawn> copy = new List<PlayerSpawn>(m_playerSpawns);
            for (int i = 0; i < copy.Count; ++i)
            {
                PlayerSpawn s = copy[i];
                if (s != _spawn && s)
                    m_editor.EditorDestroyAt(s.LayerID, s.GlobalLiID, s.GlobalCoID, null);
            }
            m_playerSpawns.Clear();
            PlayerSpawnAdd(_spawn);
        }
    }

    public bool PlayerSpawnContainsPlayerId(PlayerSpawn.ePlayerID _id)
    {
        if (m_playerSpawns.Count > 0)
        {
            for (int i = 0; i < m_playerSpawns.Count; ++i)
            {
                PlayerSpawn lSpawn = m_playerSpawns[i];
                if (lSpawn.PlayerID == _id)
                    return true;
            }
        }
        return false;
    }


    public void PlayerSpawnRemove(PlayerSpawn _spawn)
    {
        m_playerSpawns.Remove(_spawn);
    }

    /// <summary>
    /// Another spawn that claims the same player id falls back to Undetermined, so each determined
    /// id is held by at most this one spawn. An Undetermined reference changes nothing.
    /// </summary>
    public void PlayerSpawnUndetermineConflictingSpawn(PlayerSpawn _referenceSpawn)
    {
        if (m_playerSpawns.Count > 0 && _referenceSpawn.PlayerID != PlayerSpawn.ePlayerID.Undetermined)
        {
            for (int i = 0; i < m_playerSpawns.Count; ++i)
            {
                PlayerSpawn spawn = m_playerSpawns[i];
                if (spawn != _referenceSpawn && spawn.PlayerID == _referenceSpawn.PlayerID)
                {
                    spawn.PlayerID = PlayerSpawn.ePlayerID.Undetermined;
                }
            }
        }
    }

    /// <summary>
    /// Gives an Undetermined spawn the first id, in Enum.GetValues order (ascending underlying
    /// value), that no other spawn holds. If every id is taken, it stays Undetermined.
    /// </summary>
    public void PlayerSpawnAutoID(PlayerSpawn _referenceSpawn)
    {
        if (_referenceSpawn.PlayerID == PlayerSpawn.ePlayerID.Undetermined)
        {
            bool idTaken = false;
            foreach (PlayerSpawn.ePlayerID lKey in Enum.GetValues(typeof(PlayerSpawn.ePlayerID)) )
            {
                if (lKey != PlayerSpawn.ePlayerID.Undetermined)
                {
                    idTaken = false;
                    foreach (PlayerSpawn spawn in m_playerSpawns)
                    {
                        if (spawn != _referenceSpawn && spawn.PlayerID == lKey)
                        {
                            idTaken = true;
                            break;
                        }
                    }
                    if (!idTaken)
                    {
                        _referenceSpawn.PlayerID = lKey;
                        break;
                    }
                }
            }
        }
    }
    #endregion

    #region directionnal search

    /// <summary>
    /// Jumps a whole screen per step from the given global cell and returns the last screen reached
    /// before an empty cell. It returns null when the start has no screen.
    /// </summary>
    public BtmLevelScreen GetLastScreenInDirection(int _globalLiID, int _globalCoID, int _dirx, int _diry)
    {
        BtmLevelScreen candidate = null;
        BtmLevelScreen scr = null;

        int li = _globalLiID;
        int co = _globalCoID;
        int dli = _diry * FullScreenH;
        int dco = _dirx * FullScreenW;

        // For example, with FullScreenW 19 and _dirx 1, columns 5, 24, 43 and so on are probed. A
        // zero direction finds the same screen twice, which ends the loop.
        while (true)
        {
            scr = GetScreenAtSafe(li, co);
            li += dli;
            co += dco;

            if (scr != null && scr != candidate)
            {
                candidate = scr;
            }
            else
            {
                break;
            }
        }
        return candidate;
    }

    public delegate bool IsActorFilteredDelegate(ActorBase _actor);

    /// <summary>
    /// Walks cell by cell from the start in the given direction through neighbouring screens and
    /// returns the first physics or player actor that isn't excluded, is within range, and isn't
    /// filtered out. It returns null when the walk runs off the existing screens.
    /// </summary>
    public ActorBase GetFirstActorInDirection(int _globalLiID, int _globalCoID, int _dirx, int _diry, ActorBase _exclude, int _maxRangeOrZero, IsActorFilteredDelegate _isFilterActorOrNil, bool _bExcludeStartPoint = false, bool _bExludePlayerLayer = false, ActorBase _originActorOrNil = null)
    {
        ActorBase result = null;

        // A zero direction would never move, so it returns at once.
        if (_dirx == 0 && _diry == 0)
            return null;

        // Skips the start cell. Range is then measured from the first cell after it.
        if (_bExcludeStartPoint)
        {
            _globalLiID += _diry;
            _globalCoID += _dirx;
        }

        BtmLevelScreen currentScreen = GetScreenAtSafe(_globalLiID, _globalCoID);
        BtmCellID currentID;
        // The walk works in local coordinates of currentScreen and switches screens only when it
        // crosses an edge.
        BtmGridUtil.GlobalCellIDtoLocalCellID(this, _globalCoID, _globalLiID, out currentID);
        bool scrNeedCompute = false;
        while (currentScreen != null && result == null)
        {
            // With an origin actor, the cell ahead and its two side neighbours (line and column
            // offsets swapped) are tried. A side actor only counts if its bounds cross the
            // origin's ray with a 0.05 margin.
            if (_originActorOrNil != null)
            {
                result = currentScreen.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, currentID.y, currentID.x, null);
                if (result != null && !result.OverlapRay(_originActorOrNil, _dirx, _diry, 0.05f)) result = null;
                if (result == null)
                {
                    result = currentScreen.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, currentID.y + _dirx, currentID.x + _diry, null);
                    if (result != null && !result.OverlapRay(_originActorOrNil, _dirx, _diry, 0.05f)) result = null;
                }
                if (result == null)
                {
                    result = currentScreen.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, currentID.y - _dirx, currentID.x - _diry, null);
                    if (result != null && !result.OverlapRay(_originActorOrNil, _dirx, _diry, 0.05f)) result = null;
                }
            }
            else
            {
                result = currentScreen.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, currentID.y, currentID.x, null);
            }
            // The player layer is checked only at the exact cell, and only when nothing was found
            // on the physics layer.
            if (result == null && !_bExludePlayerLayer) result = currentScreen.GetActorAt(BtmLayer.eBtmLayerType.BLT_Player, currentID.y, currentID.x, null);

            if (result != null)
            {
                if (result == _exclude) result = null;
                // Distance along the moving axis only. For example, moving right from column 10
                // with range 3, an actor at column 14 is 4 away and rejected, and the walk goes on
                // past it.
                if (result != null && _maxRangeOrZero > 0 && (Mathf.Abs((_globalLiID - result.GlobalLiID) * _diry) + Mathf.Abs((_globalCoID - result.GlobalCoID) * _dirx)) > _maxRangeOrZero)
                    result = null;
                // The filter delegate returns true to reject an actor, not to accept it.
                if (result != null && _isFilterActorOrNil != null && _isFilterActorOrNil(result)) result = null;
            }

            // Stepping past an edge wraps to the opposite edge of the neighbouring screen. For
            // example, column FullScreenW becomes 0 in the screen to the right.
            if (result == null)
            {
                currentID.x += _dirx;
                currentID.y += _diry;

                if (currentID.x < 0) { scrNeedCompute = true; currentID.x = FullScreenW - 1; }
                else if (currentID.x >= FullScreenW) { scrNeedCompute = true; currentID.x = 0; }

                if (currentID.y < 0) { scrNeedCompute = true; currentID.y = FullScreenH - 1; }
                else if (currentID.y >= FullScreenH) { scrNeedCompute = true; currentID.y = 0; }

                // A diagonal that crosses both edges at once still takes one diagonal neighbour
                // step. A missing neighbour ends the loop.
                if (scrNeedCompute)
                {
                    currentScreen = GetNeighbourScreen(currentScreen, _dirx, _diry);
                    scrNeedCompute = false;
                }
            }

        }

        return result;
    }
    /// <summary>
    /// Gets the neighbour screen from the specified screen and neighbourhood.
    /// </summary>
    /// <returns>The neighbour screen.</returns>
    /// <param name="_screen">Screen.</param>
    /// <param name="_dirx">The x axis component [-1..1].</param>
    /// <param name="_diry">The y axis component [-1..1].</param>
    public BtmLevelScreen GetNeighbourScreen(BtmLevelScreen _screen, int _dirx, int _diry)
    {
        // Uses the grid's checked getter, so a neighbour outside the grid comes back as whatever
        // GetElemAtSafe returns for it, rather than an index error here.
        return m_screenGrid.GetElemAtSafe(_screen.ID.y + _diry, _screen.ID.x + _dirx);
    }
    #endregion

    #region input focus

    /// <summary>
    /// Not used while input is paused or the editor is active. On a fresh press, the isometric
    /// physics actor under the pointer gets focus if it asks for it. A press on nothing keeps the
    /// current focus.
    /// </summary>
    protected void _updateInputFocus()
    {
        if (Manager.input.paused)
            return;

        if (IsInEditMode())
            return;

        if (Manager.input.InputJustDown)
        {
            ActorBase isometricActor = GetIsometricActorAt(BtmLayer.eBtmLayerType.BLT_Physics, Manager.input.InputWorldPositionX, Manager.input.InputWorldPositionY);
            if (isometricActor != null && isometricActor.NeedInputFocus())
            {
                _setInputFocus(isometricActor);
            }
        }

        // The focused actor is updated every frame, including frames without a press.
        if (m_actorInputFocus != null)
        {
            m_actorInputFocus.OnInputFocusUpdate();
        }
    }

    #endregion

    #region Bounds handling and forcing

    /// <summary>
    /// Scans every screen and keeps the smallest min and largest max bounds, together with the
    /// screen ids that gave them. Without _bForce it only runs while the bounds are marked dirty.
    /// </summary>
    protected void _recomputeBounds(bool _bForce, bool _bExcludeEmptyScreen = false)
    {
        if (m_bBoundsDirty || _bForce)
        {
            m_boundMax = BtmUtil.MinVector2;
            m_boundMin = BtmUtil.MaxVector2;

            for (int li = 0; li < 100; ++li)
            {
                for (int co = 0; co < 100; ++co)
                {
                    BtmLevelScreen screen = m_screenGrid.GetElemAt(li, co);
                    if (screen != null)
                    {
                        // Editor-empty screens are skipped only when asked, and the current screen
                        // is always kept, so the view being edited is inside the bounds.
                        if (_bExcludeEmptyScreen && screen.EditorEmpty && screen != CurrentScreen)
                            continue;

                        Vector2 minBound = screen.GetMinBounds(),
                                maxBound = screen.GetMaxBounds();

                        if (minBound.x < m_boundMin.x)
                        {
                            m_boundMin.x = minBound.x;
                            m_boundMinID.x = screen.ID.x;
                        }

                        if (minBound.y < m_boundMin.y)
                        {
                            m_boundMin.y = minBound.y;
                            m_boundMinID.y = screen.ID.y;
                        }

                        if (maxBound.x > m_boundMax.x)
                        {
                            m_boundMax.x = maxBound.x;
                            m_boundMaxID.x = screen.ID.x;
                        }

                        if (maxBound.y > m_boundMax.y)
                        {
                            m_boundMax.y = maxBound.y;
                            m_boundMaxID.y = screen.ID.y;
                        }

                    }
                }
            }

            m_bBoundsDirty = false;
        }
    }

    #endregion

    #region edit toggling

    /// <summary>
    /// Edit toggling by keyboard only applies to community levels in an editing context, and only
    /// when no menu owns the input.
    /// </summary>
    protected void _checkInput()
    {
        if (Type == LevelType.GamePackage)
            return;

        if (!CanEdit)
            return;

        if (Manager.input.ListenerType == InputListenerType.Menu)
            return;

        // F5, Tab or the toggle action switch the editor, returning to Test. NextLevelMode then
        // records Edit or Test for BtmMain according to the editor's new state.
        if (Input.GetKeyDown(KeyCode.F5) || Input.GetKeyDown(KeyCode.Tab) || Manager.action.toggleEdit.isPressed)
        {
            m_editor.ToggleEdit(LevelMode.Test);
            if (m_editor.Active)
                m_main.NextLevelMode = LevelMode.Edit;
            else
                m_main.NextLevelMode = LevelMode.Test;
        }
        else if (Input.GetKeyDown(KeyCode.F6))
        {
            // F6 does the same but returns to Play.
            m_editor.ToggleEdit(LevelMode.Play);
            if (m_editor.Active)
                m_main.NextLevelMode = LevelMode.Edit;
            else
                m_main.NextLevelMode = LevelMode.Play;
        }
    }

    /// <summary>
    /// Play needs at least one spawn. While creating, a refusal also queues the integrity check,
    /// which then reports the missing spawn.
    /// </summary>
    public bool CanEnterPlayMode()
    {
        if (PlayerSpawnCount() > 0)
            return true;

        if (Context == LevelContext.EditorCreate)
        {
            m_bCheckIntegrityThisFrame = true;
        }
        return false;
    }

    /// <summary>
    /// Playing is refused without a spawn. Otherwise the editor toggles, and NextLevelMode becomes
    /// Edit, Play or Test according to the result and _bPlay.
    /// </summary>
    public void ToggleEdit(bool _bPlay)
    {
        if (_bPlay && !CanEnterPlayMode())
            return;

        if (m_editor != null)
        {
            m_editor.ToggleEdit(LevelMode.Play);
            if (m_editor.Active)
                m_main.NextLevelMode = LevelMode.Edit;
            else
                m_main.NextLevelMode = _bPlay ? LevelMode.Play : LevelMode.Test;
        }
    }

    /// <summary>
    /// Toggles only the editor, without setting NextLevelMode. CheckIntegrity uses it to return to
    /// editing.
    /// </summary>
    public void ToggleEdit()
    {
        if (m_editor != null)
        {
            m_editor.ToggleEdit(LevelMode.Play);
        }
    }

    #endregion

    #region screen creation

    /// <summary>
    /// Parameters are (column, line) while the grid takes (line, column). An existing screen is
    /// returned unchanged, so repeated calls are harmless.
    /// </summary>
    protected BtmLevelScreen _createScreenAt(int _co, int _li)
    {
        BtmLevelScreen lScreen = m_screenGrid.GetElemAt(_li, _co);
        if (lScreen == null)
        {
            lScreen = new BtmLevelScreen(this, _co, _li);
            m_screenGrid.SetElemAt(lScreen, _li, _co);
        }
        return lScreen;
    }

    protected void _centerCamera()
    {
        m_mainCamera.CenterOnScreen(m_currentScreen, 0f);
    }

    /// <summary>
    /// Only the instant path switches screens. Without _bInstant the call does nothing.
    /// </summary>
    protected void _setNextScene(BtmLevelScreen _nextScreen, bool _bInstant)
    {
        if (_nextScreen == null || _nextScreen == m_currentScreen)
            return;

        if (_bInstant)
        {
            ChangeScreen(_nextScreen, true);
            _centerCamera();
        }
    }

    #endregion

    #region data load

    /// <summary>
    /// Copies the level settings first. The screen size goes to DepthSorter before any screen
    /// exists, and the editor is created before the screens load, so screen loading can use both.
    /// </summary>
    public void Load(Factory.Data.Level _data)
    {
        // Exposed through Loading for the whole load and cleared before the current screen is
        // picked and the bounds are computed.
        m_bLoading = true;

        //set infos regarding current screen
        workshopId = _data.workshopId;
        title = _data.title;
        description = _data.description;

            //screen dimensions
            goal = _data.goal;
        CustomBackgroundMusicID = _data.customBackgroundMusicID;

        // Setting the void through the properties also clamps it and copies it into the saved
        // values.
        m_screenW = _data.screenw;
        m_screenH = _data.screenh;

        // void to avoid for view the end of currentscreen
        ScreenVoidWidth = _data.voidw;
        ScreenVoidHeight = _data.voidh;

        //background to show
        GroundSkin = _data.groundSkin;

        SubSkinID = _data.subGroundSkin;
        m_lastEditedScreenLiID = _data.editScrLi;
        m_lastEditedScreenCoID = _data.editScrCo;

        m_inventoryMaxSize = _data.inventorySize;

        MovePar = _data.movePar;

        VersionNumber = _data.version;

        // Background colours follow the skin that was just loaded.
        BtmGameplayTable.Current.m_defaultBackgroundPalette.ApplyPlayGroundBackgroundColors(GroundSkin, SubSkinID, true);

        _onScreenSizeDetermined();


        //create editor if needed
        m_editor = new BtmEditor(this, m_mode == LevelMode.Edit);

        // Without screen data a default screen is created from the saved size, which falls back to
        // the loaded playable size.
        if (_data.screens != null)
        {
            for (int i = 0; i < _data.screens.Length; ++i)
            {
                Factory.Data.Screen screen = _data.screens[i];
                BtmLevelScreen lScreen = _createScreenAt(screen.co, screen.li);
                lScreen.Load(screen);
            }

        }
        else
        {
            CreateDefaultScreen(ScreenWforSave, ScreenHforSave);
        }

        // Voids are built in a second pass, only after every screen from the data exists and has
        // loaded.
        if (_data.screens != null)
        {
            for (int i = 0; i < _data.screens.Length; ++i)
            {
                Factory.Data.Screen screen = _data.screens[i];
                BtmLevelScreen lScreen = _createScreenAt(screen.co, screen.li);
                lScreen.CreateVoid();
            }
        }

        m_bLoading = false;

        // If nothing made a screen current, the first screen in line-major order is used, or a new
        // one at (0,0) when the grid is empty.
        if (CurrentScreen == null)
        {
            BtmLevelScreen scr = _getFirstScreen();
            if (scr == null)
            {
                scr = _createScreenAt(0, 0);
            }
            ChangeScreen(scr, true);
        }

        // Forced so the bounds cover the screens that were just loaded.
        _recomputeBounds(true);
    }

    /// <summary>
    /// Called after Load. It clears old input blockers, restores the last edited screen in Edit
    /// mode (an unset id leaves the current screen) or starts the music otherwise, clears the
    /// in-game labels, and applies the display quality.
    /// </summary>
    public void OnLevelLoaded()
    {
        m_inputBlockers.Clear();
        m_editor.OnLevelLoaded();

        if (m_mode == LevelMode.Edit)
        {
            BtmLevelScreen editScreen = GetScreenAtLocalIDSafe(m_lastEditedScreenLiID, m_lastEditedScreenCoID);
            ChangeScreen(editScreen, true);

            Manager.audio.MusicPlayer.StopTrack();
        }
        else
        {
            Manager.audio.MusicPlayer.PlayTracklist(this);
            Manager.audio.MusicPlayer.PlayAmbiantTracklist(this);
        }

        IngameLabelManager ingameLabelManager = Manager.ingameLabel;
        // The double negation applies the type's bool conversion to test that the manager is
        // present.
        if (!!ingameLabelManager)
        {
            ingameLabelManager.ClearAll();
        }

        tryApplyDisplayQuality();
    }

    /// <summary>
    /// Line-major: the lowest line wins, and within it the lowest column.
    /// </summary>
    protected BtmLevelScreen _getFirstScreen()
    {
        for (int li = 0; li < 100; ++li)
        {
            for (int co = 0; co < 100; ++co)
            {
                BtmLevelScreen screen = m_screenGrid.GetElemAt(li, co);
                if (screen != null)
                {
                    return screen;
                }
            }
        }

        return null;
    }


    /// <summary>
    /// Sends the full size including voids, not only the playable part.
    /// </summary>
    protected void _onScreenSizeDetermined()
    {
        DepthSorter.ChangeScreenSize(FullScreenW, FullScreenH);
    }

    #endregion

    #region rewind

    /// <summary>
    /// After a rewind, each physics block re-checks its group. A grouped block that is still moving
    /// and not standing pushes its state and direction onto its group again.
    /// </summary>
    public void CheckGroupAffectAfterRewind()
    {
        for (int co = 0; co < 100; ++co)
        {
            for (int li = 0; li < 100; ++li)
            {
                BtmLevelScreen screen = GetScreenAt(li, co);
                if (screen == null) continue;

                BtmLayer layer = screen.GetLayer(BtmLayer.eBtmLayerType.BLT_Physics);
                foreach (BtmBlockBase block in layer.Grid)
                {
                    if (!block) continue;

                    block.CheckGroupAffect();

                    if (block.Group != null)
                    {
                        if (block.Dirx != 0 || block.Diry != 0)
                        {
                            if (!block.Standing)
                            {
                                block.Group.ForceMoveState(block, block.State, block.Dirx, block.Diry);
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region PlayerGridAligned
    /// <summary>
    /// The player is recorded with zero direction and an unknown state before the listeners are
    /// told, so grid-aligned readers in LateUpdate see it too.
    /// </summary>
    public void NotifyPlayerGridAlign(Psychobot _psychobot, int _li, int _co)
    {
        AddActorGridAlignedThisFrame(_psychobot, 0, 0, BtmBlockBase.eBlockState.BS_Unkown);

        for (int i = 0; i < m_playerGridAlignedListeners.Count; ++i)
        {
            IPlayerGridAlignedListerner listerner = m_playerGridAlignedListeners[i];
            listerner.OnPlayerGridAlign(_psychobot, _li, _co);
        }
    }

    private List<IPlayerGridAlignedListerner> m_playerGridAlignedListeners = new List<IPlayerGridAlignedListerner>(10);

    /// <summary>
    /// No duplicate check: a listener registered twice is called twice.
    /// </summary>
    public void Register(IPlayerGridAlignedListerner _playerGridAlignedListerner)
    {
        m_playerGridAlignedListeners.Add(_playerGridAlignedListerner);
    }

    public void UnRegister(IPlayerGridAlignedListerner _playerGridAlignedListerner)
    {
        m_playerGridAlignedListeners.Remove(_playerGridAlignedListerner);
    }
    #endregion

    #region move counting
    public void IncreaseMoveCount(int amount)
    {
        m_moveCount += amount;
    }

    /// <summary>
    /// Adding 10000 moves puts MoveCount above any par smaller than that, so MoveParDone turns
    /// false.
    /// </summary>
    public void IncreaseMoveHack()
    {
        IncreaseMoveCount(10000);
    }

    public int MoveCount
    {
        get { return m_moveCount; }
    }

    private int m_moveCount = 0;
    #endregion

    /// <summary>
    /// Stops the ambient track, destroys the root's children, disposes the managers, destroys the
    /// editor and drops the screen grid. Dispose expects an editor to exist, and the level can't be
    /// used afterwards.
    /// </summary>
    public void Dispose()
    {
        Manager.audio.MusicPlayer.StopAmbiantTrack();

        _destroyContent();
        _destroyManager();

        this.m_editor.Destroy();
        this.m_editor = null;

        this.m_screenGrid = null;
        // The actor lists are static, so clearing them here also drops the registrations for any
        // other level instance.
        clearTacUpdateCallback();
    }

    /// <summary>
    /// Needs at least one move, no more than the par, and either all memory blocks or the bonus
    /// key. For example, par 20 with 18 moves and the key gives true.
    /// </summary>
    public bool MoveParDone
    {
        get
        {
            return MoveCount > 0 && (MoveCount <= MovePar && (Player.Inventory.HasAllMemoryBlocks() || Player.Inventory.HasBonusKey()));
        }
    }

    #region Debug

    /// <summary>
    /// Draws the portal manager's debug GUI only while editing, wrapped in the label manager's
    /// Begin/End when that manager exists.
    /// </summary>
    public void onGUI()
    {
        if (IsInEditMode())
        {
            IngameLabelManager ingameLabelManager = Manager.ingameLabel;
            if (!!ingameLabelManager) ingameLabelManager.Begin();


            m_portalManager.onGUI();

            if (!!ingameLabelManager) ingameLabelManager.End();
        }
    }



    #endregion

    #region destroy
    protected void _destroyContent()
    {
        m_transformRoot.destroyChildrenImmediate();
    }

    protected void _destroyManager()
    {
        this.m_blockManager.Dispose();
        m_slimeGroundStickManager.Dispose();
        m_switchLinkFeedbackManager.Destroy();
    }
    #endregion

    #region activate

    /// <summary>
    /// Set by ActivateThisFrame and consumed in the next LateUpdate.
    /// </summary>
    private bool m_activateThisFrame = false;
    public bool Activated
    {
        get
        {
            return m_levelState != LevelState.Unactive;
        }
    }

    public void ActivateThisFrame()
    {
        m_activateThisFrame = true;
    }

    #endregion

    #region Switch Pipe test
    /// <summary>
    /// De-duplicated, so each trigger gets one OnPipeShake per PipeShake call.
    /// </summary>
    private List<BtmBlockTrigger> m_pipeShakeListeners = new List<BtmBlockTrigger>(10);
    public void RegisterPipeShakeListener(BtmBlockTrigger _listener)
    {
        if (!m_pipeShakeListeners.Contains(_listener))
            m_pipeShakeListeners.Add(_listener);
    }

    public void UnregisterPipeShakeListener(BtmBlockTrigger _listener)
    {
        m_pipeShakeListeners.Remove(_listener);
    }

    public void PipeShake(BtmBlockPipe _pipe)
    {
        if (m_pipeShakeListeners.Count > 0)
        {
            for (int i = 0; i < m_pipeShakeListeners.Count; ++i)
            {
                BtmBlockTrigger listener = m_pipeShakeListeners[i];
                listener.OnPipeShake(_pipe);
            }
        }
    }
    #endregion

    #region Exits

    /// <summary>
    /// De-duplicated. CheckIntegrity requires at least one exit outside the create context.
    /// </summary>
    private List<ActorBase> m_exits = new List<ActorBase>(10);

    public void RegisterExit(ActorBase _exit)
    {
        if (!m_exits.Contains(_exit))
        {
            m_exits.Add(_exit);
        }
    }

    public void UnregisterExit(ActorBase _exit)
    {
        m_exits.Remove(_exit);
    }

    #endregion

    #region Level check

    private bool m_bCheckIntegrityThisFrame = false;

    /// <summary>
    /// On failure the level goes back to the create context and editing, and the collected messages
    /// are shown in the community menu.
    /// </summary>
    private void CheckIntegrity()
    {
        List<string> errors = new List<string>();
        if (!CheckIntegrity(ref errors))
        {
            Context = LevelContext.EditorCreate;
            ToggleEdit();


            Manager.communityMenu.showValidationErrors(errors.ToArray());
        }
    }

    /// <summary>
    /// Turns the goal into the text used in the validation messages. An unlisted value gives
    /// "&lt;unknown&gt;".
    /// </summary>
    private string _friendlyGoal(LevelGoal _goal)
    {
        switch (_goal)
        {
            case LevelGoal.None:
                return "Reach the exit";
            case LevelGoal.BigMama:
                return "Defeat Big Mama";
            case LevelGoal.BonusKey:
                return "Collect the Bonus Key";
            case LevelGoal.MemoryBlocks:
                return "Collect 3 Memory Blocks";
        }
        return "<unknown>";
    }

    /// <summary>
    /// Collects every problem rather than stopping at the first. In the create context only the
    /// spawn is checked. Otherwise exits, goal requirements, collectables that don't match the
    /// goal, and the portal manager's own checks all add messages.
    /// </summary>
    private bool CheckIntegrity(ref List<string> _errorList)
    {
        bool ok = true;
        _errorList.Clear();
        if (m_playerSpawns.Count == 0)
        {
            ok = false;
            _errorList.Add("No start spawn point found! Please add one.");
        }

        if (Context == LevelContext.EditorCreate)
        {
            return ok;
        }

        if (m_exits.Count == 0)
        {
            ok = false;
            _errorList.Add("No exit portal found! Please add at least one portal or collector revealing exit.");
        }

        bool hasMemoryBlocks = HasMemoryBlock();
        bool hasKey = HasKey;

        string selectedGoal = _friendlyGoal(goal);
        switch (goal)
        {
            case LevelGoal.MemoryBlocks:
                // Reports each missing slot by its 1-based number. For example, only slots 0 and 2
                // filled gives "Missing the Memory Block no 2/3".
                for (int i = 0; i < m_memoryBlocks.Length; ++i)
                {
                    if (m_memoryBlocks[i] == null)
                    {
                        ok = false;
                        _errorList.Add("Missing the Memory Block no {0}/3. Please make sure all memory blocks are in the level.".format(i + 1));
                    }
                }
                break;
            case LevelGoal.BonusKey:
                if (!hasKey)
                {
                    ok = false;
                    _errorList.Add("The  goal of the level is set to '{0}', but NO Key Block was found. Please add that block in the level or change the goal on the Floppy menu.".format(selectedGoal));
                }
                break;
            case LevelGoal.BigMama:
                if (BtmBlockManager.BigMamaCount == 0)
                {
                    ok = false;
                    _errorList.Add("The  goal of the level is set to '{0}', but NO Big Mama was found. Please add that Mama in the level or change the goal on the Floppy menu.".format(selectedGoal));
                }
                break;
            case LevelGoal.None:
                break;
        }

        // Collectables that don't belong to the chosen goal are errors too. For example, a
        // BonusKey goal with any memory block present fails here.
        if (hasMemoryBlocks && goal != LevelGoal.MemoryBlocks)
        {
            ok = false;
            _errorList.Add("The  goal of the level is set to '{0}', but Memory Blocks were found. Please remove Memory Block(s) or change the goal on the Floppy menu.".format(selectedGoal));
        }
        if (hasKey && goal != LevelGoal.BonusKey)
        {
            ok = false;
            _errorList.Add("The  goal of the level is set to '{0}', but a Key Block was found. Please remove that block or change the goal on the Floppy menu.".format(selectedGoal));
        }

        // The portal manager adds its own messages to the same list.
        if (!m_portalManager.CheckIntegrity(ref _errorList))
        {
            ok = false;
        }

        return ok;
    }

    private bool HasMemoryBlock()
    {
        for (int i = 0; i < m_memoryBlocks.Length; ++i)
        {
            if (m_memoryBlocks[i] != null)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region plugins 

    internal void OnLoadExtractTag(ActorBase actor)
    {
    }

    #endregion

    #region display quality

    /// <summary>
    /// Starts with every detail flag set. tryApplyDisplayQuality compares against it.
    /// </summary>
    private Quality.DisplayDetailsMask displayDetails = Quality.allDisplayDetailFlags;

    /// <summary>
    /// Reads the mask of the current custom quality level and applies it only when hasFlags doesn't
    /// accept the stored and new masks. The stored mask is updated before applying.
    /// </summary>
    public void tryApplyDisplayQuality()
    {
        QualityLevel qualityLevel = Manager.quality.qualityLevels[Manager.quality.customQualityIndex];

        Quality.DisplayDetailsMask newMask = qualityLevel.displayDetailsFlags; ;
        if (!Quality.allDisplayDetailFlags.hasFlags(displayDetails, newMask))
        {
            Quality.DisplayDetailsMask oldMask = displayDetails;
            displayDetails = newMask;
            applyDisplayDetails(oldMask, newMask);
        }
    }

    /// <summary>
    /// Every screen receives both the old and the new mask. The camera vignette follows its flag,
    /// and the clear colour is black when backgrounds are drawn, or the skin's clear colour when
    /// they aren't.
    /// </summary>
    private void applyDisplayDetails(Quality.DisplayDetailsMask _oldQuality, Quality.DisplayDetailsMask _newQuality)
    {
        int lineCount = m_screenGrid.LineCount;
        int columnCount = m_screenGrid.ColumnCount;

        for (int li = 0; li < lineCount; ++li)
        {
            for (int co = 0; co < columnCount; ++co)
            {
                BtmLevelScreen screen = m_screenGrid.GetElemAt(li, co);
                if (screen == null)
                    continue;
                screen.applyDisplayDetails(_oldQuality, _newQuality);
            }
        }

        Main.MainCamera.m_CameraVignetting.visible = _newQuality.hasFlag(Quality.DisplayDetailsMask.ScreenVignetting);

        bool hasBG = _newQuality.hasFlag(Quality.DisplayDetailsMask.Background);
        Main.MainCamera.m_ClearCamera.backgroundColor = hasBG ? Color.black : clearColor();
    }

    private Color clearColor()
    {
        return Main.GameplayTable.m_defaultBackgroundPalette.GetBackgroundClearColor(GroundSkin, SubSkinID);
    }

    #endregion

    #endregion
}
