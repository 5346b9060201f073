/*
 * Main hub page. Its registered buttons are enabled while it is focused, and clicks ask the main
 * menu to move to Title, Gallery or Play.
 */
using UnityEngine;

public class MenuScreenMain : MenuScreen
{
	public AnimatedScreenButton buttonTitleUp;
	public SimpleScreenButton buttonGallery, buttonCommunity, buttonPlay, buttonOptions, buttonTitle, buttonQuit;

	protected void Awake()
	{
		initButton(buttonTitleUp);
		initButton(buttonTitle);
		initButton(buttonGallery);
		initButton(buttonPlay);
		initButton(buttonOptions);
	}

	public override void TacButtonUpdate()
	{
		if (!focused) return;
		base.TacButtonUpdate();

		if (buttonTitle.isClicked || buttonTitleUp.isClicked)
		{
			Manager.mainMenu.goToScreen(MainMenuScreen.Title);
			return;
		}

		if (buttonGallery.isClicked)
		{
			Manager.mainMenu.goToScreen(MainMenuScreen.Gallery);
			return;
		}

		if (buttonPlay.isClicked)
		{
			Manager.mainMenu.goToScreen(MainMenuScreen.Play);
			return;
		}

		// Options opens the Gallery and selects its Options tab; goToTab runs even if the screen
		// change is refused.
		if (buttonOptions.isClicked)
		{
			Manager.mainMenu.goToScreen(MainMenuScreen.Gallery);
			Manager.mainMenu.screenGallery.goToTab(GalleryTab.Options);
			return;
		}
	}
}
