/*
 * Plays the splash animation while the game scene loads and the main menu preloads in parallel. It
 * then activates the menu, fades out and destroys itself. Escape, a touch, or a controller Start,
 * Back or B press cuts the animation short, but the sequence still waits for loading.
 */
using UnityEngine;
using System.Collections;

public class MenuSplashScreen : BaseMonoBehaviour
{

// Editor references:

public LoadableScene gameScene;
public AnimationGroup animSplash;
public MenuSprite fader;
public MasterColor layout;
public AudioNodes BackgroundMusicTEMP;

// Public properties:

public float fadeDuration = 0.5f;

void Awake()
{
	StartCoroutine( playSequence() );
}

void Start()
{
	// Ensure given track is not playing
	if(!Manager.audio.MusicPlayer.IsTrackPlaying(BackgroundMusicTEMP))
	{
		// Start track playing
		Manager.audio.MusicPlayer.PlayTrack(BackgroundMusicTEMP, true);
	}
}

IEnumerator playSequence()
{
	Coroutine loading = StartCoroutine( loadGameSceneAndMainMenu() );
	animSplash.goToStart();

	animSplash.play(false, false);

	// Without a skip, the loop runs for animSplash.length seconds; a skip hides the layout by
	// zeroing its alpha.
	float endTime = Time.time + animSplash.length;
	while(Time.time < endTime)
	{
		if( Input.GetKey(KeyCode.Escape) ||
			Input.touchCount > 0 ||
			(Manager.action && (Manager.action.isPressed(XboxInput.ButtonStart) ||
			Manager.action.isPressed(XboxInput.ButtonBack) ||
			Manager.action.isPressed(XboxInput.ButtonB) ) )
		)
		{
			layout.color.a = 0;
			break;
		}

		yield return null;
	}

	// Waits for the loading coroutine started at the top, which may already be finished.
	yield return loading;

	BtmMain.Instance.activateMainMenu();

	// Just to avoid background, between splash screen and main menu.
	fader.fadeOut(fadeDuration, 1);
	yield return waitForSeconds(fadeDuration);

	Destroy(gameObject);
}

IEnumerator loadGameSceneAndMainMenu()
{
	// The game scene loads first, then the main menu preloads on its Title screen.
	yield return gameScene.load();
	yield return BtmMain.Instance.preloadMainMenu(MainMenuScreen.Title, false);
}

}
