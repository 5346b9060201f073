/*
 * Community page for editing an actor, with a label and OK, cancel and default buttons.
 */
using UnityEngine;

public class MenuPageCommunityEditActor : CommunityMenuPage
{
	public UILabel label;
	public UIButton buttonOK;
	public UIButton buttonCancel;
	public UIButton buttonDefault;

	public void setup(ActorBase _target)
	{
	}
}
