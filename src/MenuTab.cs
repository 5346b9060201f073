/*
 * Gallery tabs with paging. A MenuScreenGallery registers each tab through onScreenAwake, which
 * subscribes it to profile loading. While the tab and its screen are focused, page-left and
 * page-right input moves between pages, wrapping at both ends, and page numbers are reported to
 * the screen. MenuTab maps pages onto GameObjects, one or two per page, and calls onActivatePage
 * for each object it shows so subclasses can fill it.
 */
using UnityEngine;

public abstract class BaseMenuTab : BaseMonoBehaviour
{
	// Editor references:

	public MenuSprite iconNew;

	// External references:

	protected MenuScreenGallery screen;


	// Public accessors:

	public bool iconNewVisible
	{
		get { return iconNew.gameObject.activeSelf; }
		protected set { iconNew.gameObject.SetActive(value); }
	}


	public void onScreenAwake(MenuScreenGallery _screen)
	{
		screen = _screen;
		BtmGameProfile.onProfileLoaded += onProfileLoaded;
		initIconNew();
	}


	public void onScreenDestroy()
	{
		BtmGameProfile.onProfileLoaded -= onProfileLoaded;
	}


	public bool focused
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}


	public bool focusedInHierarchy
	{
		// A tab with no screen assigned counts as focused whenever it is itself active.
		get { return focused && (!screen || screen.focused); }
	}


	protected int currentPage;
	public int pageCount { get; protected set; }


	bool isAwake;

	protected virtual void Awake()
	{
		isAwake = true;

		// Without a profile the page is not filled yet; onProfileLoaded fills it later.
		if(BtmGameProfile.current != null)
			setPagesActive(currentPage, true);
	}

	void OnDestroy()
	{
		// Repeats onScreenDestroy's unsubscription; removing a handler that is no longer attached
		// has no effect in C#.
		BtmGameProfile.onProfileLoaded -= onProfileLoaded;
	}

	protected virtual void onProfileLoaded()
	{
		// Only update the active page if it was updated already.
		// This makes sure state is refreshed when profile loads,
		// but the current page will still be updated when needed.
		if(isAwake)
			setPagesActive(currentPage, true);

		initIconNew();
	}

	void OnEnable()
	{
		screen.setPageNumbers(currentPage, pageCount);
	}

	public virtual void initIconNew()
	{
		iconNewVisible = false;
	}

	void Update()
	{
		if(!focusedInHierarchy)
			return;

		if(pageCount == 0)
			return;

		if(Manager.action.pageLeft.isJustUp)
			goToPrevPage();
		else if(Manager.action.pageRight.isJustUp)
			goToNextPage();
	}

	public virtual bool checkInput()
	{
		return false;
	}

	public void goToPrevPage()
	{
		// Wraps around: with 3 pages, going back from page 0 lands on page 2.
		if(currentPage == 0)
			goToPage(pageCount - 1);
		else
			goToPage(currentPage - 1);
	}

	public void goToNextPage()
	{
		if(currentPage == pageCount - 1)
			goToPage(0);
		else
			goToPage(currentPage + 1);
	}

	void goToPage(int _newPage)
	{
		// With one page or none there is nowhere to move, so -1 is passed as the page number.
		if(pageCount <= 1)
		{
			screen.setPageNumbers(-1, pageCount);
			return;
		}

		setPagesActive(currentPage, false);
		currentPage = _newPage;
		setPagesActive(currentPage, true);

		Manager.feedback.play(screen.changePageFeedback, (BtmLevelScreen)null, Vector3.zero, null);
	}

	protected virtual void setPagesActive(int _iPage, bool _active)
	{
		screen.setPageNumbers(_iPage, pageCount);
	}
}

/// <summary>
/// A menu tab with a given number of pages.
/// </summary>
public class MenuTab : BaseMenuTab
{

// Mode:

public Mode mode;

public enum Mode
{
	OnePage,
	TwoPage
}

bool isTwoPage { get { return mode == Mode.TwoPage; } }

// Pages:

	public GameObject[] pages;

protected override void Awake()
{
	// In two-page mode, 5 objects give ceil(2.5) = 3 pages, and the last page shows only object 4.
	pageCount = isTwoPage ? Mathf.CeilToInt((float)pages.Length / 2) : pages.Length;

	foreach(GameObject page in pages)
		page.SetActive(false);

	base.Awake();
}

protected override void setPagesActive(int _iPage, bool _active)
{
	base.setPagesActive(_iPage, _active);

	if(pages.Length == 0)
	{
		return;
	}
	else if(isTwoPage)
	{
		// The bound checks cover an odd object count, where the last page has no second object.
		if(_iPage * 2 < pages.Length)
			setPageActive(_iPage * 2, _active);
		if(_iPage * 2 + 1 < pages.Length)
			setPageActive(_iPage * 2 + 1, _active);
	}
	else
	{
		if(_iPage < pages.Length)
			setPageActive(_iPage, _active);
	}
}

void setPageActive(int _iPage, bool _active)
{
	pages[_iPage].SetActive(_active);
	if(_active)
		onActivatePage(_iPage);
}

protected virtual void onActivatePage(int _iPage)
{
}

}
