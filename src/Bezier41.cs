using System;

/// <summary>
/// A cubic Bezier curve of one value, from p0 to p3 with control values p1 and p2.
/// </summary>
[Serializable]
public struct Bezier41
{
    public float p0;
    public float p1;
    public float p2;
    public float p3;

    //////////
    public Bezier41(float _p0, float _p1, float _p2, float _p3)
    {
        p0 = _p0;
        p1 = _p1;
        p2 = _p2;
        p3 = _p3;
    }

    //////////
    public float getPos(float _t)
    {
        float u = 1f - _t;
        return u * u * u * p0 + 3f * u * u * _t * p1 + 3f * u * _t * _t * p2 + _t * _t * _t * p3;
    }
}
