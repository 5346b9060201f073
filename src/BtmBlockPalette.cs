/*
 * Maps each block type, given as a PaletteSlot value, to the actor prefab it spawns, and links
 * that table to a material palette and an indexer asset. Enum values double as positions in the
 * serialized block array, so the indexer, GetItem and GetMaterial all read m_palette at the slot's
 * number. The static constructor builds id and name tables for every slot except Count. The
 * remaining helpers cycle through ids, search by material and look up a material's sprite index.
 */
using System.Collections.Generic;
using UnityEngine;

public class BtmBlockPalette : ScriptableObject
{
    // ! DO NOT CHANGE THE FOLLOWING ORDER !
    // If you need to add a palette goes just before count and not after
    public enum PaletteSlot
    {
        /*00*/  DebugGround = 0,
        /*01*/  Ground = 1,
        /*03*/  SlimeBlock = 3,
        /*06*/  LaserBase = 6,
        /*08*/  LaserMirror = 8,
        /*10*/  Battery = 10,
        /*12*/  DoorBase = 12,
        /*13*/  DoorItem,
        /*14*/  ElectricAntenna,
        /*15*/  ProximitySwitch,
        /*16*/  Psychobot,
        /*17*/  Slime,
        /*18*/  Cloud,
        /*19*/  Fan,
        /*20*/  Ice,
        /*21*/  Sand,
        /*22*/  Wood,
        /*23*/  Iron,
        /*24*/  Obsidian,
        /*25*/  Stone,
        /*26*/  Glass,
        /*27*/  PlayerSpawn,
        /*28*/  GenericReceiver,
        /*29*/  LaserBeamReceiver,
        /*30*/  Portal,
        /*31*/  Void,
        /*32*/  Pipe,
        /*33*/  PipeEntrance, 
        /*34*/  Canon,
        /*35*/  BackgroundSpawn,
        /*36*/  ManualSwitch,
        /*37*/  ManualBreak,
        /*38*/  TNT,
        /*40*/ VoidGlitch = 40,
        /*41*/ VoidMecanic,
        /*42*/ VoidSlime,
        /*43*/ VoidWater,
        /*44*/ Fence,
        /*45*/ Exit,
        /*46*/ InventoryCleaner,
        /*47*/ SlimeRecycler,
        /*48*/ GhostSwitch,
        /*49*/ BlockCollector,
        /*50*/ Memory1,
        /*51*/ Memory2,
        /*52*/ Memory3,
        /*53*/ Magnet,
        /*54*/ Shield,
        /*55*/ PortalSlime,
        /*56*/ PortalPsychobot,
        /*57*/ Decorator1x1Spawner,
        /*58*/ BigMama,
        /*59*/ Key,
        /*60*/ Trigger,
        /*61*/ SlimeMama,
        /*62*/ Paint,

        /// <summary>
        /// Count is one above the last slot, so NumSlots is 63 and counts the numeric gaps too; the
        /// static constructor drops Count from the id and name tables.
        /// </summary>
        Count
    }

    [System.Serializable]
    public class Block
    {
        public ActorBase prefab         = null;
        public bool      showInFaceblock = false;
    }

    /// <summary>
    /// -1 lies outside every slot value and outside the id tables.
    /// </summary>
    public const PaletteSlot InvalidPaletteSlot = (PaletteSlot)(-1);

    public const int PsychobotID            = (int)BtmBlockPalette.PaletteSlot.Psychobot;
    public const int PortalID               = (int)BtmBlockPalette.PaletteSlot.Portal ;
    public const int ElectricAntennaID      = (int)BtmBlockPalette.PaletteSlot.ElectricAntenna;
    public const int LaserBaseID            = (int)BtmBlockPalette.PaletteSlot.LaserBase;
    public const int CanonID                = (int)BtmBlockPalette.PaletteSlot.Canon;
    public const int SlimeID                = (int)BtmBlockPalette.PaletteSlot.Slime;
    public const int SlimeMamaID            = (int)BtmBlockPalette.PaletteSlot.SlimeMama;
    public const int MagnetID               = (int)BtmBlockPalette.PaletteSlot.Magnet;
    public const int BlockCollectorID       = (int)BtmBlockPalette.PaletteSlot.BlockCollector;
    public const int VoidID                 = (int)BtmBlockPalette.PaletteSlot.Void;
    public const int VoidGlitchID           = (int)BtmBlockPalette.PaletteSlot.VoidGlitch;
    public const int VoidWaterID            = (int)BtmBlockPalette.PaletteSlot.VoidWater;
    public const int VoidSlimeID            = (int)BtmBlockPalette.PaletteSlot.VoidSlime;
    public const int GhostSwitchID          = (int)BtmBlockPalette.PaletteSlot.GhostSwitch;
    public const int ProximitySwitchID      = (int)BtmBlockPalette.PaletteSlot.ProximitySwitch;
    public const int PipeID                 = (int)BtmBlockPalette.PaletteSlot.Pipe;
    public const int DoorItemID             = (int)BtmBlockPalette.PaletteSlot.DoorItem;
    public const int FenceItemID            = (int)BtmBlockPalette.PaletteSlot.Fence;
    
    public const int NumSlots = (int)BtmBlockPalette.PaletteSlot.Count;

    /// <summary>
    /// Indexed directly by slot number, gaps included, so a slot of value n needs at least n + 1
    /// entries for the indexer to succeed.
    /// </summary>
    [SerializeField] private BtmBlockPalette.Block[] m_palette = null;

    [SerializeField] public BtmMaterialPalette m_materialPalette    = null;
    [SerializeField] public BtmBlockPaletteIndexer m_indexer        = null;

    public BtmBlockPalette.Block[] blocks
    {
        get { return m_palette; }
    }

    [SerializeField] public GameObject m_hudButtonBackground        = null;
    [SerializeField] public Material m_btmSpriteSharedMaterial      = null;

    public static readonly int[] SlotIds;
    public static readonly string[] SlotNames;
    public static readonly Dictionary<int, string> SlotIdNameMap;

    static BtmBlockPalette()
    {
        SlotIdNameMap = new Dictionary<int, string>();

        SlotIds   = (int[])System.Enum.GetValues(typeof(BtmBlockPalette.PaletteSlot));
        // Enum.GetValues returns values in ascending order, so Count, the largest, is last and
        // this resize drops it; GetNames follows the same order, which keeps SlotIds[i] and
        // SlotNames[i] paired.
        System.Array.Resize(ref SlotIds, SlotIds.Length - 1);

        SlotNames = System.Enum.GetNames(typeof(BtmBlockPalette.PaletteSlot));
        System.Array.Resize(ref SlotNames, SlotNames.Length - 1);

        // Only defined values are added, so gap numbers such as 2 or 39 have no entry in the map.
        for (var i = 0; i < SlotIds.Length; ++i)
        {
            SlotIdNameMap.Add(SlotIds[i], SlotNames[i]);
        }
    }

    public BtmBlockPalette.Block this[BtmBlockPalette.PaletteSlot _type]
    {
        // There is no bounds check here, so InvalidPaletteSlot or a slot past the array end throws
        // IndexOutOfRangeException.
        get { return m_palette[(int)_type]; }
    }

    public ActorBase GetItem(int _ID)
    {
        // A missing array or an id past the end yields null instead of throwing.
        if (m_palette == null || _ID >= m_palette.Length)
        {
            return null;
        }
        return m_palette[_ID].prefab;
    }

    public eMaterial GetMaterial(int _id)
    {
        ActorBase actor = GetItem(_id); 

        if (actor != null)
        {
            return actor.Material;
        }
        return eMaterial.None;
    }

    /// <summary>
    /// Wraps an ID shifted by _shift around the palette. For example, with Length 10, 12 gives 2
    /// and -1 gives 9.
    /// </summary>
    public int GetNextItem(int _ID, int _shift)
    {
        int ID = _ID + _shift;
        if (ID < 0)
        {
            // Negative totals count back from the end: with Length 10, ID -12 becomes 11, then 1,
            // then 9 - 1 = 8.
            ID = -ID - 1;
            ID %= m_palette.Length;
            ID = (m_palette.Length - 1) - ID;
        }
        else if (ID >= m_palette.Length)
        {
            ID %= m_palette.Length;
        }
        return ID;
    }

    public int GetItemCount()
    {
        return m_palette.Length;
    }

    public int GetFirstIDWithMaterial(eMaterial _material)
    {
        int ID = -1;

        for (int i = 0; i < m_palette.Length; ++i)
        {
            var prefab = m_palette[i].prefab;
            // Unity's implicit bool test skips empty slots; the result is the lowest matching
            // index, or -1 when nothing matches.
            if (prefab && prefab.Material == _material)
            {
                ID = i;
                break;
            }
        }

        return ID;
    }

    public bool GetMaterialSpriteId(eMaterial _material, ref int _id)
    {
        if (m_materialPalette != null)
        {
            // The material's numeric value is used as the index into the material palette.
            BtmMaterialPaletteItem item = m_materialPalette.GetItem((int)_material);
            if (item != null)
            {
                // _id is written only here, so on a false return it keeps the caller's value.
                _id = item.m_spriteIndex;
                return true;
            }
            else 
                return false;
        }
        else
            return false;
    }
}
