/*
 * Wires the button so that a click shows the target community menu page, or goes back one page
 * when no target page is assigned.
 */
using UnityEngine;

public class ButtonChangeMenuPage : BaseMonoBehaviour
{
	public CommunityMenuPage targetPage;
	public UIButton button;

	protected void Awake()
	{
		EventDelegate.Add(this.button.onClick, delegate
		{
			if (this.targetPage)
				Manager.communityMenu.show(this.targetPage);
			else
				Manager.communityMenu.back();
		});
	}
}
