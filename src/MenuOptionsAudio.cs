using UnityEngine;

public class MenuOptionsAudio : BaseMonoBehaviour
{

public UISlider fxVolume;
public UISlider musicVolume;
public UIToggle mute;


void Awake()
{
	// Initialize state.
	fxVolume.value = AudioPrefs.fxVolume;
	musicVolume.value = AudioPrefs.musicVolume;
	mute.value = AudioPrefs.mute;

	// We're using an anonymous function here but global anonymous functions calling global ones would have worked too.
	EventDelegate.Add( fxVolume.onChange, delegate() { AudioPrefs.fxVolume = fxVolume.value; } );
	EventDelegate.Add( musicVolume.onChange, delegate() { AudioPrefs.musicVolume = musicVolume.value; } );
	EventDelegate.Add( mute.onChange, delegate() { AudioPrefs.mute = mute.value; } );
}

}
