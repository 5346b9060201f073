/*
 * Holds a status label and the up and down vote toggles.
 */
using UnityEngine;

public class UILevelVote : BaseMonoBehaviour
{
	public UILabel uiStatus;
	public UIToggle uiVoteUp;
	public UIToggle uiVoteDown;
}
