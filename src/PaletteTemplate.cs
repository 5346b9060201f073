/*
 * Generic asset base that stores one item per enum name in a serialized array and resizes, fills,
 * shifts and reads it by integer index. NumSlots is computed once per closed generic type from the
 * count of enum names, not from the largest value.
 */
using System;
using UnityEngine;

public class PaletteTemplate<Type, Enum> : ScriptableObject where Type : new() where Enum : struct, IConvertible
{
    public static int NumSlots = System.Enum.GetNames(typeof(Enum)).Length; 

    [SerializeField] private Type[] m_palette = new Type[NumSlots];

    //------------------------ PUBLIC METHODS ---------------------------------
    public bool CheckSize()
    {
        // The array only grows: a longer array is left as it is, and true reports that a resize
        // happened.
        if(m_palette.Length < NumSlots)
        {
            Array.Resize<Type>(ref m_palette, NumSlots);
            return true;
        }
        return false;
    }

    public void CheckEmptySlot()
    {
        for(int i=0; i<m_palette.Length; ++ i)
        {
            // An entry equal to default(Type), which is null for classes, is replaced by new
            // Type(); for value types the replacement equals the default.
            if(object.Equals(m_palette[i], default(Type)))
                m_palette[i] = new Type();
        }
    }

    public bool CheckSize(int _minimumSize)
    {
        if(m_palette.Length < _minimumSize)
        {
            Array.Resize<Type>(ref m_palette, _minimumSize);
            return true;
        }
        return false;
    }

    //Move items from a specific index in a certain direction (true: to right)
    public void ShiftFrom(int _shiftFrom, bool _shiftRight)
    {
        if(_shiftRight)
        {
            // Copying runs from the end down so nothing is overwritten before it is copied:
            // [A,B,C,D] shifted right from 1 becomes [A,new,B,C], and D is lost.
            for(int i=m_palette.Length-2; i>= _shiftFrom; --i)
            {
                m_palette[i+1]  = m_palette[i];
            }
            m_palette[_shiftFrom] = default(Type);
        }
        else if(_shiftFrom > 0)
        {
            // Left shift overwrites the entry before _shiftFrom: [A,B,C,D] from 2 becomes
            // [A,C,D,new], and from 0 nothing moves.
            for(int i=_shiftFrom; i<m_palette.Length; ++i)
            {
                m_palette[i-1]  = m_palette[i];
            }
            m_palette[m_palette.Length-1] = default(Type);
        }

        CheckEmptySlot();
    }

    public void SetItem(int _ID, Type _item)
    {
        m_palette[_ID] = _item;
    }

    public Type GetItem(int _ID)
    {
        if (m_palette == null || _ID >= m_palette.Length)
        {
            return default(Type);
        }
        return m_palette[_ID];
    }

    public Type GetItem(Enum _enumID)
    {
        // Convert.ToInt32 takes the enum's numeric value, so this reads the slot at that number.
        return GetItem(Convert.ToInt32(_enumID));
    }

    public int GetNextItem(int _ID, int _shift)
    {
        int ID = _ID + _shift;
        if(ID < 0)
        {
            ID = -ID - 1;
            ID %= m_palette.Length;
            ID = (m_palette.Length-1)-ID;
        }
        else if(ID >= m_palette.Length)
        {
            ID %= m_palette.Length;
        }
        return ID;
    }

    public int  GetItemCount()
    {
        return m_palette.Length;
    }
}
