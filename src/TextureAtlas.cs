/*
 * An asset that holds source textures, packing options and the packed atlas. atlasRects holds one
 * rect per texture at the same index, and the indexer and contains look a texture up by its
 * position in textures.
 */
using UnityEngine;
using System;

[Serializable]
public class TextureAtlas : ScriptableObject
{
    public int          padding;
    public Texture2D[]  textures;
    public bool         premultiplyAlpha;
    public bool         additive;
    public bool         solidify;


    public Texture2D    atlas;
    public Rect[]       atlasRects;
    public int          maxAtlasSize = 2048;

    public Rect this[Texture2D tex]
    {
        get
        {
            // A texture not in the array gives -1 and an index exception, so check contains first.
            int i = Array.IndexOf(textures, tex);
            return atlasRects[i];
        }
    }

    public bool contains(Texture2D tex)
    {
        int i = Array.IndexOf(textures, tex);
        return i != -1;
    }

}
