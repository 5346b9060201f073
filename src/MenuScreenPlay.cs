/*
 * Runs the play screen's level and cinematic sequences as coroutines, with a skip button during
 * cinematics and a letter overlay. The first time a profile plays, playLevel runs the intro
 * cinematic before the level. Menu teardown happens in two stages: unloadScreens1 runs before the
 * scene loads and unloadScreens2 after, and each releases unused assets. The cinematic paths
 * switch the menu filterGroup to the skip button's group and restore it afterwards.
 * playLevelCoroutine also clears MenuManager.allowInput until it finishes, and while the letter is
 * shown or animating, allowInput stays false.
 */
using UnityEngine;
using System.Collections;

public class MenuScreenPlay : MenuScreen
{

// ScreenButton references:

public SimpleScreenButton buttonBack;
/// <summary>
/// Its button's group becomes the menu filterGroup while a cinematic plays.
/// </summary>
public SimpleScreenButton buttonSkipCinematic;

// Editor references:

public MenuLevelList levelList;

/// <summary>
/// skipButtonHide plays this with a first argument of true, and skipButtonShow plays it with false.
/// </summary>
public AnimationGroupWithDelay animShowSkipButton;
public AnimationGroupWithDelay animHideAll;
/// <summary>
/// Played after a scene activates and again with true once the cinematic loop ends; its length is
/// cut from the cinematic's end time.
/// </summary>
public AnimationGroupWithDelay animOpenPanels;

public GameObject background;
public GameObject foreground;
public GameObject skipButton;

public GameObject letterRoot;
public UILabel letterContent;
/// <summary>
/// Localization keys indexed by the letter number given to showLetter.
/// </summary>
public string[] letterKeys;
public AnimationGroupWithDelay animShowLetter;

// Public values:

public float delayAfterIntro = 0.5f;

// Defines whether input is currently accepted by this screen
public bool allowInput
{
	// Input is refused while the screen is unfocused, while menu input is globally off, or while a
	// letter is shown or still animating.
	get
	{
		if (!focused)
			return false;
		if (!MenuManager.allowInput)
			return false;
		if (letterVisible || letterInTransition)
			return false;
		return true;
	}
}


// Skip button state:

	// How long the skip button is visible before fading out when it's not being hovered over.
	const float skipButtonVisibilityTime = 3.00f;

	// How long the skip button will remain visible for if it gets hovered over.
	float skipButtonVisibilityTimeLeft = 0;

	// Is the skip button visible?
	bool skipButtonVisible = false;

// Letter state:

	bool letterVisible;
	/// <summary>
	/// Set for the whole of the show and hide coroutines, so updateLetter ignores clicks
	/// mid-animation.
	/// </summary>
	bool letterInTransition;
	/// <summary>
	/// Chapter whose letter is open; hideLetterCoroutine asks it to close the letter.
	/// </summary>
	MenuChapter letterChapter;



void Awake()
{
	initLetter();
	// Forced, because skipButtonVisible starts false and an unforced hide would return early
	// without resetting the animation.
	skipButtonHide(true, true);
}

override public void TacButtonUpdate()
{
	// Runs before the input gate, since an open letter makes allowInput false and a click must
	// still be able to close it.
	updateLetter();

	buttonBack.button.enabled = allowInput;
	if(!allowInput)
		return;
	
	base.TacButtonUpdate();

	if(buttonBack.isClicked)
	{
		Manager.mainMenu.goToScreen(MainMenuScreen.Main, false);
		return;
	}
}

public void playLevel(int _iChapter, int _iLevel)
{
	StartCoroutine(playLevelCoroutine(_iChapter, _iLevel));
}

IEnumerator playLevelCoroutine(int _iChapter, int _iLevel)
{
	MenuManager.allowInput = false;

	// First time playing a level:
	if(!BtmGameProfile.current.introViewed)
	{
		// The flag is saved before the cinematic plays, so later calls take the else branch.
		BtmGameProfile.current.introViewed = true;
		BtmGameSave.save();

		int backupFilterGroup = Manager.menu.filterGroup;
		Manager.menu.filterGroup = buttonSkipCinematic.button.group;
		skipButtonHide(true, true);

		BtmLevelChapter introChapter = MetaGame.table.introCinematic;
		// Music is not resumed and screens are unloaded here, because a level follows straight
		// after.
		yield return StartCoroutine(playCinematicSequence(introChapter.cinematicScene, false, true));
		
		skipButtonHide(false, false);
		yield return waitForSeconds(delayAfterIntro);

		Manager.menu.filterGroup = backupFilterGroup;
		// _hideAll is false because playCinematicSequence has already unloaded the screens and
		// hidden the menus.
		yield return StartCoroutine(playLevelSequence(_iChapter, _iLevel, false));
	}

	// Not first time playing a level:
	else
	{
		yield return StartCoroutine(playLevelSequence(_iChapter, _iLevel, true));
	}

	// Restored only after the whole sequence, including the level start, has finished.
	MenuManager.allowInput = true;
}

public void playCinematic(LoadableScene _cinematicScene)
{
	StartCoroutine(playCinematicCoroutine(_cinematicScene));
}

IEnumerator playCinematicCoroutine(LoadableScene _cinematicScene)
{
	// Ex: if sequence exited by pressing "back", cinematic won't resume when pressing back again
	int backupFilterGroup = Manager.menu.filterGroup;
	Manager.menu.filterGroup = buttonSkipCinematic.button.group;

	skipButtonHide(true, true);

	yield return StartCoroutine(playCinematicSequence(_cinematicScene, true, false));
	
	skipButtonHide(false, false);
	yield return waitForSeconds(delayAfterIntro);

	// A standalone cinematic returns to the menu, so the level list and the menu panels are
	// brought back.
	levelList.show(false);
	yield return animHideAll.playAndWait(true);

	Manager.menu.filterGroup = backupFilterGroup;
}

IEnumerator playCinematicSequence(LoadableScene _cinematicScene, bool _resumeBackgroundMusicWhenDone, bool _unloadScreens)
{
	if(_unloadScreens)
		yield return unloadScreens1();

	// Loading starts before the hide animation and is awaited after it, so the two overlap.
	Coroutine loading = _cinematicScene.load();

	levelList.hide(false);
	yield return animHideAll.playAndWait(false);
	
	yield return loading;
	
	if(_unloadScreens)
		yield return unloadScreens2();

	_cinematicScene.activate();

	yield return animOpenPanels.playAndWait(false);

	Cinematic cinematic = _cinematicScene.root.getRegisteredObject<Cinematic>();
	bool interrupted = false;
	// Example: startTime 10, totalDuration 30 and a panel animation length of 1 end the loop at
	// 39, so the closing animation finishes at 40.
	float endTime = cinematic.startTime + cinematic.totalDuration - animOpenPanels.length;
	while(Time.time < endTime)
	{
		if( skipButtonPressed() )
		{
			interrupted = true;
			break;
		}

		// Keyboard back and the controller Start, Back and B buttons interrupt the cinematic just
		// like the skip button.
		if( Manager.input.isBackUp() ||
			Manager.action.isPressed(XboxInput.ButtonStart) ||
			Manager.action.isPressed(XboxInput.ButtonBack) ||
			Manager.action.isPressed(XboxInput.ButtonB)
		)
		{
			interrupted = true;
			break;
		}

		// skipButtonPressed is called once per frame here, which also drives its visibility
		// countdown.
		yield return null;
	}

	skipButtonHide(false, false);
	yield return animOpenPanels.playAndWait(true);

	// Stop cinematics when not time fully elapsed.
	if(interrupted)
		cinematic.interrupt();

	if(_resumeBackgroundMusicWhenDone)
		Manager.mainMenu.resumeBackgroundMusic();

	// Watching the intro from the menu also marks it viewed and runs the unlock check.
	if(_cinematicScene == MetaGame.table.introCinematic.cinematicScene)
	{
		BtmGameProfile.current.introViewed = true;
		BtmGameProfile.current.checkUnlock(false);
	}

	if(_cinematicScene == MetaGame.table.creditsCinematic.cinematicScene)
	{
		// Awarded even if the credits were skipped.
		BtmGameSave.achievements.watchTheCredits.achieve();
	}
}

/// <summary>
/// The first menu press reveals the button. A click while it is visible skips, and otherwise it
/// hides itself after skipButtonVisibilityTime seconds, counted down with Time.deltaTime.
/// </summary>
bool skipButtonPressed()
{
	if(skipButtonVisible)
	{
		if(buttonSkipCinematic.isClicked)
		{
			skipButtonHide(false, false);
			return true;
		}
		skipButtonVisibilityTimeLeft -= Time.deltaTime;
		if(skipButtonVisibilityTimeLeft < 0)
			skipButtonHide(false, false);
	}
	else if(Manager.menu.isPressed)
	{
		skipButtonShow();
	}

	return false;
}

void skipButtonHide(bool _instant, bool _force = false)
{
	// Does nothing when already hidden unless _force is set; the forced calls reset it from an
	// unknown state.
	if(!_force && !skipButtonVisible)
		return;
	skipButtonVisible = false;
	animShowSkipButton.play(true, _instant);
}

void skipButtonShow()
{
	if(skipButtonVisible)
		return;
	animShowSkipButton.play(false,false);
	skipButtonVisible = true;
	skipButtonVisibilityTimeLeft = skipButtonVisibilityTime;
}

/// <summary>
/// The level fades in, the menus optionally unload, and the level starts. After a 0.1 second wait
/// the panels open and the level fades out to show its title, and finally the main menu and unused
/// assets are released.
/// </summary>
IEnumerator playLevelSequence(int _iChapter, int _iLevel, bool _hideAll)
{
	BtmMain main = BtmMain.Instance;
	main.onStartStartSequence();

	main.LevelFadeIn(true);

	if(_hideAll)
	{
		yield return unloadScreens1();

		levelList.hide(false);
		yield return animHideAll.playAndWait(false);
		
		yield return unloadScreens2();
	}

	main.PlayLevel(_iChapter, _iLevel);

	yield return waitForSeconds(0.1f);

	yield return animOpenPanels.playAndWait(false);

	main.LevelFadeOut(false);
	main.LevelStartSequenceShowTitle();
	main.onEndStartSequence();

	main.unloadMainMenu();
	unloadUnusedAssets();
}

/// <summary>
/// Destroys the title, main and gallery screens and the background, then returns the asset-unload
/// operation so callers can yield on it.
/// </summary>
AsyncOperation unloadScreens1()
{
	Destroy(Manager.mainMenu.screenTitle.gameObject);
	Destroy(Manager.mainMenu.screenMain.gameObject);
	Destroy(Manager.mainMenu.screenGallery.gameObject);

	Destroy(background);

	return unloadUnusedAssets();
}

AsyncOperation unloadScreens2()
{
	// The skip button is detached before all of screenPlay's children are destroyed so it
	// survives, then reattached.
	skipButton.transform.parent = null;
	Manager.mainMenu.screenPlay.transform.destroyChildren();
	skipButton.transform.parent = Manager.mainMenu.screenPlay.transform;

	Destroy(foreground);

	return unloadUnusedAssets();
}

static AsyncOperation unloadUnusedAssets()
{
	// Returns Unity's AsyncOperation, which a coroutine can yield until unused assets are
	// released.
	return Resources.UnloadUnusedAssets();
}

void initLetter()
{
	animShowLetter.goToStart();
	letterRoot.SetActive(false);
}

void updateLetter()
{
	// A menu release closes the letter only once it is fully shown.
	if(letterVisible && !letterInTransition)
		if(Manager.menu.isJustUp)
			hideLetter();
}

public void showLetter(int _iLetter, MenuChapter _letterChapter)
{
	StartCoroutine(showLetterCoroutine(_iLetter, _letterChapter));
}

IEnumerator showLetterCoroutine(int _iLetter, MenuChapter _letterChapter)
{
	letterInTransition = true;

	letterChapter = _letterChapter;
	// The chapter's letter-opening step finishes before any text is shown.
	yield return letterChapter.openLetter();

	// Set before the show animation so allowInput stays false throughout.
	letterVisible = true;
	// An index beyond letterKeys throws here.
	letterContent.text = Localization.instance.Get(letterKeys[_iLetter]);
	letterRoot.SetActive(true);

	// Need to wait for text update.
	yield return null;

	yield return animShowLetter.playAndWait(false);

	letterInTransition = false;
}

void hideLetter()
{
	StartCoroutine(hideLetterCoroutine());
}

IEnumerator hideLetterCoroutine()
{
	letterInTransition = true;
	
	// Tested because showLetter may never have set it, or the chapter may be gone.
	if(letterChapter)
		letterChapter.closeLetter();

	yield return StartCoroutine(animShowLetter.playReversedCoroutine());

	// Rewound after the reversed playback so the next show starts from the beginning.
	animShowLetter.goToStart();
	letterRoot.SetActive(false);

	letterVisible = false;
	letterInTransition = false;
}

}
