using UnityEngine;

/// <summary>
/// The in-game HUD frame: the border, in cells, kept visible around the playable area (the void
/// outline ring next to it, where the HUD overlays sit), and the watch on the window size that
/// re-fits the view when the window changes.
/// </summary>
public class BtmHud
{
	public const float DefaultBorderWidth = 1.0f;
	public const float DefaultBorderHeight = 1.0f;

	protected BtmMain	m_main = null;
	protected BtmCamera	m_camera = null;

	protected float		m_borderWidth = DefaultBorderWidth;
	protected float		m_borderHeight = DefaultBorderHeight;

	//////////
	public BtmHud(BtmMain _main, BtmCamera _camera)
	{
		m_main = _main;
		m_camera = _camera;
	}

	//////////
	/// <summary>
	/// Cells shown on the left and on the right of the playable area.
	/// </summary>
	public float BorderWidth
	{
		get { return m_borderWidth; }
		set
		{
			m_borderWidth = Mathf.Max(0.0f, value);
			_refit();
		}
	}

	//////////
	/// <summary>
	/// Cells shown below and above the playable area.
	/// </summary>
	public float BorderHeight
	{
		get { return m_borderHeight; }
		set
		{
			m_borderHeight = Mathf.Max(0.0f, value);
			_refit();
		}
	}

	//////////
	public void Update()
	{
		if (m_camera != null && m_camera.ViewSizeChanged)
		{
			_refit();
		}
	}

	//////////
	protected void _refit()
	{
		if (m_camera != null)
		{
			m_camera.AdjustSize(this, m_camera.PlayableW, m_camera.PlayableH);
		}
	}
}
