using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The flow of the level's blocks, run in the level's late update. Blocks move themselves cell by
/// cell (BtmBlockBase); the manager holds their groups (BtmBlockGroup) and resolves, once all
/// blocks have updated, the groups that asked to split and then the groups that must check their
/// support (standing, shaking before a fall, falling). It tells whether a block and its whole group
/// can move one cell, gives the actors that reached a cell this frame to the block move handlers
/// (wind, slimes crushed, ...) and wakes the blocks that an actor leaving a cell left unsupported.
/// It also counts the actors pulled by a beam and the pipe moves in progress.
/// </summary>
public class BtmBlockManager : System.IDisposable
{
	/// <summary>
	/// Resolutions per frame before the rest waits for the next frame (groups waking each other
	/// back and forth cannot hang the frame).
	/// </summary>
	public const int MaxResolutionsPerFrame = 10000;

	protected static int s_bigMamaCount = 0;

	protected BtmLevel					m_level = null;

	protected int						m_nextGroupID = 0;
	protected List<BtmBlockGroup>		m_groups = new List<BtmBlockGroup>(200);
	protected List<BtmBlockGroup>		m_groupsToStick = new List<BtmBlockGroup>(50);
	protected List<BtmBlockGroup>		m_groupsToSplit = new List<BtmBlockGroup>(20);

	protected List<IBlockMoveHandler>	m_blockMoveHandlers = new List<IBlockMoveHandler>(20);
	protected List<IBlockMoveHandler>	m_blockMoveHandlersHelper = new List<IBlockMoveHandler>(20);

	protected List<SwitchIcon>			m_editorSwitchIcons = new List<SwitchIcon>(20);

	protected int						m_pipeMoveCount = 0;

	protected MoveInfo					m_moveInfoHelper = new MoveInfo();

	//////////
	public BtmBlockManager(BtmLevel _level)
	{
		m_level = _level;
		s_bigMamaCount = 0;
		BtmRewind.onRewindLoadEnd += _onRewindLoadEnd;
	}

	//////////
	public void Dispose()
	{
		BtmRewind.onRewindLoadEnd -= _onRewindLoadEnd;

		for (int i = 0; i < m_groups.Count; ++i)
		{
			m_groups[i].Clear();
		}
		m_groups.Clear();
		m_groupsToStick.Clear();
		m_groupsToSplit.Clear();
		m_blockMoveHandlers.Clear();
		m_editorSwitchIcons.Clear();
		m_pipeMoveCount = 0;
		s_bigMamaCount = 0;
	}

	//////////
	/// <summary>
	/// The rewind takes the blocks out of their groups before it loads them; they join again here.
	/// </summary>
	protected void _onRewindLoadEnd()
	{
		if (m_level != null)
		{
			m_level.CheckGroupAffectAfterRewind();
		}
	}

	#region counters

	//////////
	/// <summary>
	/// Big Mamas in the loaded level (they count themselves in and out).
	/// </summary>
	public static int BigMamaCount
	{
		get { return s_bigMamaCount; }
	}

	//////////
	public static void AddBigMama()
	{
		++s_bigMamaCount;
	}

	//////////
	public static void RemoveBigMama()
	{
		s_bigMamaCount = Mathf.Max(0, s_bigMamaCount - 1);
	}

	//////////
	/// <summary>
	/// Actors being pulled by a beam right now (caught, not yet in an inventory).
	/// </summary>
	public int BlocksInAttractionNumber
	{
		get
		{
			int count = 0;
			List<ActorBase> actors = BtmLevel.tacUpdate;
			for (int i = 0; i < actors.Count; ++i)
			{
				ActorBase actor = actors[i];
				if (actor != null && actor.IsAttracting())
				{
					++count;
				}
			}
			return count;
		}
	}

	//////////
	/// <summary>
	/// True while something travels through a pipe (no rewind keyframe is taken then).
	/// </summary>
	public bool PipeMoveHandlingOccuring
	{
		get { return m_pipeMoveCount > 0; }
	}

	//////////
	public void BeginPipeMoveHandling()
	{
		++m_pipeMoveCount;
	}

	//////////
	public void EndPipeMoveHandling()
	{
		m_pipeMoveCount = Mathf.Max(0, m_pipeMoveCount - 1);
	}

	#endregion

	#region registrations

	//////////
	public void AddBlockMoveHandler(IBlockMoveHandler _handler)
	{
		if (!m_blockMoveHandlers.Contains(_handler))
		{
			m_blockMoveHandlers.Add(_handler);
		}
	}

	//////////
	public void RemoveBlockMoveHandler(IBlockMoveHandler _handler)
	{
		m_blockMoveHandlers.Remove(_handler);
	}

	//////////
	/// <summary>
	/// Switch icons animated by the manager in edit mode, where switches get no update.
	/// </summary>
	public void AddEditorSwitchIconUpdate(SwitchIcon _icon)
	{
		if (_icon != null && !m_editorSwitchIcons.Contains(_icon))
		{
			m_editorSwitchIcons.Add(_icon);
		}
	}

	//////////
	public void RemoveEditorSwitchIconUpdate(SwitchIcon _icon)
	{
		m_editorSwitchIcons.Remove(_icon);
	}

	#endregion

	#region groups

	//////////
	/// <summary>
	/// A new empty group, kept by the manager until it has no block left.
	/// </summary>
	public BtmBlockGroup CreateGroup()
	{
		BtmBlockGroup group = new BtmBlockGroup(m_nextGroupID++, this);
		group.ResetState();
		m_groups.Add(group);
		return group;
	}

	//////////
	/// <summary>
	/// The group asks to check its support (and its deferred state) when the blocks have updated.
	/// </summary>
	public void ResolveSticking(BtmBlockGroup _group)
	{
		if (!m_groupsToStick.Contains(_group))
		{
			m_groupsToStick.Add(_group);
		}
	}

	//////////
	/// <summary>
	/// The group asks to be split into the parts that still hold together; the split happens in
	/// the late update. Always accepted.
	/// </summary>
	public bool ResolveSplitting(BtmBlockGroup _group)
	{
		if (!m_groupsToSplit.Contains(_group))
		{
			m_groupsToSplit.Add(_group);
		}
		return true;
	}

	//////////
	/// <summary>
	/// Whether _block and every block of its group can move one cell along (_dirx, _diry): each
	/// target cell is out of the level, empty, held by the group itself or by a block already
	/// leaving the same way, with no player in it; no block is held in place (static, or unable to
	/// fall for a fall), and no move handler takes the block another way (the wind holding up a
	/// cloud). Unless _bTestOnly, the blocks are then set moving in _state.
	/// </summary>
	public bool PropagateGroupForMove(BtmBlockBase _block, BtmBlockBase.eBlockState _state, int _dirx, int _diry, bool _bTestOnly)
	{
		if (_block == null || (_dirx == 0 && _diry == 0))
		{
			return false;
		}

		BtmBlockGroup group = _block.Group;
		if (group != null && group.StaticGroup)
		{
			return false;
		}

		// The support probe of a group (shaking down) leaves a group that is already on its way
		// alone: the moving blocks check their next cell when they reach one.
		if (_state == BtmBlockBase.eBlockState.BS_Shaking && _bTestOnly && (_block.State == BtmBlockBase.eBlockState.BS_Falling || _block.State == BtmBlockBase.eBlockState.BS_MagnetGroupFlying))
		{
			return true;
		}

		bool bFall = _state == BtmBlockBase.eBlockState.BS_Falling || _state == BtmBlockBase.eBlockState.BS_Shaking;

		int count = group != null ? group.Count : 1;
		for (int i = 0; i < count; ++i)
		{
			BtmBlockBase block = group != null ? group.GetBlock(i) : _block;
			if (!_canBlockMove(block, group, bFall, _dirx, _diry))
			{
				return false;
			}
		}

		if (!_bTestOnly)
		{
			_block.ForceMoveState(_state, _dirx, _diry);
			if (group != null)
			{
				group.ForceMoveState(_block, _state, _dirx, _diry);
			}
		}
		return true;
	}

	//////////
	protected bool _canBlockMove(BtmBlockBase _block, BtmBlockGroup _group, bool _bFall, int _dirx, int _diry)
	{
		if (_block.AlwaysStatic)
		{
			return false;
		}
		if (_bFall && !_block.CanFall)
		{
			return false;
		}

		int li = _block.GlobalLiID + _diry;
		int co = _block.GlobalCoID + _dirx;

		ActorBase occupant = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, li, co);
		if (occupant != null && occupant != _block)
		{
			BtmBlockBase other = occupant as BtmBlockBase;
			bool bOwnGroup = other != null && _group != null && other.Group == _group;
			bool bLeavingSameWay = other != null && other.IsMoving() && other.Dirx == _dirx && other.Diry == _diry;
			if (!bOwnGroup && !bLeavingSameWay)
			{
				return false;
			}
		}

		if (m_level.GetPlayerAt(li, co) != null)
		{
			return false;
		}

		// A handler that would move the block another way holds it.
		if (m_blockMoveHandlers.Count > 0)
		{
			_fillMoveInfo(_block, _block.x, _block.y, _dirx, _diry);
			_snapshotHandlers();
			for (int i = 0; i < m_blockMoveHandlersHelper.Count; ++i)
			{
				int hx, hy;
				if (m_blockMoveHandlersHelper[i].CanHandleBlockMove(_block, m_moveInfoHelper, out hx, out hy))
				{
					if ((hx != 0 || hy != 0) && (hx != _dirx || hy != _diry))
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	#endregion

	#region late update

	//////////
	/// <summary>
	/// Once per frame after the actors' updates: edit-mode icons, or in play the block move
	/// handlers, the blocks woken by actors that left a cell, the splits and the support checks
	/// of the groups, and the group highlights.
	/// </summary>
	public void LateUpdateManaged()
	{
		if (m_level.IsInEditMode())
		{
			for (int i = 0; i < m_editorSwitchIcons.Count; ++i)
			{
				if (m_editorSwitchIcons[i] != null)
				{
					m_editorSwitchIcons[i].EditorUpdate(Time.deltaTime);
				}
			}
			return;
		}

		_snapshotHandlers();
		for (int i = 0; i < m_blockMoveHandlersHelper.Count; ++i)
		{
			m_blockMoveHandlersHelper[i].UpdateHandleBlockMoveArea();
		}

		_handleActorsGridAligned();
		_resolveGroups();
		_updateHighlights();
		_pruneEmptyGroups();
	}

	//////////
	/// <summary>
	/// Every actor that reached a cell (or left one) this frame: blocks that arrived are offered to
	/// the move handlers, and the blocks around are asked to check their support, as the actor may
	/// have been what held them.
	/// </summary>
	protected void _handleActorsGridAligned()
	{
		int count = m_level.GetActorGridAlignedThisFrameListCount();
		for (int i = 0; i < count; ++i)
		{
			ActorBase actor;
			int dirx, diry;
			BtmBlockBase.eBlockState state;
			m_level.GetActorGridAlignedThisFrameList(i, out actor, out dirx, out diry, out state);
			if (actor == null)
			{
				continue;
			}

			BtmBlockBase block = actor as BtmBlockBase;
			if (block != null && block.Registered)
			{
				_offerToHandlers(block, dirx, diry);
			}

			_wakeBlocksAround(actor.GlobalLiID, actor.GlobalCoID);
			if (dirx != 0 || diry != 0)
			{
				_wakeBlocksAround(actor.GlobalLiID - diry, actor.GlobalCoID - dirx);
			}
		}
	}

	//////////
	/// <summary>
	/// A handler taking the block gets its move (HandleBlockMove with the handler's direction); a
	/// handler that changes the material of blocks reaching it gets HandleBlockMove with no
	/// direction.
	/// </summary>
	protected void _offerToHandlers(BtmBlockBase _block, int _dirx, int _diry)
	{
		if (m_blockMoveHandlers.Count == 0)
		{
			return;
		}

		_snapshotHandlers();
		for (int i = 0; i < m_blockMoveHandlersHelper.Count; ++i)
		{
			IBlockMoveHandler handler = m_blockMoveHandlersHelper[i];
			if (!m_blockMoveHandlers.Contains(handler))
			{
				continue;
			}

			_fillMoveInfo(_block, _block.x - _dirx, _block.y - _diry, _dirx, _diry);
			int hx, hy;
			if (handler.CanHandleBlockMove(_block, m_moveInfoHelper, out hx, out hy))
			{
				handler.HandleBlockMove(_block, hx, hy);
			}
			else if (handler.CanTriggerMaterialChange(_block))
			{
				handler.HandleBlockMove(_block, 0, 0);
			}
		}
	}

	//////////
	/// <summary>
	/// Asks the groups of the standing blocks on the 3x3 cells around a cell to check their
	/// support; a block without a group looks for one.
	/// </summary>
	protected void _wakeBlocksAround(int _li, int _co)
	{
		for (int dli = -1; dli <= 1; ++dli)
		{
			for (int dco = -1; dco <= 1; ++dco)
			{
				BtmBlockBase block = m_level.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, _li + dli, _co + dco) as BtmBlockBase;
				if (block == null || block.IsMoving() || !block.Registered)
				{
					continue;
				}

				if (block.Group != null)
				{
					block.Group.CheckStickingThisFrame();
				}
				else
				{
					block.CheckGroupAffect();
				}
			}
		}
	}

	//////////
	/// <summary>
	/// Splits first (the parts regroup and ask for a support check), then the support checks;
	/// resolving may wake other groups, which are resolved in the same pass.
	/// </summary>
	protected void _resolveGroups()
	{
		int resolutions = 0;
		while ((m_groupsToSplit.Count > 0 || m_groupsToStick.Count > 0) && resolutions < MaxResolutionsPerFrame)
		{
			while (m_groupsToSplit.Count > 0 && resolutions < MaxResolutionsPerFrame)
			{
				BtmBlockGroup group = m_groupsToSplit[0];
				m_groupsToSplit.RemoveAt(0);
				group.ResolveSplitting();
				++resolutions;
			}

			while (m_groupsToStick.Count > 0 && m_groupsToSplit.Count == 0 && resolutions < MaxResolutionsPerFrame)
			{
				BtmBlockGroup group = m_groupsToStick[0];
				m_groupsToStick.RemoveAt(0);
				group.ResolveSticking();
				++resolutions;
			}
		}
	}

	//////////
	protected void _updateHighlights()
	{
		for (int i = 0; i < m_groups.Count; ++i)
		{
			BtmBlockGroup group = m_groups[i];
			if (group.Highlighted)
			{
				group.UpdateHighlight();
			}
		}
	}

	//////////
	/// <summary>
	/// Groups left without blocks (emptied, merged into another, split away) are dropped.
	/// </summary>
	protected void _pruneEmptyGroups()
	{
		for (int i = m_groups.Count - 1; i >= 0; --i)
		{
			BtmBlockGroup group = m_groups[i];
			if (group.Count == 0 && !m_groupsToStick.Contains(group) && !m_groupsToSplit.Contains(group))
			{
				m_groups.RemoveAt(i);
			}
		}
	}

	#endregion

	#region helpers

	//////////
	/// <summary>
	/// Handlers may add or remove themselves while they are called, so calls go through a copy.
	/// </summary>
	protected void _snapshotHandlers()
	{
		m_blockMoveHandlersHelper.Clear();
		m_blockMoveHandlersHelper.AddRange(m_blockMoveHandlers);
	}

	//////////
	protected void _fillMoveInfo(BtmBlockBase _block, float _fromX, float _fromY, int _dirx, int _diry)
	{
		BtmGameplayTable table = BtmGameplayTable.Current;
		float time = _block.State == BtmBlockBase.eBlockState.BS_MagnetGroupFlying
			? (_block.Material == eMaterial.Cloud ? table.BlockTimeWindFly : table.BlockTimeMagnetFly)
			: table.BlockTimeFall;

		m_moveInfoHelper.block = _block;
		m_moveInfoHelper.from = new Vector2(_fromX, _fromY);
		m_moveInfoHelper.to = new Vector2(_fromX + _dirx, _fromY + _diry);
		m_moveInfoHelper.dirx = _dirx;
		m_moveInfoHelper.diry = _diry;
		m_moveInfoHelper.time = time;
		m_moveInfoHelper.timeLeft = time;
		m_moveInfoHelper.timeElapsed = 0.0f;
		m_moveInfoHelper.scaleMove = false;
	}

	#endregion
}
