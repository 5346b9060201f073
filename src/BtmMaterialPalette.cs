/*
 * Answers behaviour questions per material. Each method turns the eMaterial into its integer slot,
 * fetches that BtmMaterialPaletteItem through the inherited GetItem and returns one of its flags.
 * The methods share no state beyond the inherited item array and can be called in any order.
 */
using UnityEngine;

public class BtmMaterialPalette : PaletteTemplate<BtmMaterialPaletteItem, eMaterial>
{
    public bool CanReceiveStickSplash(eMaterial _material)
    {
        // For a slot past the array end, GetItem returns the default, which is null for this
        // class, so the palette needs an entry for every material queried here.
        BtmMaterialPaletteItem item =  GetItem((int)_material);
        return item.CanReceiveStickSplash;
    }

    public bool CanBeDestroyedByTNT(eMaterial _material)
    {
        BtmMaterialPaletteItem item =  GetItem((int)_material);
        return item.DestroyedByTNT;
    }

    public bool CanFall(eMaterial _material)
    {
        BtmMaterialPaletteItem item =  GetItem((int)_material);
        return item.CanFall;
    }

    public bool CanStick(eMaterial _material)
    {
        BtmMaterialPaletteItem item =  GetItem((int)_material);
        // CanStick reads the same-material flag; sticking between different materials uses the two
        // separate flags further down.
        return item.CanStickWithSameMaterial;
    }

    public bool CanFly(eMaterial _material)
    {
        BtmMaterialPaletteItem item =  GetItem((int)_material);
        return item.CanFly;
    }

    public bool CanBeCollected(eMaterial _material)
    {
        BtmMaterialPaletteItem item =  GetItem((int)_material);
        return item.CanBeCollected;
    }

    public bool CanBeBeamCollected(eMaterial _material)
    {
        BtmMaterialPaletteItem item =  GetItem((int)_material);
        return item.CanBeBeamCollected;
    }

    public bool CanStickOtherMaterials(eMaterial _material)
    {
        BtmMaterialPaletteItem item =  GetItem((int)_material);
        // CanStickOtherMaterials and CanStickWithOtherMaterial read two distinct flags despite
        // their near-identical names.
        return item.CanStickOtherMaterials;
    }

    public bool CanStickWithOtherMaterial(eMaterial _material)
    {
        BtmMaterialPaletteItem item =  GetItem((int)_material);
        return item.CanStickWithOtherMaterial;
    }

    public bool CanBurn(eMaterial _material)
    {
        BtmMaterialPaletteItem item =  GetItem((int)_material);
        return item.CanBurn;
    }

    public bool CanBeMagnetAttracted(eMaterial _material)
    {
        BtmMaterialPaletteItem item =  GetItem((int)_material);
        return item.CanBeMagnetAttracted;
    }

    public bool CanPlayerPassThrough(eMaterial _material)
    {
        BtmMaterialPaletteItem item = GetItem((int)_material);
        return item.CanPlayerPassThrough;
    }

    public bool CanBeDestroyedBySlide(eMaterial _material)
    {
        BtmMaterialPaletteItem item = GetItem((int)_material);
        return item.CanBeDestroyedBySlide;
    }

    public bool CanBeDestroyedByCanonSlide(eMaterial _material)
    {
        BtmMaterialPaletteItem item = GetItem((int)_material);
        return item.CanBeDestroyedByCanonSlide;
    }
}
