/*
 * One gallery music slot whose play button toggles a track. The statics lastClickedSlot and
 * lastPlayedTrack are shared by every slot, so only one slot shows as playing. Stopping falls back
 * to the menu's default music, then to the level's tracklist, then to silence.
 */
using UnityEngine;

public class MenuTabMusicSlot : BaseScreenButtonBehavior
{

	// Editor references:

	public UILabel label;
	public SimpleScreenButton buttonPlay;
	public MasterColor masterColor;
	
	BtmLevelChapters.MusicTrack track;

	public Color enabledColor = Color.white;
	public Color disabledColor = Color.white.a(0.5f);

	static MenuTabMusicSlot lastClickedSlot;
	static BtmLevelChapters.MusicTrack lastPlayedTrack;

	public void setup(BtmLevelChapters.MusicTrack _track, MusicTrackState _state)
	{
		track = _track;

		clear();

		// Restores the playing look instantly when this slot is set up again with the track that
		// is playing, for example when its page is revisited.
		if(lastPlayedTrack == track)
			setPlaying(true);

		if(_track == null)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);

			switch(_state)
			{
				case MusicTrackState.Locked:
					// A locked track hides its name and disables its button, with no click
					// handler.
					label.text = "???";
					masterColor.color = disabledColor;
					buttonPlay.enabled = false;
					buttonPlay.button.onClick = null;
					break;
				case MusicTrackState.Unlocked:
					label.text = _track.name;
					masterColor.color = enabledColor;
					buttonPlay.enabled = true;
					// The handler list is cleared before adding, so repeated setup calls do not
					// stack handlers.
					buttonPlay.button.onClick = null;
					buttonPlay.button.onClick += onButtonClicked;
					break;
				case MusicTrackState.Viewed:
					label.text = _track.name;
					masterColor.color = enabledColor;
					buttonPlay.enabled = true;
					buttonPlay.button.onClick = null;
					buttonPlay.button.onClick += onButtonClicked;
					break;
				default:
					throw new System.ArgumentOutOfRangeException("_state");
			}
		}
	}

	/// <summary>
	/// Rewinds the click and hover animations and turns hover animation back on.
	/// </summary>
	void clear()
	{
		buttonPlay.button.animOnClick.goToStart();
		buttonPlay.button.animOnMouseOver.goToStart();
		buttonPlay.button.animOnMouseOverMode = AnimatedScreenButton.Mode.OnMouseEnterAndExit;
	}

	void setPlaying(bool _instant)
	{
		lastClickedSlot = this;
		lastPlayedTrack = track;
		// Hover animation is turned off while playing so the clicked pose stays in place.
		buttonPlay.button.animOnMouseOverMode = AnimatedScreenButton.Mode.None;
		if(_instant)
			buttonPlay.button.animOnClick.goToEnd();
	}

	void onButtonClicked()
	{
		if(lastPlayedTrack == track)
			onClickStop();
		else
			onClickPlay();
	}

	void onClickPlay()
	{
		// The previously playing slot drops its playing look before this one takes it.
		if(lastClickedSlot)
			lastClickedSlot.clear();
		setPlaying(false);
		Manager.audio.MusicPlayer.PlayTrack(track.track, false);

		if(Manager.mainMenu)
		{
			// The main menu stores the chosen track as its background music.
			Manager.mainMenu.backgroundMusic = track.track;
		}
	}

	void onClickStop()
	{
		lastClickedSlot = null;
		lastPlayedTrack = null;
		clear();

		if(Manager.mainMenu)
			Manager.audio.MusicPlayer.PlayTrack(Manager.mainMenu.defaultBackgroundMusic, false);
		else if(BtmMain.Instance.Level != null)
			Manager.audio.MusicPlayer.PlayTracklist(BtmMain.Instance.Level);
		else
			Manager.audio.MusicPlayer.StopTrack();
	}

	public bool checkInput()
	{
		return buttonPlay.button.isMouseOver;
	}

}
