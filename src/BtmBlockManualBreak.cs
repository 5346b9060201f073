/// <summary>
/// A block the player breaks by hand: touching it (input focus) destroys it, as a move of the
/// player that the rewind can take back.
/// </summary>
public class BtmBlockManualBreak : BtmBlockBase
{
    //////////
    public override bool NeedInputFocus()
    {
        return m_level != null && !m_level.IsInEditMode() && m_bAlive && !m_bInInventory;
    }

    //////////
    public override void OnInputFocusBegin()
    {
        base.OnInputFocusBegin();
        if (_isSimulating() && m_bAlive && !m_bInInventory)
        {
            if (BtmRewind.instance != null)
            {
                BtmRewind.instance.MarkLastFrameAsKeyFrame();
            }
            GppDestroyEndFrame();
        }
        if (m_level != null)
        {
            m_level.ReleaseInputFocus(this, true);
        }
    }
}
