/*
 * Hides the community menu when NGUI sends this object an OnClick message.
 */
using UnityEngine;

public class ButtonCloseMenu : BaseMonoBehaviour
{
	protected void OnClick()
	{
		Manager.communityMenu.hide();
	}
}
