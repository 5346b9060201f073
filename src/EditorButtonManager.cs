using UnityEngine;

/// <summary>
/// Shows, hides and fades the editor buttons, and blocks level input while the pointer is over one.
/// </summary>
public class EditorButtonManager : BaseButtonManager
{
	public IngameButton[] buttons;
	
	public float notMouseOverAlpha = 0.5f;
	public float classicSchemeAlpha = 0.5f;

	private BtmInputListener listener = new BtmInputListener(InputListenerType.Button);

	protected void Awake()
	{
		for (int a = 0; a < this.buttons.Length; a++)
		{
			IngameButton button = this.buttons[a];
			button.manager = this;
		}
	}

	protected void Update()
	{
		BtmMain btmMain = BtmMain.Instance;
		BtmLevel level = btmMain.Level;
		BtmRewind rewind = BtmRewind.instance;

		// We pretty much want to show the buttons while in edit mode, but let's also account for pausing, etc...
        bool areButtonsValid = level != null && level.IsInEditMode() && !btmMain.mainMenuScene.loaded && !btmMain.levelStartSequencePlaying && !btmMain.levelEndScene.loaded && !rewind.isUndoingUntilLastKeyframe;
        // The listener is removed every frame and pushed back only while hovering, so it never
        // outlives the hover.
        if (Manager.input.CanListen(this.listener))
            Manager.input.RemoveListener(this.listener);

        for (int a = 0; a < this.buttons.Length; a++)
		{
			IngameButton button = this.buttons[a];
			button.gameObject.SetActive(areButtonsValid);
		}

		// Escape and Start only toggle the menu while the buttons are valid.
		if (!areButtonsValid)
			return;

		// This is needed in play test and edit mode, but not when at the in-game menu.
		if (Input.GetKeyUp(KeyCode.Escape) || (Manager.action.isPressed(XboxInput.ButtonStart) && !MenuManager.popupVisible))
			btmMain.toggleIngameMenu();

		// Buttons stay active but invisible while paused or when the editor hides the inventory.
		bool showButtons = !btmMain.paused && !level.editor.ShouldHideInventory;

		bool isTouch = Manager.input.controlScheme == ControlScheme.Touch;
		for (int a = 0; a < this.buttons.Length; a++)
		{
			IngameButton button = this.buttons[a];
			button.visible = showButtons;
		}

		bool anyButtonOver = false;
		for (int a = 0; a < this.buttons.Length; a++)
		{
			IngameButton button = this.buttons[a];

			// Hidden buttons cannot capture the pointer.
			if (!button.visible)
				continue;

			if (!button.button.button.isMouseOver)
				continue;

			anyButtonOver = true;
			break;
		}

		// Touch shows full alpha only while hovering; other schemes use a fixed alpha.
		this.targetAlpha = isTouch ? (anyButtonOver && showButtons ? 1 : this.notMouseOverAlpha) : this.classicSchemeAlpha;
		// We simply override these calculations because this script (hence, the alpha calculations) only matter in edit mode.
		Manager.input.pausedThisFrame = anyButtonOver;

		if (anyButtonOver)
			Manager.input.PushListener(this.listener);
	}
}
