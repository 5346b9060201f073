/*
 * Editor button with an inspector-set url string and an empty click override.
 */
using UnityEngine;

public class EditorButtonHelp : IngameButton
{
	public string url;

	protected override void onButtonClicked()
	{
	}
}
