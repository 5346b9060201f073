/// <summary>
/// One cell of a block that covers several cells (BtmBlockSplit): it holds that cell on the grid,
/// sticks to the other cells of its owner so that they stand, fall and fly as one group, and
/// passes what an element does to it on to its owner. It is made by its owner and goes with it, so
/// it is never saved with the level nor deleted on its own in the editor.
/// </summary>
public class BtmBlockSubActor : BtmBlockBase
{
    protected BtmBlockSplit m_owner;

    //////////
    public void SetOwner(BtmBlockSplit _owner)
    {
        m_owner = _owner;
        if (_owner != null)
        {
            m_ID = _owner.ID;
            m_material = _owner.Material;
            m_bAlwaysStatic = _owner.AlwaysStatic;
        }
    }

    //////////
    public override bool CanBeSaved()
    {
        return false;
    }

    //////////
    public override bool CanBeEditorDestroyed()
    {
        return false;
    }

    //////////
    public override bool IsEditorDependencyDestroyableAt(ActorBase _actorBeingDestroyed)
    {
        return _actorBeingDestroyed != null && _actorBeingDestroyed == m_owner;
    }

    //////////
    public override bool CanDoEditorCopyFrom(int _li, int _co)
    {
        return false;
    }

    //////////
    public override bool IsPlayerCollectable()
    {
        return false;
    }

    //////////
    /// <summary>
    /// An element reaching a cell of the block reaches the whole block.
    /// </summary>
    public override void OnElementContactReaction(ActorBase _sourceOrNil, eElement _element)
    {
        if (m_owner != null)
        {
            m_owner.OnElementContactReaction(_sourceOrNil, _element);
        }
        else
        {
            base.OnElementContactReaction(_sourceOrNil, _element);
        }
    }
}
