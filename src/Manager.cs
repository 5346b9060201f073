/*
 * Global static slots for the game's managers and menus; each is null until other code assigns it.
 * The menu property keeps a stack, so only the top menu can take input.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Manager {
	public static AudioManager audio = null;
	public static CustomManager custom = null;

	public static FeedbackManager feedback = null;
	public static ParticleManager particle = null;
	public static CameraEffectManager camera = null;
	public static UpdateManager update = null;
	public static ScreenshotManager screenshot = null;
	public static BtmGamepadManager gamepad = null;
	public static BtmInputManager input = null;
	public static BtmInputProfile action = null;

	public static CommunityMenu communityMenu = null;
	public static CommunityMenu communityMenuMainMenu = null;
	public static CommunityMenu communityMenuIngame = null;
	public static IngameMenu ingameMenu = null;
	public static ScreenLevelEnd levelEnd = null;
	public static MainMenu mainMenu = null;
	static MenuManager _menu = null;
	public static MenuManager menu {
		get { return _menu; }
		set {
			// Input on the new top menu follows MenuManager.allowInput; the menu below is disabled
			// until it is on top again.
			if(value != null) {
				if(menuStack.Count > 0)
					menuStack.Peek().enabled = false;
				_menu = value;
				menuStack.Push(value);
				_menu.enabled = MenuManager.allowInput;
			}
			else {
				// Setting null with an empty stack throws. Popping the last menu leaves _menu
				// pointing at the menu just removed.
				menuStack.Pop();
				if(menuStack.Count > 0) {
					_menu = menuStack.Peek();
					_menu.enabled = MenuManager.allowInput;
				}
			}
		}
	}
	/// <summary>
	/// Holds every menu pushed through the setter, with the current menu on top.
	/// </summary>
	static readonly Stack<MenuManager> menuStack = new Stack<MenuManager>();
	public static QualitySettingsManager quality = null;
	public static UserSettingsManager settings = null;
	public static AchievementManager achievement = null;
	public static LeaderboardManager leaderboard = null;
	public static IngameLabelManager ingameLabel = null;
}
