/*
 * Community page holding the level title label, the delete and cancel buttons, delete feedback and
 * an error button.
 */
using UnityEngine;

public class MenuPageCommunityDelete : CommunityMenuPage
{
 	public UILabel levelTitle;
 	public UIButton buttonDelete;
 	public UIButton buttonCancel;
 	public GameObject deleteFeedback;

 	public ErrorButton buttonError;
}
