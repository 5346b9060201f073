using System;

/// <summary>
/// A list of fixed capacity: once full, each add drops the oldest item. Index 0 is the oldest item
/// kept.
/// </summary>
public class CircularList<T>
{
    private readonly T[] m_items;
    private int m_start;
    private int m_count;

    //////////
    public CircularList(int _capacity)
    {
        if (_capacity < 1)
        {
            throw new ArgumentOutOfRangeException("_capacity");
        }
        m_items = new T[_capacity];
    }

    //////////
    public int Count
    {
        get { return m_count; }
    }

    //////////
    public T this[int _index]
    {
        get { return m_items[slot(_index)]; }
    }

    //////////
    public void add(T _item)
    {
        if (m_count < m_items.Length)
        {
            m_items[(m_start + m_count) % m_items.Length] = _item;
            ++m_count;
        }
        else
        {
            // Full: the new item takes the oldest one's slot and the start moves on.
            m_items[m_start] = _item;
            m_start = (m_start + 1) % m_items.Length;
        }
    }

    //////////
    /// <summary>
    /// Keeps the first _count items and drops the newer ones.
    /// </summary>
    public void truncate(int _count)
    {
        if (_count < 0 || _count > m_count)
        {
            throw new ArgumentOutOfRangeException("_count");
        }
        for (int i = _count; i < m_count; ++i)
        {
            m_items[slot(i)] = default(T);
        }
        m_count = _count;
    }

    //////////
    private int slot(int _index)
    {
        if (_index < 0 || _index >= m_count)
        {
            throw new ArgumentOutOfRangeException("_index");
        }
        return (m_start + _index) % m_items.Length;
    }
}
