/*
 * Describes one material's look and behaviour: a sprite or animation reference with integer
 * indices, plus a set of behaviour flags. The flags are serialized but hidden from the default
 * inspector. Each flag is exposed as a plain get/set property tagged with BtmEditorLiveTweakData,
 * which carries a key and sometimes a label. Every flag starts false except the stick-splash flag,
 * which starts true.
 */
using UnityEngine;

[System.Serializable]
public class BtmMaterialPaletteItem
{
    public bool m_bAnimSprite = false;

    /// <summary>
    /// Sprite source is a tk2d sprite collection with two integer indices beside it;
    /// BtmBlockPalette.GetMaterialSpriteId reads m_spriteIndex.
    /// </summary>
    public tk2dSpriteCollectionData m_spriteCollection = null;
    public int m_spriteCollectionIndex = 0;
    public int m_spriteIndex = 0;

    /// <summary>
    /// Animation source is a tk2d animation library and a clip, each stored with an integer index
    /// beside the reference.
    /// </summary>
    public tk2dSpriteAnimation m_animLib = null;
    public int m_animLibIndex = 0;

    public tk2dSpriteAnimationClip m_animClip = null;
    public int m_animClipIndex = 0;

    /// <summary>
    /// From here on, SerializeField keeps the protected flags in saved data while HideInInspector
    /// keeps them out of the default inspector, whatever order the two attributes appear in.
    /// </summary>
    [SerializeField]
    [HideInInspector] protected bool m_bDestroyedByTNT = false;

    [HideInInspector]
    [SerializeField] protected bool m_bCanFall = false;

    [HideInInspector]
    [SerializeField] protected bool m_bCanStickWithSameMaterial = false;

    [SerializeField]
    [HideInInspector] protected bool m_bCanStickWithOtherMaterial = false;

    [SerializeField]
    [HideInInspector] protected bool m_bCanStickOtherMaterials = false;

    [SerializeField]
    [HideInInspector] protected bool m_bCanBurn = false;

    [SerializeField]
    [HideInInspector] protected bool m_bCanFly = false;

    [SerializeField]
    [HideInInspector] protected bool m_bCanBeCollected = false;

    [HideInInspector]
    [SerializeField] protected bool m_bCanBeBeamCollected = false;

    [SerializeField]
    [HideInInspector] protected bool m_bCanBeMagnetAttracted = false;

    [SerializeField]
    [HideInInspector] protected bool m_bCanPlayerPassThrough = false;

    [HideInInspector]
    [SerializeField] 
    protected bool m_bCanBeDestroyedBySlide = false;

    [SerializeField]
    [HideInInspector] 
    protected bool m_bCanBeDestroyedByCanonSlide = false;

    [HideInInspector]
    [SerializeField] protected bool m_bCanReceiveStickSplash = true;

    /// <summary>
    /// The null is cast to System.Type, which fixes which attribute constructor receives it.
    /// </summary>
    [BtmEditorLiveTweakData("StickSplash", (System.Type)null)]
    public bool CanReceiveStickSplash
    {
        get
        {
            return m_bCanReceiveStickSplash;
        }
        // Setters only store the value, with no validation or side effect.
        set
        {
            m_bCanReceiveStickSplash = value;
        }
    }

    [BtmEditorLiveTweakData("DestroyedByTNT")]
    public bool DestroyedByTNT
    {
        get
        {
            return m_bDestroyedByTNT; 
        }
        set
        {
            m_bDestroyedByTNT = value;
        }
    }

    [BtmEditorLiveTweakData("CanFall")]
    public bool CanFall
    {
        get
        {
            return m_bCanFall;
        }
        set
        {
            m_bCanFall = value;
        }
    }

    /// <summary>
    /// The second argument is a label that differs from the key, as it also does for the next two
    /// sticking flags.
    /// </summary>
    [BtmEditorLiveTweakData("CanStickWithSameMaterial", "Stick with same material")]
    public bool CanStickWithSameMaterial
    {
        get
        {
            return m_bCanStickWithSameMaterial; 
        }
        set
        {
            m_bCanStickWithSameMaterial = value;
        }
    }

    /// <summary>
    /// Labelled as slime-like sticking and read through
    /// BtmMaterialPalette.CanStickWithOtherMaterial.
    /// </summary>
    [BtmEditorLiveTweakData("CanStickWithOtherMaterial", "Stick like slime")]
    public bool CanStickWithOtherMaterial
    {
        get
        {
            return m_bCanStickWithOtherMaterial; 
        }
        set
        {
            m_bCanStickWithOtherMaterial = value;
        }
    }

    /// <summary>
    /// Labelled as permission to be stuck by slime and read through
    /// BtmMaterialPalette.CanStickOtherMaterials.
    /// </summary>
    [BtmEditorLiveTweakData("CanStickOtherMaterials", "Allow to be stick by slime")]
    public bool CanStickOtherMaterials
    {
        get
        {
            return m_bCanStickOtherMaterials; 
        }
        set
        {
            m_bCanStickOtherMaterials = value;
        }
    }

    [BtmEditorLiveTweakData("CanBurn")]
    public bool CanBurn
    {
        get
        {
            return m_bCanBurn; 
        }
        set
        {
            m_bCanBurn = value;
        }
    }

    [BtmEditorLiveTweakData("CanFly")]
    public bool CanFly
    {
        get
        {
            return m_bCanFly;
        }
        set
        {
            m_bCanFly = value;
        }
    }

    [BtmEditorLiveTweakData("CanBeCollected")]
    public bool CanBeCollected
    {
        get
        {
            return m_bCanBeCollected; 
        }
        set
        {
            m_bCanBeCollected = value;
        }
    }

    /// <summary>
    /// The tweak key for this flag is CanBeBeamCollectedForced, not the property name.
    /// </summary>
    [BtmEditorLiveTweakData("CanBeBeamCollectedForced")]
    public bool CanBeBeamCollected
    {
        get
        {
            return m_bCanBeBeamCollected;
        }
        set
        {
            m_bCanBeBeamCollected = value;
        }
    }

    [BtmEditorLiveTweakData("CanBeMagnetAttracted")]
    public bool CanBeMagnetAttracted
    {
        get
        {
            return m_bCanBeMagnetAttracted;
        }
        set
        {
            m_bCanBeMagnetAttracted = value;
        }
    }

    [BtmEditorLiveTweakData("CanPlayerPassThrough")]
    public bool CanPlayerPassThrough
    {
        get
        {
            return m_bCanPlayerPassThrough;
        }
        set
        {
            m_bCanPlayerPassThrough = value;
        }
    }

    [BtmEditorLiveTweakData("CanBeDestroyedBySlide")]
    public bool CanBeDestroyedBySlide
    {
        get
        {
            return m_bCanBeDestroyedBySlide;
        }
        set
        {
            m_bCanBeDestroyedBySlide = value;
        }
    }

    [BtmEditorLiveTweakData("CanBeDestroyedByCanonSlide")]
    public bool CanBeDestroyedByCanonSlide
    {
        get
        {
            return m_bCanBeDestroyedByCanonSlide;
        }
        set
        {
            m_bCanBeDestroyedByCanonSlide = value;
        }
    }
}
