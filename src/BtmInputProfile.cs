using System;
using UnityEngine;

/// <summary>
/// The player's actions, each bound to keys and gamepad buttons. Keyboard keys are fixed; the
/// gamepad buttons follow GamepadMappings, which the controls options page can change and which
/// are kept in PlayerPrefs.
/// </summary>
public class BtmInputProfile : BaseMonoBehaviour
{
	private const string kSaveKeyPrefix = "gamepad.";

	/// <summary>
	/// One action: down while any of its keys or buttons is held.
	/// </summary>
	public class ActionBinding
	{
		private readonly BtmInputProfile m_profile;
		private readonly KeyCode[] m_keys;
		private readonly XboxInput[] m_buttons;

		//////////
		public ActionBinding(BtmInputProfile _profile, KeyCode[] _keys, params XboxInput[] _buttons)
		{
			m_profile = _profile;
			m_keys = _keys;
			m_buttons = _buttons;
		}

		//////////
		public bool isDown
		{
			get
			{
				for (int i = 0; i < m_keys.Length; ++i)
					if (Input.GetKey(m_keys[i])) return true;
				for (int i = 0; i < m_buttons.Length; ++i)
					if (m_profile.isDown(m_buttons[i])) return true;
				return false;
			}
		}

		//////////
		/// <summary>
		/// True on the frame one of its keys or buttons goes down.
		/// </summary>
		public bool isPressed
		{
			get
			{
				for (int i = 0; i < m_keys.Length; ++i)
					if (Input.GetKeyDown(m_keys[i])) return true;
				for (int i = 0; i < m_buttons.Length; ++i)
					if (m_profile.isPressed(m_buttons[i])) return true;
				return false;
			}
		}

		//////////
		/// <summary>
		/// True on the frame one of its keys or buttons is released.
		/// </summary>
		public bool isJustUp
		{
			get
			{
				for (int i = 0; i < m_keys.Length; ++i)
					if (Input.GetKeyUp(m_keys[i])) return true;
				for (int i = 0; i < m_buttons.Length; ++i)
					if (m_profile.isJustUp(m_buttons[i])) return true;
				return false;
			}
		}
	}

	private readonly GamepadMappings m_gamepad = GamepadMappings.createDefault();

	// The robot
	public ActionBinding moveLeft { get; private set; }
	public ActionBinding moveRight { get; private set; }
	public ActionBinding moveUp { get; private set; }
	public ActionBinding moveDown { get; private set; }
	public ActionBinding grab { get; private set; }
	public ActionBinding drop { get; private set; }
	public ActionBinding rewind { get; private set; }

	// The editor and the menus
	public ActionBinding toggleEdit { get; private set; }
	public ActionBinding pageLeft { get; private set; }
	public ActionBinding pageRight { get; private set; }
	public ActionBinding tabLeft { get; private set; }
	public ActionBinding tabRight { get; private set; }

	//////////
	protected void Awake()
	{
		Manager.action = this;

		moveLeft = new ActionBinding(this, new[] { KeyCode.LeftArrow, KeyCode.A });
		moveRight = new ActionBinding(this, new[] { KeyCode.RightArrow, KeyCode.D });
		moveUp = new ActionBinding(this, new[] { KeyCode.UpArrow, KeyCode.W });
		moveDown = new ActionBinding(this, new[] { KeyCode.DownArrow, KeyCode.S });
		grab = new ActionBinding(this, new[] { KeyCode.Space, KeyCode.X }, XboxInput.ButtonA);
		drop = new ActionBinding(this, new[] { KeyCode.LeftControl, KeyCode.C }, XboxInput.ButtonX);
		rewind = new ActionBinding(this, new[] { KeyCode.R, KeyCode.Backspace }, XboxInput.ButtonY);

		toggleEdit = new ActionBinding(this, new[] { KeyCode.F5, KeyCode.Tab }, XboxInput.ButtonBack);
		pageLeft = new ActionBinding(this, new[] { KeyCode.LeftArrow });
		pageRight = new ActionBinding(this, new[] { KeyCode.RightArrow });
		tabLeft = new ActionBinding(this, new[] { KeyCode.Q }, XboxInput.ButtonLB);
		tabRight = new ActionBinding(this, new[] { KeyCode.E }, XboxInput.ButtonRB);

		load();
	}

	//////////
	/// <summary>
	/// Gamepad buttons are ignored while the gamepad is turned off in the user settings or while
	/// the controls page captures buttons.
	/// </summary>
	private bool gamepadActive
	{
		get
		{
			if (Manager.settings != null && Manager.settings.data.disableGamepad)
				return false;
			return Manager.input == null || !Manager.input.configuringGamepad;
		}
	}

	//////////
	public bool isDown(XboxInput _button)
	{
		KeyCode key = m_gamepad.getInput(_button);
		return gamepadActive && key != KeyCode.None && Input.GetKey(key);
	}

	//////////
	/// <summary>
	/// True on the frame the button goes down.
	/// </summary>
	public bool isPressed(XboxInput _button)
	{
		KeyCode key = m_gamepad.getInput(_button);
		return gamepadActive && key != KeyCode.None && Input.GetKeyDown(key);
	}

	//////////
	public bool isJustUp(XboxInput _button)
	{
		KeyCode key = m_gamepad.getInput(_button);
		return gamepadActive && key != KeyCode.None && Input.GetKeyUp(key);
	}

	//////////
	public void apply(GamepadMappings _mappings)
	{
		m_gamepad.apply(_mappings);
	}

	//////////
	public void resetToDefaults()
	{
		m_gamepad.apply(GamepadMappings.createDefault());
	}

	//////////
	public void save()
	{
		foreach (XboxInput button in Enum.GetValues(typeof(XboxInput)))
			PlayerPrefs.SetInt(kSaveKeyPrefix + button, (int)m_gamepad.getInput(button));
		PlayerPrefs.Save();
	}

	//////////
	private void load()
	{
		foreach (XboxInput button in Enum.GetValues(typeof(XboxInput)))
		{
			string key = kSaveKeyPrefix + button;
			if (PlayerPrefs.HasKey(key))
				m_gamepad.setInput(button, (KeyCode)PlayerPrefs.GetInt(key));
		}
	}
}
