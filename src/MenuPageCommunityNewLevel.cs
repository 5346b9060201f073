/*
 * Community page with title and description inputs, goal, screen size and skin popups, and a
 * create button.
 */
using UnityEngine;

public class MenuPageCommunityNewLevel : CommunityMenuPage
{
	public UIInput inputTitle;
	public UIInput inputDescription;

	public UIPopupList popupGoal;
	public UIPopupList popupScreenSize;
	public UIPopupList popupSkin;

	public UIButton buttonCreate;
}
