/*
 * Serializable 2D Bezier control point: a position plus a tangent offset.
 */
using UnityEngine;

[System.Serializable]
public class BezierNode2
{
    public Vector2 pos;
    public Vector2 tan;

    public BezierNode2() {}
    public BezierNode2( Vector2 _pos, Vector2 _tan )
    {
        pos = _pos;
        tan = _tan;
    }
}
