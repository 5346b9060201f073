using System.Collections;
using UnityEngine;

/// <summary>
/// The pause menu loaded over a level (the gallery with its tabs). BtmMain shows it once its scene
/// is loaded and hides it when the game resumes; hiding ends with the menu unloaded.
/// </summary>
public class IngameMenu : BaseMonoBehaviour
{
	public MenuScreenGallery screen;
	public AnimationGroupWithDelay animShow;
	/// <summary>
	/// Hidden when the menu is opened from a notification popup to show one gallery entry.
	/// </summary>
	public GameObject[] buttonsDisabledFromPopup;

	//////////
	protected void Awake()
	{
		Manager.ingameMenu = this;
		animShow.goToStart();
	}

	//////////
	public Coroutine show(bool _disableButtons)
	{
		return StartCoroutine(showCoroutine(_disableButtons));
	}

	//////////
	private IEnumerator showCoroutine(bool _disableButtons)
	{
		for (int i = 0; i < buttonsDisabledFromPopup.Length; i++)
			buttonsDisabledFromPopup[i].SetActive(!_disableButtons);

		screen.focusState = MenuScreenState.Transition;
		yield return animShow.playAndWait(false);
		screen.focusState = MenuScreenState.Focused;
	}

	//////////
	/// <summary>
	/// Plays the menu out, then has BtmMain unload it, which resumes the game.
	/// </summary>
	public Coroutine hide()
	{
		return StartCoroutine(hideCoroutine());
	}

	//////////
	private IEnumerator hideCoroutine()
	{
		screen.focusState = MenuScreenState.Transition;
		yield return animShow.playAndWait(true);
		screen.focusState = MenuScreenState.Unfocused;
		BtmMain.Instance.unloadIngameMenu();
	}

	//////////
	public void unload()
	{
		Destroy(transform.root.gameObject);
		Manager.ingameMenu = null;
	}
}
