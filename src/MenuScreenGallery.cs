/*
 * Runs the gallery screen. It has seven tabs, each a TabData pairing a tab controller with a
 * button and select and mouse-over groups, plus back and previous/next page buttons. Awake links
 * buttons to tabs, registers them for focus-based enabling, initializes every tab unfocused, then
 * focuses startTab instantly. While the screen is focused, each TacButtonUpdate handles back, then
 * tab changes, then gives the current controller the input first. The page buttons act only when
 * the controller did not consume that input.
 */
using System;

using UnityEngine;



/// <summary>
/// Controls the whole Gallery page in the menu,
/// with several tabs, pages, etc.
/// </summary>
public class MenuScreenGallery : MenuScreen
{
	public string pageNumberFormat = "- {0} / {1} -";
	[Angle] public float pageNumberAngleRandom = Mathf.PI * 5 / 180;



	/// <summary>
	/// focus and unfocus play the select group forward or reversed and set the mouse-over group to
	/// its end or start, so a selected tab keeps its hover look.
	/// </summary>
	[Serializable]
	public class TabData
	{
		public BaseMenuTab controller;
		[NonSerialized] public ScreenButton button;
		public AnimationGroup select;
		public AnimationGroup mouseOver;

		public void init(MenuScreenGallery _screen)
		{
			controller.onScreenAwake(_screen);
			unfocus(true);
		}

		public void focus(bool _instant = false)
		{
			controller.focused = true;
			select.play(false, _instant);
			onMouseEnter();
		}

		public void unfocus(bool _instant = false)
		{
			controller.focused = false;
			select.play(true, _instant);
			onMouseExit();
		}

		public void onMouseEnter()
		{
			mouseOver.goToEnd();
		}

		public void onMouseExit()
		{
			mouseOver.goToStart();
		}
	}



	/// <summary>
	/// Bounds for keyboard wrap-around. The tab arithmetic and the (GalleryTab)i cast in
	/// checkChangeTab assume tabs is ordered like GalleryTab from Block to Help.
	/// </summary>
	private const GalleryTab minTab = GalleryTab.Block;
	private const GalleryTab maxTab = GalleryTab.Help;

	public SimpleScreenButton buttonBack;
	public SimpleScreenButton buttonPrevPage;
	public SimpleScreenButton buttonNextPage;
	public ScreenButton buttonBlock, buttonMaya, buttonRobot, buttonMusic, buttonAchievement, buttonOptions, buttonHelp;
	public TabData tabBlock, tabMaya, tabRobot, tabMusic, tabAchievement, tabOptions, tabHelp;
	public FeedbackOneshot changePageFeedback;
	public UILabel pageNumber1, pageNumber2;
	private TabData[] tabs;
	private GalleryTab currentTab;
	public static GalleryTab startTab;

	public MenuSprite iconNew;



	/// <summary>
	/// Indexes tabs by the enum's integer value, the same order as the array built in Awake.
	/// </summary>
	private TabData currentTabData { get { return tabs[(int)currentTab]; } }



	protected void Awake()
	{
		// Init buttons.
		tabBlock.button = buttonBlock;
		tabMaya.button = buttonMaya;
		tabRobot.button = buttonRobot;
		tabMusic.button = buttonMusic;
		tabAchievement.button = buttonAchievement;
		tabOptions.button = buttonOptions;
		tabHelp.button = buttonHelp;

		// Init tabs array.
		tabs = new[] { tabBlock, tabMaya, tabRobot, tabMusic, tabAchievement, tabOptions, tabHelp };

		// Register the buttons.
		foreach (var tab in tabs)
			initButton(tab.button);

		if (buttonBack)
			initButton(buttonBack);

		initButton(buttonPrevPage);
		initButton(buttonNextPage);

		// Make stop their mouse-over animation.
		buttonPrevPage.button.animOnMouseOverMode = AnimatedScreenButton.Mode.None;
		buttonNextPage.button.animOnMouseOverMode = AnimatedScreenButton.Mode.None;

		// Every tab starts unfocused instantly, so only the start tab ends up selected after the
		// focus below.
		for (var i = 0; i < tabs.Length; i++)
		{
			var tabData = tabs[i];
			tabData.init(this);
		}

		// Startup code.
		currentTab = startTab;
		currentTabData.focus(true);
		initCurrentTab();
		updateIconNew();
	}

	protected void OnDestroy()
	{
		// Release images.
		for (var i = 0; i < tabs.Length; i++)
		{
			var tab = tabs[i];
			if (tab.controller)
				tab.controller.onScreenDestroy();
		}
	}

	public override void TacButtonUpdate()
	{
		if (!focused) return;
		base.TacButtonUpdate();

		if (Manager.mainMenu && buttonBack && buttonBack.isClicked)
		{
			Manager.mainMenu.goToScreen(MainMenuScreen.Main);
			return;
		}

		checkChangeTab();

		// A true result means the controller used this frame's input, so the page buttons are
		// disabled for the frame and no page click is checked.
		if (currentTabData.controller.checkInput())
		{
			buttonPrevPage.button.enabled = false;
			buttonNextPage.button.enabled = false;
			return;
		}

		enableChangePageButtonsIfNeeded();

		if (buttonPrevPage.isClicked)
		{
			currentTabData.controller.goToPrevPage();
			return;
		}

		if (buttonNextPage.isClicked)
		{
			currentTabData.controller.goToNextPage();
			return;
		}
	}



	private void checkChangeTab()
	{
		// Both keyboard and mouse tab switching are skipped while menu input is blocked.
		if (!MenuManager.allowInput) return;
		
		// Keyboard.
		if (Manager.action.tabLeft.isJustUp)
		{
			// Wraps around: left from Block goes to Help, and right from Help below goes to Block.
			if (currentTab == minTab)
				goToTab(maxTab);
			else goToTab(currentTab - 1);
			return;
		}
		
		if (Manager.action.tabRight.isJustUp)
		{
			if (currentTab == maxTab)
				goToTab(minTab);
			else goToTab(currentTab + 1);
			return;
		}
		
		// Mouse/controller.
		for (var i = 0; i < tabs.Length; i++)
		{
			var tabData = tabs[i];
			var newTab = (GalleryTab)i;

			// The current tab ignores hover and clicks, so its mouse-over group stays at the end
			// set by focus.
			if (newTab != currentTab)
			{
				if (tabData.button.isMouseEnter)
					tabData.onMouseEnter();
				else if (tabData.button.isMouseExit)
					tabData.onMouseExit();

				if (tabData.button.isClicked)
					goToTab(newTab);
			}
		}
	}

	public void goToTab(GalleryTab _newTab)
	{
		// Reselecting the current tab returns early, so its animations are not replayed.
		if (_newTab == currentTab)
			return;
		
		currentTabData.unfocus();
		currentTab = _newTab;
		currentTabData.focus();
		initCurrentTab();
	}

	private void initCurrentTab()
	{
		// Enable prev/next page buttons if we have at least 2 pages.
		enableChangePageButtonsIfNeeded();
	}

	private void enableChangePageButtonsIfNeeded()
	{
		// With one page, both buttons are disabled and their mouse-over groups rewound. With two
		// or more pages, the buttons are enabled and the groups held at their end, because Awake
		// turned off their automatic mouse-over mode.
		var enable = currentTabData.controller.pageCount >= 2;
		buttonPrevPage.button.enabled = enable;
		buttonNextPage.button.enabled = enable;

		if (enable)
		{
			buttonPrevPage.button.animOnMouseOver.goToEnd();
			buttonNextPage.button.animOnMouseOver.goToEnd();
		}
		else
		{
			buttonPrevPage.button.animOnMouseOver.goToStart();
			buttonNextPage.button.animOnMouseOver.goToStart();
		}
	}

	public void setPageNumbers(int _iDoublePage, int _doublePageCount)
	{
		if (_doublePageCount > 1)
		{
			// Example: double page 1 of 3 shows "- 3 / 6 -" and "- 4 / 6 -", because the total is
			// count * 2.
			pageNumber1.text = pageNumberFormat.format(_iDoublePage * 2 + 1, _doublePageCount * 2);
			pageNumber2.text = pageNumberFormat.format(_iDoublePage * 2 + 2, _doublePageCount * 2);
			// Each label gets a fresh random tilt between minus and plus pageNumberAngleRandom on
			// every call.
			pageNumber1.transform.localAngle(UnityEngine.Random.Range(-pageNumberAngleRandom, pageNumberAngleRandom));
			pageNumber2.transform.localAngle(UnityEngine.Random.Range(-pageNumberAngleRandom, pageNumberAngleRandom));
		}
		else
		{
			pageNumber1.text = string.Empty;
			pageNumber2.text = string.Empty;
		}
	}

	public void updateIconNew()
	{
		if (iconNew)
		{
			// True when any tab controller reports iconNewVisible. With all false, TrueForAll is
			// true and the icon hides.
			var visible = !Array.TrueForAll(tabs, t => !t.controller.iconNewVisible);
			iconNew.gameObject.SetActive(visible);
		}
	}
}
