using UnityEngine;

/// <summary>
/// Colour constants and copies with some channels replaced.
/// </summary>
public static class ColorExt
{
    public static readonly Color zero = new Color(0f, 0f, 0f, 0f);

    //////////
    public static Color rgb(this Color _color, float _r, float _g, float _b)
    {
        return new Color(_r, _g, _b, _color.a);
    }

    //////////
    public static Color a(this Color _color, float _a)
    {
        return new Color(_color.r, _color.g, _color.b, _a);
    }
}
