/*
 * Drives the main menu as a state machine of five screens with Main as the hub. Awake registers
 * the menu with Manager and resets every transition group to its start. The initial screen is
 * placed during Awake when coming from ingame, otherwise in Start. goToScreen either jumps
 * instantly by chaining transitions through Main, or starts one animated transition that Update
 * later turns into focus. Focus states written through setScreenState enable or disable each
 * screen's buttons, and music follows each accepted change.
 */
using System.Collections;

public class MainMenu : BaseMonoBehaviour
{
	public static bool comingFromIngame;

	// Currently displayed screen.
	private MainMenuScreen currentScreen;

	// Screen transition animation that is currently playing.
	private AnimationGroup currentAnim;

	public MenuScreenTitle screenTitle;
	public MenuScreen screenMain, screenCommunity;
	public MenuScreenPlay screenPlay;
	public MenuScreenGallery screenGallery;

	/// <summary>
	/// Indexed by (int)MainMenuScreen in setScreenState, so the order built in initScreens must
	/// match the enum's integer values.
	/// </summary>
	private MenuScreen[] screens;

	// Used for setting the initial screen state.
	private bool initialScreenSet;

	public AnimationGroup screenTitleToMain;
	public AnimationGroup screenMainToPlay;
	public AnimationGroup screenIngameToPlay;
	public AnimationGroup screenMainToGallery;
	public AnimationGroup screenMainToCommunity;
	public AnimationGroup animsToResetOnStart;

	public AudioNodes defaultBackgroundMusic;
	[System.NonSerialized] public AudioNodes backgroundMusic;

	// Screen that will be shown when the game loads the menu for the first time.
	public static MainMenuScreen startScreen = MainMenuScreen.Unknown;



	void initScreens()
	{
		screens = new[] { screenTitle, screenMain, screenPlay, screenGallery, screenCommunity };

		foreach (var screen in screens)
			if (screen)
				screen.gameObject.SetActive(true);

		screenMainToCommunity.goToStart();
		screenMainToGallery.goToStart();
		screenMainToPlay.goToStart();
		screenTitleToMain.goToStart();

		animsToResetOnStart.goToStart();

		// Returning from a game places the initial screen here during Awake; initialScreenSet then
		// stops Start from repeating it.
		if (comingFromIngame)
		{
			screenIngameToPlay.goToStart();
			setInitialScreen();
		}
	}

	void setInitialScreen()
	{
		if (initialScreenSet) return;
		initialScreenSet = true;

		// startScreen must hold one of the five handled screens by now; Unknown, its initial
		// value, reaches the throwing default case in goToScreen.
		setScreenState(MainMenuScreen.Title, MenuScreenState.Focused);
		goToScreen(startScreen, true);
	}

	void setScreenState(MainMenuScreen _screen, MenuScreenState _value)
	{
		var menuScreen = screens[(int)_screen];
		if (menuScreen) menuScreen.focusState = _value;
	}

		

	protected void Awake()
	{
		Manager.mainMenu = this;

		backgroundMusic = defaultBackgroundMusic;

		// Initialize all screens.
		initScreens();

		// Notify possible listeners.
		if (BtmMain.onEnterMainMenu != null)
			BtmMain.onEnterMainMenu();
		
	}

	protected void Start()
	{
		setInitialScreen();
	}

	public void unload()
	{
		Destroy(gameObject);
		Manager.mainMenu = null;
	}

	protected void Update()
	{
		// An animated transition ends once its group stops playing. Both screens left in
		// Transition become Unfocused, then only the destination is focused, which re-enables its
		// buttons.
		if (currentAnim != null && !currentAnim.isPlaying)
		{
			// Reset states of the screens which have been in transition.
			foreach (var screen in screens)
				if (screen && screen.focusState == MenuScreenState.Transition)
					screen.focusState = MenuScreenState.Unfocused;

			setScreenState(currentScreen, MenuScreenState.Focused);
			currentAnim = null;
		}
	}



	public bool goToScreen(MainMenuScreen _screen, bool _instant = false)
	{
		// Instant jumps go through Main. For example, Gallery first runs the Main case (title
		// intro at its end, Title to Main), then Main to Gallery, each instant so nothing blocks
		// the next. Returns true, or throws for any other screen.
		if (_instant)
		{
			// Perform all the necessary card shuffle animation 
			// to set the given screen right away, with no animation.

			switch (_screen)
			{
				case MainMenuScreen.Title:
					screenTitle.playIntro(false);
					break;

				case MainMenuScreen.Main:
					screenTitle.playIntro(true);
					screenTitle.teleportProfile();
					goToScreenInternal(MainMenuScreen.Main, true);
					break;

				case MainMenuScreen.Play:
					// This will perform all the necessary screen transitions.
					goToScreen(MainMenuScreen.Main, true);
					goToScreenInternal(MainMenuScreen.Play, true);

					// Special case: coming form ingame.
					// Show some fancy animation.
					if (comingFromIngame)
						StartCoroutine(playScreenIngameToPlay());
					break;

				case MainMenuScreen.Gallery:
				case MainMenuScreen.Community:
					goToScreen(MainMenuScreen.Main, true);
					goToScreenInternal(_screen, true);
					break;

				default: throw new System.ArgumentOutOfRangeException();
			}

			applyBackgroundMusic(_screen);
			return true;
		}

		// The music changes only when the animated transition is accepted.
		bool changed = goToScreenInternal(_screen);
		if (changed)
			applyBackgroundMusic(_screen);
		return changed;
	}

	void applyBackgroundMusic(MainMenuScreen _screen)
	{
		// Play picks music from the profile's completion, using 0 without a profile; other screens
		// play backgroundMusic.
		if (_screen == MainMenuScreen.Play)
			FeedbackBank.gui.helperPlayBackgroundMusicDependingProgression(
				BtmGameProfile.current != null ? BtmGameProfile.current.completion : 0);
		
		else Manager.audio.MusicPlayer.PlayTrack(backgroundMusic);
	}

	public void resumeBackgroundMusic()
	{
		applyBackgroundMusic(currentScreen);
	}

	/// <summary>
	/// The current screen stays in Transition, with its buttons disabled, for the whole length of
	/// the ingame-to-play animation.
	/// </summary>
	private IEnumerator playScreenIngameToPlay()
	{
		setScreenState(currentScreen, MenuScreenState.Transition);

		screenIngameToPlay.goToStart();
		screenIngameToPlay.play(false);

		yield return waitForSeconds(screenIngameToPlay.length);

		setScreenState(currentScreen, MenuScreenState.Focused);
		comingFromIngame = false;
	}

	/// <summary>
	/// Allowed moves are Title to Main, Main to Title, Play, Gallery or Community, and each of
	/// those back to Main; going back plays the same group reversed. Any other pair returns false
	/// and changes nothing.
	/// </summary>
	private bool goToScreenInternal(MainMenuScreen _screen, bool _instant = false)
	{
		switch (currentScreen)
		{
			case MainMenuScreen.Title:

				switch (_screen)
				{
					case MainMenuScreen.Main:
						return play(screenTitleToMain, false, MainMenuScreen.Main, _instant);
				}

				break;

			case MainMenuScreen.Main:

				switch (_screen)
				{
					case MainMenuScreen.Title:
						if (play(screenTitleToMain, true, MainMenuScreen.Title, _instant))
						{
							screenTitle.backToTitle();
							return true;
						}
						return false;

					case MainMenuScreen.Gallery:
						return play(screenMainToGallery, false, MainMenuScreen.Gallery, _instant);

					case MainMenuScreen.Community:
						return play(screenMainToCommunity, false, MainMenuScreen.Community, _instant);

					case MainMenuScreen.Play:
						return play(screenMainToPlay, false, MainMenuScreen.Play, _instant);
				}

				break;

			case MainMenuScreen.Play:

				switch (_screen)
				{
					case MainMenuScreen.Main:
						return play(screenMainToPlay, true, MainMenuScreen.Main, _instant);
				}

				break;

			case MainMenuScreen.Gallery:

				switch (_screen)
				{
					case MainMenuScreen.Main:
						return play(screenMainToGallery, true, MainMenuScreen.Main, _instant);
				}

				break;

			case MainMenuScreen.Community:

				switch (_screen)
				{
					case MainMenuScreen.Main:
						return play(screenMainToCommunity, true, MainMenuScreen.Main, _instant);
				}

				break;

			default:
				throw new System.ArgumentOutOfRangeException();
		}

		return false;
	}

	private bool play(AnimationGroup _anim, bool _reverse, MainMenuScreen _screen, bool _instant)
	{
		// Instant moves focus the target at once with FocusedInstant; animated moves put both
		// screens in Transition and leave focusing to Update.
		if (play(_anim, _reverse, _instant))
		{
			if (_instant)
			{
				setScreenState(currentScreen, MenuScreenState.Unfocused);
				currentScreen = _screen;
				setScreenState(currentScreen, MenuScreenState.FocusedInstant);
			}
			else
			{
				setScreenState(currentScreen, MenuScreenState.Transition);
				currentScreen = _screen;
				setScreenState(currentScreen, MenuScreenState.Transition);
			}

			return true;
		}

		return false;
	}

	private bool play(AnimationGroup _anim, bool _reverse, bool _instant)
	{
		// An animated request is refused while a different group is still the tracked transition,
		// but the same group may be replayed, for example reversed midway. Instant plays always
		// pass and clear the tracked group.
		if (currentAnim != null && currentAnim != _anim && !_instant)
			return false;

		_anim.play(_reverse, _instant);
		currentAnim = _instant ? null : _anim;
		return true;
	}
}
