/*
 * Level-details button set for a subscribed level, with play, view and delete buttons, a loading
 * object, and star and vote widgets.
 */
using UnityEngine;

public class SubscribedLevelButtons : UILevelDetailsButtons
{
	public UIButton buttonPlay;
	public UIButton buttonView;
	public UIButton buttonDelete;

	public GameObject uiLevelLoading;
	public UILevelStars uiStars;
	public UILevelVote uiVote;

    protected override void setupLevel()
    {
    }
}
