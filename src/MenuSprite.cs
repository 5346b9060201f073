/*
 * Links a PlaneXY sprite to this element's color, and deactivates the sprite when its combined
 * alpha is effectively zero.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MenuSprite : BaseMenuElement
{

// Editor references:

public PlaneXY sprite;

protected override void Awake()
{
	base.Awake();
	setParentColor(sprite, this);
}

protected override void updateColor()
{
	if(disableGameObject)
	{
		bool visible = combinedColor.a > 1e-06f;
		sprite.gameObject.SetActive(visible);
	}
}

}
