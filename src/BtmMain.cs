/*
 * Runs the game's top-level loop as a scene-wide singleton. Start builds the level root, camera,
 * HUD, depth sorter and managers in a fixed order, and Update and LateUpdate then pass each frame
 * to input, camera, HUD, menus and the current level. Loading a level unloads the previous one,
 * builds a new BtmLevel and raises the loading and loaded events; in Play and Test mode the level
 * root stays hidden for two frames before activation. Hot reload and editor exit are requested
 * through flags that LateUpdate consumes, and menus are additive scenes tracked by a small pause
 * state machine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[ExecuteInEditMode]
public class BtmMain : MonoBehaviour
{
	// Shader tweaker shard
	protected ShaderTweaker					m_shaderTweaker = null;

    // Level settings
    protected BtmLevel m_level = null;
	protected GameObject					m_levelDataRoot = null;
	/// <summary>
	/// Frames left before a loaded level is activated. loadLevelInternal sets it to 2 for Play and
	/// Test and to 0 for Edit, and while it is above zero the level is neither updated nor drawn.
	/// </summary>
	protected int							m_numFrameBeforeActivateLevel = 0;

	/// <summary>
	/// Period in frames of the forced collection in LateUpdate, where zero or less turns it off; at
	/// the 60 fps target, 30 gives about two collections a second.
	/// </summary>
	public int m_GarbageCollectingFreq = 30;

	// Managers
	protected BtmInputManager	 			m_inputManager = null;
	protected DepthSorter					m_depthSorter = null;
	protected BtmPlayerManager	 			m_playerManager = null;
	protected RejectCanonShieldManager		m_canonRejectShieldManager = null;

	//////////
	public RejectArrows TempRejectArrows;

	//////////
	public BtmLayerPalette m_editorLayerPalette;
	public BtmGameplayTable m_gameplayTable;

	//////////
	public TextMesh m_textMeshDebug;
	public TextMesh m_PrefabText;

	//////////
	public BtmCamera m_MainCamera;
	public BtmRewind m_Rewind;

	//////////
	public Transform LevelRootTR
	{
		get
		{
			// m_levelDataRoot stays null until init1 runs, so reading this earlier throws.
			return m_levelDataRoot.transform;
		}
	}

	//////////
	protected BtmHud m_hud;

	//////////
	protected bool m_bHotReload					 = false;
	/// <summary>
	/// Set by ExitEditModeDeferred; LateUpdate reloads the level and then tells the new level to
	/// leave edit mode.
	/// </summary>
	protected bool m_bHotEditorExit				 = false;
	/// <summary>
	/// Mode used by the deferred reload in LateUpdate. HotReloadLoadLevel forces Edit, while
	/// ExitEditModeDeferred and NextLevelMode set it to any mode.
	/// </summary>
	protected BtmLevel.LevelMode m_levelMode	     = BtmLevel.LevelMode.Play;
	protected BtmLevelChapter m_chapter;

	//////////
	static protected BtmMain m_Instance = null;
	/// <summary>
	/// Assigned in Awake, so code that runs before this component's Awake sees null.
	/// </summary>
	public static BtmMain Instance
	{
		get
		{
			return m_Instance;
		}
	}

	//////////
	public static bool debugSkipMainMenu = false;

	public bool levelFade = true;
	public float levelFadeDuration = 1.0f;
	public Color levelFadeColor = Color.black;
	public UILabel levelTitle;
	[Multiline] public string levelTitleFormat;
	public AnimationGroup levelTitleAnim;
	/// <summary>
	/// True between onStartStartSequence and onEndStartSequence, while input is paused.
	/// </summary>
	public bool levelStartSequencePlaying {get; private set;}

	public static Action onLevelLoading;
	public static Action onLevelLoaded;
	public static Action onLevelUnloaded;
	public static Action onEnterPlayMode;
	public static Action onEnterEditMode;
	public static Action onPreLinkPipe;
	public static Action onPostLinkPipe;
	public static Action<LevelInfo, BtmAlimentaryStack, BtmLevel> onLevelFinished;
	public static Action<ActorBase> onCollectBlock;
	public static Action onEnterMainMenu;
	public static Action onExitMainMenu;

	//////////
	public void CreateDefaultLevel( BtmLevel.LevelMode _startMode, BtmLevel.LevelType _type, BtmBlockPalette.PaletteSlot _skin = BtmBlockPalette.PaletteSlot.VoidMecanic, int _subSkin = 0 )
	{
		// The old level is destroyed here without raising onLevelUnloaded; only UnloadLevel
		// notifies the managers.
		if ( m_level != null )
		{
			m_level.Destroy();
			m_level = null ;
		}

		m_level = new BtmLevel(this, m_MainCamera, m_levelDataRoot, _startMode, _type, _skin, _subSkin);
	}

	//////////
	public void CreateNewLevel(BtmLevel.LevelType _type, FileInfo _file, string _title, LevelScreenSize _screenSize = LevelScreenSize.Medium, BtmBlockPalette.PaletteSlot _skin = BtmBlockPalette.PaletteSlot.VoidMecanic, int _subSkin = 0 ) 
	{
		// Unloading first lets the managers receive OnLevelUnloaded before the old level is
		// replaced.
		UnloadLevel();

		CreateDefaultLevel( BtmLevel.LevelMode.Edit, _type, _skin, _subSkin );

		m_level.Context = LevelContext.EditorCreate;
		m_level.file = new LevelFile(){community = _file};
		m_level.title = _title;
		// Both the live and the for-save void sizes start at 3 before the default screen is built
		// from the for-save dimensions.
		m_level.ScreenVoidWidth = 3;
		m_level.ScreenVoidWidthForSave = 3;
		m_level.ScreenVoidHeight = 3;
		m_level.ScreenVoidHeightForSave = 3;

		m_level.screenSize = _screenSize;
		m_level.CreateDefaultScreen( m_level.ScreenWforSave, m_level.ScreenHforSave );
		m_level.CreateEditor();

		// Editor levels are live at once, so the countdown is zeroed and both events are raised
		// back to back.
		m_numFrameBeforeActivateLevel = 0;

		_onLevelLoading();
		_onLevelLoaded();
	}

	//////////
	public void ReloadLevel(BtmLevel.LevelMode _mode, bool _bReloadFeedback = false)
	{
		// Does nothing without a level, because a reload reuses the current level's type, file and
		// context.
		if ( m_level != null )
		{
			reloadLevelInternal( _mode, _bReloadFeedback );
		}
	}

	private void reloadLevelInternal(BtmLevel.LevelMode _startMode, bool _bReloadFeedback = false)
	{
		// The chapter survives a reload, because loadLevelInternal clears it only when the
		// reloaded level is not part of it.
		loadLevelInternal(m_level.Type, m_level.file, _startMode, _bReloadFeedback, m_level.Context);
	}

	//////////
	public void LevelFinished()
	{
		// Chapter levels are recorded in the profile and community play in community records, each
		// saved at once. A level with neither is not saved, but onLevelFinished is still raised.
		m_level.GoToState(BtmLevel.LevelState.Finished);

		LevelFadeIn();

		var levelInfo = getLevelInfo();
		if ( m_chapter != null ) {
			BtmGameProfile.current.onLevelFinished(levelInfo, MainPlayer.Inventory, m_level);
			BtmGameSave.save();
		}
		else if ( m_level.Context == LevelContext.CommunityPlay ) {
			BtmGameSave.onCommunityLevelFinished(m_level, MainPlayer.Inventory);
			BtmGameSave.save();
		}
		if (onLevelFinished != null) {
			onLevelFinished(levelInfo, MainPlayer.Inventory, m_level);
		}

		if ( m_level.Context == LevelContext.EditorValidateForPublishing )
		{
			loadLevelEndMenu(levelInfo, MainPlayer.Inventory);
		}
		else
		{
			// std level end
			loadLevelEndMenu(levelInfo, MainPlayer.Inventory);
		}
	}

	public void LevelFadeOut(bool _instant=false) {
		// Fades are skipped when levelFade is off; _instant uses a zero duration.
		if(levelFade)
			MainCamera.FadeOut(_instant?0:levelFadeDuration, null, levelFadeColor);
	}

	public void LevelFadeIn(bool _instant=false) {
		if(levelFade)
			MainCamera.FadeIn(_instant?0:levelFadeDuration, null, levelFadeColor);
	}

	////////// Can reach previous keyframe must not be grabbed & level state = Active
	public bool CanUndoUntilLastKeyFrame()
	{
		if (Level != null)
		{
			// Returns true when no level is loaded. Otherwise it requires the Active state and no
			// grabbed player portal.
			if (Level.State != BtmLevel.LevelState.Active)
				return false;

			if (PlayerManager.AnyPlayerPortalGrabbed)
				return false;
		}
		return true;
	}

	//////////
	private void Awake()
	{
		m_Instance = this;
	}

	private void Start()
	{

		// Order matters: init1 loads the save and creates the root, camera and HUD, and init3
		// creates the managers that the level callbacks use.
		init1();
		init2();
		init3();

		postInit();
	}

	//////////
	private void init1()
	{
		BtmGameSave.load(GameplayTable.m_defaultChapters, GameplayTable.achievements);

		// With debugSkipMainMenu set, profile 0 is loaded straight away.
		if ( debugSkipMainMenu )
		{
			BtmGameSave.loadProfile(0);
		}

        m_levelDataRoot		= new GameObject("lvl_root");
		m_MainCamera.Init(this);
		m_hud				= new BtmHud(this, m_MainCamera);

		// The camera uses the default screen size until _onLevelLoading resizes it to a level's
		// playable size.
		m_MainCamera.AdjustSize(m_hud, BtmLevel.DefaultScreenBlockWidth, BtmLevel.DefaultScreenBlockHeight);

		m_depthSorter		= new DepthSorter(this);
    }

	private void init2()
	{
		Application.targetFrameRate = 60;
		m_shaderTweaker = GetComponent<ShaderTweaker>();
	}

	private void init3()
	{
		// Init managers
		m_playerManager			= new BtmPlayerManager(this);
		m_canonRejectShieldManager = new RejectCanonShieldManager(this);
	}

	private void postInit()
	{
		if ( debugSkipMainMenu )
		{
		}
	}

	private void OnApplicationQuit()
	{
		BtmGameSave.save();
	}

	void OnDestroy()
	{
	}

	public BtmHud Hud	{ get { return m_hud;} }
	public BtmLevel Level	{ get { return m_level;} }
	/// <summary>
	/// This dereferences the player manager, so it throws before init3 has run.
	/// </summary>
	public Psychobot MainPlayer	{ get { return m_playerManager.CurrentPlayer; } }
	public RejectCanonShieldManager RejectCanonShieldManager					 { get { return m_canonRejectShieldManager; } }
	public BtmPlayerManager PlayerManager	{ get { return m_playerManager; } }
	public BtmCamera MainCamera	{ get { return m_MainCamera; } }
	public BtmLevel.LevelMode NextLevelMode { set { m_levelMode = value; } }

	//////////
	protected void Update()
	{
		Application.targetFrameRate = 60;

		// Input is updated first, so the camera, HUD, menus and level all see this frame's input.
		Manager.input.update(Time.deltaTime);

		m_MainCamera.update();
		m_hud.Update();
		Manager.menu.update();
		TacButtonUpdater.update();

		if (m_level != null)
		{
			// Example: after a Play load sets 2, the first Update counts down to 1. The second
			// reaches 0, shows the root, activates the level and raises onLevelLoaded. The level's
			// own Update starts on the next frame.
			if (m_numFrameBeforeActivateLevel > 0)
			{
				m_numFrameBeforeActivateLevel--;
				if (m_numFrameBeforeActivateLevel == 0)
				{
					m_levelDataRoot.SetActive(true);
					m_level.ActivateThisFrame();

					_onLevelLoaded();
				}
			}
			else
			 {
				// loadLevelInternal raises this flag during a load; it is cleared once the level
				// runs, or at once when no level exists.
				Manager.feedback.SkipOneshotAndStartLoop = false;

				m_level.Update();
				m_level.onGUI();
			}
		}
		else
		{
			Manager.feedback.SkipOneshotAndStartLoop = false;
		}
	}

	private void LateUpdate()
	{
		if (m_shaderTweaker != null)
		{
			m_shaderTweaker.UpdateTimers();
		}

		// Pending hot-reload flags wait in this branch until a level with a current screen exists
		// and the debug allow flag is set.
		if (m_level != null && m_level.CurrentScreen != null && AndroidDebug.allowLevelLateUpdate)
		{
			m_level.LateUpdate();

			if ( m_bHotReload || m_bHotEditorExit)
			{
				m_bHotReload = false;

				// The screen ID is captured before the reload destroys the level, then looked up
				// in the new level so the view returns to the same screen.
				BtmCellID screenId = m_level.CurrentScreen.ID;

				reloadLevelInternal( m_levelMode, false );
				
				BtmLevelScreen  currentScreen = m_level.GetScreenAtLocalIDSafe( screenId );
				m_level.ChangeScreen( currentScreen, true );

				if ( m_bHotEditorExit ) {
					m_bHotEditorExit = false;
					m_level.ExitEditModeDeferred( m_levelMode );
				}
			}
		}

		// Time.frameCount modulo the period picks every Nth frame.
		if (m_GarbageCollectingFreq > 0 &&
			AndroidDebug.allowGarbageCollect &&
			Time.frameCount % m_GarbageCollectingFreq == 0)
		{
			// HACK: Force garbage collector to come up
			System.GC.Collect();
		}
	}

	//////////
	private void _onLevelUnloaded()
	{
		// Called before the level is destroyed, so the managers can still reach it.
		m_playerManager.OnLevelUnloaded();
		m_canonRejectShieldManager.OnLevelUnloaded();
		if (onLevelUnloaded != null) {
			onLevelUnloaded();
		}
	}

	//////////
	private void _onLevelLoading()
	{
		// Requires m_level to be set, because the camera is sized from the new level's playable
		// area.
		m_MainCamera.AdjustSize(m_hud, m_level.PlayableScreenW, m_level.PlayableScreenH);
		m_playerManager.OnLevelLoaded();
		m_level.OnLevelLoaded();
		_dbgTextVisible(false);

		if (onLevelLoading != null) {
			onLevelLoading();
		}
	}

	private void _onLevelLoaded()
	{
		if (onLevelLoaded != null) {
			onLevelLoaded();
		}
	}

	private void _dbgTextPositionnate()
	{
		// The debug text mesh is optional; each debug helper returns early when it is unassigned
		// or destroyed.
		if (!m_textMeshDebug) return;
		// Put the text in upper left corner camera
		m_textMeshDebug.transform.parent = m_MainCamera.m_HudCamera.transform;
		Vector3 pos	 = m_MainCamera.m_HudCamera.ViewportToWorldPoint(Vector3.zero);
		// The text sits just past the HUD camera's near clip plane, so that camera renders it.
		pos.z		 = m_MainCamera.m_HudCamera.transform.position.z + m_MainCamera.m_HudCamera.nearClipPlane + 0.01f;
		m_textMeshDebug.transform.position = pos;
	}

	private void _dbgTextVisible(bool _bVisible)
	{
		if (!m_textMeshDebug) return;
		m_textMeshDebug.renderer.enabled = _bVisible;
	}

	private void _dbgTextSetText(string _text)
	{
		if (!m_textMeshDebug) return;
		m_textMeshDebug.text			 = _text;
	}

	////////// Rewind
	public bool Rewinding 
	{ 
		get { 
			// Reports the rewind component's Paused flag.
			return m_Rewind.Paused;
		} 
	}


	////////// MENUS

	private void goToMainMenu(MainMenuScreen _screen, bool _comingFromIngame=false) {
		StartCoroutine(goToMainMenuCoroutine(_screen, _comingFromIngame));
	}
	/// <summary>
	/// The menu scene finishes loading before it is activated, and activateMainMenu also unloads
	/// the level.
	/// </summary>
	private IEnumerator goToMainMenuCoroutine(MainMenuScreen _screen, bool _comingFromIngame) {
		yield return preloadMainMenu(_screen, _comingFromIngame);
		activateMainMenu();
	}

	/// <summary>
	/// Static start values are set before loading. The returned coroutine is null when the scene is
	/// already loaded, and a yield on null waits only one frame.
	/// </summary>
	public Coroutine preloadMainMenu(MainMenuScreen _screen, bool _comingFromIngame=false) {
		MainMenu.startScreen = _screen;
		MainMenu.comingFromIngame = _comingFromIngame;
		MenuScreenGallery.startTab = defaultMainMenuTab;
		return mainMenuScene.load();
	}

	public void activateMainMenu() {
		mainMenuScene.activate();
		UnloadLevel();
	}

	public void unloadMainMenu() {
		mainMenuScene.unload();
		if(Manager.mainMenu)
			Manager.mainMenu.unload();
		if(onExitMainMenu!=null)
			onExitMainMenu();
	}

	public void loadIngameMenu(GalleryTab _tab, BtmBlockPalette.PaletteSlot _faceblockBlock=BtmBlockPalette.InvalidPaletteSlot) { 
		StartCoroutine(loadIngameMenuCoroutine(_tab, _faceblockBlock));
	}
	public void loadIngameMenu(GalleryTab _tab, int _pictureIndex) {
		// This overload starts the gallery at a picture index and disables the menu buttons.
		StartCoroutine(loadIngameMenuCoroutine(_tab, BtmBlockPalette.InvalidPaletteSlot, _pictureIndex, true));
	}
	private IEnumerator loadIngameMenuCoroutine(GalleryTab _tab, BtmBlockPalette.PaletteSlot _faceblockBlock=BtmBlockPalette.InvalidPaletteSlot, int _pictureIndex=0, bool _disableButtons=false) {
		// The state goes from Pausing to Paused only after the scene has loaded and the menu's
		// show has finished, while input is paused at once.
		pauseState = PauseState.Pausing;
		Manager.input.paused = true;
		MenuScreenGallery.startTab = _tab;
		MenuTabFaceblock.startBlock = _faceblockBlock;
		// The same index seeds the start page of three different tabs.
		MenuTabMaya.startPage = _pictureIndex;
		MenuTabRobot.startPage = _pictureIndex;
		MenuTabAchievement.startAchievement = _pictureIndex;
		yield return ingameMenuScene.load();
		yield return Manager.ingameMenu.show(_disableButtons);
		pauseState = PauseState.Paused;
	}

	public void unloadIngameMenu() {
		// This is the only shown path back to NotPaused after hideIngameMenuCoroutine sets
		// Unpausing.
		pauseState = PauseState.NotPaused;
		Manager.input.paused = false;
		ingameMenuScene.unload();
		if(Manager.ingameMenu)
			Manager.ingameMenu.unload();
	}

	private void loadLevelEndMenu(LevelInfo _levelInfo, BtmAlimentaryStack _inventory) {
		ScreenLevelEnd.init(_levelInfo, _inventory);
		levelEndScene.load();
	}

	public void unloadLevelEndMenu() {
		levelEndScene.unload();
		if(Manager.levelEnd)
			Manager.levelEnd.unload();
	}

	public void retry() {
		ReloadLevel(BtmLevel.LevelMode.Play, true);
	}

	public bool paused {
		// True in every state other than NotPaused, including Pausing and Unpausing.
		get { return pauseState!=PauseState.NotPaused; }
	}

	private void forceHideMenu() {
		// hack
		unloadMainMenu();
		LevelFadeOut();
	}
	/// <summary>
	/// Hides the main menu and fades out before loading the level as a community file.
	/// </summary>
	public void forceLoadLevel(FileInfo _file, BtmLevel.LevelMode _startMode, LevelContext _context) {
		forceHideMenu();
		LoadLevel(_file, _startMode, false, _context);
	}

	//////////
	void _LoadChapterLevel( int _step )
	{
		if(m_chapter == null) {
			return;
		}

		// Example: a level at index 3 with step 1 loads index 4. When getLevel returns null or the
		// current level is not in the chapter, the Play screen of the main menu opens.
		var levelIndex = m_chapter.findLevelIndex(m_level);
		if ( levelIndex >= 0 )
		{
			var nextLevel = m_chapter.getLevel(levelIndex+_step);
			if(nextLevel != null) {
				LoadLevel(nextLevel, BtmLevel.LevelMode.Play);
			} else {
				goToMainMenu(MainMenuScreen.Play);
			}
		}
		else
		{
			goToMainMenu(MainMenuScreen.Play);
		}
	}

	public void LoadNextChapterLevel() {
		_LoadChapterLevel(1);
	}
	public void PlayLevel(int _iChapter, int _iLevel) {
		// The chapter is set before loading so that loadLevelInternal records the level start in
		// the profile.
		m_chapter = GameplayTable.m_defaultChapters.Chapters[_iChapter];
		LoadLevel(m_chapter.getLevel(_iLevel), BtmLevel.LevelMode.Play);
	}

	//////////
	public void LoadLevel(BakedLevel _file, BtmLevel.LevelMode _startMode, bool _bReloadFeedback = false, LevelContext _context = LevelContext.None)
	{
		loadLevelInternal(BtmLevel.LevelType.GamePackage, new LevelFile(){package = _file}, _startMode, _bReloadFeedback, _context );
	}

	public void LoadLevel(FileInfo _file, BtmLevel.LevelMode _startMode, bool _bReloadFeedback = false, LevelContext _context = LevelContext.None)
	{
		loadLevelInternal(BtmLevel.LevelType.Community, new LevelFile(){community = _file}, _startMode, _bReloadFeedback, _context );
	}

	private void loadLevelInternal(BtmLevel.LevelType _type, LevelFile _file, BtmLevel.LevelMode _startMode, bool _bReloadFeedback = false, LevelContext _context = LevelContext.None)
	{
		MainCamera.CenteringAllowed = true;
		UnloadLevel();

		// Feedback for retry
		if (_bReloadFeedback)
			Manager.feedback.play(FeedbackBank.gui.guiRetry, null, Vector3.zero);

		Manager.feedback.SkipOneshotAndStartLoop = true;

		// Create level
		CreateDefaultLevel( _startMode, _type );
		m_level.Context = _context;
		BtmLevelFactory.LoadLevel( m_level, _file );


		// Play and Test raise only the loading event now; the loaded event follows two frames
		// later in Update. Edit raises both at once. Any other mode throws after the level has
		// already been created.
		switch ( _startMode )
		{
			case BtmLevel.LevelMode.Play:
			case BtmLevel.LevelMode.Test:
				m_numFrameBeforeActivateLevel = 2;
				m_levelDataRoot.SetActive(false);
				_onLevelLoading();
				break;

			case BtmLevel.LevelMode.Edit:
				m_numFrameBeforeActivateLevel = 0;
				_onLevelLoading();
				_onLevelLoaded();
				break;
			default:
				throw new System.ArgumentOutOfRangeException("_startMode");

		}

		// Dropping a chapter that does not contain the level stops progress from being recorded
		// against it.
		if(m_chapter != null) {
			if(m_chapter.findLevelIndex(m_level) == -1) {
				// not in this chapter
				m_chapter = null;
			}
		}

		if(m_chapter != null) {
			BtmGameProfile.current.onLevelStarted(m_chapter.id, m_level.id);
			BtmGameSave.save();
		}
		else if(m_level.Context == LevelContext.CommunityPlay) {
			BtmGameSave.onCommunityLevelStarted(m_level);
			BtmGameSave.save();
		}
	}

	//////////
	public void UnloadLevel()
	{
		if ( m_level != null )
		{
			_onLevelUnloaded();
			m_level.Destroy();
			m_level = null;
		}
	}

	//////////
	public void HotReloadLoadLevel()
	{
		// The reload waits for LateUpdate and always reopens in Edit mode.
		m_bHotReload = true;
		m_levelMode = BtmLevel.LevelMode.Edit;
	}

	//
	public void ExitEditModeDeferred(BtmLevel.LevelMode _startMode)
	{
		m_levelMode		= _startMode;
		m_bHotEditorExit	= true;
	}

	//////////
	public BtmGameplayTable GameplayTable
	{
		get
		{
			return m_gameplayTable;
		}
	}

	public void onStartStartSequence() {
		levelStartSequencePlaying = true;
		Manager.input.paused = true;
	}

	public void onEndStartSequence() {
		Manager.input.paused = false;
		levelStartSequencePlaying = false;
	}

	public void LevelStartSequenceShowTitle() {
		levelTitle.text = GetLevelTitle();
		levelTitleAnim.play(false);
	}

	public string GetLevelTitle() {
		return GetLevelTitle(levelTitleFormat);
	}

	public string GetLevelTitle(string _format) {
		// Without a chapter the raw title is used. Otherwise the chapter's label format receives
		// the one-based index (index 0 becomes 1), and the outer format combines that label with
		// the title.
		if(m_chapter == null)
			return m_level.title;
		var levelInfo = getLevelInfo();
		var levelLabelFormat = levelInfo.chapterSave.gameChapter.levelLabelFormat;
		return _format.format(levelLabelFormat.format(levelInfo.levelIndex+1), m_level.title);
	}

	////////// PAUSE

	public void toggleIngameMenu() {
		// Only NotPaused and Paused respond; a toggle during Pausing, Unpausing or PausedForDebug
		// is ignored.
		switch(pauseState) {
			case PauseState.NotPaused:
				loadIngameMenu(defaultPauseTab);
				break;
			case PauseState.Paused:
				StartCoroutine(hideIngameMenuCoroutine());
				break;
		}
	}

	public GalleryTab defaultPauseTab = GalleryTab.Options;

	private enum PauseState {
		NotPaused,
		Pausing,
		Paused,
		Unpausing,
		PausedForDebug,
	}
	private PauseState pauseState;

	public VersionInfo versionInfo;
	public LoadableScene mainMenuScene;
	public GalleryTab defaultMainMenuTab;
	public LoadableScene ingameMenuScene;
	public LoadableScene levelEndScene;

	private IEnumerator hideIngameMenuCoroutine() {
		// Without a loaded in-game menu nothing happens and the state stays Paused.
		if(!Manager.ingameMenu)
			yield break;
		pauseState = PauseState.Unpausing;
		yield return Manager.ingameMenu.hide();
	}

	public ChapterSave getChapterSave() {
		if(m_chapter == null)
			return null;
		return BtmGameProfile.current.getChapter(m_chapter.id);
	}

	public LevelSave getLevelSave() {
		// Without a chapter, the level's save comes from the community records.
		if(m_level == null)
			return null;
		if(m_chapter == null)
			return BtmGameSave.getCommunityLevel(m_level.id);
		return BtmGameProfile.current.getLevel(m_chapter.id, m_level.id);
	}

	public LevelInfo getLevelInfo() {
		if(m_level == null)
			return null;
		// Outside a chapter, the info is built from the level's own context, goal and workshop ID.
		if(m_chapter == null)
			return new LevelInfo(m_level.Context, m_level.goal, m_level.workshopId);
		return BtmGameProfile.current.getLevelInfo(m_chapter, m_level);
	}
}
