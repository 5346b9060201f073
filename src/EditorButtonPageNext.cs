/*
 * Editor button that shifts the cursor to the next actor page, but only while a level is in edit
 * mode.
 */
using UnityEngine;

public class EditorButtonPageNext : IngameButton
{
	protected override void onButtonClicked()
	{
		BtmLevel level = BtmMain.Instance.Level;
		if (level != null && level.IsInEditMode())
			level.editor.Controller.Cursor.ShiftActorPage(true);
	}
}
