/*
 * Editor button that opens the community menu at its edit-level page.
 */
using UnityEngine;

public class EditorButtonEditLevel : IngameButton
{
	protected override void onButtonClicked()
	{
		Manager.communityMenu.show(Manager.communityMenu.pageEditLevel);
	}
}
