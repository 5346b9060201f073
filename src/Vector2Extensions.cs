using UnityEngine;

/// <summary>
/// Component-wise operations and rotations of 2D vectors. Angles are in radians.
/// </summary>
public static class Vector2Extensions
{
    //////////
    public static Vector2 mult(this Vector2 _a, Vector2 _b)
    {
        return new Vector2(_a.x * _b.x, _a.y * _b.y);
    }

    //////////
    public static Vector2 div(this Vector2 _a, Vector2 _b)
    {
        return new Vector2(_a.x / _b.x, _a.y / _b.y);
    }

    //////////
    /// <summary>
    /// The vector turned a quarter turn counter-clockwise.
    /// </summary>
    public static Vector2 perpendicular(this Vector2 _v)
    {
        return new Vector2(-_v.y, _v.x);
    }

    //////////
    public static Vector2 rotate(this Vector2 _v, float _angle)
    {
        return rotate(_v, Mathf.Cos(_angle), Mathf.Sin(_angle));
    }

    //////////
    /// <summary>
    /// Turns the point about _pivot by the angle whose cosine and sine are given.
    /// </summary>
    public static Vector2 rotateAround(this Vector2 _v, Vector2 _pivot, float _cos, float _sin)
    {
        return _pivot + rotate(_v - _pivot, _cos, _sin);
    }

    //////////
    private static Vector2 rotate(Vector2 _v, float _cos, float _sin)
    {
        return new Vector2(_v.x * _cos - _v.y * _sin, _v.x * _sin + _v.y * _cos);
    }
}
