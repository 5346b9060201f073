// Stand-in for UIWidget (NGUI): the base of drawn widgets. It keeps its colour; a change marks it, and its next
// Update redraws it, which here means taking the values it shows (drawnColor) from its current state.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] protected Color mColor = Color.white;
	private bool m_changed = true;

	public virtual Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				MarkAsChanged();
			}
		}
	}

	// The colour shown since the last redraw.
	public Color drawnColor { get; private set; }

	public void MarkAsChanged()
	{
		m_changed = true;
	}

	public virtual void Update()
	{
		if (m_changed)
		{
			m_changed = false;
			redraw();
		}
	}

	protected virtual void redraw()
	{
		drawnColor = color;
	}
}
