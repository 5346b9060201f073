/*
 * Actor that places one DecorationItem from Items as its child and lets the editor change which
 * item it is and which way it faces. Changing ItemID destroys the current instance and spawns the
 * new one; setting Orientation spawns one if none exists and rotates it, while OnParamLoaded
 * applies the stored orientation again. The editor may place it only where the physics layer holds
 * a void block.
 */
using UnityEngine;

public class ForegroundDecoratorSpawner : ActorBase 
{
	public DecorationItem[] Items;
	
	
	[BtmEditorData( "ItemID")]
	public int ItemID
	{
		get { return m_itemID; }
		set
		{
			if ( m_itemID != value )
			{
				m_itemID = value;
				_onItemIDChanged();
			}
		}
	}

	[BtmEditorData( "Orientation" )]
	public eDirection Orientation
	{
		// Reads from the spawned item, so without one it reports North whatever was stored.
		get { return m_item != null ? m_item.Orientation : eDirection.North;  }

		set
		{
			orientation = value;
			_spawnItem();
			if ( m_item != null )
			{
				m_item.Orientate( value );
			}
		}
	}

	public int		m_itemID;

	protected DecorationItem 		m_item;

	/// <summary>
	/// Used only when the actor belongs to a level; otherwise the item sits at the local origin.
	/// </summary>
	static Vector3 ItemOffset = new Vector3(0.2f, -0.2f, 0);
	private eDirection orientation;

	protected void _onItemIDChanged()
	{
		_destroyItem();
		_spawnItem();
	}

	protected void _destroyItem()
	{
		if ( m_item != null )
		{
			DestroyImmediate( m_item.gameObject );
			m_item = null;
		}
	}

	protected void _spawnItem()
	{
		// Does nothing while an item exists, which is why an ID change destroys the old item
		// first.
		if(m_item != null)
			return;

		if(Items == null || Items.Length == 0)
			return;

		// Wraps the ID into range, e.g. ID 7 with 3 items picks item 1 and ID -1 picks item 2.
		m_itemID = (m_itemID % Items.Length + Items.Length) % Items.Length;

		m_item = Instantiate( Items[m_itemID] );
		m_item.transform.parent = transform;
		// The item takes its spawner's layer so both are drawn and filtered alike.
		m_item.transform.localPosition = m_level != null ? ItemOffset : Vector3.zero;
		m_item.gameObject.layer = gameObject.layer;
	}

	public override void Init ()
	{
		base.Init ();

		_spawnItem();
	}

	public override void OnParamLoaded ()
	{
		if ( m_item != null )
		{
			m_item.Orientate(orientation);
		}
	}

	public override bool IsEditorOrientable()
	{
		return m_item != null && m_item.OrientationAllowed;
	}

	public override void OnEditorOrientate( int _dirx, int _diry )
	{
		m_item.Orientate( (eDirection)ActorBase.DirIdFromDirxDiry( _dirx, _diry ) );
	}

	public override bool IsEditorInstantiatableAt( BtmLevel _level, BtmLayer.eBtmLayerType _layerID, int _li, int _co )
	{
		BtmBlockBase block = (BtmBlockBase)_level.GetActorAt( BtmLayer.eBtmLayerType.BLT_Physics, _li, _co );
				
		if ( block is BtmBlockVoid )
			return true;

		return false;	
	}

	public override bool IsEditorDependencyDestroyableAt( ActorBase _actorBeingDestroyed )
	{
		return (_actorBeingDestroyed is BtmBlockVoid);
	}

	protected override void _recomputeDepthPositionning()
	{
	}

	protected override void _register()
	{
		// When registration is not allowed, the actor is only moved under the level's root.
		if ( m_bAllowRegister )
		{
			if ( !m_bRegistered )
			{
				m_level.RegisterActor( this );
				m_bRegistered = true;
			}
		}
		else
		{
			if ( m_level != null )
			{
				m_transform.parent = m_level.Root;
			}
		}
	}

	protected override void _unregister()
	{
		if ( m_bAllowRegister && m_bRegistered )
		{
			m_level.UnregisterActor( this );
			m_bRegistered = false;
		}
	}
}
