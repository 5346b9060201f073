using System;
using UnityEngine;

/// <summary>
/// The KeyCode (joystick button) bound to each XboxInput. KeyCode.None means the entry is not set.
/// </summary>
public class GamepadMappings
{
	private readonly KeyCode[] m_inputs = new KeyCode[Enum.GetValues(typeof(XboxInput)).Length];

	//////////
	/// <summary>
	/// The buttons of an Xbox controller as Unity numbers them.
	/// </summary>
	public static GamepadMappings createDefault()
	{
		GamepadMappings mappings = new GamepadMappings();
		mappings.setInput(XboxInput.ButtonA, KeyCode.JoystickButton0);
		mappings.setInput(XboxInput.ButtonB, KeyCode.JoystickButton1);
		mappings.setInput(XboxInput.ButtonX, KeyCode.JoystickButton2);
		mappings.setInput(XboxInput.ButtonY, KeyCode.JoystickButton3);
		mappings.setInput(XboxInput.ButtonLB, KeyCode.JoystickButton4);
		mappings.setInput(XboxInput.ButtonRB, KeyCode.JoystickButton5);
		mappings.setInput(XboxInput.ButtonBack, KeyCode.JoystickButton6);
		mappings.setInput(XboxInput.ButtonStart, KeyCode.JoystickButton7);
		return mappings;
	}

	//////////
	public void setInput(XboxInput _input, KeyCode _key)
	{
		m_inputs[(int)_input] = _key;
	}

	//////////
	public KeyCode getInput(XboxInput _input)
	{
		return m_inputs[(int)_input];
	}

	//////////
	/// <summary>
	/// Copies the entries that _other sets; the entries it leaves at KeyCode.None keep their binding.
	/// </summary>
	public void apply(GamepadMappings _other)
	{
		for (int i = 0; i < m_inputs.Length; ++i)
		{
			if (_other.m_inputs[i] != KeyCode.None)
				m_inputs[i] = _other.m_inputs[i];
		}
	}
}
