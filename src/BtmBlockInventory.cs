/*
 * Tracks the block IDs held for a Psychobot owner. A stack keeps the order of additions, so the
 * last ID added is the first one popped. A dictionary keeps a count per ID that is updated on
 * every add and pop. The capacity is read from the owner on each check, so it can change between
 * calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BtmBlockInventory
{
    protected   Psychobot                                m_owner;
    
    /// <summary>
    /// Count per ID. An entry whose count drops to zero stays in the dictionary with the value 0.
    /// </summary>
    protected   Dictionary<int,int>                      m_items;
    /// <summary>
    /// IDs in the order they were added. Its Count is the total number of items held, and the
    /// capacity checks compare against that total.
    /// </summary>
    protected   Stack<int>                               m_itemIDs;
    protected   int                                      m_lastItemIdAdded = -1;
    
    public      BtmBlockInventory(Psychobot _owner)
    {
        m_owner     = _owner;
        m_items     = new Dictionary<int,int>(10);
        m_itemIDs   = new Stack<int>(10);
    }
    
    public      int     MaxSize
    {
        get { return m_owner.MaxItemInInventory; }
    }
    
    public      void    Clear()
    {
        m_items.Clear();
        m_itemIDs.Clear();
    }
    
    public      bool    HaveItem()
    {
        return m_itemIDs.Count > 0;
    }
    
    public      bool    IsFull()
    {
        // A limit of zero means unlimited, as in CanAddItem.
        return m_owner.MaxItemInInventory != 0 && m_itemIDs.Count >= m_owner.MaxItemInInventory;
    }
    
    public      bool    CanAddItem(int _ID)
    {
        // A limit of zero means unlimited, so adding always succeeds here.
        if (m_owner.MaxItemInInventory == 0)
        {
            return true;
        }
        
        // The limit applies to the total count and not per ID, so _ID plays no part here. For
        // example, with a limit of 3 and three items held, 3 < 3 is false.
        return m_itemIDs.Count < m_owner.MaxItemInInventory;
    }
    
    public      bool    AddItem(int _ID)
    {
        if (CanAddItem(_ID))
        {
            if (!m_items.ContainsKey(_ID))
            {
                m_items.Add(_ID, 1);
            }
            else
            {
                ++(m_items[_ID]);
            }
            
            m_lastItemIdAdded = _ID;
            m_itemIDs.Push(_ID);
            
            return true;
        }
        return false;
    }
    
    public      int     PopItem()
    {
        // The caller gets -1 when the stack is empty.
        int ID = -1;
        if (m_itemIDs.Count > 0)
        {
            ID = m_itemIDs.Pop();
            
            // This guard keeps the per-ID count from going below zero.
            if (m_items.ContainsKey(ID) && m_items[ID] > 0)
            {
                --(m_items[ID]);
            }
        }
        return ID;
    }
    
}
