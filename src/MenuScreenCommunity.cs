/*
 * Community page with one back button that asks the main menu to go back to Main.
 */
using UnityEngine;

public class MenuScreenCommunity : MenuScreen
{
	public SimpleScreenButton buttonBack;

	protected void Awake()
	{
		initButton(buttonBack);
	}

	public override void TacButtonUpdate()
	{
		if (!focused) return;
		base.TacButtonUpdate();

		if (buttonBack.isClicked)
		{
			Manager.mainMenu.goToScreen(MainMenuScreen.Main);
			return;
		}
	}
}
