/*
 * Models the wind beam blown by a fan block along one grid direction. While visible, each Update
 * scans from the fan's cell, up to the maximum range, for the first actor the reach filter
 * accepts, and records how many cells the beam spans. It calls MagnetMove on a standing cloud
 * block at the end and keeps the reached actor informed through contact start, continue and end
 * calls before aiming the circle trail at it. CanHandleBlockMove and HandleBlockMove let flying
 * blocks inside that span be moved along the wind. One beam-end impact instance is shared by all
 * wind areas.
 */
using System;
using UnityEngine;

public class ZenritroWindArea
{
    protected CircleTrail           m_circleTrail;
    protected eDirection            m_dirID = eDirection.Unknown;
    protected int                   m_dirx;
    protected int                   m_diry;
    protected BtmBlockFan 			m_owner;
    protected bool 					m_bVisible;
    protected int 					m_maxRange;
    protected int 					m_range;
    protected float 				m_uvOffset;
    protected ActorBase 			m_reachedActor;
    /// <summary>
    /// Static, so it is created once from the first owner that has a prefab and reused by every
    /// later area.
    /// </summary>
    protected static BeamImpact     BeamImpactEndInstance;

    /// <summary>
    /// Caching the method-group delegates once avoids allocating a new delegate each time a filter
    /// is passed.
    /// </summary>
    private readonly BtmLevel.IsActorFilteredDelegate _filterReachedTargetActorDelegate;
    private readonly BtmLevel.IsActorFilteredDelegate _filterReachedActorDelegate;
    private ActorBase m_areaTargetActor;
    protected float m_uvScrollSpeed = -2.0f;

    public ZenritroWindArea()
    {
        _filterReachedTargetActorDelegate = _filterReachedTargetActor;
        _filterReachedActorDelegate = _filterReachedActor;
    }

    public bool EditorPreview { get; set; }

    public ZenritroWindArea(BtmBlockFan _owner, float _width, eDirection _dirID, int _maxRange, Color _color, global::CircleTrailItem _circleTrailItem) : this()
    {
        m_owner = _owner;

        if (BeamImpactEndInstance == null && m_owner.BeamImpactEndPrefab != null)
        {
            BeamImpactEndInstance = GameObject.Instantiate(m_owner.BeamImpactEndPrefab);
            BeamImpactEndInstance.gameObject.SetActive(false);
            BeamImpactEndInstance.TweakSpeed(10.0f, 1.05f, 1.25f, false);
        }

        m_circleTrail = new CircleTrail(_owner, _circleTrailItem);
        m_circleTrail.DensityDrawing = true;

        // Trail parameters are read from the current gameplay table once, at construction.
        _updateCircleTrailParams();

        SetMaxRange (_maxRange);
        SetDir (_dirID);

        if (BeamImpactEndInstance != null)
        {
            m_circleTrail.EndImpact = BeamImpactEndInstance;
        }

        // Areas begin hidden with no reached actor, and Start must be called to show them.
        Stop ();
    }

    static int PsychobotID = BtmBlockPalette.PsychobotID;
    static int SlimeID = BtmBlockPalette.SlimeID;

    public bool Visible 
	{
		get { return m_bVisible; }
	}

	public ActorBase ReachedActor
	{
		get { return m_reachedActor; }
	}

	public int Range 
	{
		get { return m_range; }
	}

	public void SetColor( Color _color )
	{

	}
	public void SetMaterial( Material _material )
	{

	}
	public void SetUvScale(float _uvScale)
	{

	}
	public void Start()
	{
		m_bVisible = true;
        m_circleTrail.Show();
	}
	public void Stop()
	{
		m_bVisible = false;
        m_circleTrail.Hide(false);
        _setReachedActor(null);
	}
	public void SetDir(eDirection _dir)
	{
        // m_dirID starts as Unknown, so the first call with a real direction always fills the
        // step. Repeating the current direction does nothing.
        if (_dir != m_dirID)
        {
            m_dirID = _dir;

            int dirID = (int)_dir;
            // Neighbour gives the grid step for the direction; Update treats m_dirx == 0 as a
            // vertical beam.
            m_dirx = ActorBase.Neighbour[dirID, 0];
            m_diry = ActorBase.Neighbour[dirID, 1];
        }
	}
	public void SetMaxRange( int _maxRange ) 
	{
		m_maxRange = _maxRange;
	}	

	protected bool _contactEnd(ActorBase _actor)
	{		
		_actor.OnElementContactEnd( m_owner, eElement.Air );				
		return _filter( _actor );
	}

	public void Update()
	{
		if ( m_bVisible ) 
		{            
            // Scans from the fan's global cell along the beam, limited to m_maxRange cells, using
            // the reach filter.
            ActorBase endElement = m_owner.Level.GetFirstActorInDirection(m_owner.GlobalLiID, m_owner.GlobalCoID, m_dirx, m_diry, m_owner, m_maxRange, _filterReachedActorDelegate, false, false, m_owner);

            float maxDist = 1.0f * m_maxRange;
            float endx = m_owner.x + m_dirx * maxDist;
            float endy = m_owner.y + m_diry * maxDist;

            // Range counts cells along the beam's axis. Example: a fan in column 3 blowing right,
            // with the first actor in column 7, gives 4; when no actor is found, the range is
            // m_maxRange.
            m_range = 0;
            if (endElement != null)
            {
                if (m_dirx != 0)
                {
                    m_range = Mathf.Abs(m_owner.GlobalCoID - endElement.GlobalCoID);
                    endx = endElement.x;
                }
                else
                {
                    m_range = Mathf.Abs(m_owner.GlobalLiID - endElement.GlobalLiID);
                    endy = endElement.y;
                }
            }
            else
            {
                m_range = m_maxRange;
            }

            // A standing cloud block at the end is moved along the fan's device direction, not
            // m_dirx and m_diry.
            if (endElement is BtmBlockBase)
            {
                BtmBlockBase endBlock = (BtmBlockBase)endElement;
                if (endBlock.Material == eMaterial.Cloud && endBlock.Standing)
                {
                    endBlock.MagnetMove(m_owner.DeviceDirX, m_owner.DeviceDirY);
                }
            }
        
            // Must come after the scan, since it also resets m_areaTargetActor to the reached
            // actor.
            _setReachedActor (endElement);

            // Trace
            _join(m_owner.x, m_owner.y, endx, endy);
		}
	}

    private void _updateCircleTrailParams()
    {
        if (m_circleTrail != null)
        {
            m_circleTrail.SetParams(
                BtmGameplayTable.Current.WindNumTrailItemPerCell,
                BtmGameplayTable.Current.WindShiftSpeed,
                BtmGameplayTable.Current.WindMinMaxScale,
                BtmGameplayTable.Current.WindMinMaxScaleOffset,
                BtmGameplayTable.Current.WindMinMaxScaleOffsetSpeeds,
                BtmGameplayTable.Current.WindFadeCurve
                );
        }
    }

    protected void _join(float _startx, float _starty, float _endx, float _endy)
    {
        // The trail follows the reached actor, or null when nothing is reached.
        m_circleTrail.SetTarget(m_reachedActor, 0, 0, 0, 0);
        m_circleTrail.Update();
    }

    protected bool _isActorFiltered(ActorBase _actor)
    {
        _actor.OnElementContact(m_owner, eElement.Air, m_dirx, m_diry);
        return _filter(_actor);
    }

    protected bool _filter(ActorBase _actor)
    {
        // Cloud actors always return true, and standing cloud blocks are also moved along the beam
        // direction.
        if (_actor.Material == eMaterial.Cloud)
        {
            BtmBlockBase blockBase = _actor as BtmBlockBase;
            if (blockBase != null && blockBase.Standing)
            {
                blockBase.MagnetMove(m_dirx, m_diry);
            }
            return true;
        }
        else if (_actor.ID == BtmBlockPalette.PortalID)
        {
            return true;
        }
        else if (_actor.ID == PsychobotID || _actor.Material == eMaterial.Fence || _actor.ID == SlimeID)
        {
            // Psychobots, fences and slimes also return true; any other actor falls through to
            // false.
            return true;
        }

        return false;
    }

    public void UpdateHandleBlockMoveArea()
    {
        // Stores the first actor along the device direction, with a range argument of 0. The next
        // Update or Stop overwrites it.
        m_areaTargetActor = m_owner.Level.GetFirstActorInDirection(m_owner.GlobalLiID, m_owner.GlobalCoID, m_owner.DeviceDirX, m_owner.DeviceDirY, null, 0, _filterReachedTargetActorDelegate, true, false, null);
    }

    public bool CanHandleBlockMove(BtmBlockBase _block, MoveInfo _moveInfo, out int _dirx, out int _diry)
    {
        // No movement happens while the fan is inactive or nothing has been reached.
        if(!m_owner.Activated || m_reachedActor == null)
        {            
            _dirx = 0;
            _diry = 0;
            return false;
        }

        bool res = false;
        // Only blocks that can fly are moved.
        if( _block.CanFly )
        {
            if (m_areaTargetActor == _block)
            {
                res = true;
            }
            else
            {
                int adx = m_reachedActor.GlobalCoID - m_owner.GlobalCoID;
                int ady = m_reachedActor.GlobalLiID - m_owner.GlobalLiID;

                int dx = _block.GlobalCoID - m_owner.GlobalCoID;
                int dy = _block.GlobalLiID - m_owner.GlobalLiID;

                // Accepts blocks that lie on the same side as the reached actor on each axis and
                // no farther out on either. Example: a fan at column 2 and a reached actor at
                // column 6 of the same row give adx 4 and ady 0. A block at column 4 passes; one
                // at column 1, or one row off, fails.
                if (dx * adx >= 0 && dy * ady >= 0 && dx * dx <= adx * adx && dy * dy <= ady * ady)
                {
                    res = true;
                }
            }
        }

        if (res)
        {
            _dirx = m_dirx;
            _diry = m_diry;
        }
        else
        {
            _dirx = 0;
            _diry = 0;
        }

        return res;       
    }

    public void HandleBlockMove(BtmBlockBase _block, int _dirx, int _diry)
    {
        // The move applies only if the direction still matches the current wind, so a direction
        // from an earlier check is dropped once SetDir has changed it.
        if (m_dirx == _dirx && m_diry == _diry)
        {
            _block.MagnetMove(m_dirx, m_diry, true);
        }
    }

    protected bool _filterReachedTargetActor(ActorBase _actor)
    {
        bool res = _filterReachedActor(_actor);

        if(!res && _actor.AlwaysStatic)
        {
            return false;
        }

        return res;
    }

    protected bool _filterReachedActor(ActorBase _actor)
    {
        // Psychobots also receive a contact message along the fan's device direction before
        // returning true.
        if (_actor.ID == PsychobotID)
        {
            _actor.OnElementContact(m_owner, eElement.Air, m_owner.DeviceDirX, m_owner.DeviceDirY);
            return true;
        }
        else if (_actor.ID == BtmBlockPalette.PortalID)
        {
            return true;
        }
        else if (_actor.Material == eMaterial.Fence)
        {
            return true;
        }

        return false;
    }

    protected void _setReachedActor(ActorBase other)
    {
        // Contact end and start are sent only when the reached actor changes, and never in
        // EditorPreview.
        if (m_reachedActor != other)
        {
            if (m_reachedActor != null && !EditorPreview)
            {
                m_reachedActor.OnElementContactEnd(m_owner, eElement.Air);
            }

            m_reachedActor = other;

            if (other != null && !EditorPreview)
            {
                other.OnElementContact(m_owner, eElement.Air, m_dirx, m_diry);
            }
        }

        // Contact continue goes to the reached actor on every call, including the call that began
        // contact.
        if (other != null && !EditorPreview)
        {
            other.OnElementContactContinue(m_owner, eElement.Air, m_dirx, m_diry);
        }

        // This replaces whatever UpdateHandleBlockMoveArea stored.
        m_areaTargetActor = other;
    }
}
