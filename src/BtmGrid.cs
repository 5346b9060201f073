using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A lines x columns grid of references (line first, as li/co). Reads outside the grid give null, so
/// neighbour lookups at a border need no test; enumerating yields the occupied cells.
/// </summary>
public class BtmGrid<T> : IEnumerable<T> where T : class
{
	protected T[,] m_cells;
	protected int m_lineCount;
	protected int m_columnCount;

	//////////
	public BtmGrid(int _lineCount, int _columnCount)
	{
		m_lineCount = _lineCount;
		m_columnCount = _columnCount;
		m_cells = new T[_lineCount, _columnCount];
	}

	//////////
	public int LineCount
	{
		get { return m_lineCount; }
	}

	//////////
	public int ColumnCount
	{
		get { return m_columnCount; }
	}

	//////////
	protected bool IsInside(int _li, int _co)
	{
		return _li >= 0 && _co >= 0 && _li < m_lineCount && _co < m_columnCount;
	}

	//////////
	public T GetElemAt(int _li, int _co)
	{
		return IsInside(_li, _co) ? m_cells[_li, _co] : null;
	}

	//////////
	public T GetElemAtSafe(int _li, int _co)
	{
		return GetElemAt(_li, _co);
	}

	//////////
	public void SetElemAt(T _elem, int _li, int _co)
	{
		if (IsInside(_li, _co))
		{
			m_cells[_li, _co] = _elem;
		}
	}

	//////////
	public void Register(T _elem, int _li, int _co)
	{
		SetElemAt(_elem, _li, _co);
	}

	//////////
	/// <summary>
	/// Empties the cell only when it still holds this element, so an element that another one
	/// replaced cannot clear its successor.
	/// </summary>
	public bool Unregister(T _elem, int _li, int _co)
	{
		if (IsInside(_li, _co) && object.ReferenceEquals(m_cells[_li, _co], _elem))
		{
			m_cells[_li, _co] = null;
			return true;
		}
		return false;
	}

	//////////
	/// <summary>
	/// Empties every cell holding the element (an element may cover many cells).
	/// </summary>
	public int UnregisterBruteForce(T _elem)
	{
		int count = 0;
		for (int li = 0; li < m_lineCount; ++li)
		{
			for (int co = 0; co < m_columnCount; ++co)
			{
				if (object.ReferenceEquals(m_cells[li, co], _elem))
				{
					m_cells[li, co] = null;
					++count;
				}
			}
		}
		return count;
	}

	//////////
	/// <summary>
	/// Moves every element by (_dli, _dco); elements pushed past the far border are dropped.
	/// </summary>
	public void ShiftElem(int _dli, int _dco)
	{
		T[,] shifted = new T[m_lineCount, m_columnCount];
		for (int li = 0; li < m_lineCount; ++li)
		{
			for (int co = 0; co < m_columnCount; ++co)
			{
				int nli = li + _dli;
				int nco = co + _dco;
				if (IsInside(nli, nco))
				{
					shifted[nli, nco] = m_cells[li, co];
				}
			}
		}
		m_cells = shifted;
	}

	//////////
	public IEnumerator<T> GetEnumerator()
	{
		for (int li = 0; li < m_lineCount; ++li)
		{
			for (int co = 0; co < m_columnCount; ++co)
			{
				T elem = m_cells[li, co];
				if (elem != null)
				{
					yield return elem;
				}
			}
		}
	}

	//////////
	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
