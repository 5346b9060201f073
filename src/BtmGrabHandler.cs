/*
 * Shows grab hints for the Psychobot owner and runs its grab action. On each call, TryShow
 * searches the owner's row east and west, within ManualCollectRange, for the first actor that
 * passes the collect filter. It places a GrabHint over each grabbable block it finds and records
 * that block as the highlighted actor for that side. StartGrab accepts only one of those
 * highlighted actors, so TryShow must have run first. It then starts the attraction, shows the
 * circle trail and clears the hints. GrabUpdate drives the trail and reports when the attraction
 * ends, and ReinitState clears the grab.
 */
using UnityEngine;

public class BtmGrabHandler
{
    /// <summary>
    /// East-side state: the hint object, the last cell the hint was snapped to, and the block the
    /// hint currently marks. The three west fields mirror these.
    /// </summary>
    private              GrabHint                              m_feedbackEast          = null;
    private              BtmCellID                             m_idEast;
    private              ActorBase                             m_actorEast;
    private              GrabHint                              m_feedbackWest          = null;
    private              BtmCellID                             m_idWest;
    private              ActorBase                             m_actorWest;
    
    
    private readonly     Psychobot                             m_owner                 = null;
    private readonly     Transform                             m_root                  = null;
    private              bool                                  m_bEnabled              = false;
    
    /// <summary>
    /// Actor being attracted. While it is non-null, TryShow hides both hints instead of searching.
    /// </summary>
    private              ActorBase                             m_grabingActor          = null;
    
    /// <summary>
    /// Counts the calls on which a new block has been seen before its hint is shown. From 0, the
    /// first call sets it to 1, the second to 2, and the third shows the hint because 2 &gt; 1. It
    /// is reset only in _hideHint.
    /// </summary>
    private              int                                   m_frameDelayEast        = 0;
    private              int                                   m_frameDelayWest        = 0;
    
    private              CircleTrail                           m_circleTrail           = null;
    
    
    /// <summary>
    /// Created once and passed to both direction searches in TryShow.
    /// </summary>
    private readonly     BtmLevel.IsActorFilteredDelegate      _filterCollectableDelegate
    = new BtmLevel.IsActorFilteredDelegate(_filterCollectable);
    
    
    public BtmGrabHandler(Psychobot _owner, Transform _root)
    {
        m_owner = _owner;
        m_root = _root;
    
        _build();
    }
    
    public bool Enabled
    {
        get { return m_bEnabled; }
        set
        {
            // Only a real change acts. Disabling hides both hints and clears the highlighted
            // actors.
            if (m_bEnabled != value)
            {
                m_bEnabled = value;
                if (!m_bEnabled)
                {
                    _hide();
                }
            }
        }
    }
    
    public float ApparitionFactor()
    {
        // Both hints are created in the constructor through _build, so neither is null here.
        return Mathf.Max(m_feedbackEast.ApparitionFactor, m_feedbackWest.ApparitionFactor);
    }
    
    public bool IsHilightedActor(ActorBase _actor)
    {
        return (_actor != null && (_actor == m_actorEast || _actor == m_actorWest));
    }
    
    public bool StartGrab(ActorBase _actorToGrab)
    {
        // Reset first, so any refusal below leaves no grab in progress.
        m_grabingActor = null;
        if (_actorToGrab != null)
        {
            // Meta-game collectables skip the inventory test. Any other actor is refused, with an
            // inventory blink, when the inventory is full or RoomForMoreThan rejects the number of
            // blocks already being attracted.
            if (!ActorBase.IsMaterialMetaGameCollectable(_actorToGrab.Material))
            {
                if (m_owner.Inventory.IsFull() || !m_owner.Inventory.RoomForMoreThan(m_owner.Level.BlockManager.BlocksInAttractionNumber))
                {
                    m_owner.Inventory.InventoryNoGrabBlink();
                    return false;
                }
            }
            
            if (_actorToGrab == m_actorEast || _actorToGrab == m_actorWest)
            {
                m_grabingActor = _actorToGrab;
                // The owner faces right when the actor's x is greater than its own.
                m_owner.facingRight = (m_grabingActor.x > m_owner.x);
                
                m_owner.SetAttractionSource(m_grabingActor.x, m_grabingActor.y);
                m_grabingActor.ShakeAttrack(m_owner);
                
                {
                    m_circleTrail.SetTarget(m_grabingActor,0,0,0,0);
                    m_circleTrail.Show();
                    _hide();
                }
                return true;
            }
        }
        return false;
    }
    
    public void ReinitState()
    {
        m_grabingActor = null;
        m_circleTrail.Hide(true);
    }
    
    public bool GrabUpdate()
    {
        // Returns true when the grab ends. If the actor was attracted, the grab is cleared. If the
        // actor simply stopped attracting, the grab stays set, so TryShow keeps hiding hints until
        // ReinitState.
        if (m_grabingActor != null)
        {
            _circleTrailUpdate();
            if (m_grabingActor.IsAttracted())
            {
                m_grabingActor = null;
                
                return true;
            }
            else if (!m_grabingActor.IsAttracting())
            {
                return true;
            }
        }
        return false;
    }
    
    public bool DebugGrab(ActorBase underCursor)
    {
        BtmBlockBase block = underCursor as BtmBlockBase;
        // Applies the same inventory rules as StartGrab, but only to player-collectable,
        // non-meta-game blocks, and without needing the block to be highlighted first.
        if (block != null && block.IsPlayerCollectable() && !ActorBase.IsMaterialMetaGameCollectable(block.Material) &&
                !m_owner.Inventory.IsFull() && m_owner.Inventory.RoomForMoreThan(m_owner.Level.BlockManager.BlocksInAttractionNumber))
        {
            block.DebugGrab(m_owner);
            m_owner.Level.IncreaseMoveHack();
            
            return true;
        }
        
        return false;
    }
    
    private void _build()
    {
        // Both sides use instances of the same prefab, parented under m_root and set to play their
        // feedback once.
        GameObject feedbackPrefab = BtmMain.Instance.GameplayTable.m_decorationPalette.GetItem(DecorationType.GrabHintCode);
    
        m_feedbackEast = GameObject.Instantiate(feedbackPrefab).GetComponent<GrabHint>();
        m_feedbackWest = GameObject.Instantiate(feedbackPrefab).GetComponent<GrabHint>();
        
        m_feedbackEast.transform.parent = m_root;
        m_feedbackWest.transform.parent = m_root;
        
        m_feedbackEast.FeedbackHintPlayOnce = true;
        m_feedbackWest.FeedbackHintPlayOnce = true;
        
        m_circleTrail = new CircleTrail(m_owner, m_owner.CircleTrailPrefab);
        // Trail parameters are read from the current gameplay table once, at build time.
        _updateCircleTrailParams();
        
        _hide();
    }
    
    private void _updateCircleTrailParams()
    {
        m_circleTrail.RecomputeTargetLiCo = true;
        m_circleTrail.UseTargetScaleFactor = true;
        m_circleTrail.ConservativeCircleNumber = true;
        
        m_circleTrail.SetParams(BtmGameplayTable.Current.PsyGrabBeamNumTrailItemPerCell,
                                BtmGameplayTable.Current.PsyGrabBeamShiftSpeed,
                                BtmGameplayTable.Current.PsyGrabBeamMinMaxScale,
                                BtmGameplayTable.Current.PsyGrabBeamMinMaxScaleOffset,
                                BtmGameplayTable.Current.PsyGrabBeamMinMaxScaleOffsetSpeeds,
                                BtmGameplayTable.Current.PsyGrabBeamFadeCurve);
    }
    
    private void _circleTrailUpdate()
    {
        if (BtmGameplayTable.Current.PsyGrabBeamActive)
        {
            // The vertical offset from the owner's y to its anchor is recomputed each update. It
            // is updated only while the beam is active.
            m_circleTrail.FromYOffset = m_owner.GetAnchorY(m_owner) - m_owner.y;
            m_circleTrail.Update();
        }
    }
    
    /// <summary>
    /// Shared by both sides. The ref parameters let the same code update either the east or the
    /// west fields.
    /// </summary>
    private void _tryPositionateOver(ActorBase _overActor, ref ActorBase _oldActor, ref GrabHint _hint, ref BtmCellID _cell, ref int _frameDelay)
    {
        BtmBlockBase block = null;
        if (_overActor != null && _overActor.IsPlayerCollectable())
        {
            block = _overActor as BtmBlockBase;
        }
        
        if (block != null)
        {
            // A block that would not fit in the inventory is still hinted, but in the forbidden
            // state.
            bool bForbidden = false;
            if (!ActorBase.IsMaterialMetaGameCollectable(block.Material))
            {
                if (m_owner.Inventory.IsFull() || !m_owner.Inventory.RoomForMoreThan(m_owner.Level.BlockManager.BlocksInAttractionNumber))
                {
                    bForbidden = true;
                }
            }
            
            // A block that cannot be grabbed clears the hint and restarts the frame delay.
            if (!block.GrabableState)
            {
                _hideHint(ref _oldActor, ref _hint, ref _frameDelay);
            }
            else
            {
                if (_oldActor != block)
                {
                    // Once the delay exceeds 1, it is not reset on showing. A different block that
                    // replaces the current one without a hide in between is therefore shown at
                    // once.
                    if (_frameDelay > 1)
                    {
                        _showHint(block, ref _oldActor, _hint, _cell, bForbidden);
                    }
                    else
                    {
                        _frameDelay = _frameDelay + 1;
                    }
                }
                else
                {
                    _positionnateHint(block, _hint, ref _cell);
                }
            }
            
            // Keeps a visible hint's forbidden display in step, for example when the inventory
            // fills while the same block stays hinted.
            if (_hint.Visible && bForbidden != _hint.ForbiddenVisible)
            {
                if (bForbidden)
                {
                    _hint.ShowForbidden();
                }
                else
                {
                    _hint.HideForbidden();
                }
            }
        }
        else
        {
            _hideHint(ref _oldActor, ref _hint, ref _frameDelay);
        }
    }
    
    private void _hide()
    {
        m_feedbackEast.Hide(false);
        m_feedbackWest.Hide(false);
        
        m_actorEast = null;
        m_actorWest = null;
    }
    
    private void _showHint(BtmBlockBase block, ref ActorBase _oldActor, GrabHint _hint, BtmCellID _cell, bool _bForbidden)
    {
        _positionnateHint(block, _hint, ref _cell);
        
        // When this flag is set the hint is not shown, but the block is still recorded below, so
        // it still counts as highlighted for StartGrab.
        if (!m_owner.Level.Main.GameplayTable.HudHideEditorInfoInChapter)
        {
            _hint.Show(_bForbidden);
        }
        
        _oldActor = block;
    }
    
    private void _positionnateHint(BtmBlockBase block, GrabHint _hint, ref BtmCellID _cell)
    {
        // The move and source change happen only when the block's cell differs from the cached
        // one, or the hint shows another block or none.
        if (block.GlobalCoID != _cell.x || _cell.y != block.GlobalLiID || _hint.FeedbackSource != block)
        {
            _cell.x = block.GlobalCoID;
            _cell.y = block.GlobalLiID;
            
            Vector3 tPos = Vector3.zero;
            // Converts the cell to world x and y. The fixed z of -5 sets the hint's depth.
            BtmGridUtil.SnapToGrid(ref _cell, out tPos.x, out tPos.y);
            tPos.z = -5.0f;
            
            _hint.transform.position = tPos;
            _hint.FeedbackSource = block;
        }
    } 
    
    private void _hideHint(ref ActorBase _oldActor, ref GrabHint _hint, ref int _frameDelay)
    {
        // The delay is reset even when nothing was hinted, so any new block must wait again.
        _frameDelay = 0;
        if (_oldActor != null)
        {
            _oldActor = null;
            
            _hint.Hide(false);
            _hint.FeedbackSource = null;
        }
    }

    public ActorBase GetHilightedActor(bool _facing)
    {
        // True selects the east actor and false the west one.
        return _facing ? m_actorEast : m_actorWest;
    }
    
    public void TryShow()
    {
        if (Enabled)
        {
            if (m_grabingActor == null)
            {
                // The step of one column and zero rows searches east from the owner's cell, up to
                // ManualCollectRange.
                ActorBase east = m_owner.Level.GetFirstActorInDirection(
                    m_owner.GlobalLiID,                 
                    m_owner.GlobalCoID,                 
                    1, 0, 
                    m_owner,
                    m_owner.ManualCollectRange,
                    _filterCollectableDelegate);
                
                
                ActorBase west = m_owner.Level.GetFirstActorInDirection(
                    m_owner.GlobalLiID,                 
                    m_owner.GlobalCoID,                 
                    -1, 0, 
                    m_owner,
                    m_owner.ManualCollectRange,
                    _filterCollectableDelegate);
                
                _tryPositionateOver(east, ref m_actorEast, ref m_feedbackEast, ref m_idEast, ref m_frameDelayEast);
                _tryPositionateOver(west, ref m_actorWest, ref m_feedbackWest, ref m_idWest, ref m_frameDelayWest);
    
                
                // Only one hint gets the feedback. West gets it when it is visible, whether alone
                // or with east. Otherwise east gets it, even if east is not visible.
                m_feedbackWest.FeedbackHint = null;
                m_feedbackEast.FeedbackHint = null;
                
                if (m_feedbackEast.Visible && m_feedbackWest.Visible)
                {
                    m_feedbackWest.FeedbackHint = FeedbackBank.block.blockGrabHint;
                }
                else if (m_feedbackWest.Visible)
                {
                    m_feedbackWest.FeedbackHint = FeedbackBank.block.blockGrabHint;
                }
                else
                {
                    m_feedbackEast.FeedbackHint = FeedbackBank.block.blockGrabHint;
                }
            }
            else
            {
                _hide();
            }
        }
    }
    
    private static bool _filterCollectable(ActorBase _actor)
    {
        // Returns the actor's IsPlayerCanCollectThrough result.
        if (_actor.IsPlayerCanCollectThrough())
        {
            return true;
        }
        
        return false;
    }
    
    public      bool HasHilightedActor()
    {
        // Relies on ActorBase converting to bool. It is true when either side holds a highlighted
        // actor.
        return m_actorEast || m_actorWest;
    }
}
