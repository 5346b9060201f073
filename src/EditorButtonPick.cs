/*
 * Editor button that hides the community menu and toggles the editor's pick mode on click. Each
 * frame in edit mode it shows the on or off icon according to whether the cursor can pick.
 */
using UnityEngine;

public class EditorButtonPick : IngameButton
{
	public MenuSprite IconOn;
	public MenuSprite IconOff;

	protected override void Awake()
	{
		base.Awake();

		// Both icons start hidden and stay hidden until a level is in edit mode, because Update
		// returns before that.
		this.IconOn.gameObject.SetActive(false);
		this.IconOff.gameObject.SetActive(false);
	}

	protected override void onButtonClicked()
	{
		Manager.communityMenu.hide();
		BtmMain.Instance.Level.editor.TogglePick();
	}

	protected override void Update()
	{
		base.Update();

		BtmLevel level = BtmMain.Instance.Level;
		if (level == null)
			return;

		if (!level.IsInEditMode())
			return;

		bool pickEnabled = level.editor.Controller.Cursor.CanPick;
		this.IconOn.gameObject.SetActive(pickEnabled);
		this.IconOff.gameObject.SetActive(!pickEnabled);
	}
}
