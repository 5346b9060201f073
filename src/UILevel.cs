/*
 * List entry for one community level, with a select button, title and status labels, and star,
 * vote and completion widgets. Its level can only be set from inside the class.
 */
using UnityEngine;

public class UILevel : BaseMonoBehaviour
{
	public CommunityLevel level { get; private set; }
	
	public UIButton buttonSelect;
	public UILabel uiTitle;
	
	public UILabel uiStatus;

	public UILevelStars uiStars;
	public UILevelVote uiVote;
	public UILevelCompletion uiCompletion;
}
