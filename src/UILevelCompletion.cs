/*
 * Holds the sprites and the bar sprite used for level completion.
 */
using UnityEngine;

public class UILevelCompletion : BaseMonoBehaviour
{
	public UISprite[] uiSprites;
	public UISprite uiSpriteBar;
}
