using System;

using UnityEngine;

/// <summary>
/// Reusable confirmation dialog page. setup stores an OK action and an optional cancel action, and
/// Awake wires the two buttons to handlers. Each handler can go back one menu page and then invokes
/// its stored action.
/// </summary>
public class MenuPageCommunityDialog : CommunityMenuPage
{
	public UIButton buttonOK;
	public UIButton buttonCancel;

	public bool goBackOnOK;
	public bool goBackOnCancel = true;

	private Action callbackOK;
	private Action callbackCancel;

	protected void Awake()
	{
		EventDelegate.Add(this.buttonOK.onClick, this.onButtonOK);
		EventDelegate.Add(this.buttonCancel.onClick, this.onButtonCancel);
	}

	/// <summary>
	/// The OK action is invoked without a check, so one must be given before OK is pressed. The
	/// cancel action may be left null and is then skipped.
	/// </summary>
	public void setup(Action _callbackOK, Action _callbackCancel = null)
	{
		this.callbackOK = _callbackOK;
		this.callbackCancel = _callbackCancel;
	}

	private void onButtonOK()
	{
		// Going back happens before the callback runs, and goBackOnOK defaults to false while
		// goBackOnCancel defaults to true.
		if (this.goBackOnOK)
			Manager.communityMenu.back();

		this.callbackOK();
	}

	private void onButtonCancel()
	{
		if (this.goBackOnCancel)
			Manager.communityMenu.back();

		if (this.callbackCancel != null)
			this.callbackCancel();
	}
}
