/*
 * Announces block types the player meets for the first time. It listens for collected blocks and
 * for discovery triggers and maps each event to a palette slot. The popup is shown only when that
 * slot is still locked in the current profile and the palette marks it for the faceblock gallery.
 * In that case the slot is marked unlocked, the preview actor under popupBlockPivot is rebuilt,
 * and the popup appears. Clicking it marks the slot viewed and opens the block gallery at that
 * slot. forceFaceblockNotifications skips the locked check.
 */
using UnityEngine;

public class FaceblockPopup:NotificationPopup {
	public Transform popupBlockPivot;

	private BtmBlockPalette.PaletteSlot blockType;

    //-----------------------------------------------------
    public static bool forceFaceblockNotifications = false;

	protected override void Awake() 
	{
		base.Awake();

		BtmMain.onCollectBlock += onCollectBlock;
		BtmBlockTrigger.onPlayerTrigger += onPlayerTrigger;
	}

	protected override void OnDestroy() 
	{
		base.OnDestroy();

		BtmMain.onCollectBlock -= onCollectBlock;
		BtmBlockTrigger.onPlayerTrigger -= onPlayerTrigger;
	}

	void onCollectBlock(ActorBase _block) {
		BtmBlockPalette.PaletteSlot type = (BtmBlockPalette.PaletteSlot) _block.ID;

		// Edge case : transformed sand block
		if(type == BtmBlockPalette.PaletteSlot.Sand && _block.Material == eMaterial.Glass)
		{
			type = BtmBlockPalette.PaletteSlot.Glass;
		}
			
		showPopupIfNecessary(type);
	}

	void onPlayerTrigger(TriggerEventType _eventType, Psychobot _player) 
	{
		// Events are dropped only when a player with a level outside Play mode triggers them; a
		// null player or null level still lets them through.
		if (_player != null && _player.Level != null && _player.Level.Mode != BtmLevel.LevelMode.Play) return;

		switch(_eventType) {
			case TriggerEventType.DiscoverFence:
				showPopupIfNecessary(BtmBlockPalette.PaletteSlot.Fence);
				break;
			case TriggerEventType.DiscoverObsidian:
				showPopupIfNecessary(BtmBlockPalette.PaletteSlot.Obsidian);
				break;
			case TriggerEventType.DiscoverPeter:
				showPopupIfNecessary(BtmBlockPalette.PaletteSlot.ManualBreak);
				break;
			case TriggerEventType.DiscoverCloud:
				showPopupIfNecessary(BtmBlockPalette.PaletteSlot.Cloud);
				break;
		}
	}

	void showPopupIfNecessary(BtmBlockPalette.PaletteSlot _blockType) {
		// All memory block variants share the Memory1 entry.
		switch(_blockType) {
			case BtmBlockPalette.PaletteSlot.Memory2:
			case BtmBlockPalette.PaletteSlot.Memory3:
				_blockType = BtmBlockPalette.PaletteSlot.Memory1;
				break;
		}

		// Slots that are unlocked or viewed return here, so without the force flag each block pops
		// up once per profile.
		if(!forceFaceblockNotifications && BtmGameProfile.current.faceblocks[_blockType] != FaceblockState.Locked) return;
		if(!BtmMain.Instance.GameplayTable.m_defaultBlockPalette[_blockType].showInFaceblock) return;

		blockType = _blockType;

		// The slot is marked unlocked before the popup shows, so a second event for the same slot
		// returns early above.
		markAsUnlocked();

		// Clears the previous preview before creating the new one.
		popupBlockPivot.destroyChildren();
		BtmFactory.CreateDummyActor((int)blockType, popupBlockPivot);

		showPopup();
	}

	void markAsUnlocked() {
		if(BtmGameProfile.current != null) {
			BtmGameProfile.current.faceblocks[blockType] = FaceblockState.Unlocked;
		}
	}

	void markAsViewed() {
		if(BtmGameProfile.current != null) {
			BtmGameProfile.current.faceblocks[blockType] = FaceblockState.Viewed;
		}
	}

	protected override void onClicked() {
		markAsViewed();

		BtmMain.Instance.loadIngameMenu(GalleryTab.Block, blockType);
	}
}
