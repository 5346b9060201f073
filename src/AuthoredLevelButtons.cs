/*
 * Level-details button set for a level the user authored, with edit, publish and delete buttons
 * and a publish confirmation dialog.
 */
using System;

using UnityEngine;

public class AuthoredLevelButtons : UILevelDetailsButtons
{
	public UIButton buttonEdit;

	public UIButton buttonPublish;
	public MenuPageCommunityDialog dialogPublish;

	public UIButton buttonDelete;

	protected override void setupLevel()
	{
		throw new NotImplementedException();
	}
}
