/*
 * Editor button that asks the screenshot manager for a level screenshot.
 */
using UnityEngine;

public class EditorButtonTakeScreenshot : IngameButton
{
	protected override void onButtonClicked()
	{
		Manager.screenshot.TakeLevelScreenshot();
	}
}
