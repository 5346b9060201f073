using UnityEngine;

/// <summary>
/// Conversions between world space and GUI space, whose y runs down from the top of the screen.
/// </summary>
public static class CameraExtensions
{
    //////////
    public static Rect worldToGUIRect(this Camera _camera, Rect _worldRect)
    {
        Vector3 min = _camera.WorldToScreenPoint(new Vector3(_worldRect.xMin, _worldRect.yMin, 0f));
        Vector3 max = _camera.WorldToScreenPoint(new Vector3(_worldRect.xMax, _worldRect.yMax, 0f));
        min.y = Screen.height - min.y;
        max.y = Screen.height - max.y;
        return RectExtensions.fromMinMax(min, max);
    }
}
