// Stand-in for UIPanel (NGUI): the panel that draws a group of widgets; it keeps the alpha they are drawn with.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] private float mAlpha = 1f;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}
