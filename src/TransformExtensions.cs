/*
 * Reads or writes one part of a Transform for 2D use: each setter copies the current vector,
 * changes one component and writes it back, so the other components, z included, keep their
 * values. Angles go in and out in radians and are stored as the z Euler angle in degrees. Of the
 * setters, only positionY works in world space. The two destroy methods empty a hierarchy, either
 * at the end of the frame or at once.
 */
using UnityEngine;

/// <summary>
/// Transform helpers for 2D placement and hierarchy. Angles are in radians, about the z axis.
/// </summary>
public static class TransformExtensions
{
    //////////
    public static float localAngle(this Transform _transform)
    {
        // Unity reports Euler angles in degrees normalised to 0..360, so a transform set to -π/2
        // reads back as about 4.71, not -1.57.
        return _transform.localEulerAngles.z * Mathf.Deg2Rad;
    }

    //////////
    public static void localAngle(this Transform _transform, float _angle)
    {
        Vector3 euler = _transform.localEulerAngles;
        euler.z = _angle * Mathf.Rad2Deg;
        _transform.localEulerAngles = euler;
    }

    //////////
    public static Vector2 localPosition2d(this Transform _transform)
    {
        Vector3 position = _transform.localPosition;
        return new Vector2(position.x, position.y);
    }

    //////////
    public static void localPosition2d(this Transform _transform, Vector2 _position)
    {
        _transform.localPosition = new Vector3(_position.x, _position.y, _transform.localPosition.z);
    }

    //////////
    public static void localScale2d(this Transform _transform, Vector2 _scale)
    {
        _transform.localScale = new Vector3(_scale.x, _scale.y, _transform.localScale.z);
    }

    //////////
    public static void localScaleX(this Transform _transform, float _x)
    {
        Vector3 scale = _transform.localScale;
        scale.x = _x;
        _transform.localScale = scale;
    }

    //////////
    public static float localScaleY(this Transform _transform)
    {
        return _transform.localScale.y;
    }

    //////////
    public static void positionY(this Transform _transform, float _y)
    {
        Vector3 position = _transform.position;
        position.y = _y;
        _transform.position = position;
    }

    //////////
    /// <summary>
    /// Reparents keeping the local position, rotation and scale values.
    /// </summary>
    public static void setParent(this Transform _transform, Transform _parent)
    {
        // With worldPositionStays false the local values are kept, so the object moves in the
        // world along with its new parent: a local position of (1, 0) stays (1, 0) from the new
        // parent.
        _transform.SetParent(_parent, false);
    }

    //////////
    public static void setLocalIdentity(this Transform _transform)
    {
        _transform.localPosition = Vector3.zero;
        _transform.localRotation = Quaternion.identity;
        _transform.localScale = Vector3.one;
    }

    //////////
    /// <summary>
    /// Destroys every child object at the end of the frame.
    /// </summary>
    public static void destroyChildren(this Transform _transform)
    {
        for (int i = _transform.childCount - 1; i >= 0; --i)
        {
            // Destroy only marks the child, which stays counted until the end of the frame, so the
            // index range stays valid for the whole loop.
            Object.Destroy(_transform.GetChild(i).gameObject);
        }
    }

    //////////
    /// <summary>
    /// Destroys every child object at once.
    /// </summary>
    public static void destroyChildrenImmediate(this Transform _transform)
    {
        for (int i = _transform.childCount - 1; i >= 0; --i)
        {
            // DestroyImmediate removes the child at once, so counting down keeps the remaining
            // indices valid. Counting up with three children would destroy the first, shift the
            // second to index 0 and then skip it.
            Object.DestroyImmediate(_transform.GetChild(i).gameObject);
        }
    }
}
