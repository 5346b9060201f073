using UnityEngine;

/// <summary>
/// Effects and music volume (0..1) and mute, kept in the user settings; each change is saved at
/// once. AudioManager applies them to what plays.
/// </summary>
public static class AudioPrefs
{
	//////////
	public static float fxVolume
	{
		get { return Manager.settings.data.fxVolume; }
		set
		{
			Manager.settings.data.fxVolume = Mathf.Clamp01(value);
			Manager.settings.save();
		}
	}

	//////////
	public static float musicVolume
	{
		get { return Manager.settings.data.musicVolume; }
		set
		{
			Manager.settings.data.musicVolume = Mathf.Clamp01(value);
			Manager.settings.save();
		}
	}

	//////////
	public static bool mute
	{
		get { return Manager.settings.data.mute; }
		set
		{
			Manager.settings.data.mute = value;
			Manager.settings.save();
		}
	}
}
