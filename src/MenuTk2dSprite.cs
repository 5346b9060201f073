/*
 * Does what MenuSprite does for a tk2dSpriteSlave: sets this element as its parent color and
 * deactivates it when the combined alpha is effectively zero.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MenuTk2dSprite : BaseMenuElement
{

// Editor references:

public tk2dSpriteSlave sprite;

protected override void Awake()
{
	base.Awake();
	sprite.parentColor = this;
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
