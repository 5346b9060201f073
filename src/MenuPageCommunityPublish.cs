/*
 * Community page for publishing a level. It holds the level, a goal label, title, description and
 * change-description inputs, publish and cancel buttons, a post-publish dialog, feedback and an
 * error button.
 */
using UnityEngine;

public class MenuPageCommunityPublish : CommunityMenuPage
{
	public CommunityLevel level;

	public UILabel labelGoal;

	public UIInput inputTitle;
	public UIInput inputDescription;

	public GameObject fieldChangeDescription;
	public UIInput inputChangeDescription;

	public UIButton buttonPublish;
	public UIButton buttonCancel;

	public MenuPageCommunityPostPublish dialogPostPublish;

	public GameObject publishFeedback;

	public ErrorButton buttonError;
}
