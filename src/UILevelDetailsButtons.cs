/*
 * Base for level-details button sets. setup stores the level and shows the set only when the level
 * is non-null. It then hides the error button and calls the subclass's setupLevel, but only for a
 * non-null level.
 */
using UnityEngine;

public abstract class UILevelDetailsButtons : BaseMonoBehaviour
{
	protected CommunityLevel level { get; private set; }

	public UILabel uiStatus;
	public ErrorButton buttonError;

	public void setup(CommunityLevel _level)
	{
		this.level = _level;

		this.showButtons(this.level != null);
		this.buttonError.hide();

		if (this.level != null)
			this.setupLevel();
	}

	protected void showButtons(bool _visible)
	{
		this.gameObject.SetActive(_visible);
	}

	protected abstract void setupLevel();
}
