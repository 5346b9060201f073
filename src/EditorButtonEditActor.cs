/*
 * Editor button that hides the community menu and toggles the editor's tweak mode on click. Each
 * frame in edit mode it shows the on or off icon according to whether the cursor can tweak.
 */
using UnityEngine;

public class EditorButtonEditActor : IngameButton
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
		BtmMain.Instance.Level.editor.ToggleTweak();
	}

	protected override void Update()
	{
		base.Update();

		BtmLevel level = BtmMain.Instance.Level;
		if (level == null)
			return;

		if (!level.IsInEditMode())
			return;

		bool canTweak = level.editor.Controller.Cursor.CanTweak;
		this.IconOn.gameObject.SetActive(canTweak);
		this.IconOff.gameObject.SetActive(!canTweak);
	}
}
