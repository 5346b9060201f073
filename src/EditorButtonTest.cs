/*
 * Editor button that calls the editor's edit toggle with Test mode.
 */
using UnityEngine;

public class EditorButtonTest : IngameButton
{
	protected override void onButtonClicked()
	{
		BtmMain.Instance.Level.editor.ToggleEdit(BtmLevel.LevelMode.Test);
	}
}
