/*
 * Community page with labels for an error message and its result.
 */
using UnityEngine;

public class MenuPageCommunityError : CommunityMenuPage
{
	public UILabel labelMessage;
	public UILabel labelResult;
}
