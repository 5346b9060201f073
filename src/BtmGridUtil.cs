using UnityEngine;

/// <summary>
/// Conversions between world positions, global cell ids, local (per screen) cell ids and screen ids.
/// A cell is one world unit: the cell (li, co) spans x in [co, co + 1) and y in [li, li + 1), so its
/// centre is (co + 0.5, li + 0.5) and lines grow upward with y. A screen covers FullScreenW x
/// FullScreenH cells (void border included): screen (sli, sco) starts at global cell
/// (sli * FullScreenH, sco * FullScreenW).
/// </summary>
public static class BtmGridUtil
{
	//////////
	public static void GetCellID(float _x, float _y, out int _li, out int _co)
	{
		_li = Mathf.FloorToInt(_y);
		_co = Mathf.FloorToInt(_x);
	}

	//////////
	public static void GetCellID(float _x, float _y, out BtmCellID _cellID)
	{
		_cellID.x = Mathf.FloorToInt(_x);
		_cellID.y = Mathf.FloorToInt(_y);
	}

	//////////
	public static void SnapToGrid(int _li, int _co, out float _x, out float _y)
	{
		_x = _co + 0.5f;
		_y = _li + 0.5f;
	}

	//////////
	public static void SnapToGrid(ref BtmCellID _cellID, out float _x, out float _y)
	{
		SnapToGrid(_cellID.y, _cellID.x, out _x, out _y);
	}

	//////////
	/// <summary>
	/// Moves a world position to the centre of the cell holding it.
	/// </summary>
	public static void SnapToGrid(ref float _x, ref float _y)
	{
		int li, co;
		GetCellID(_x, _y, out li, out co);
		SnapToGrid(li, co, out _x, out _y);
	}

	//////////
	public static void GetScreenIdFromGlobalCellID(BtmLevel _level, int _globalLi, int _globalCo, out int _screenLi, out int _screenCo)
	{
		_screenLi = _floorDiv(_globalLi, _level.FullScreenH);
		_screenCo = _floorDiv(_globalCo, _level.FullScreenW);
	}

	//////////
	public static void GlobalCellIDtoLocalCellID(BtmLevel _level, ref BtmCellID _cellID)
	{
		_cellID.x = _floorMod(_cellID.x, _level.FullScreenW);
		_cellID.y = _floorMod(_cellID.y, _level.FullScreenH);
	}

	//////////
	/// <summary>
	/// Column first, like the x/y of the cell id it fills.
	/// </summary>
	public static void GlobalCellIDtoLocalCellID(BtmLevel _level, int _globalCo, int _globalLi, out BtmCellID _localCellID)
	{
		_localCellID.x = _globalCo;
		_localCellID.y = _globalLi;
		GlobalCellIDtoLocalCellID(_level, ref _localCellID);
	}

	//////////
	public static void LocalCellIDtoGlobalCellID(BtmLevelScreen _screen, int _localLi, int _localCo, out int _globalLi, out int _globalCo)
	{
		BtmLevel level = _screen.Level;
		_globalLi = _localLi + _screen.ID.y * level.FullScreenH;
		_globalCo = _localCo + _screen.ID.x * level.FullScreenW;
	}

	//////////
	public static void LocalCellIDtoGlobalCellID(BtmLevelScreen _screen, ref BtmCellID _cellID)
	{
		LocalCellIDtoGlobalCellID(_screen, _cellID.y, _cellID.x, out _cellID.y, out _cellID.x);
	}

	//////////
	/// <summary>
	/// The box of a cell, as CollideWithLayer uses for the void edge.
	/// </summary>
	public static void GetCollideBounds(int _li, int _co, out Vector2 _min, out Vector2 _max)
	{
		_min = new Vector2(_co, _li);
		_max = new Vector2(_co + 1.0f, _li + 1.0f);
	}

	//////////
	/// <summary>
	/// Whether the global cell lies in the void border of its screen. With _bExcludeOutline the
	/// innermost border ring (the outline next to the playable area) does not count.
	/// </summary>
	public static bool IsBorderVoidAt(BtmLevel _level, int _globalLi, int _globalCo, bool _bExcludeOutline)
	{
		int li = _floorMod(_globalLi, _level.FullScreenH);
		int co = _floorMod(_globalCo, _level.FullScreenW);
		int voidH = _level.ScreenVoidHeight;
		int voidW = _level.ScreenVoidWidth;
		if (_bExcludeOutline)
		{
			voidH = Mathf.Max(0, voidH - 1);
			voidW = Mathf.Max(0, voidW - 1);
		}
		return li < voidH || li >= _level.FullScreenH - voidH || co < voidW || co >= _level.FullScreenW - voidW;
	}

	//////////
	private static int _floorDiv(int _value, int _size)
	{
		if (_size <= 0)
		{
			return 0;
		}
		int q = _value / _size;
		if (_value < 0 && q * _size != _value)
		{
			--q;
		}
		return q;
	}

	//////////
	private static int _floorMod(int _value, int _size)
	{
		if (_size <= 0)
		{
			return _value;
		}
		int r = _value % _size;
		return r < 0 ? r + _size : r;
	}
}
