using UnityEngine;

/// <summary>
/// A menu tab facilitating a set of Maya pages.
/// </summary>
public class MenuTabMaya : MenuTab
{
	// Global state:

	/// <summary>
	/// What page to start on.
	/// This is used when the maya art popup is clicked.
	/// This static should be reset to its default 'disabled' value when should no longer be used.
	/// For this sake, OnDestroy() is not guaranteed to be called.
	/// </summary>
	public static int startPage;

protected override void Awake()
{
	// startPage is used as given, with no range check against pageCount.
	currentPage = startPage;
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

	MenuPageGallery page = pages[_iPage].GetComponent<MenuPageGallery>();
	if(page)
	{
		// The page index also indexes mayaPictures, so pages and pictures must be in the same
		// order.
		PictureState pictureState = BtmGameProfile.current.mayaPictures[_iPage];
		page.setup(pictureState != PictureState.Locked);

		if(pictureState == PictureState.Unlocked)
		{
			BtmGameProfile.current.mayaPictures[_iPage] = PictureState.Viewed;
			updateIconNew();
		}
	}
}

void updateIconNew()
{
	// The new icon stays while any maya picture is not yet viewed.
	iconNewVisible = !BtmGameProfile.current.allMayaPicturesViewed;
	screen.updateIconNew();
}

}
