using System;
using UnityEngine;

/// <summary>
/// A cubic Bezier curve in 2D, from p0 to p3 with control points p1 and p2.
/// </summary>
[Serializable]
public struct Bezier4
{
    public Vector2 p0;
    public Vector2 p1;
    public Vector2 p2;
    public Vector2 p3;

    //////////
    public Bezier4(Vector2 _p0, Vector2 _p1, Vector2 _p2, Vector2 _p3)
    {
        p0 = _p0;
        p1 = _p1;
        p2 = _p2;
        p3 = _p3;
    }

    //////////
    public Vector2 getPos(float _t)
    {
        float u = 1f - _t;
        return (u * u * u) * p0 + (3f * u * u * _t) * p1 + (3f * u * _t * _t) * p2 + (_t * _t * _t) * p3;
    }

    //////////
    /// <summary>
    /// The derivative at _t, pointing along the curve; not normalized.
    /// </summary>
    public Vector2 getTangent(float _t)
    {
        float u = 1f - _t;
        return (3f * u * u) * (p1 - p0) + (6f * u * _t) * (p2 - p1) + (3f * _t * _t) * (p3 - p2);
    }
}
