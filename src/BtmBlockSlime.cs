/// <summary>
/// The block form of a slime. Each slime makes its own, gameplay destroyed (hidden, off its layer)
/// until the slime turns into it (Slime.TransformIntoSlimeBlock): the block then takes the slime's
/// cell and stands or falls like any block. Both forms are archived, so the rewind brings back the
/// one that was there.
/// </summary>
public class BtmBlockSlime : BtmBlockBase
{
    protected Slime m_associatedSlime;

    //////////
    public void SetAssociatedSlime(Slime _slime)
    {
        m_associatedSlime = _slime;
    }

    //////////
    /// <summary>
    /// The slime became this block at the world point (_x, _y): the block appears in the cell there,
    /// standing, and its group decides whether it holds or falls.
    /// </summary>
    public void CreateFromSlime(Slime _slime, float _x, float _y)
    {
        m_associatedSlime = _slime;
        float x = _x;
        float y = _y;
        BtmGridUtil.SnapToGrid(ref x, ref y);
        m_dirx = 0;
        m_diry = 0;
        m_bInInventory = false;
        _placeBackInLevel(x, y);
        _goToState(eBlockState.BS_Standing, eBlockState.BS_Unkown, false);
        if (m_level != null && !m_level.IsInEditMode())
        {
            CheckGroupAffect();
            TriggerCheckStickThisFrameAround();
        }
        _recomputeDepthPositionning();
    }
}
