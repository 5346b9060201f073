/*
 * Editor button that shifts the cursor to the previous actor page, but only while a level is in
 * edit mode.
 */
using UnityEngine;

public class EditorButtonPagePrevious : IngameButton
{
	protected override void onButtonClicked()
	{
		BtmLevel level = BtmMain.Instance.Level;
		if (level != null && level.IsInEditMode())
			level.editor.Controller.Cursor.ShiftActorPage(false);
	}
}
