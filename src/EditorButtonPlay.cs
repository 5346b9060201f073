/*
 * Editor button that calls the editor's edit toggle with Play mode.
 */
using UnityEngine;

public class EditorButtonPlay : IngameButton
{
	protected override void onButtonClicked()
	{
		BtmMain.Instance.Level.editor.ToggleEdit(BtmLevel.LevelMode.Play);
	}
}
