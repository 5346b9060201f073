/*
 * Keeps a set of blocks that move as one unit and pushes a single synced state to every member.
 * Most work is deferred within a frame. CheckStickingThisFrame, CheckStateSyncThisFrame and
 * CheckGroupSplitThisFrame set flags and hand the group to the manager at most once per frame.
 * ResolveSticking and ResolveSplitting then act on those flags and clear them. Sticking asks the
 * manager whether the group can shake downward and picks falling, shaking or standing. Splitting
 * empties the group and lets the members regroup.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class BtmBlockGroup {
	
	/// <summary>
	/// Deferred work for the current frame; ResolveSticking or ResolveSplitting clears each flag,
	/// and m_bRegisteredThisFrame stops the group being handed to the manager twice in one frame.
	/// </summary>
	protected bool m_bRegisteredThisFrame;
	protected bool m_bCheckStickingThisFrame;
	protected bool m_bCheckSplitThisFrame;
	protected bool m_bCheckStateThisFrame;
	
	protected int m_ID;
	protected BtmBlockManager m_manager;

	/// <summary>
	/// m_syncedState is pushed to every member; m_nextSyncedState holds a deferred state until
	/// ResolveSticking applies it, and BS_Unkown there means nothing is pending.
	/// </summary>
	protected BtmBlockBase.eBlockState m_syncedState = BtmBlockBase.eBlockState.BS_Standing;	
	protected BtmBlockBase.eBlockState m_nextSyncedState;

	/// <summary>
	/// Number of AlwaysStatic members; any positive value makes the whole group static, so
	/// sticking, direction and state propagation are skipped.
	/// </summary>
	protected int m_staticBlockCount;
	/// <summary>
	/// Reused scratch list for _splitThisFrame, holding every member but the first while the group
	/// is rebuilt.
	/// </summary>
	protected List<BtmBlockBase> m_SplitHelperList = new List<BtmBlockBase>(20);
	protected List<BtmBlockBase> m_list = new List<BtmBlockBase>(20);
	protected List<BtmBlockBase> m_listToRemove = new List<BtmBlockBase>(20);

	/// <summary>
	/// Set by ResolveSplittingOnNextStand; the next sync to BS_Standing forces a split check and
	/// clears it.
	/// </summary>
	protected bool m_checkSplittingOnNextSyncStand;

	public BtmBlockGroup(int _ID, BtmBlockManager _manager){
		m_manager = _manager;
		m_ID = _ID;
	}

	/// <summary>
	/// Seconds of blink left; a negative value ends the highlight on the next UpdateHighlight.
	/// </summary>
	private float m_hilightTimeLeft = -1;
	static Vector3 HighlightOffset = new Vector3(0,0,-0.05f);

	public int ID { 
		get{ return m_ID;} 
	}
	
	public bool StaticGroup {
		get{ return (m_staticBlockCount>0); }
	}

	protected bool m_bHighlighted = false;
	public static bool DiscardBlockHilight = false;
	
	public bool Highlighted{
		get {return m_bHighlighted;}
		// Turning the highlight on is ignored while DiscardBlockHilight is set, but turning it off
		// always goes through.
		protected set {
			if (value && DiscardBlockHilight)
				return;
			m_bHighlighted = value;
			_onHighlightedChanged();
		}
	}

	private Material m_hilightMaterial = null;

	/// <summary>
	/// Material of the block that started the highlight; UpdateHighlight draws only members sharing
	/// it, or the mirror/iron and mirror/glass pairs.
	/// </summary>
	private eMaterial m_blockHilighMaterial;

	public void StartHighlight(BtmBlockBase _initiator){
		if (BtmRewind.instance.Paused)
			return;

		m_blockHilighMaterial = _initiator.Material;
		Highlighted = true;
	}

	private  void _onHighlightedChanged(){
		if (Highlighted){
			m_hilightTimeLeft = BtmMain.Instance.GameplayTable.GroupBlinkTime;

			// The material is copied once from the feedback template and kept. The texture is
			// taken from the first member not counted as void ground, and only when none is set,
			// since switching off nulls it.
			if(m_hilightMaterial == null){
				m_hilightMaterial = new Material (Manager.feedback.HighlightGroupMaterial);	
			}
			if (m_hilightMaterial.mainTexture == null) {
				for (int i = 0; i < m_list.Count; i++) {
					BtmBlockBase block = m_list[i];
					if (block.IsConsideredAsVoidGround() == false){
						m_hilightMaterial.mainTexture = block.GetMainTexture();
						m_hilightMaterial.mainAlphaTexture(block.GetMainAlphaTexture());
						break;
					}
				}
			}

		}
		else{
			if (m_hilightMaterial != null)
				m_hilightMaterial.mainTexture = null;
		}
	}

	public int Count {
		get {return m_list.Count;}
	}

	public BtmBlockBase.eBlockState SyncedState{
		get {return m_syncedState;}
	}
	public BtmBlockBase.eBlockState NextSyncedState{
		get {return m_nextSyncedState;}
	}	

	public void AddToGroup(BtmBlockBase _block){
		AddToGroup (_block, true);
	}
	
	public void AddToGroup(BtmBlockBase _block, bool _bRemoveFromPreviousGroup){

		if (_block.CanBeGrouped() == false)
			return;

		// With _bRemoveFromPreviousGroup false, as AddGroupToGroup passes, the block stays in the
		// old group's list and the caller must empty that list itself.
		if (_block.Group != this) { // do not register twice
			if (_block.Group != null){
				if (_bRemoveFromPreviousGroup){
					_block.Group.RemoveFromGroup(_block, false);	
				}
				_block.Group = null;
			}
			m_list.Add(_block);
			_block.Group = this;
			if (_block.AlwaysStatic)
				m_staticBlockCount++;
			CheckStickingThisFrame();
			// During an undo to the last keyframe, a block arriving in magnet flight pulls every
			// other member into that state with its direction.
			if (BtmRewind.instance.isUndoingUntilLastKeyframe && _block.State == BtmBlockBase.eBlockState.BS_MagnetGroupFlying){
				ForceMoveState(_block, BtmBlockBase.eBlockState.BS_MagnetGroupFlying, _block.Dirx, _block.Diry);
			}
		}
	}

	public void CheckStateSyncThisFrame(BtmBlockBase.eBlockState _state, bool _bDeferredGroupHandling){

		// The deferred state is applied in ResolveSticking; a second call in the same frame
		// overwrites it, so the last state wins.
		if (_bDeferredGroupHandling){
			m_nextSyncedState = _state;
			m_bCheckStateThisFrame = true; 
			_checkRegisterThisFrame();
		}
		else{
			_syncState(_state);			
		}
	}
	
	public void CheckStickingThisFrame(){
		if (m_bCheckStickingThisFrame == false) { // do not register twice
			m_bCheckStickingThisFrame = true;
			_checkRegisterThisFrame();
		}
	}

	protected void _checkRegisterThisFrame(){
		if (m_bRegisteredThisFrame == false) { // do not register twice
			m_manager.ResolveSticking(this); // this mean between all groups in game !
			m_bRegisteredThisFrame = true; 
		}
	}

	
	public void CheckGroupSplitThisFrame(BtmBlockBase _triggeringBlock, bool _bForce){
		if (m_bCheckSplitThisFrame == false){
			// A split is requested only when forced or when the triggering block's state differs
			// from the group's. The flag is set only if the manager accepts. When forced, the ||
			// skips reading the block, so it may be null.
			if (_bForce || _triggeringBlock.State != SyncedState){
				if (m_manager.ResolveSplitting(this)){ // return true when the split actually happen
					m_bCheckSplitThisFrame = true; 
				}
			}
			else {
				// we can remove the block, so don't split as it is not necessary for the group !
			}
		}
	}

	public void CheckGroupSplitThisFrame(BtmBlockBase _triggeringBlock){
		CheckGroupSplitThisFrame (_triggeringBlock,false);
	}

	public void ResolveSplittingOnNextStand(){
		m_checkSplittingOnNextSyncStand = true;
	}

	public void ResolveSplitting(){
		if (m_bCheckSplitThisFrame == true) {
			m_bCheckSplitThisFrame = false;
			if (m_list.Count > 0){
				_splitThisFrame();
			}
		}
	}

	public BtmBlockBase GetBlock(int _id){
		return m_list[_id];
	}

	public void ResolveSticking(){
		if (m_bRegisteredThisFrame == true) {
			if (m_list.Count > 0){
				// State sync runs before sticking so _resolveStickThisFrame tests against the
				// newly synced state.
				if (m_bCheckStateThisFrame == true)
				{
					if (m_nextSyncedState != BtmBlockBase.eBlockState.BS_Unkown)
					{
						_syncState(m_nextSyncedState);
						m_nextSyncedState = BtmBlockBase.eBlockState.BS_Unkown;
					}
					m_bCheckStateThisFrame = false;
				}
				if (m_bCheckStickingThisFrame == true) {
					_resolveStickThisFrame();
					m_bCheckStickingThisFrame = false;
				}
			}
			// Cleared even for an empty group so it can register again next frame.
			m_bRegisteredThisFrame = false;
		}
	}

	protected void _resolveStickThisFrame(){
		if (StaticGroup)
			return;

		if (m_list.Count == 0){
			return;
		}


			// Tests whether the group, starting at its first member, can make a shaking move
			// straight down (0, -1). If so, a standing or shaking group follows the first block
			// into falling, or else shakes. If not, it is forced back to standing, resyncing
			// members even if already standing, unless magnet-flying.
			if (m_manager.PropagateGroupForMove(m_list[0], BtmBlockBase.eBlockState.BS_Shaking, 0, -1, true))	{
				if (SyncedState == BtmBlockBase.eBlockState.BS_Standing || SyncedState == BtmBlockBase.eBlockState.BS_Shaking) {
					if (m_list[0].State == BtmBlockBase.eBlockState.BS_Falling){
						_syncState(BtmBlockBase.eBlockState.BS_Falling);
					}else{
						_syncState(BtmBlockBase.eBlockState.BS_Shaking);
					}
				}
			}else {
				if (SyncedState != BtmBlockBase.eBlockState.BS_MagnetGroupFlying)
					_syncState(BtmBlockBase.eBlockState.BS_Standing, true);
			}

	}

	protected void _splitThisFrame(){

		// Every member but the first is set aside, the group is emptied, and the first block is
		// re-added. Each set-aside block then regroups itself through CheckGroupAffect, possibly
		// back into this group.
		if (m_list.Count > 1){

		m_SplitHelperList.Clear();

			int oldCount = Count;

			BtmBlockBase firstBlock = m_list[0];
			for (int i = 0; i< m_list.Count; i++) {
				BtmBlockBase block = m_list [i];
				if (block != firstBlock) { 
					m_SplitHelperList.Add(block);
				}
				block.ReinitStandingDelegate(); // this can make some block group affect to other, need need to reinit before to be interplad correctly
			}

			Clear();
			
			AddToGroup(firstBlock);
			for(int i = 0; i< m_SplitHelperList.Count; i++) {
				BtmBlockBase block = m_SplitHelperList[i];
				block.CheckGroupAffect();
				if (block.Group != null){
					block.Group.CheckStickingThisFrame();
				}
			}

			if (m_SplitHelperList.Count != oldCount) { // if the count didn't change, no need to check as no split occured
				for(int i = 0; i< m_list.Count; i++) {
					BtmBlockBase block = m_list[i];
					block.TriggerCheckStickThisFrameAround();
				}
				for(int i = 0; i< m_SplitHelperList.Count; i++) {
					BtmBlockBase block = m_SplitHelperList[i];
					block.TriggerCheckStickThisFrameAround();
				}
			}
		}
	else{
		// A lone member only has its neighbours rechecked for sticking.
		for(int i = 0; i< m_list.Count; i++) {
			BtmBlockBase block = m_list[i];
			block.TriggerCheckStickThisFrameAround();
		}
	}
	}

	/// <summary>
	/// Unlinks the block first, then requests sticking and a split check; returns whether the block
	/// was actually in the list.
	/// </summary>
	public bool RemoveFromGroup(BtmBlockBase _block, bool _forceSplitCheck = false){
		if (_block.Group == this){
			_block.Group = null;
			CheckStickingThisFrame();
			CheckGroupSplitThisFrame(_block, _forceSplitCheck);
			if (_block.AlwaysStatic)
				m_staticBlockCount--;
			return m_list.Remove (_block);
		}
		return false;
	}

	/// <summary>
	/// Loose blocks are added; a block already in another group brings that whole group along and
	/// empties it.
	/// </summary>
	public void AddListToGroup(List<BtmBlockBase> _list){
		BtmBlockBase block;
		for (int i = 0; i < _list.Count; i++) {
			block = _list [i];
			if (block.Group != this) {
				if (block.Group == null){
					AddToGroup (block);
				}
				else{
					AddGroupToGroup (block.Group, true);
				}
			}
		}
	}
		
	/// <summary>
	/// Members are appended without leaving the other group and sent to this group's synced state.
	/// </summary>
	public void AddGroupToGroup(BtmBlockGroup _otherGroup, bool _clearOtherGroup){
		BtmBlockBase block;
		for (int i = 0; i < _otherGroup.m_list.Count; i++) {
			block = _otherGroup.m_list [i];
			AddToGroup(block, false);
			block.GoToState(SyncedState);
		}
		CheckStickingThisFrame();
		if (_clearOtherGroup)
			_otherGroup.m_list.Clear (); 
	}

	/// <summary>
	/// Unlinks members without requesting sticking or split checks, and keeps the synced state.
	/// </summary>
	public void Clear(){
		BtmBlockBase block;
		for (int i = 0; i < m_list.Count; i++) {
			block = m_list [i];
			block.Group = null;
		}
		m_list.Clear ();
		m_staticBlockCount = 0;
		m_checkSplittingOnNextSyncStand = false;
	}

	/// <summary>
	/// Returns the group to standing with no pending work; the member list is left untouched.
	/// </summary>
	public void ResetState(){
		m_syncedState = BtmBlockBase.eBlockState.BS_Standing;
		m_nextSyncedState = BtmBlockBase.eBlockState.BS_Unkown;
		m_staticBlockCount = 0;
		m_bCheckSplitThisFrame = false;		
		m_bCheckStateThisFrame = false;
		m_bCheckStickingThisFrame = false;
		m_bRegisteredThisFrame = false;
		TimeFlySpeed = 0f;
	}

	protected void _syncState(BtmBlockBase.eBlockState _state){
		_syncState (_state, false);
	}

	protected void _syncState(BtmBlockBase.eBlockState _state, bool _bForce){
		// Members are resynced only on an actual change unless forced.
		if (_bForce || m_syncedState != _state) {
			m_syncedState = _state;
			for (int i = 0; i < m_list.Count; i++) {
				BtmBlockBase block = m_list [i];
				block.GroupSyncState (_state);
			}

			// Passes a null triggering block; the force flag means its state is never read.
			if (m_checkSplittingOnNextSyncStand && _state == BtmBlockBase.eBlockState.BS_Standing){
				m_checkSplittingOnNextSyncStand = false;
				CheckGroupSplitThisFrame(null, true);
			}

		}
	}

	/// <summary>
	/// Sets the state with no change check or split hook, and skips the initiating block; passing
	/// null updates every member.
	/// </summary>
	public void ForceMoveState (BtmBlockBase _blockInitiatingOrNil, BtmBlockBase.eBlockState _state, int _dirx, int _diry)
	{
		m_syncedState = _state;
		for (int i = 0; i < m_list.Count; i++) {
			BtmBlockBase block = m_list [i];
			if (block != _blockInitiatingOrNil){
				block.ForceMoveState (_state, _dirx, _diry);
			}
		}
	}

	public void PropagateDir(int _dirx, int _diry){
		if (StaticGroup == false){
			for (int i = 0; i < m_list.Count; i++) {
				BtmBlockBase block = m_list [i];
				block.SyncDir (_dirx, _diry);
			}
		}
	}

	public void PropagateState(BtmBlockBase.eBlockState _state){
		if (StaticGroup == false){
			_syncState (_state);
		}
	}

	public void AddMembersToList(ref List<BtmBlockBase> _list){
		_list.AddRange (m_list);	
	}

	public void UpdateHighlight(){


			// The timer counts down by frame time each call; once it drops below zero the
			// highlight switches off.
			if (m_hilightTimeLeft < 0){
				Highlighted = false;
			}else {
				m_hilightTimeLeft -= Time.deltaTime;

			// Nothing is drawn until a texture has been found.
			if (m_hilightMaterial == null  || m_hilightMaterial.mainTexture == null)
				return;

				for (int i =0; i < m_list.Count; i++) {
					BtmBlockBase block = m_list[i];

					if (block.IsConsideredAsVoidGround())
						continue;

					// The empty branch lets the mirror pairs through to drawing; any other
					// material mismatch is skipped.
					if (block.Material != m_blockHilighMaterial){
						if ((block.Material  == eMaterial.Mirror && m_blockHilighMaterial == eMaterial.Iron) || (block.Material  == eMaterial.Iron && m_blockHilighMaterial == eMaterial.Mirror) ||
						    (block.Material  == eMaterial.Mirror && m_blockHilighMaterial == eMaterial.Glass) || (block.Material  == eMaterial.Glass && m_blockHilighMaterial == eMaterial.Mirror)){

						}else{
						continue;
							}
					}
					
						block.DrawGroupStickHilight(HighlightOffset, m_hilightMaterial);
					}
				}
			}

	/// <summary>
	/// Reset to zero by ResetState and not read elsewhere in this class.
	/// </summary>
	public float TimeFlySpeed {get;set;}
}
