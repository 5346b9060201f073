using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One screen of a level: its place (ID.x = column, ID.y = line) in the level's screen grid, a
/// root object holding its four layers, its void border and its background spawner. A screen
/// covers FullScreenW by FullScreenH cells, so its first global cell is ID * full size.
/// </summary>
public class BtmLevelScreen
{
	protected BtmLevel					m_level = null;
	protected BtmCellID					m_id;

	protected GameObject				m_root = null;
	protected Transform					m_rootTR = null;

	protected BtmLayer[]				m_layers = null;

	protected ScreenBackgroundSpawner	m_backgroundSpawner = null;

	protected bool						m_bEditorEmpty = false;
	protected bool						m_bVoidCreated = false;

	//////////
	public BtmLevelScreen(BtmLevel _level, int _co, int _li)
	{
		m_level = _level;
		m_id.x = _co;
		m_id.y = _li;

		m_root = new GameObject(_rootName());
		m_rootTR = m_root.transform;
		m_rootTR.parent = m_level.Root;

		// Layers need the root and the level, so they come last.
		m_layers = new BtmLayer[BtmLayer.NumLayer];
		for (int i = 0; i < BtmLayer.NumLayer; ++i)
		{
			m_layers[i] = new BtmLayer((BtmLayer.eBtmLayerType)i, this);
		}
	}

	//////////
	public BtmLevel Level
	{
		get { return m_level; }
	}

	//////////
	public BtmCellID ID
	{
		get { return m_id; }
	}

	//////////
	public Transform Root
	{
		get { return m_rootTR; }
	}

	//////////
	/// <summary>
	/// Global column of the screen's first (void) cell.
	/// </summary>
	public int OffsetCo
	{
		get { return m_id.x * m_level.FullScreenW; }
	}

	//////////
	/// <summary>
	/// Global line of the screen's first (void) cell.
	/// </summary>
	public int OffsetLi
	{
		get { return m_id.y * m_level.FullScreenH; }
	}

	//////////
	/// <summary>
	/// Set on screens created by navigation in the editor while nothing has been put in them.
	/// </summary>
	public bool EditorEmpty
	{
		get { return m_bEditorEmpty; }
		set { m_bEditorEmpty = value; }
	}

	//////////
	public ScreenBackgroundSpawner AttachedBackground
	{
		get { return m_backgroundSpawner; }
	}

	//////////
	/// <summary>
	/// An inactive screen and everything on it is neither drawn nor animated.
	/// </summary>
	public bool active
	{
		get { return m_root.activeSelf; }
		set
		{
			if (m_root.activeSelf != value)
			{
				m_root.SetActive(value);
			}
		}
	}

	//////////
	public BtmLayer GetLayer(BtmLayer.eBtmLayerType _type)
	{
		return m_layers[(int)_type];
	}

	#region bounds

	//////////
	public Vector2 GetMinBounds()
	{
		return new Vector2(OffsetCo, OffsetLi);
	}

	//////////
	public Vector2 GetMaxBounds()
	{
		return new Vector2(OffsetCo + m_level.FullScreenW, OffsetLi + m_level.FullScreenH);
	}

	//////////
	public void GetCenterPos(out float _x, out float _y)
	{
		_x = OffsetCo + m_level.FullScreenW * 0.5f;
		_y = OffsetLi + m_level.FullScreenH * 0.5f;
	}

	//////////
	/// <summary>
	/// Whether the world position lies on this screen, void border included (min inclusive, max
	/// exclusive, as the cell lookup does).
	/// </summary>
	public bool Contains(float _x, float _y)
	{
		float minx = OffsetCo;
		float miny = OffsetLi;
		return _x >= minx && _y >= miny && _x < minx + m_level.FullScreenW && _y < miny + m_level.FullScreenH;
	}

	#endregion

	#region actors

	//////////
	/// <summary>
	/// Local cell lookup; cells outside the screen give null, so lookups never reach a neighbour
	/// screen.
	/// </summary>
	public ActorBase GetActorAt(BtmLayer.eBtmLayerType _layer, int _localLi, int _localCo, FilterActorSearch _filterActorSearch)
	{
		return m_layers[(int)_layer].GetActorAtSafe(_localLi, _localCo, _filterActorSearch);
	}

	//////////
	public void RegisterActorAA(ActorBase _actor)
	{
		m_layers[(int)_actor.LayerID].RegisterActor(_actor);
	}

	//////////
	public void UnregisterActorAA(ActorBase _actor)
	{
		m_layers[(int)_actor.LayerID].UnregisterActor(_actor);
	}

	//////////
	public void AttachActorToRoot(ActorBase _actor)
	{
		m_layers[(int)_actor.LayerID].AttachActorToRoot(_actor);
	}

	//////////
	public bool GetFirstEmptyBlockID(BtmLayer.eBtmLayerType _layer, ref BtmCellID _localCellID, bool _bIncludeVoid)
	{
		return m_layers[(int)_layer].GetFirstEmptyBlockID(ref _localCellID, _bIncludeVoid);
	}

	#endregion

	#region void and background

	//////////
	/// <summary>
	/// Fills the void border of the physics layer; done once per screen content.
	/// </summary>
	public void CreateVoid()
	{
		if (m_bVoidCreated)
		{
			return;
		}
		m_bVoidCreated = true;
		m_layers[(int)BtmLayer.eBtmLayerType.BLT_Physics].CreateVoid();
	}

	//////////
	/// <summary>
	/// Puts a background spawner on the screen's centre cell when the screen has none; it is held
	/// by the background layer, so it is written with the level. With _bSpawnNow its background is
	/// made at once (otherwise when its settings are read, at its Start).
	/// </summary>
	public void CreateBackgroundIfUnexisting(bool _bSpawnNow)
	{
		if (m_backgroundSpawner == null)
		{
			float px = OffsetCo + (m_level.FullScreenW / 2) + 0.5f;
			float py = OffsetLi + (m_level.FullScreenH / 2) + 0.5f;

			ActorBase actor = BtmFactory.CreateActor((int)BtmBlockPalette.PaletteSlot.BackgroundSpawn, px, py, m_level, GetLayer(BtmLayer.eBtmLayerType.BLT_Background1), true);
			ScreenBackgroundSpawner spawner = actor as ScreenBackgroundSpawner;
			if (spawner != null && m_backgroundSpawner == null)
			{
				m_backgroundSpawner = spawner;
			}
		}

		// The spawner needs its screen (set by its Init) to place the background.
		if (_bSpawnNow && m_backgroundSpawner != null && m_backgroundSpawner.AttachedScreen == this)
		{
			m_backgroundSpawner.SpawnBackgroundIfNotCreated();
		}
	}

	//////////
	public void AttachBackgroundSpawner(ScreenBackgroundSpawner _spawner)
	{
		m_backgroundSpawner = _spawner;
		if (m_level.CurrentScreen == this)
		{
			RefreshAmbiantColor();
		}
	}

	//////////
	/// <summary>
	/// Publishes the ambient colour of this screen's background to the shaders.
	/// </summary>
	public void RefreshAmbiantColor()
	{
		Color ambiant = Color.white;
		if (m_backgroundSpawner != null && m_backgroundSpawner.ScreenBackground != null)
		{
			ambiant = m_backgroundSpawner.ScreenBackground.AmbiantColor;
		}
		else if (m_backgroundSpawner != null)
		{
			ambiant = m_backgroundSpawner.ScreenAmbiantColor;
		}
		Shader.SetGlobalColor("_GlobalAmbiantColor", ambiant);
	}

	#endregion

	#region display quality

	//////////
	/// <summary>
	/// Shows or hides the background layer and runs or stops its animations, after the quality's
	/// display detail flags.
	/// </summary>
	public void applyDisplayDetails(Quality.DisplayDetailsMask _oldQuality, Quality.DisplayDetailsMask _newQuality)
	{
		BtmLayer background = GetLayer(BtmLayer.eBtmLayerType.BLT_Background1);

		background.Root.gameObject.SetActive(_newQuality.hasFlag(Quality.DisplayDetailsMask.Background));

		bool animated = _newQuality.hasFlag(Quality.DisplayDetailsMask.BackgroundAnimatedElements);
		Animation[] animations = background.Root.gameObject.getComponentsInChildren<Animation>(true);
		for (int i = 0; i < animations.Length; ++i)
		{
			animations[i].enabled = animated;
		}
	}

	#endregion

	#region editor

	//////////
	/// <summary>
	/// Destroys everything on the screen, then gives it back its void border and a background, as
	/// a new screen has.
	/// </summary>
	public void ClearContent()
	{
		ScreenBackgroundSpawner background = m_backgroundSpawner;

		for (int i = 0; i < BtmLayer.NumLayer; ++i)
		{
			m_layers[i].ClearContent();
		}
		m_bVoidCreated = false;

		// A spawner that refused the editor's destroy is still there, but its layer let it go.
		if (background)
		{
			BtmLayer backgroundLayer = GetLayer(BtmLayer.eBtmLayerType.BLT_Background1);
			if (!backgroundLayer.actorGridList.Contains(background))
			{
				backgroundLayer.RegisterActor(background);
			}
		}
		else
		{
			m_backgroundSpawner = null;
		}

		CreateVoid();
		CreateBackgroundIfUnexisting(true);
	}

	//////////
	/// <summary>
	/// Replaces this screen's content by a copy of another screen's, layer by layer, at the same
	/// local cells.
	/// </summary>
	public void CopyContentEditor(BtmLevelScreen _other)
	{
		if (_other == null || _other == this)
		{
			return;
		}

		ClearContent();

		for (int i = 0; i < BtmLayer.NumLayer; ++i)
		{
			m_layers[i].CopyContentEditor(_other.m_layers[i]);
		}

		if (m_backgroundSpawner != null && _other.m_backgroundSpawner != null)
		{
			m_backgroundSpawner.IDBackground = _other.m_backgroundSpawner.IDBackground;
		}

		m_bEditorEmpty = false;
	}

	//////////
	/// <summary>
	/// Gives the screen its new place after the level's screen grid was shifted, and moves its
	/// actors by the same number of screens in the world.
	/// </summary>
	public void ShiftScreenID(int _co, int _li)
	{
		int dco = _co - m_id.x;
		int dli = _li - m_id.y;
		if (dco == 0 && dli == 0)
		{
			return;
		}

		m_id.x = _co;
		m_id.y = _li;
		m_root.name = _rootName();

		float dx = dco * m_level.FullScreenW;
		float dy = dli * m_level.FullScreenH;

		// An actor covering several cells (the merged void) is listed in each of them, but moves
		// once.
		HashSet<ActorBase> shifted = new HashSet<ActorBase>();
		for (int i = 0; i < BtmLayer.NumLayer; ++i)
		{
			foreach (ActorBase actor in m_layers[i].Grid)
			{
				if (actor != null && shifted.Add(actor))
				{
					actor.ShiftScreen(dx, dy);
				}
			}
		}
	}

	#endregion

	#region load

	//////////
	/// <summary>
	/// Creates the stored actors, each layer going to the layer of its type.
	/// </summary>
	public void Load(Factory.Data.Screen _data)
	{
		m_bEditorEmpty = false;

		if (_data.layers == null)
		{
			return;
		}

		Vector2 min = GetMinBounds();
		for (int i = 0; i < _data.layers.Length; ++i)
		{
			Factory.Data.Layer layer = _data.layers[i];
			if (layer == null || layer.items == null || layer.type < 0 || layer.type >= BtmLayer.NumLayer)
			{
				continue;
			}

			m_layers[layer.type].Load(layer, min.x, min.y);
		}
	}

	#endregion

	//////////
	protected string _rootName()
	{
		return "screen " + m_id.y + " " + m_id.x;
	}
}
