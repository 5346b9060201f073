using UnityEngine;

/// <summary>
/// Controls a UILabel on non-screen layer.
/// </summary>
[ExecuteInEditMode]
public class MenuLabel : BaseMenuElement
{
	public UILabelSlave label;

	protected override void Awake()
	{
		base.Awake();
		// Coloring is left to the label, which reads this element as its color parent; here only
		// its active state is switched.
		label.parentColor = this; // tell the label that its color parent is our master color
	}

	protected override void updateColor()
	{
		if (disableGameObject)
		{
			var enabled = combinedColor.a > 0.000001f;
			label.gameObject.SetActive(enabled);
		}
	}
}
