/*
 * Stores the background look of the three void environments (mecanic, slime, water). Each
 * environment is a list of skins holding clear, ambient and tint colours plus screen backgrounds.
 * Every accessor goes through the indexer, which turns a palette slot into its Environment, and
 * then picks a skin by an index that is not range-checked here.
 */
using UnityEngine;

public class BackgroundPalette : ScriptableObject
{
    /// <summary>
    /// One environment's set of skins, selected by skin index.
    /// </summary>
    [System.Serializable]
    public class Environment
    {
        [System.Serializable]
        public class Skin
        {
            public string                   name                        = "Default";
            public Color                    clearColor                  = Color.black;
            public Color                    ambiantColor                = Color.white;

            /// <summary>
            /// Each tint pair has a multiply term that defaults to white and an additive term that
            /// defaults to ColorExt.zero.
            /// </summary>
            public Color                    playgroundColorMultiply     = Color.white;
            public Color                    playgroundColorAdditive     = ColorExt.zero;

            public Color                    backgroundColorMultiply     = Color.white;
            public Color                    backgroundColorAdditive     = ColorExt.zero;

            public ScreenBackground[]       backgrounds                 = null;
        }

       
        public Skin[] skins = null;
    }

    public Environment     mecanic;
    public Environment     slime;
    public Environment     water;

    /// <summary>
    /// Only the three void slots map to an environment, and any other slot throws
    /// ArgumentOutOfRangeException, so every method below throws for it too.
    /// </summary>
    public Environment this[BtmBlockPalette.PaletteSlot _environment]
    {
        get
        {
            switch ( _environment )
            {
                case BtmBlockPalette.PaletteSlot.VoidMecanic:
                    return mecanic;

                case BtmBlockPalette.PaletteSlot.VoidSlime:
                    return slime;

                case BtmBlockPalette.PaletteSlot.VoidWater:
                    return water;

                default:
                    throw new System.ArgumentOutOfRangeException( "_environment" );
            }
        }
    }

    public void ApplyPlayGroundBackgroundColors(BtmBlockPalette.PaletteSlot _environment, int _iSkin, bool _bAutoCorrect)
    {
        // Not in production where there is no manager
        if (BtmMain.Instance == null)
        {
            return;
        }

        // With auto-correct on, a slime request is redirected to skin 2 of the mecanic
        // environment, so that environment needs at least three skins.
        if(_bAutoCorrect && _environment == BtmBlockPalette.PaletteSlot.VoidSlime)
        {
            _environment    = BtmBlockPalette.PaletteSlot.VoidMecanic;
            _iSkin          = 2;
        }

        // The ShaderTweaker is looked up on the BtmMain object itself and receives the whole skin.
        ShaderTweaker shaderTweaker = BtmMain.Instance.GetComponent<ShaderTweaker>();
        Environment.Skin skin = this[_environment].skins[_iSkin];
        shaderTweaker.applyEnvironmentColors(skin);
    }

    public int GetNumSkin(BtmBlockPalette.PaletteSlot _environment)
    {
        return this[_environment].skins.Length;
    }

    public ScreenBackground GetBackground(BtmBlockPalette.PaletteSlot _environment, int _iSkin, int _iBackground)
    {
        ScreenBackground[] backgrounds = this[_environment].skins[_iSkin].backgrounds;
        // The index wraps by the list length: with 3 backgrounds, index 5 gives 5 % 3 = 2.
        return ( backgrounds[_iBackground % backgrounds.Length] );
    }

    public ScreenBackground[] GetBackgroundList(BtmBlockPalette.PaletteSlot _environment, int _iSkin)
    {
        return this[_environment].skins[_iSkin].backgrounds;
    }

    public Color GetBackgroundAmbiantColor(BtmBlockPalette.PaletteSlot _environment, int _iSkin)
    {
        return this[_environment].skins[_iSkin].ambiantColor;
    }

    public Color GetBackgroundClearColor(BtmBlockPalette.PaletteSlot _environment, int _iSkin)
    {
        return this[_environment].skins[_iSkin].clearColor;
    }
}
