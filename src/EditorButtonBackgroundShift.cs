/*
 * Editor button that cycles the level background forward by one when a level is loaded.
 */
using UnityEngine;

public class EditorButtonBackgroundShift : IngameButton
{
	protected override void onButtonClicked()
	{
		BtmLevel level = BtmMain.Instance.Level;

		if (level != null)
			level.editor.CycleBackground(1);
	}
}
