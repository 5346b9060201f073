using UnityEngine;

/// <summary>
/// Rect corners and construction from corners.
/// </summary>
public static class RectExtensions
{
    //////////
    /// <summary>
    /// The rect spanning two corners given in any order.
    /// </summary>
    public static Rect fromMinMax(Vector2 _min, Vector2 _max)
    {
        return Rect.MinMaxRect(Mathf.Min(_min.x, _max.x), Mathf.Min(_min.y, _max.y), Mathf.Max(_min.x, _max.x), Mathf.Max(_min.y, _max.y));
    }

    //////////
    public static Vector2 xMinYMin(this Rect _rect)
    {
        return new Vector2(_rect.xMin, _rect.yMin);
    }

    //////////
    public static Vector2 xMaxYMax(this Rect _rect)
    {
        return new Vector2(_rect.xMax, _rect.yMax);
    }
}
