using UnityEngine;

/// <summary>
/// Reads the joystick buttons.
/// </summary>
public class BtmGamepadManager : BaseMonoBehaviour
{
	private const int kButtonCount = 20;

	protected void Awake()
	{
		Manager.gamepad = this;
	}

	//////////
	/// <summary>
	/// The first joystick button that went down this frame; KeyCode.None if there is none.
	/// </summary>
	public KeyCode anyGamepadInput()
	{
		for (int i = 0; i < kButtonCount; ++i)
		{
			KeyCode button = KeyCode.JoystickButton0 + i;
			if (Input.GetKeyDown(button))
				return button;
		}
		return KeyCode.None;
	}
}
