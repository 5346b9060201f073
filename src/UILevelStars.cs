/*
 * Holds a status label and star sprites, with five as the maximum star count.
 */
using UnityEngine;

public class UILevelStars : BaseMonoBehaviour
{
	private const int maxStarCount = 5;

	public UILabel uiStatus;
	public UISprite[] uiStars;
}
