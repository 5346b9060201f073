/*
 * Community page for a paged list of levels, with refresh, previous, next and return buttons and
 * nine items per page by default.
 */
using UnityEngine;

public class MenuPageCommunityEditor : CommunityMenuPage
{
	public UILevelList levelList;

	public UIButton buttonRefresh;

	public UILabel labelPageCount;

	public UIButton buttonPreviousPage;

	public UIButton buttonNextPage;

	public int itemsPerPage = 9;

	public UIButton buttonReturn;
}
