using UnityEngine;

/// <summary>
/// A menu tab facilitating a set of Robot pages.
/// </summary>
public class MenuTabRobot : MenuTab
{
	// Global state:

	/// <summary>
	/// What page to start on.
	/// This is used when the robot art popup is clicked.
	/// This static should be reset to its default 'disabled' value when should no longer be used.
	/// For this sake, OnDestroy() is not guaranteed to be called.
	/// </summary>
	public static int startPage;

protected override void Awake()
{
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

	MenuPageRobot page = pages[_iPage].GetComponent<MenuPageRobot>();
	if(page)
	{
		// Robot pages index both the robot chapter and robotPictures by the same page index.
		ChapterSave chapterState = BtmGameProfile.current.getRobotChapter(_iPage);
		page.setup(chapterState);

		PictureState pictureState = BtmGameProfile.current.robotPictures[_iPage];
		// A repaired chapter marks its picture Viewed even if it was never unlocked.
		if(pictureState == PictureState.Unlocked || chapterState.state == ChapterState.Repaired)
		{
			BtmGameProfile.current.robotPictures[_iPage] = PictureState.Viewed;
			updateIconNew();
		}
	}
}

void updateIconNew()
{
	iconNewVisible = !BtmGameProfile.current.allRobotPicturesViewed;
	screen.updateIconNew();
}

}
