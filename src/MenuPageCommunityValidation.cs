/*
 * Shows validation errors, one per line. OK force-loads the current level's community file in edit
 * mode under the editor-create context and then hides the community menu.
 */
using System;

using UnityEngine;

public class MenuPageCommunityValidation : CommunityMenuPage
{
	public UILabel labelErrors;
	public UIButton buttonOK;

	protected void Awake()
	{
		EventDelegate.Add(this.buttonOK.onClick, this.onButtonOK);
	}
	
	/// <summary>
	/// String.Join throws when _errors is null; an empty array leaves the label empty.
	/// </summary>
	public void setup(string[] _errors)
	{
		this.labelErrors.text = String.Join("\n", _errors);
	}

	private void onButtonOK()
	{
		BtmLevel level = BtmMain.Instance.Level;
		BtmMain.Instance.forceLoadLevel(level.file.community, BtmLevel.LevelMode.Edit, LevelContext.EditorCreate);
		Manager.communityMenu.hide();
	}
}
