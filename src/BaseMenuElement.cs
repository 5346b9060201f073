/*
 * Menu element that refreshes its color from the base class every frame.
 */
using UnityEngine;

public abstract class BaseMenuElement:BaseSlaveColor {
	
	public bool disableGameObject = true;
	
	protected void Update()
	{
		updateColor();
	}
}
