using UnityEngine;

/// <summary>
/// A device that shoots a laser beam along its direction while it works. The beam goes through
/// glass and fences, is turned by the mirrors it meets (BtmBlockLaserMirror) and ends on the first
/// other actor, which it reaches with the LaserBeam element (a slime catches fire, a laser receiver
/// turns on) until the beam leaves it.
/// </summary>
public class BtmBlockLaserBase : OrientedBlockWithSwitchElectricBase
{
    /// <summary>
    /// Mirrors a beam may meet before it is stopped (a loop of mirrors would never end).
    /// </summary>
    protected const int MaxReflections = 32;

    /// <summary>
    /// Cells the beam goes along each way; 0 for no limit.
    /// </summary>
    [SerializeField]
    protected int m_range = 0;

    protected ActorBase m_reachedActor;

    private static readonly BtmLevel.IsActorFilteredDelegate s_throughFilter = _isBeamGoingThrough;

    //////////
    public override void TacUpdate()
    {
        base.TacUpdate();
        if (m_bActivated && _isSimulating())
        {
            _castBeam();
        }
        else
        {
            _setReachedActor(null, 0, 0);
        }
    }

    //////////
    /// <summary>
    /// Follows the beam from the device through the mirrors to the actor it ends on.
    /// </summary>
    protected void _castBeam()
    {
        int li = GlobalLiID;
        int co = GlobalCoID;
        int dirId = (int)m_orientation;
        ActorBase reached = null;
        for (int i = 0; i <= MaxReflections; ++i)
        {
            ActorBase hit = m_level.GetFirstActorInDirection(li, co, Neighbour[dirId, 0], Neighbour[dirId, 1], this, m_range, s_throughFilter, true);
            BtmBlockLaserMirror mirror = hit as BtmBlockLaserMirror;
            int outDirId;
            if (mirror != null && i < MaxReflections && mirror.Reflect(dirId, out outDirId))
            {
                li = mirror.GlobalLiID;
                co = mirror.GlobalCoID;
                dirId = outDirId;
                continue;
            }
            reached = hit;
            break;
        }
        _setReachedActor(reached, Neighbour[dirId, 0], Neighbour[dirId, 1]);
    }

    //////////
    /// <summary>
    /// The beam passes glass and fences.
    /// </summary>
    private static bool _isBeamGoingThrough(ActorBase _actor)
    {
        return _actor.Material == eMaterial.Glass || _actor.Material == eMaterial.Fence;
    }

    //////////
    /// <summary>
    /// Contact begin when the beam reaches a new actor, end for the one it leaves, and continue
    /// each frame it stays.
    /// </summary>
    protected void _setReachedActor(ActorBase _actorOrNil, int _dirx, int _diry)
    {
        if (m_reachedActor != _actorOrNil)
        {
            if (m_reachedActor != null)
            {
                m_reachedActor.OnElementContactEnd(this, eElement.LaserBeam);
            }
            m_reachedActor = _actorOrNil;
            if (_actorOrNil != null)
            {
                _actorOrNil.OnElementContact(this, eElement.LaserBeam, _dirx, _diry);
            }
        }
        else if (_actorOrNil != null)
        {
            _actorOrNil.OnElementContactContinue(this, eElement.LaserBeam, _dirx, _diry);
        }
    }

    //////////
    protected override void _onActivatedChanged(bool _bActivated)
    {
        base._onActivatedChanged(_bActivated);
        if (!_bActivated)
        {
            _setReachedActor(null, 0, 0);
        }
    }

    //////////
    public override void OnEditiorDestroyed()
    {
        _setReachedActor(null, 0, 0);
        base.OnEditiorDestroyed();
    }

    //////////
    public override void PreLoad()
    {
        _setReachedActor(null, 0, 0);
        base.PreLoad();
    }
}
