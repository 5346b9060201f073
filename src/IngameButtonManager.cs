/*
 * Drives the ingame overlay buttons every frame. Update uses isInGame, meaning a level exists and
 * is not in edit mode, and no main menu, level start sequence, level end scene or full undo is
 * active. It activates or deactivates all buttons to match. While in game it opens the ingame menu
 * on back or Start, and sets each button's visibility from pause, community menu, control scheme
 * and level state. It also sets targetAlpha from mouse hover. Losing focus or being paused opens
 * the ingame menu when in game and not already paused.
 */
using UnityEngine;

public class IngameButtonManager:BaseButtonManager {
	public IngameButton buttonPause;
	public IngameButton buttonUndo;
	public IngameButton buttonReturnToPsychobot;
	public IngameButton buttonEdit;	
	public IngameButton buttonScreenshot;	
		 	
	public float notMouseOverAlpha = 0.5f;
	public float classicSchemeAlpha = 0.5f;
	
	//-----------------------------------------------------
	IngameButton[]	buttons;
	
	//-----------------------------------------------------
	protected void Awake() {
		buttons = new IngameButton[] {buttonPause, buttonUndo, buttonReturnToPsychobot, buttonEdit, buttonScreenshot};
		// Every button gets a reference to this manager, so all five fields must be assigned.
		for(int i = 0; i < buttons.Length; ++i) buttons[i].manager = this;
	}

	protected void OnApplicationFocus(bool focusStatus) 
	{
		if(focusStatus) {
			return;
		}
		pauseGame();
	}
    protected void OnApplicationPause(bool pauseStatus)
	{
		if(!pauseStatus) {
			return;
		}
		pauseGame();
	}

	private void pauseGame()
	{
		if(!isInGame()) {
			return;
		}

		BtmMain main = BtmMain.Instance;
		if(!main.paused)
		{
			main.toggleIngameMenu();
		}
	}

	private bool isInGame()
	{
		BtmMain main = BtmMain.Instance;
		BtmLevel level = main.Level;
		BtmRewind rew = BtmRewind.instance;

		return level != null && !level.IsInEditMode()
			&& !main.mainMenuScene.loaded
			&& !main.levelStartSequencePlaying
			&& !main.levelEndScene.loaded
			&& !rew.isUndoingUntilLastKeyframe;
	}

    //-----------------------------------------------------
    protected void Update() {
		// Check critical conditions
		BtmMain main = BtmMain.Instance;
		BtmLevel level = main.Level;
		BtmRewind rew = BtmRewind.instance;

		bool inGame = isInGame();

		// Enable/disable buttons
		setButtonsActive(inGame);

		// We don't need to update the following - we're not in game
		if(!inGame) return;

		// Check input (not a button per se)
		if(Manager.input.isBackUp() || (Manager.action.isPressed(XboxInput.ButtonStart) && !MenuManager.popupVisible)) {
			main.toggleIngameMenu();
		}
		
		// The pause menu or any open community page hides all buttons.
		bool areButtonsActive = !main.paused && !(Manager.communityMenu && Manager.communityMenu.hasPage);

        bool usingTouchScheme = Manager.input.controlScheme == ControlScheme.Touch;
		
		buttonPause.visible = areButtonsActive && usingTouchScheme;
		buttonUndo.visible = areButtonsActive && rew.hasKeyframe;
		buttonUndo.hintVisible(buttonUndo.visible && main.PlayerManager.AnyPlayerStuck);
		buttonReturnToPsychobot.visible = areButtonsActive && level.RequestReturnToPsychobotIcon();
		buttonReturnToPsychobot.hintVisible(buttonReturnToPsychobot.visible && buttonReturnToPsychobot.visible);
		buttonEdit.visible = areButtonsActive && level.CanEdit;
		buttonScreenshot.visible = buttonEdit.visible;

		// Check if mouse is over button
		bool isMouseOverButton = false;
		for (int i = 0; i < buttons.Length; ++i)
		{
			IngameButton button = buttons[i];
			if (button.visible && button.button.button.isMouseOver)
			{
				isMouseOverButton = true;
				break;
			}
		}

		// Under touch, alpha is 1 while a visible button is hovered and buttons are active, and
		// notMouseOverAlpha otherwise. Every other scheme uses classicSchemeAlpha, 0.5 by default.
		targetAlpha = usingTouchScheme ? isMouseOverButton && areButtonsActive ? 1.0f : notMouseOverAlpha : classicSchemeAlpha;
		Manager.input.pausedThisFrame = isMouseOverButton;
    }

	private void setButtonsActive(bool _active) {
		// Make sure that buttons are (de)activated
		for (int i = 0; i < buttons.Length; ++i)
		{
			IngameButton button = buttons[i];
			button.gameObject.SetActive(_active);
		}
	}
}
