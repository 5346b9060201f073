/*
 * Editor button that opens the community menu at its main page.
 */
using UnityEngine;

public class EditorButtonMenu : IngameButton
{
	protected override void onButtonClicked()
	{
		Manager.communityMenu.show(Manager.communityMenu.pageMain);
	}
}
