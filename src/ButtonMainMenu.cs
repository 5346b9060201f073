/*
 * On click, waits for the main menu to preload at the chosen screen, hides the community menu if
 * in-game, then activates the main menu.
 */
using System.Collections;

using UnityEngine;

public class ButtonMainMenu : BaseMonoBehaviour
{
	public MainMenuScreen targetScreen = MainMenuScreen.Community;

	protected IEnumerator OnClick()
	{
		yield return BtmMain.Instance.preloadMainMenu(this.targetScreen);
		Manager.communityMenu.hideIfIngame();
		BtmMain.Instance.activateMainMenu();
	}
}
