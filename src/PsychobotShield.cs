using UnityEngine;

/// <summary>
/// The robot's shield: one segment per side (North, South, West, East, the direction ids of
/// ActorBase.Neighbour). A segment lights up toward a block the robot pushes away or bumps into and
/// follows it until the block leaves the robot's axis.
/// </summary>
public class PsychobotShield : BaseMonoBehaviour
{
    /// <summary>
    /// The four segments, in direction id order.
    /// </summary>
    public PsychobotShieldItem[] Items = new PsychobotShieldItem[(int)ActorBase.eDir.Count];

    private Psychobot m_owner;

    //////////
    public Psychobot Owner
    {
        get { return m_owner; }
    }

    //////////
    /// <summary>
    /// Ties the segments to the robot and hides them at once.
    /// </summary>
    public void Init(Psychobot _owner)
    {
        m_owner = _owner;
        for (int i = 0; i < Items.Length; ++i)
        {
            PsychobotShieldItem item = Items[i];
            if (item != null)
            {
                item.dirId = i;
                item.shield = this;
                item.hide(true);
            }
        }
    }

    //////////
    /// <summary>
    /// Shows the segment of the side toward the block; with _bAutoEnd it only plays one impulse.
    /// </summary>
    public void ImpulseBlock(int _dirId, BtmBlockBase _block, bool _bAutoEnd)
    {
        if (_dirId < 0 || _dirId >= Items.Length || Items[_dirId] == null || _block == null)
        {
            return;
        }
        Items[_dirId].impulseBlock(_block, _bAutoEnd);
    }

    //////////
    public void HideAll(bool _bInstant)
    {
        for (int i = 0; i < Items.Length; ++i)
        {
            if (Items[i] != null)
            {
                Items[i].hide(_bInstant);
            }
        }
    }
}
