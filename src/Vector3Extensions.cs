using UnityEngine;

/// <summary>
/// Component-wise operations of 3D vectors.
/// </summary>
public static class Vector3Extensions
{
    //////////
    public static Vector3 mult(this Vector3 _a, Vector3 _b)
    {
        return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z);
    }
}
