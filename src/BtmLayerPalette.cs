/*
 * Records, for every layer, whether the layer is shown and which block slots are visible on it.
 * Layers are held as LayerAttributes sized by BtmLayer.NumLayer, each with one flag per
 * BtmBlockPalette slot. CheckDataSize runs in OnEnable and repairs serialized data whose sizes no
 * longer match the current counts. Queries walk the layers in index order, report the first
 * visible layer that shows the slot, and treat a layer's index as its eBtmLayerType value.
 */
using UnityEngine;

[System.Serializable]
public class LayerAttributes
{
    public LayerAttributes()
    {
        // One flag per block slot number, gaps included, all false at first.
        m_actorVisibility = new bool[BtmBlockPalette.NumSlots];
    }

    public bool     Visible
    {
        get
        {
            return m_layerVisibility;
        }
    }

    /// <summary>
    /// Ignores the layer's own flag and is true as soon as any slot flag is set.
    /// </summary>
    public bool     AnyActorVisible
    {
        get
        {
            if(m_actorVisibility == null)
            {
                return false;
            }

            foreach(bool actorVisibility in m_actorVisibility)
            {
                if(actorVisibility) return true;
            }

            return false;
        }
    }

    public void     CheckDataSize()
    {
        if(m_actorVisibility == null)
        {
            m_actorVisibility = new bool[BtmBlockPalette.NumSlots];
        }
        else if(m_actorVisibility.Length != BtmBlockPalette.NumSlots)
        {
            // Array.Resize keeps existing flags up to the new length; added flags start false and
            // extra ones are cut.
            System.Array.Resize(ref m_actorVisibility, BtmBlockPalette.NumSlots);
        }
    }

    public bool     m_layerVisibility;
    public bool[]   m_actorVisibility;
}

// Class that distributes layer attributes in multiple dimension array
public class BtmLayerPalette : ScriptableObject
{
    [SerializeField] public LayerAttributes[] m_layersAttributes    = new LayerAttributes[BtmLayer.NumLayer];
     
    // ------------------------------------------------------------------------
    void OnEnable()
    {
        CheckDataSize();
    }

    // ------------------------------------------------------------------------
    public void CheckDataSize()
    {
        if(m_layersAttributes == null)
        {
            m_layersAttributes = new LayerAttributes[BtmLayer.NumLayer];
        }
        else if (m_layersAttributes.Length != BtmLayer.NumLayer)
        { 
            // Resize keeps existing layers, and the new entries stay null until the loop below
            // fills them.
            System.Array.Resize(ref m_layersAttributes, BtmLayer.NumLayer);
        }

        for(int layerIterator = 0; layerIterator < m_layersAttributes.Length; ++layerIterator)
        {
            if(m_layersAttributes[layerIterator] == null)
            {
                m_layersAttributes[layerIterator] = new LayerAttributes();
            }
            else
            {
                m_layersAttributes[layerIterator].CheckDataSize();
            }
        }
    }

    // ------------------------------------------------------------------------
    public bool IsSlotVisibleInAnyLayer(int _slot)
    {
        foreach(LayerAttributes layer in m_layersAttributes)
        {
            // A match needs both the layer flag and the slot flag to be set.
            if(layer.Visible && layer.m_actorVisibility[_slot])
            {
                return true;
            }
        }

        return false;
    }
    
    // ------------------------------------------------------------------------
    public bool IsSlotVisibleInAnyLayer(int _slot, out BtmLayer.eBtmLayerType _type)
    {
        for(int layerType = 0; layerType < m_layersAttributes.Length; ++layerType)
        {
            LayerAttributes attributes = m_layersAttributes[layerType];
            if(attributes.Visible && attributes.m_actorVisibility[_slot])
            {
                _type = (BtmLayer.eBtmLayerType)layerType;

                 return true;
            }
        }

        // The out parameter must be assigned even on failure, so it falls back to BLT_Physics
        // alongside the false result.
        _type = BtmLayer.eBtmLayerType.BLT_Physics;
        return false;
    }

    // ------------------------------------------------------------------------
    public BtmLayer.eBtmLayerType GetLayerForActor(BtmBlockPalette.PaletteSlot _slot)
    {
        // The player slot always maps to BLT_Player, whatever the layer flags say.
        if(_slot == BtmBlockPalette.PaletteSlot.Psychobot)
        {
            return BtmLayer.eBtmLayerType.BLT_Player;
        }
        
        BtmLayer.eBtmLayerType type = BtmLayer.eBtmLayerType.BLT_Physics;
        
        int slot = (int)_slot;
        for(int layerIterator = 0; layerIterator < m_layersAttributes.Length; ++layerIterator)
        {
            LayerAttributes attributes = m_layersAttributes[layerIterator];
            if(attributes.Visible && attributes.m_actorVisibility[slot])
            {
                // The layer's index is converted to the enum, so layer order must match the
                // eBtmLayerType values.
                type = (BtmLayer.eBtmLayerType)System.Enum.ToObject(typeof(BtmLayer.eBtmLayerType), layerIterator);

                break;
            }
        }

        return type; 
    }
}
