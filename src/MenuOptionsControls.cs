/*
 * Gamepad options panel. A checkbox disables the gamepad, stores that in user settings and dims
 * the configure/reset buttons. Reset restores and saves the default mappings. Configure runs a
 * coroutine that steps through each InputConfig, waits for one key or gamepad button, then applies
 * and saves the collected mappings. While it runs, menu input and the NGUI camera are off, and a
 * highlight eases toward the entry being asked for. endConfigure undoes all of this, and OnDisable
 * calls it so leaving the panel mid-sequence does not leave the menu locked.
 */
using System;
using System.Collections;
using UnityEngine;

public class MenuOptionsControls : BaseMonoBehaviour
{
	private const float targetFramerate = 60f;

	public UIButton buttonConfigure;
	public UIButton buttonReset;
	public UIPanel buttonsPanel;
	private BoxCollider[] buttonColliders;
	public UIToggle disableGamepadCheckbox;
	public UIPanel disableGamepadPanel;
	private BoxCollider[] disableGamepadColliders;

	public UICamera nguiCamera;

	public MasterColor configurePanel;

	public Transform inputHighlight;
	public float inputHighlightSmooth = 0.3f;
	public InputConfig[] inputConfigs;

	private bool isConfiguring;
	private Vector3 inputHighlightTargetPosition;

	protected void Awake()
	{
		initControls();
	}

	private void initControls()
	{
		buttonColliders				  = buttonsPanel.getComponentsInChildren<BoxCollider>();

		disableGamepadColliders		  = disableGamepadPanel.getComponentsInChildren<BoxCollider>();
		// Syncs the checkbox from saved settings, then calls the handler directly because
		// delegates are only added in Start; this way the buttons' dimmed state is right from the
		// first frame.
		disableGamepadCheckbox.value  = Manager.settings.data.disableGamepad;

		onDisableGamepadCheckbox();
	}

	protected void Start()
	{
		initDelegates();  // NGUI
	}

	private void initDelegates()
	{
		EventDelegate.Add(buttonConfigure.onClick,		  onConfigure);
		EventDelegate.Add(buttonReset.onClick,			  onReset);

		EventDelegate.Add(disableGamepadCheckbox.onChange, onDisableGamepadCheckbox);
	}

	protected void OnDisable()
	{
		if (isConfiguring)
			endConfigure(false);
	}

	protected void Update()
	{
		if (isConfiguring)
			updateHighlight();
	}

	private void onConfigure()
	{
		StartCoroutine(configureCoroutine());
	}

	private void onReset()
	{
		Manager.input.gamepadProfile.resetToDefaults();
		Manager.input.gamepadProfile.save();
	}

	private void onDisableGamepadCheckbox()
	{
		Manager.settings.data.disableGamepad = disableGamepadCheckbox.value;

		// With the gamepad disabled, the buttons stay visible at half alpha, but their colliders
		// are off so they cannot be clicked.
		buttonsPanel.setActive(buttonColliders, !disableGamepadCheckbox.value, 0.5f);
	}

	private void startConfigure()
	{
		isConfiguring			 = true;
		MenuManager.allowInput	 = false;
		nguiCamera.enabled		 = false;

		Manager.input.startGamepadConfiguration();

		buttonsPanel.setActive(buttonColliders, false);
		disableGamepadPanel.setActive(disableGamepadColliders, false);

		configurePanel.color.a	 = 1;
	}

	private void endConfigure(bool _success)
	{
		configurePanel.color.a = 0;

		disableGamepadPanel.setActive(disableGamepadColliders, true);
		buttonsPanel.setActive(buttonColliders, true);

		Manager.input.endGamepadConfiguration(_success);
		nguiCamera.enabled = true;
		MenuManager.allowInput = true;
		isConfiguring = false;
	}

	private IEnumerator configureCoroutine()
	{
		startConfigure();

		// Snaps the highlight onto the first entry so it does not glide in from an old position.
		inputHighlight.position = inputHighlightTargetPosition = inputConfigs[0].pivot.position;

		GamepadMappings mappings = new GamepadMappings();
		for (int i = 0; i < inputConfigs.Length; i++)
		{
			InputConfig config = inputConfigs[i];
			inputHighlightTargetPosition = config.pivot.position;

			KeyCode input = KeyCode.None;
			while (true)
			{
				KeyCode received = Manager.gamepad.anyGamepadInput();
				if (received == KeyCode.None)
					received = InputUtility.anyKey();
				yield return null;

				// Space skips the entry: the loop ends with input still KeyCode.None, and that is
				// what gets mapped.
				if (received == KeyCode.Space)
					break;

				// Escape aborts the whole sequence: nothing is applied or saved, and the input
				// manager is told the configuration failed.
				if (received == KeyCode.Escape)
				{
					endConfigure(false);
					yield break;
				}

				// Mouse buttons are ignored so a click cannot be taken as a binding.
				if (received != KeyCode.None && received != KeyCode.Mouse0 &&
				    received != KeyCode.Mouse1 && received != KeyCode.Mouse2)
				{
					input = received;
					break;
				}
			}

			mappings.setInput(config.input, input);
		}

		Manager.input.gamepadProfile.apply(mappings);
		Manager.input.gamepadProfile.save();

		endConfigure(true);
	}

	private void updateHighlight()
	{
		// Frame-rate-independent easing: the smooth factor is a per-frame fraction at 60 fps. With
		// 0.3 at 60 fps (deltaTime 1/60), the highlight closes 30% of the remaining gap each
		// frame; at 30 fps it closes 60%.
		inputHighlight.position += (inputHighlightTargetPosition - inputHighlight.position) *
		                            (inputHighlightSmooth * (targetFramerate * Time.deltaTime));
	}

	[Serializable]
	public class InputConfig
	{
		public string name;
		public XboxInput input;
		public Transform pivot;
	}
}
