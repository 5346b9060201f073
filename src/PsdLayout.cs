/*
 * Scriptable asset holding a layout rect and its root element list.
 */
using UnityEngine;

public class PsdLayout : BaseScriptableObject
{
	public Rect rect;
	public PsdElementList elements;
}
