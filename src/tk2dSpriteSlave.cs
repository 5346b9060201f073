/*
 * While a parent colour is set, each Update replaces this sprite's colour with one derived from
 * its own colour and the parent's combined alpha.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/tk2dSprite")]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[ExecuteInEditMode]
public class tk2dSpriteSlave : tk2dSprite
{
	/// <summary>
	/// Not serialized, so it stays null after loading until code assigns it.
	/// </summary>
	[System.NonSerialized] public BaseSlaveColor parentColor = null;
	public Color combinedColor { get { return parentColor!=null ? color.a((parentColor.combinedColor.a)) : color; } }

	protected override void Update() {
		if (parentColor != null) {
			color = combinedColor;
		}
		base.Update();
	}
}
