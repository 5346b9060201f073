/*
 * Asset pairing an integer table with a BtmLayerPalette reference.
 */
using UnityEngine;

public class BtmBlockPaletteIndexer : ScriptableObject
{
    public int[] indexer                          = null;
    public BtmLayerPalette visibilityHelper       = null;
}
