/*
 * Mutable integer 2D coordinate; as a struct, each copy is independent.
 */
using UnityEngine;

public struct Point2
{
    public int x;
    public int y;

    public bool isEqual(int _x, int _y)
    {
        return x == _x && y == _y;
    }

    public void set(int _x, int _y)
    {
        x = _x;
        y = _y;
    }

    private static Point2 _zero = new Point2(0, 0);
    /// <summary>
    /// Returns a copy, so callers can't alter the shared (0, 0) value.
    /// </summary>
    public static Point2 zero { get { return _zero; } }

    public Point2(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}
