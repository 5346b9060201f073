using UnityEngine;

/// <summary>
/// One of the three memory blocks a level can hold (MemoryType tells which), a collectable of the
/// meta game. The level keeps it (BtmLevel.AddMemoryBlock); once the robot's beam has taken it, it is
/// out of the level and its Level is null, which BtmLevel.AllCollectableInInventory counts on. The
/// rewind can bring it back into its level.
/// </summary>
public class BtmBlockMemory : BtmBlockBase
{
    public enum eMemoryType
    {
        Memory1 = 0,
        Memory2,
        Memory3,
    }

    /// <summary>
    /// Which memory block this is when its palette slot does not tell (Memory1 to Memory3 do).
    /// </summary>
    [SerializeField]
    protected eMemoryType m_memoryType = eMemoryType.Memory1;

    //////////
    public eMemoryType MemoryType
    {
        get
        {
            int index = m_ID - (int)BtmBlockPalette.PaletteSlot.Memory1;
            return (index >= 0 && index <= (int)eMemoryType.Memory3) ? (eMemoryType)index : m_memoryType;
        }
    }

    //////////
    public override void Start()
    {
        base.Start();
        if (m_level != null)
        {
            m_level.AddMemoryBlock(this);
        }
    }

    //////////
    protected override bool LeavesLevelWhenCollected
    {
        get { return true; }
    }
}
