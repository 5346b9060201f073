/// <summary>
/// A switch the player works by hand: touching it (input focus) turns it on or off. With
/// OneShotActivation it stays on once turned on.
/// </summary>
public class BtmBlockManualSwitch : BtmBlockSwitch
{
    //////////
    public override void Init()
    {
        base.Init();
        _setRequireManualActivation(true);
    }

    //////////
    public override bool NeedInputFocus()
    {
        return m_level != null && !m_level.IsInEditMode() && m_bAlive && !m_bInInventory;
    }

    //////////
    public override void OnInputFocusBegin()
    {
        base.OnInputFocusBegin();
        if (_isSimulating() && !(OneShotActivation && IsSwitchActive()))
        {
            if (BtmRewind.instance != null)
            {
                BtmRewind.instance.MarkLastFrameAsKeyFrame();
            }
            _setManualActivation(!IsSwitchActive());
        }
        // One touch, one turn: the focus goes back at the end of the frame.
        if (m_level != null)
        {
            m_level.ReleaseInputFocus(this, true);
        }
    }
}
