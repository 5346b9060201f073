/*
 * Community main page holding separate root objects for the available, error and in-game states.
 */
using UnityEngine;

public class MenuPageCommunityMain : CommunityMenuPage
{
	public GameObject availableRoot;
	public GameObject errorRoot;
	public GameObject ingameRoot;
}
