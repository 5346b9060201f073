/*
 * Community page shown after publishing, with view and cancel buttons.
 */
using UnityEngine;

public class MenuPageCommunityPostPublish : CommunityMenuPage
{
	public UIButton buttonView;
	public UIButton buttonCancel;
}
