using UnityEngine;

/// <summary>
/// Destruction of material instances, and the alpha texture of the game's two-texture shaders.
/// </summary>
public static class MaterialUtility
{
    private const string AlphaTextureProperty = "_AlphaTex";

    //////////
    /// <summary>
    /// Destroys the material instance, at once outside play mode, and clears the reference.
    /// </summary>
    public static void destroy(ref Material _material)
    {
        if (_material != null)
        {
            if (Application.isPlaying)
            {
                Object.Destroy(_material);
            }
            else
            {
                Object.DestroyImmediate(_material);
            }
        }
        _material = null;
    }

    //////////
    /// <summary>
    /// The separate alpha texture, or null when the material has none.
    /// </summary>
    public static Texture mainAlphaTexture(this Material _material)
    {
        return _material.HasProperty(AlphaTextureProperty) ? _material.GetTexture(AlphaTextureProperty) : null;
    }

    //////////
    public static void mainAlphaTexture(this Material _material, Texture _texture)
    {
        _material.SetTexture(AlphaTextureProperty, _texture);
    }
}
