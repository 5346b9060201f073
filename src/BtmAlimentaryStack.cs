using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The robot's inventory: the blocks its beam pulled in, last in first out over BtmBlockInventory
/// (the palette ids) with the actors themselves beside them, and the meta-game collectables of the
/// level (memory blocks, bonus key), which take no room. The rewind archives it (instance is the
/// stack of the robot last placed in a level). Also blinks the inventory when a grab is refused
/// for lack of room.
/// </summary>
public class BtmAlimentaryStack : BtmBlockInventory, IArchivable
{
    public const int MemoryBlockCount = MetaGame.memoryBlocksPerLevel;

    private const float kNoGrabBlinkDuration = 0.6f;

    public static BtmAlimentaryStack instance = null;

    /// <summary>
    /// The collected actors in the order of the id stack (bottom first).
    /// </summary>
    protected List<ActorBase> m_actors = new List<ActorBase>(10);

    protected bool[] m_memoryBlocks = new bool[MemoryBlockCount];
    protected bool[] m_memoryBlocksJustUnlocked = new bool[MemoryBlockCount];
    protected bool m_bBonusKey = false;
    protected bool m_bBonusKeyJustUnlocked = false;

    protected float m_noGrabBlinkTime = 0.0f;

    //////////
    public BtmAlimentaryStack(Psychobot _owner)
        : base(_owner)
    {
    }

    #region blocks

    //////////
    public List<ActorBase> InventoryActors
    {
        get { return m_actors; }
    }

    public int Count
    {
        get { return m_itemIDs.Count; }
    }

    //////////
    /// <summary>
    /// Whether more than _count blocks still fit (the blocks already on their way in count as
    /// taken). A size of 0 is unlimited.
    /// </summary>
    public bool RoomForMoreThan(int _count)
    {
        if (MaxSize == 0)
        {
            return true;
        }
        return m_itemIDs.Count + _count < MaxSize;
    }

    //////////
    /// <summary>
    /// Takes a collected actor: a memory block or the key is recorded (with whether the save did
    /// not have it yet), any other actor goes on top of the stack. False when there is no room.
    /// </summary>
    public bool Collect(ActorBase _actor)
    {
        if (_actor == null)
        {
            return false;
        }

        if (ActorBase.IsMaterialMetaGameCollectable(_actor.Material))
        {
            if (_actor.Material == eMaterial.Key)
            {
                if (!m_bBonusKey)
                {
                    m_bBonusKey = true;
                    ChapterSave chapter = BtmMain.Instance != null ? BtmMain.Instance.getChapterSave() : null;
                    m_bBonusKeyJustUnlocked = chapter == null || !chapter.bonusKeyFound;
                }
            }
            else
            {
                int index = _memoryIndex(_actor);
                if (index >= 0 && index < MemoryBlockCount && !m_memoryBlocks[index])
                {
                    m_memoryBlocks[index] = true;
                    m_memoryBlocksJustUnlocked[index] = !_savedMemoryBlock(index);
                }
            }
        }
        else if (!_add(_actor.ID, _actor))
        {
            return false;
        }

        if (BtmMain.onCollectBlock != null)
        {
            BtmMain.onCollectBlock(_actor);
        }
        return true;
    }

    //////////
    /// <summary>
    /// The actor on top of the stack, null when empty.
    /// </summary>
    public ActorBase PeekLastActor()
    {
        return m_actors.Count > 0 ? m_actors[m_actors.Count - 1] : null;
    }

    //////////
    /// <summary>
    /// Takes the top of the stack off; gives its actor (null when empty).
    /// </summary>
    public ActorBase PopLastActor()
    {
        ActorBase actor = PeekLastActor();
        PopItem();
        return actor;
    }

    //////////
    /// <summary>
    /// The id stack's pop, keeping the actors in step.
    /// </summary>
    public new int PopItem()
    {
        if (m_actors.Count > 0)
        {
            m_actors.RemoveAt(m_actors.Count - 1);
        }
        return base.PopItem();
    }

    //////////
    private bool _add(int _ID, ActorBase _actor)
    {
        if (!base.AddItem(_ID))
        {
            return false;
        }
        m_actors.Add(_actor);
        return true;
    }

    #endregion

    #region refused grab blink

    //////////
    public void InventoryNoGrabBlink()
    {
        m_noGrabBlinkTime = kNoGrabBlinkDuration;
    }

    public bool NoGrabBlinking
    {
        get { return m_noGrabBlinkTime > 0.0f; }
    }

    //////////
    public void Update(float _dt)
    {
        if (m_noGrabBlinkTime > 0.0f)
        {
            m_noGrabBlinkTime = Mathf.Max(0.0f, m_noGrabBlinkTime - _dt);
        }
    }

    #endregion

    #region meta-game collectables

    //////////
    public bool GetMemoryBlock(int _index)
    {
        return _index >= 0 && _index < MemoryBlockCount && m_memoryBlocks[_index];
    }

    //////////
    public bool HasAllMemoryBlocks()
    {
        for (int i = 0; i < MemoryBlockCount; ++i)
        {
            if (!m_memoryBlocks[i])
            {
                return false;
            }
        }
        return true;
    }

    //////////
    public bool HasBonusKey()
    {
        return m_bBonusKey;
    }

    //////////
    /// <summary>
    /// Collected in this run while the save did not have it yet.
    /// </summary>
    public bool MemoryBlockJustUnlocked(int _index)
    {
        return GetMemoryBlock(_index) && m_memoryBlocksJustUnlocked[_index];
    }

    //////////
    public bool BonusKeyJustUnlocked()
    {
        return m_bBonusKey && m_bBonusKeyJustUnlocked;
    }

    //////////
    private static int _memoryIndex(ActorBase _actor)
    {
        BtmBlockMemory memory = _actor as BtmBlockMemory;
        if (memory != null)
        {
            return (int)memory.MemoryType;
        }
        return _actor.ID - (int)BtmBlockPalette.PaletteSlot.Memory1;
    }

    //////////
    private static bool _savedMemoryBlock(int _index)
    {
        LevelSave save = BtmMain.Instance != null ? BtmMain.Instance.getLevelSave() : null;
        return save != null && save.memoryBlockUnlocks != null && _index < save.memoryBlockUnlocks.Length && save.memoryBlockUnlocks[_index];
    }

    #endregion

    #region rewind

    public class FrameArchive
    {
        public ActorBase[] actors;
        public int[] itemIDs;
        public int lastItemIdAdded;
        public bool[] memoryBlocks = new bool[MemoryBlockCount];
        public bool[] memoryBlocksJustUnlocked = new bool[MemoryBlockCount];
        public bool bonusKey;
        public bool bonusKeyJustUnlocked;

        public static int sizeOf { get { return 8 + 8 + 4 + MemoryBlockCount * 2 + 2; } }
    }

    public bool useArchive
    {
        get { return true; }
    }

    public Type archiveType
    {
        get { return typeof(FrameArchive); }
    }

    public int sizeOf
    {
        get { return FrameArchive.sizeOf; }
    }

    //////////
    public object Save()
    {
        FrameArchive frame = new FrameArchive();
        Save(frame);
        return frame;
    }

    //////////
    public void Save(object _frame)
    {
        FrameArchive frame = (FrameArchive)_frame;
        frame.actors = m_actors.ToArray();
        // Stack.ToArray gives the top first; the frame keeps the bottom first.
        int[] ids = m_itemIDs.ToArray();
        Array.Reverse(ids);
        frame.itemIDs = ids;
        frame.lastItemIdAdded = m_lastItemIdAdded;
        Array.Copy(m_memoryBlocks, frame.memoryBlocks, MemoryBlockCount);
        Array.Copy(m_memoryBlocksJustUnlocked, frame.memoryBlocksJustUnlocked, MemoryBlockCount);
        frame.bonusKey = m_bBonusKey;
        frame.bonusKeyJustUnlocked = m_bBonusKeyJustUnlocked;
    }

    //////////
    public void PreLoad()
    {
        m_noGrabBlinkTime = 0.0f;
    }

    //////////
    public void Load(object _frame)
    {
        FrameArchive frame = (FrameArchive)_frame;
        m_actors.Clear();
        m_actors.AddRange(frame.actors);
        base.Clear();
        for (int i = 0; i < frame.itemIDs.Length; ++i)
        {
            int id = frame.itemIDs[i];
            m_itemIDs.Push(id);
            int count;
            m_items.TryGetValue(id, out count);
            m_items[id] = count + 1;
        }
        m_lastItemIdAdded = frame.lastItemIdAdded;
        Array.Copy(frame.memoryBlocks, m_memoryBlocks, MemoryBlockCount);
        Array.Copy(frame.memoryBlocksJustUnlocked, m_memoryBlocksJustUnlocked, MemoryBlockCount);
        m_bBonusKey = frame.bonusKey;
        m_bBonusKeyJustUnlocked = frame.bonusKeyJustUnlocked;
    }

    //////////
    public void PostLoad(object _frame)
    {
        // Everything is restored by Load; the actors restore their own state.
    }

    //////////
    public void Pause()
    {
        // Nothing runs in the stack while the rewind holds time.
    }

    //////////
    public void Unpause()
    {
        // Nothing runs in the stack while the rewind holds time.
    }

    #endregion
}
