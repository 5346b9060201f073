using UnityEngine;

/// <summary>
/// Used to show robots in the menu.
/// </summary>
[ExecuteInEditMode]
public class MenuActor : BaseMenuElement
{
	public ActorBase actor;

	private tk2dSprite[] sprites;



	protected override void Awake()
	{
		// base.Awake is not called, so the parent is looked up directly before the sprites are
		// collected.
		findParentColor();
		sprites = actor.getComponentsInChildren<tk2dSprite>(true);
	}

	protected override void updateColor()
	{
		var color = combinedColor;

		// Update sprite.
		var enabled = color.a > 0.000001f;
		// At near-zero alpha the sprites keep their last color; the object is only deactivated
		// when disableGameObject is set.
		if (enabled)
			applyColor(color);

		// Enable/disable game object.
		if (disableGameObject)
			actor.gameObject.SetActive(enabled);
	}

	private void applyColor(Color _combinedColor)
	{
		for (var i = 0; i < sprites.Length; i++)
		{
			var sprite = sprites[i];
			sprite.color = _combinedColor;
		}
	}
}
