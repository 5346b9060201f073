using UnityEngine;

/// <summary>
/// Float helpers that Mathf lacks.
/// </summary>
public static class MathfExt
{
    //////////
    /// <summary>
    /// Smoothstep of a ratio in [0, 1]: slow at both ends, e.g. 0.25 gives 0.15625.
    /// </summary>
    public static float Smooth(float _t)
    {
        return _t * _t * (3f - 2f * _t);
    }

    //////////
    public static bool approx(this float _value, float _other, float _epsilon)
    {
        return Mathf.Abs(_value - _other) <= _epsilon;
    }
}
