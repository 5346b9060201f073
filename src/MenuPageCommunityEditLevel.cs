/*
 * Edits a loaded level's metadata from the community menu. Showing the page copies the level's
 * title, description, screen size, skin, goal and music track into the widgets. Save writes them
 * back and reloads the level in edit mode. Skin and goal are mapped between level enums and popup
 * indices by hand-written switches in setup and doSave, and those switches must stay inverse to
 * each other. The music buttons cycle a wrapping index through the gallery tracks and preview the
 * chosen one. Publish confirms through a dialog, saves, then loads the level for play in the
 * publishing-validation context.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class MenuPageCommunityEditLevel : CommunityMenuPage
{
	public UIInput inputTitle;
	public UIInput inputDescription;

	public UIPopupList popupGoal;
	public UIPopupList popupScreenSize;
	public UIPopupList popupSkin;

	public UIButton buttonPreviousMusic;
	public UIButton buttonNextMusic;
	public UIButton buttonMusicTrack;
	public UILabel buttonMusicTrackLabel;

	public UIButton buttonSave;
	public UIButton buttonPublish;
	public MenuPageCommunityDialog dialogPublish;

	/// <summary>
	/// Index into both musicValues and MetaGame.table.musicTracksForGallery, kept in range by
	/// _updateMusicTrack.
	/// </summary>
	private int musicId;
	/// <summary>
	/// Track started from this page, or null when none is playing. It is compared with the selected
	/// track to decide whether to start or stop playback.
	/// </summary>
	private AudioNodes backgroundMusicPreview;
	/// <summary>
	/// Track names in gallery order, so position i names gallery track i. _updateTrackPlayback
	/// relies on this when it indexes the gallery with the same musicId.
	/// </summary>
	private List<string> musicValues = new List<string>(50);

	public override void show()
	{
		base.show();
		this.setup();
	}

	public override void hide()
	{
		base.hide();

		// Music stops only when no level is loaded or the level is being created in the editor. In
		// any other context, whatever is playing keeps playing.
		if (BtmMain.Instance.Level == null || BtmMain.Instance.Level.Context == LevelContext.EditorCreate)
			Manager.audio.MusicPlayer.StopTrack();
	}

	protected void Awake()
	{
		EventDelegate.Add(this.buttonSave.onClick, this.onButtonSave);
		EventDelegate.Add(this.buttonPublish.onClick, this.onButtonPublish);

		EventDelegate.Add(this.buttonPreviousMusic.onClick, this.onButtonPreviousTrack);
		EventDelegate.Add(this.buttonNextMusic.onClick, this.onButtonNextTrack);
		EventDelegate.Add(this.buttonMusicTrack.onClick, this.onButtonPlayStopTrack);
	}

	/// <summary>
	/// Requires BtmMain.Instance.Level to be non-null, since every widget value is read from it.
	/// </summary>
	private void setup()
	{
		BtmLevel level = BtmMain.Instance.Level;
		this.inputTitle.value = level.title;
		this.inputDescription.value = level.description;

		// The popup's option order must follow the LevelScreenSize enum values, because the enum
		// is cast straight to an index here and cast back in doSave.
		this.popupScreenSize.valueIndex((int)level.screenSize);

		// Mecanic ground uses its sub-skin id, 0 to 2, as the popup index. Slime is option 3 and
		// water is option 4, so slime shows option 3 whatever its sub-skin. Any other palette slot
		// throws, which stops the page from being set up.
		switch (level.GroundSkin)
		{
			case BtmBlockPalette.PaletteSlot.VoidMecanic:
				this.popupSkin.valueIndex(level.SubSkinID);
				break;
			case BtmBlockPalette.PaletteSlot.VoidSlime:
				this.popupSkin.valueIndex(3);
				break;
			case BtmBlockPalette.PaletteSlot.VoidWater:
				this.popupSkin.valueIndex(4);
				break;
			default:
				throw new Exception("unknown skin: '{0}'".format(level.GroundSkin));
		}

		// A goal outside the four listed cases keeps index 0, the None option.
		int goalIndex = 0;
		switch (level.goal)
		{
			case LevelGoal.None:
				goalIndex = 0;
				break;
			case LevelGoal.MemoryBlocks:
				goalIndex = 1;
				break;
			case LevelGoal.BonusKey:
				goalIndex = 2;
				break;
			case LevelGoal.BigMama:
				goalIndex = 3;
				break;
		}

		this.popupGoal.valueIndex(goalIndex);

		// The list is cleared first so that repeated shows do not append duplicate names.
		this.musicValues.Clear();
		// fill music values
		foreach (BtmLevelChapters.MusicTrack track in MetaGame.table.musicTracksForGallery)
            this.musicValues.Add(track.name);

        // The stored id is not checked here; _updateMusicTrack below wraps an out-of-range value
        // instead of rejecting it.
        this.musicId = level.CustomBackgroundMusicID;
        this._updateMusicTrack();
	}

	/// <summary>
	/// Wraps musicId by one step and shows the track's name. With 10 tracks, -1 becomes 9 and 10
	/// becomes 0. Any negative id goes to the last track and any id past the end goes to 0, so 25
	/// becomes 0 and -5 becomes 9. With no tracks at all, the name lookup throws.
	/// </summary>
	private void _updateMusicTrack(bool _bCheckMusicID = true)
	{
		if (_bCheckMusicID)
		{
			if (this.musicId < 0)
				this.musicId = this.musicValues.Count - 1;
			else if (this.musicId >= this.musicValues.Count)
				this.musicId = 0;
		}

		this.buttonMusicTrackLabel.text = this.musicValues[this.musicId];
	}

	/// <summary>
	/// Toggles the preview. A track other than the current preview stops the player and starts the
	/// new track. The same track stops playback and clears the preview, unless _bAvoidStop is set,
	/// in which case it keeps playing.
	/// </summary>
	private void _updateTrackPlayback(bool _bAvoidStop = false)
	{
		AudioNodes track = MetaGame.table.musicTracksForGallery[this.musicId].track;
		if (this.backgroundMusicPreview != track)
		{
			this.backgroundMusicPreview = track;
			Manager.audio.MusicPlayer.StopTrack();
			Manager.audio.MusicPlayer.PlayTrack(track);
		}
		else if (!_bAvoidStop)
		{
			Manager.audio.MusicPlayer.StopTrack();
            this.backgroundMusicPreview = null;
		}
	}

	private void onButtonPlayStopTrack()
	{
		this._updateTrackPlayback();
	}

	/// <summary>
	/// Next and previous always leave the newly selected track playing: a different track is
	/// started, and passing true stops a same-track selection from being stopped. For example, with
	/// a single track playing, pressing next wraps back to it and it keeps playing.
	/// </summary>
	private void onButtonNextTrack()
	{
		this.musicId++;
		this._updateMusicTrack();
		this._updateTrackPlayback(true);
	}

	private void onButtonPreviousTrack()
	{
		this.musicId--;
		this._updateMusicTrack();
		this._updateTrackPlayback(true);
	}

	private void onButtonSave()
	{
		this.doSave();
		Manager.communityMenu.hide();
	}

	/// <summary>
	/// Reads every widget and turns the popup indices back into level values. It writes them to the
	/// level, then reloads the level in edit mode.
	/// </summary>
	private void doSave()
	{
		string title = this.inputTitle.value;
		string description = this.inputDescription.value;
		LevelScreenSize screenSize = (LevelScreenSize)this.popupScreenSize.valueIndex();

		BtmBlockPalette.PaletteSlot skin;
		int subSkinId;

		// Inverse of the skin switch in setup: options 0 to 2 give Mecanic with that sub-skin, 3
		// gives slime and 4 gives water. Any other index throws before the level is changed.
		switch (this.popupSkin.valueIndex())
		{
			case 0:
				skin = BtmBlockPalette.PaletteSlot.VoidMecanic;
				subSkinId = 0;
				break;
			case 1:
				skin = BtmBlockPalette.PaletteSlot.VoidMecanic;
				subSkinId = 1;
				break;
			case 2:
				skin = BtmBlockPalette.PaletteSlot.VoidMecanic;
				subSkinId = 2;
				break;
			case 3:
				skin = BtmBlockPalette.PaletteSlot.VoidSlime;
				subSkinId = 0;
				break;
			case 4:
				skin = BtmBlockPalette.PaletteSlot.VoidWater;
				subSkinId = 0;
				break;
			default:
				throw new Exception("unknown skin: '{0}' - '{1}'".format(this.popupSkin.valueIndex(), this.popupSkin.value));
		}

		// An unmatched goal index falls back to None.
		LevelGoal goal = LevelGoal.None;
		switch (this.popupGoal.valueIndex())
		{
			case 0:
				goal = LevelGoal.None;
				break;
			case 1:
				goal = LevelGoal.MemoryBlocks;
				break;
			case 2:
				goal = LevelGoal.BonusKey;
				break;
			case 3:
				goal = LevelGoal.BigMama;
				break;
		}

		BtmMain btmMain = BtmMain.Instance;
		BtmLevel level = btmMain.Level;
		level.goal = (LevelGoal)this.popupGoal.valueIndex();
		level.goal = goal;
		level.title = title;
		level.description = description;
		level.screenSize = screenSize;
		level.GroundSkin = skin;
		level.SubSkinID = subSkinId;
        // musicId has been wrapped by setup or by each next or previous press, so the saved id
        // lies within the track list.
        level.CustomBackgroundMusicID = musicId;

		btmMain.ReloadLevel(BtmLevel.LevelMode.Edit, false);
	}

	/// <summary>
	/// The dialog is shown first and then given doPublish as its OK action. Cancel gets no action.
	/// </summary>
	private void onButtonPublish()
	{
		Manager.communityMenu.show(this.dialogPublish);
		this.dialogPublish.setup(this.doPublish);
	}

	/// <summary>
	/// Saving already reloads the level in edit mode. After that, the level's community file is
	/// force-loaded in play mode under the publishing-validation context.
	/// </summary>
	private void doPublish()
	{
		this.doSave();

		BtmMain btmMain = BtmMain.Instance;
		btmMain.forceLoadLevel(btmMain.Level.file.community, BtmLevel.LevelMode.Play, LevelContext.EditorValidateForPublishing);

		Manager.communityMenu.hideIfIngame();
	}
}
