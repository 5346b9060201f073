/*
 * Editor button that toggles the minimap of a loaded level on click. Each frame in edit mode it
 * shows the on or off icon matching the minimap's visibility.
 */
using UnityEngine;

public class EditorButtonMinimap : IngameButton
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
		BtmLevel level = BtmMain.Instance.Level;

		if (level != null)
			level.editor.ToggleMinimap();
	}

	protected override void Update()
	{
		base.Update();

		BtmLevel level = BtmMain.Instance.Level;
		if (level == null)
			return;

		if (!level.IsInEditMode())
			return;

		bool minimapVisiblity = level.editor.MinimapVisible;
		this.IconOn.gameObject.SetActive(minimapVisiblity);
		this.IconOff.gameObject.SetActive(!minimapVisiblity);
	}
}
