using UnityEngine;

/// <summary>
/// A menu tab facilitating a set of faceblock pages: one page per faceblock.
/// </summary>
public class MenuTabFaceblock : MenuTab
{
	// Global state:

	/// <summary>
	/// Block to open to the first time the Faceblock menu tab is used.
	/// This is used when the Appearance menu is opened when colors are locked due to a position conflict.
	/// This static should be reset to its default 'disabled' value when should no longer be used.
	/// For this sake, OnDestroy() is not guaranteed to be called.
	/// </summary>
	public static BtmBlockPalette.PaletteSlot startBlock;
	
protected override void Awake()
{
	// InvalidPaletteSlot means no start block.
	if(startBlock != BtmBlockPalette.InvalidPaletteSlot)
	{
		for(int i = 0; i < pages.Length; i++)
		{
			FaceblockPage page = pages[i].GetComponent<FaceblockPage>();
			if(page && page.blockType == startBlock)
			{
				// Halved, assuming two-page mode with two faceblock pages per step.
				currentPage = i / 2;
				break;
			}
		}
	}

	base.Awake();
}

public override void initIconNew()
{
	base.initIconNew();

	if(BtmGameProfile.current != null)
		updateIconNew();
}

protected override void onActivatePage(int _iPage)
{
	base.onActivatePage(_iPage);

	FaceblockPage page = pages[_iPage].GetComponent<FaceblockPage>();
	if(page)
	{
		FaceblockState pageData = BtmGameProfile.current.faceblocks[page.blockType];
		page.setup(pageData);

		// Viewing an unlocked faceblock marks it Viewed and updates the new icon.
		if(pageData == FaceblockState.Unlocked)
		{
			BtmGameProfile.current.faceblocks[page.blockType] = FaceblockState.Viewed;
			updateIconNew();
		}
	}
}

void updateIconNew()
{
	// The new icon stays while any faceblock is not yet viewed.
	iconNewVisible = !BtmGameProfile.current.allFaceblocksViewed;
	screen.updateIconNew();
}

}
