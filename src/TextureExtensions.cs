using UnityEngine;

/// <summary>
/// Texture size helpers.
/// </summary>
public static class TextureExtensions
{
    //////////
    /// <summary>
    /// Width over height, e.g. 1.5 for a 300x200 texture.
    /// </summary>
    public static float ratio(this Texture _texture)
    {
        return (float)_texture.width / _texture.height;
    }
}
