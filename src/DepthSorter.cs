using UnityEngine;

/// <summary>
/// Gives the z of things drawn on the level from their layer and their cell inside their screen:
/// cells higher up sit further back, and on one line cells further right sit further back, so the
/// lower and left neighbours are drawn over them. On the physics layer depths run from 0
/// (bottom-left cell) to GetMaxZ() (top-right cell); the player layer sorts just in front of the
/// cell it is on, the background layer behind every cell and the foreground layer in front.
/// </summary>
public class DepthSorter
{
	/// <summary>
	/// Depth span of a screen; the void's fixed front and back depths lie outside it.
	/// </summary>
	public const float DepthRange = 8.0f;

	protected static int	s_screenW = BtmLevel.DefaultScreenBlockWidth;
	protected static int	s_screenH = BtmLevel.DefaultScreenBlockHeight;

	protected BtmMain		m_main = null;

	//////////
	public DepthSorter(BtmMain _main)
	{
		m_main = _main;
		ChangeScreenSize(BtmLevel.DefaultScreenBlockWidth, BtmLevel.DefaultScreenBlockHeight);
	}

	//////////
	/// <summary>
	/// Sets the full screen size (void border included) that depths are spread over.
	/// </summary>
	public static void ChangeScreenSize(int _fullScreenW, int _fullScreenH)
	{
		s_screenW = Mathf.Max(1, _fullScreenW);
		s_screenH = Mathf.Max(1, _fullScreenH);
	}

	//////////
	public static float GetMaxZ()
	{
		return DepthRange;
	}

	//////////
	/// <summary>
	/// Writes the depth of the cell at (_position.x + _offsetX, _position.y + _offsetY) on layer
	/// _layer (a BtmLayer.eBtmLayerType) into _position.z.
	/// </summary>
	public static void ComputeDepth(int _layer, ref Vector3 _position, float _offsetX, float _offsetY)
	{
		float cellX = _position.x + _offsetX;
		float cellY = _position.y + _offsetY;

		// Position inside its screen, so every screen uses the same depth span.
		float localX = cellX - Mathf.Floor(cellX / s_screenW) * s_screenW;
		float localY = cellY - Mathf.Floor(cellY / s_screenH) * s_screenH;

		float lineStep = DepthRange / s_screenH;
		float columnStep = lineStep / s_screenW;

		float z = localY * lineStep + localX * columnStep;
		switch ((BtmLayer.eBtmLayerType)_layer)
		{
			case BtmLayer.eBtmLayerType.BLT_Player:
				z -= columnStep * 0.5f;
				break;
			case BtmLayer.eBtmLayerType.BLT_Background1:
				z += DepthRange;
				break;
			case BtmLayer.eBtmLayerType.BLT_Foreground1:
				z -= DepthRange;
				break;
		}
		_position.z = z;
	}
}
