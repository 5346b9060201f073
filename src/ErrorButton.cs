/*
 * Error button holder whose hide deactivates its whole game object.
 */
using UnityEngine;

public class ErrorButton : BaseMonoBehaviour
{
	public UIButton button;

	public void hide()
	{
		this.gameObject.SetActive(false);
	}
}
