/*
 * Keeps the actors of one layer of a level screen. Only the BLT_Physics type stores them in a
 * BtmGrid indexed by local line and column; every other type keeps a flat list. The constructor
 * creates a root GameObject under the screen root, and registered actors are parented to it. Grid
 * layers can fill the screen's border void: CreateVoid first places single void actors on the
 * innermost void ring, then builds one merged void actor over the remaining outer border cells.
 * m_helperID is a scratch cell ID that many methods overwrite, so its value means nothing between
 * calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Factory.Data;

public class BtmLayer
{
	/// <summary>
	/// Equals the number of eBtmLayerType values.
	/// </summary>
	public const int NumLayer = 4;

	//	ID
	protected BtmLevelScreen 		m_screen 		= null;
	/// <summary>
	/// Decides storage: RequireGrid is true only for BLT_Physics.
	/// </summary>
	protected eBtmLayerType 		m_type 			= eBtmLayerType.BLT_Physics;

	//	Content
	protected BtmGrid<ActorBase>		m_actorGrid = null;
	/// <summary>
	/// After construction exactly one of m_actorGrid and m_actorGridList is non-null, and most
	/// methods branch on which one it is.
	/// </summary>
	protected List<ActorBase>			m_actorGridList = null;

	//	GameObject
	protected GameObject	m_root			= null;			//	root
	protected Transform		m_rootTR		= null;			//	root (transform)

	//	helper
	protected BtmCellID		m_helperID;
	/// <summary>
	/// Counts RegisterActor calls minus UnregisterActor calls; the void register methods leave it
	/// unchanged.
	/// </summary>
	protected int			m_registerCount;
	public enum eBtmLayerType
	{
		BLT_Physics				= 0,
		BLT_Player				= 1,
		BLT_Background1			= 2,
		BLT_Foreground1			= 3,
	}

	public BtmLayer( eBtmLayerType _type, BtmLevelScreen _screen )
    {
		_constructor( _type, _screen );
	}

	public bool RequireGrid { get {
			switch( m_type )
            {
				case eBtmLayerType.BLT_Physics:
				return true;
			}
			return false; 
		} 
	}

	public IEnumerable<ActorBase> Grid { get {
			// The casts give both branches of the conditional a common type.
			return RequireGrid ? (IEnumerable<ActorBase>)m_actorGrid : (IEnumerable<ActorBase>)m_actorGridList;
		}
	}

	/// <summary>
	/// Reflects registrations only; ContainsActorToSave checks each actor's own save flags instead.
	/// </summary>
	public bool RequireSave { get { return m_registerCount > 0; } }

	public List<ActorBase> actorGridList { get { return m_actorGridList; } }
	public eBtmLayerType Type { get { return m_type; } }
	public BtmLevel Level { get { return m_screen.Level; } }
	public BtmLevelScreen screen { get { return m_screen; } }
	public Transform Root { get { return m_rootTR; } }

	protected void _constructor( eBtmLayerType _type, BtmLevelScreen _screen )
    {
		m_type = _type;
		m_screen = _screen;
		// The root is named after the enum value, e.g. "BLT_Physics".
		m_root = new GameObject( m_type.ToString() );
		m_rootTR = m_root.transform;
		m_rootTR.parent = _screen.Root;

		if( RequireGrid == true )
        {
			// The grid has FullScreenH lines and FullScreenW columns, matching the GetElemAt(line,
			// column) order used throughout.
			m_actorGrid = new BtmGrid<ActorBase>( m_screen.Level.FullScreenH, m_screen.Level.FullScreenW );
		}
        else
        {
			m_actorGridList = new List<ActorBase>();
		}
	}

	public void CreateVoid()
	{
		if( m_actorGrid == null )
		{
			return;
		}

		// Void creation is skipped only when both void sizes are zero or negative.
		int numScreenVoidW = m_screen.Level.ScreenVoidWidth;
		int numScreenVoidH = m_screen.Level.ScreenVoidHeight;
		if( numScreenVoidW <= 0 && numScreenVoidH <= 0)
		{
			// no void ?
			return;
		}

		createVoidOutline();
		createVoidMerged();
	}

	private void createVoidOutline()
	{
		int numScreenVoidW = m_screen.Level.ScreenVoidWidth;
		int numScreenVoidH = m_screen.Level.ScreenVoidHeight;
		int numTileH = m_screen.Level.FullScreenH;
		int numTileW = m_screen.Level.FullScreenW;

		if( numScreenVoidH > 0 )
        {
			// Clamps the column start to 0 when the void width is 0.
			int numVoidWCapped = Mathf.Max(0, numScreenVoidW - 1);
			for( int j = numVoidWCapped; j < m_actorGrid.ColumnCount - numVoidWCapped; ++j )
			{
				// Runs once with u=1, so only line H-1 and its mirror are visited.
				for (uint u = 1; u <= 1; ++u)
                {
					int i = numScreenVoidH - (int)u;

					if( m_actorGrid.GetElemAt( i, j ) == null )
                    {
						createVoidActor( j, i );
                    }

					int k = numTileH - i - 1;
					if( m_actorGrid.GetElemAt( k, j ) == null )
                    {
						createVoidActor( j, k );
                    }
				}
			}
		}

		if( numScreenVoidW > 0 )
        {
			for (uint u = 1; u <= 1; ++u)
            {
				int j = numScreenVoidW - (int)u;
				for( int i = numScreenVoidH; i < m_actorGrid.LineCount - numScreenVoidH; ++i)
				{
					if( m_actorGrid.GetElemAt( i, j ) == null )
                    {
						createVoidActor( j, i );
					}

					int k = numTileW - j - 1;
					if( m_actorGrid.GetElemAt( i, k ) == null )
                    {
						createVoidActor( k, i );
					}
				}
			}
		}
	}

	private void createVoidMerged()
	{
		// A single void actor at local cell (0,0) becomes the merge target. If the factory does
		// not return a BtmBlockVoid, no merging happens.
		BtmBlockVoid block = createVoidActor( 0,0 ) as BtmBlockVoid;
		if( block == null )
		{
			return;
		}

		computeVoidMerged( block );
	}

	public void computeVoidMerged( BtmBlockVoid mergedVoid )
	{
		mergedVoid.startMerge( this );

		int numScreenVoidW = m_screen.Level.ScreenVoidWidth;
		int numScreenVoidH = m_screen.Level.ScreenVoidHeight;
		int numTileH = m_screen.Level.FullScreenH;
		int numTileW = m_screen.Level.FullScreenW;

		if( numScreenVoidH > 0 )
        {
			// Here i is the column and j the line, the reverse of createVoidOutline's naming.
			for( int i = 0; i < m_actorGrid.ColumnCount; ++i )
			{
				for (int j = 0; j < numScreenVoidH - 1; ++j)
				{
					if( m_actorGrid.GetElemAt( j, i ) == null)
                    {
						mergedVoid.mergeCellAndRegister( this, i, j );
                    }

					int k = numTileH - j - 1;
					if( m_actorGrid.GetElemAt( k, i ) == null )
                    {
						mergedVoid.mergeCellAndRegister( this, i, k );
                    }
				}
			}
		}

		if( numScreenVoidW > 0 )
        {
			for (int i = 0; i < numScreenVoidW - 1; ++i)
			{
				for( int j = 0; j < m_actorGrid.LineCount; ++j )
				{
					if( m_actorGrid.GetElemAt( j, i ) == null )
                    {
						mergedVoid.mergeCellAndRegister( this, i, j );
                    }

					int k = numTileW - i - 1;
					if( m_actorGrid.GetElemAt( j, k ) == null )
                    {
						mergedVoid.mergeCellAndRegister( this, k, j );
                    }
				}
			}
		}

		mergedVoid.endMerge();
	}

	/// <summary>
	/// Places the actor at the cell centre. With min bounds (10,0), cell (3,0) gives (13.5, 0.5).
	/// </summary>
	private ActorBase createVoidActor( int _x, int _y)
	{
		float fBoundH = m_screen.GetMinBounds().x;
		float fBoundV = m_screen.GetMinBounds().y;
		float px = fBoundH + _x * 1f + 0.5f;
		float py = fBoundV + _y * 1f + 0.5f;

		return BtmFactory.CreateActor( BtmBlockPalette.VoidID, px, py, m_screen.Level, this, (m_type == eBtmLayerType.BLT_Physics) );
	}

	/// <summary>
	/// Returns null for list layers. Otherwise it creates one actor of the palette type in every
	/// empty cell, scanning column by column, so the returned list follows that order.
	/// </summary>
	public List<ActorBase> createDebugActorsInEmptyCell( BtmBlockPalette.PaletteSlot _type  )
	{
		if( m_actorGrid == null )
		{
			return null;
		}

		List<ActorBase> createdList = new List<ActorBase>( 10 );

		int blockValue = (int)_type;

		for( int i = 0; i < m_actorGrid.ColumnCount; ++i )
		{
			for( int j = 0; j < m_actorGrid.LineCount; ++j )
			{
				ActorBase block = m_actorGrid.GetElemAt(j,i);
				if( block )
                {
					continue;
                }

				m_helperID.x = i;
				m_helperID.y = j;
					
				// Converts local to global in place by passing the same fields as input and
				// output.
				BtmGridUtil.LocalCellIDtoGlobalCellID( m_screen, m_helperID.y, m_helperID.x, out m_helperID.y, out m_helperID.x );

				float fPosX, fPosY;
				BtmGridUtil.SnapToGrid( m_helperID.y, m_helperID.x, out fPosX, out fPosY );

				ActorBase blockCreated = BtmFactory.CreateActor( blockValue, fPosX, fPosY, m_screen.Level, this, m_type == eBtmLayerType.BLT_Physics );

				createdList.Add( blockCreated );
			}
		}

		return createdList;
	}

	/// <summary>
	/// Parents and tags the actor without storing it or changing m_registerCount, unlike
	/// RegisterActor.
	/// </summary>
	public void AttachActorToRoot( ActorBase _actor )
	{
		_actor.SetRoot( m_rootTR );
		_actor.LayerID = m_type;
	}

	/// <summary>
	/// Grid layers convert the actor's global cell to local before storing it at (line, column).
	/// The count increments on both paths.
	/// </summary>
	public void RegisterActor( ActorBase _actor )
	{
		_actor.SetRoot( m_rootTR );
		_actor.LayerID = m_type;
		if( m_actorGrid != null )
		{
			m_helperID.x = _actor.GlobalCellIDx;
			m_helperID.y = _actor.GlobalCellIDy;

			BtmGridUtil.GlobalCellIDtoLocalCellID( Level, ref m_helperID );
			m_actorGrid.Register( _actor, m_helperID.y, m_helperID.x );
		}
		else
        {
			m_actorGridList.Add( _actor );
		}

		++m_registerCount;
	}

	/// <summary>
	/// Requires a grid layer. It neither parents the actor nor changes m_registerCount.
	/// </summary>
	public void RegisterVoidActor( BtmBlockVoid _actor, int _cellX, int _cellY )
	{
		m_actorGrid.Register( _actor, _cellY, _cellX );
	}

	public void UnregisterVoidActor( BtmBlockVoid _actor )
	{
		// No cell is given, so the grid must search for the actor.
		m_actorGrid.UnregisterBruteForce( _actor );
	}

	/// <summary>
	/// Mirrors RegisterActor, converting global to local before removal.
	/// </summary>
	public void UnregisterActor( ActorBase _block )
	{
		if( m_actorGrid != null )
		{
			m_helperID.x = _block.GlobalCoID;
			m_helperID.y = _block.GlobalLiID;
				
			BtmGridUtil.GlobalCellIDtoLocalCellID( Level, ref m_helperID );
			m_actorGrid.Unregister( _block, m_helperID.y, m_helperID.x );
		}
		else
        {
			m_actorGridList.Remove( _block );
		}

		--m_registerCount;
	}

	/// <summary>
	/// Converts a world position to a cell. The grid path converts to local and destroys whatever
	/// occupies that cell. The list path compares the global cell directly and takes the first
	/// deletable match, removing it from the list before destroying it. Returns true even when the
	/// actor is discarded rather than destroyed.
	/// </summary>
	public bool DeleteActorAt( float _x, float _y, bool _bEditorCallback )
	{
		if( m_actorGrid != null )
		{
			BtmGridUtil.GetCellID( _x, _y, out m_helperID );

			BtmGridUtil.GlobalCellIDtoLocalCellID( Level, ref m_helperID );

			return _destroyActorAt( m_helperID.y, m_helperID.x, _bEditorCallback );
		}
        else
        {
			ActorBase blockFoundInList = null;

			if (m_actorGridList.Count > 0)
			{
				BtmGridUtil.GetCellID(_x, _y, out m_helperID);

				for (int i = 0; i < m_actorGridList.Count; ++i)
				{
					ActorBase block = m_actorGridList[i];
					if (m_helperID.y == block.GlobalCellIDy
						&& m_helperID.x == block.GlobalCellIDx
						&& block.CanBeDeleted)
					{
						blockFoundInList = block;
						break;
					}
				}

				if (blockFoundInList != null)
				{
					m_actorGridList.Remove(blockFoundInList);
					_destroyEditorOrDiscard(blockFoundInList, _bEditorCallback);

					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns true on the first actor that both requires saving and can be saved.
	/// </summary>
	public bool ContainsActorToSave()
	{
		if( m_actorGrid != null )
		{
			int fromL = 0;
			int toL = m_actorGrid.LineCount;
			int fromC = 0;
			int toC = m_actorGrid.ColumnCount;

			for( uint l = (uint)fromL; l < (uint)toL; ++l)
			{
				for (uint c = (uint)fromC; c < (uint)toC; ++c)
				{
					ActorBase actor = m_actorGrid.GetElemAt( (int)l, (int)c );

					if (actor != null && actor.RequireSave && actor.CanBeSaved())
					{
						return true;
					}
				}
			}
		}
		else if( m_actorGridList.Count > 0 )
		{
			for( int i = 0; i < m_actorGridList.Count; ++i )
			{
				ActorBase actor = m_actorGridList[i];

				if( actor.RequireSave && actor.CanBeSaved() )
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Grid lookups ignore the filter and do no bounds check; GetActorAtSafe adds one.
	/// </summary>
	public ActorBase GetActorAt( int _li, int _co, FilterActorSearch _filterActorSearch )
	{
		if( m_actorGrid != null )
		{
			return m_actorGrid.GetElemAt( _li, _co );
		}
        else if( m_actorGridList.Count > 0 )
		{
			return _findInList( _li, _co, _filterActorSearch );
		}

		return null;
	}

	public ActorBase GetActorAtSafe( int _li, int _co, FilterActorSearch _filterActorSearch = null)
	{
		if (_li < 0 || _co < 0 || _li >= Level.FullScreenH || _co >= Level.FullScreenW)
        {
			return null;
		}

		return GetActorAt( _li, _co, _filterActorSearch );
	}

	public int GetAltitudeAt( int _li, int _co)
	{
		bool bHitActor = false;
		int altitude = 0;

		int l = _li;

		if( m_actorGrid != null )
		{
			while( bHitActor == false && l >= 0 )
			{
				if( m_actorGrid.GetElemAt( l, _co ) == null )
                {
					++altitude;
					--l;
				}
                else
                {
					bHitActor = true;
				}
			}
		}
		
		return altitude;
	}

	public void Resize( int _oldW, int _oldH, int _newW, int _newH )
	{
	}

	protected ActorBase _findInList(int _li, int _co, FilterActorSearch _filterActorSearch)
	{

		if (m_actorGridList.Count <= 0)
        {
			return null;
		}

		BtmCellID searchCellID;
		// Local to global: with OffsetCo 30, column 2 becomes 32.
		searchCellID.x = _co + m_screen.OffsetCo;
		searchCellID.y = _li + m_screen.OffsetLi;

		int iCount = m_actorGridList.Count;
		for (int i = 0; i < iCount; ++i)
		{
			ActorBase actor = m_actorGridList[i];

			// Returns the first visible, searchable overlapping actor; a null filter accepts any.
			if (actor.Visible && actor.CanBeFoundInSearchQuery && actor.Overlap(searchCellID.y, searchCellID.x, false))
			{
				if (_filterActorSearch == null || _filterActorSearch(actor))
				{
					return actor;
				}
			}
		}

		return null;
	}
	
	public void Load( Layer _data, float _xbase, float _ybase )
	{
        // From version 1 on, item positions are offset by the void size. With void 2x2 and base
        // (0,0), item (co 0, li 0) lands at (2.5, 2.5). Version 0 data ignores _xbase and _ybase
        // entirely.
        if (m_screen.Level.VersionNumber > 0)
        {
            float numScreenVoidW = (float)m_screen.Level.ScreenVoidWidth;
            float numScreenVoidH = (float)m_screen.Level.ScreenVoidHeight;

            _load(_data, _xbase + numScreenVoidW, _ybase + numScreenVoidH);
            return;
        }

        _load( _data, 0.0f, 0.0f );
	}

	private void _load( Layer _data, float _xbase, float _ybase )
	{
		BtmLevel Level = m_screen.Level;
		// Tags are extracted only while validating for publishing.
		bool bForPublishing = Level.Context == LevelContext.EditorValidateForPublishing;

		int numItem = _data.items.Length;
        for (int i = 0; i < numItem; ++i)
        {
            Item item = _data.items[i];

            float xBase = 0.5f + item.co + _xbase;
            float yBase = 0.5f + item.li + _ybase;

			// Always passes true for the last factory argument, whereas createVoidActor passes it
			// only on Physics layers.
			ActorBase actor = BtmFactory.CreateActor( (int)item.id, xBase, yBase, m_screen.Level, this, true );
			item.load( actor );

			if( bForPublishing )
			{
				Level.OnLoadExtractTag( actor );
			}
		}
	}

	/// <summary>
	/// Moves actors through ShiftScreen; grid cell assignments stay unchanged.
	/// </summary>
	public void ShiftElement( float _dx, float _dy )
	{
		if( m_actorGrid != null )
		{
			for( uint i = 0; i < m_actorGrid.LineCount; ++i)
			{
				for (uint j = 0; j < m_actorGrid.ColumnCount; ++j)
				{
					ActorBase block = m_actorGrid.GetElemAt( (int)i, (int)j );
					if( block != null )
						block.ShiftScreen( _dx, _dy );
				}
			}
		}
		else
        {
			for( int i = 0; i < m_actorGridList.Count; ++i )
			{
				ActorBase block = m_actorGridList[i];
				block.ShiftScreen( _dx, _dy );
			}
		}
	}

	public void CopyContentEditor( BtmLayer _other )
	{
        // copy
        if (_other.m_actorGrid != null)
        {
            // Source offsets turn local cells into the global cells that CanDoEditorCopyFrom
            // expects.
            int srcLeftOffset = _other.m_screen.OffsetCo;
            int srcTopOffset = _other.m_screen.OffsetLi;

            for (int li = 0; li < _other.m_actorGrid.LineCount; ++li)
            {
                for (int co = 0; co < _other.m_actorGrid.ColumnCount; ++co)
                {
                    ActorBase actor = _other.m_actorGrid.GetElemAt(li, co);
                    if (actor != null && actor.CanDoEditorCopyFrom(li + srcTopOffset, co + srcLeftOffset))
                    {
                        _copyActorEditor(actor, li, co);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < _other.m_actorGridList.Count; ++i)
            {
                ActorBase actor = _other.m_actorGridList[i];

                // List actors have no cell, so the local cell is derived from the world position.
                BtmGridUtil.GetCellID(actor.x, actor.y, out m_helperID);
                BtmGridUtil.GlobalCellIDtoLocalCellID(Level, ref m_helperID);
                if (actor.CanDoEditorCopyFrom(actor.GlobalLiID, actor.GlobalCoID))
                {
                    _copyActorEditor(actor, m_helperID.y, m_helperID.x);
                }
            }
        }
	}

	protected void _copyActorEditor( ActorBase _block, int _li, int _co )
	{		
		// Local to global: with screen ID x=1 and FullScreenW 30, column 4 becomes 34.
		m_helperID.x = _co + m_screen.ID.x * Level.FullScreenW;
		m_helperID.y = _li + m_screen.ID.y * Level.FullScreenH;

		float fPosX, fPosY;
		BtmGridUtil.SnapToGrid( ref m_helperID, out fPosX, out fPosY );

		m_screen.Level.EditorInstanciateAt( m_screen, _block, m_screen.Level, this, fPosX, fPosY, m_helperID.y, m_helperID.x );
	}

	/// <summary>
	/// Grid actors get DestroyEditor directly, with no CanBeEditorDestroyed check, and any cell
	/// still filled afterwards is cleared. List actors go through _destroyEditorOrDiscard.
	/// m_registerCount is left unchanged.
	/// </summary>
	public void ClearContent()
	{
		if( m_actorGrid != null )
		{
			for( int i = 0; i < m_actorGrid.LineCount; ++i)
			{
				for (int j = 0; j < m_actorGrid.ColumnCount; ++j)
				{
					ActorBase block = m_actorGrid.GetElemAt( i, j );
					if( block != null )
					{
						block.DestroyEditor();
						if( m_actorGrid.GetElemAt( i, j ) != null )
                        {
							m_actorGrid.SetElemAt( null, i, j );
                        }
					}
				}
			}
		}
		else if( m_actorGridList.Count > 0 )
		{
			// Iterates a copy so that changes to m_actorGridList during destruction cannot disturb
			// the loop.
			List<ActorBase> copyList = new List<ActorBase>( m_actorGridList );

			for( int i = 0; i < copyList.Count; ++i )
			{
				ActorBase block = copyList[i];
				_destroyEditorOrDiscard( block, true );
			}

			m_actorGridList.Clear();
		}
	}

	/// <summary>
	/// Grid-only. Returns true whenever the cell was occupied.
	/// </summary>
	protected bool _destroyActorAt( int _li, int _co, bool _bEditorCallback )
	{
		ActorBase blockToDelete = m_actorGrid.GetElemAt( _li, _co );
		if( blockToDelete != null )
		{
			_destroyEditorOrDiscard( blockToDelete, _bEditorCallback );
			return true;
		}

		return false;
	}

	/// <summary>
	/// Destroyable actors get the optional editor callback before DestroyEditor; others are told
	/// the destroy was discarded.
	/// </summary>
	private void _destroyEditorOrDiscard(ActorBase _actor, bool _bEditorCallback)
	{
		if( _actor.CanBeEditorDestroyed() )
		{
			if (_bEditorCallback)
            {
				_actor.OnEditiorDestroyed();
			}

			_actor.DestroyEditor();
		}
        else
        {
			_actor.HandleEditorDestroyDiscard();
		}
	}

	public bool GetFirstEmptyBlockID( ref BtmCellID _localCellID, bool _bIncludeVoid )
	{
		if( m_actorGrid != null )
		{
			int jStart = 0;
			int jEnd = m_actorGrid.LineCount;
			int iStart = 0;
			int iEnd = m_actorGrid.ColumnCount;

			if( !_bIncludeVoid )
            {
				jStart += m_screen.Level.ScreenVoidHeight;
				jEnd -= m_screen.Level.ScreenVoidHeight;
				iStart += m_screen.Level.ScreenVoidWidth;
				iEnd -= m_screen.Level.ScreenVoidWidth;
			}

			for( int j = jStart; j < jEnd; ++j )
			{
				for (int i = iStart; i < iEnd; ++i)
				{
					ActorBase actor = m_actorGrid.GetElemAt( j, i );
					if( actor == null )
					{
						_localCellID.x = i;
						_localCellID.y = j;

						return true;
					}
				}
			}
		}

		return false;
	}
}
