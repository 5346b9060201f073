using System;
using UnityEngine;

public static class InputUtility
{
	private static readonly KeyCode[] s_keys = (KeyCode[])Enum.GetValues(typeof(KeyCode));

	//////////
	/// <summary>
	/// The first key, mouse button or joystick button that went down this frame; KeyCode.None if
	/// there is none.
	/// </summary>
	public static KeyCode anyKey()
	{
		for (int i = 0; i < s_keys.Length; ++i)
		{
			KeyCode key = s_keys[i];
			if (key != KeyCode.None && Input.GetKeyDown(key))
				return key;
		}
		return KeyCode.None;
	}
}
