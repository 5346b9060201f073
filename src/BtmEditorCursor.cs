using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The editor's cursor: the cell of the current screen it stands on, the palette actor it places
/// (the palette is browsed a page at a time), its pick and tweak modes, the orientation it gives to
/// orientable actors and the actor whose settings are being tweaked.
/// </summary>
public class BtmEditorCursor
{
	/// <summary>
	/// The layers searched for the actor under the cursor, topmost first.
	/// </summary>
	private static readonly BtmLayer.eBtmLayerType[] s_searchOrder =
	{
		BtmLayer.eBtmLayerType.BLT_Foreground1,
		BtmLayer.eBtmLayerType.BLT_Player,
		BtmLayer.eBtmLayerType.BLT_Physics,
		BtmLayer.eBtmLayerType.BLT_Background1,
	};

	private const float TweakFloatStep = 0.1f;

	protected BtmEditor m_editor = null;
	protected BtmLevel m_level = null;

	// palette
	protected List<int> m_slots = new List<int>(BtmBlockPalette.NumSlots);
	protected BtmLayerPalette m_layerPalette = null;
	protected int m_slotIndex = 0;
	protected ActorBase m_pickedModel = null;

	// modes
	protected bool m_bPick = false;
	protected bool m_bTweak = false;
	protected ActorBase m_tweakTarget = null;
	protected List<MemberInfo> m_tweakMembers = new List<MemberInfo>();
	protected int m_tweakIndex = 0;

	// orientation given to orientable actors, once chosen
	protected int m_dirx = 0;
	protected int m_diry = 1;
	protected bool m_bOriented = false;

	// cell
	protected bool m_bValid = false;
	protected int m_li = 0;
	protected int m_co = 0;
	protected GameObject m_visual = null;

	//////////
	public BtmEditorCursor(BtmEditor _editor, BtmLevel _level)
	{
		m_editor = _editor;
		m_level = _level;
	}

	#region cell

	public int Li { get { return m_li; } }
	public int Co { get { return m_co; } }

	//////////
	/// <summary>
	/// Puts the cursor on the cell holding the world position; it is valid inside the current
	/// screen only (void border included).
	/// </summary>
	public void MoveTo(float _x, float _y)
	{
		BtmGridUtil.GetCellID(_x, _y, out m_li, out m_co);
		BtmLevelScreen screen = m_level.CurrentScreen;
		m_bValid = screen != null && screen.Contains(m_co + 0.5f, m_li + 0.5f);
		UpdateVisual();
	}

	//////////
	public void UpdateVisual()
	{
		bool show = m_bValid && m_editor.Active && !m_editor.MinimapVisible;
		if (m_visual == null)
		{
			if (!show)
			{
				return;
			}
			// A one cell quad, drawn by the cursor camera.
			m_visual = new GameObject("+");
			m_visual.layer = BtmCamera.CursorLayer;
			m_visual.transform.parent = m_level.Root;
			Mesh mesh = MeshUtility.create(m_visual);
			mesh.vertices = Quad.vertices(new Vector3(-0.5f, -0.5f, 0.0f), new Vector3(-0.5f, 0.5f, 0.0f), new Vector3(0.5f, -0.5f, 0.0f), new Vector3(0.5f, 0.5f, 0.0f));
			mesh.uv = Quad.uvs(new Vector2(0.0f, 0.0f), new Vector2(0.0f, 1.0f), new Vector2(1.0f, 0.0f), new Vector2(1.0f, 1.0f));
			mesh.triangles = Quad.triangles;
			mesh.RecalculateBounds();
			m_visual.AddComponent<MeshFilter>().sharedMesh = mesh;
			MeshRenderer renderer = m_visual.AddComponent<MeshRenderer>();
			if (m_level.ActorPalette != null)
			{
				renderer.sharedMaterial = m_level.ActorPalette.m_btmSpriteSharedMaterial;
			}
		}

		m_visual.SetActive(show);
		if (show)
		{
			m_visual.transform.position = new Vector3(m_co + 0.5f, m_li + 0.5f, -1.0f);
		}
	}

	//////////
	public void Destroy()
	{
		if (m_visual != null)
		{
			UnityEngine.Object.Destroy(m_visual);
			m_visual = null;
		}
		m_tweakTarget = null;
		m_pickedModel = null;
	}

	//////////
	/// <summary>
	/// The topmost actor under the cursor that belongs to the level's content (what the level file
	/// keeps: not the void border nor the screens' default backgrounds).
	/// </summary>
	public ActorBase GetActorUnder(out BtmLayer.eBtmLayerType _layer)
	{
		_layer = BtmLayer.eBtmLayerType.BLT_Physics;
		if (!m_bValid)
		{
			return null;
		}
		for (int i = 0; i < s_searchOrder.Length; ++i)
		{
			ActorBase actor = m_level.GetActorAt(s_searchOrder[i], m_li, m_co, _isContent);
			if (actor != null && _isContent(actor))
			{
				_layer = s_searchOrder[i];
				return actor;
			}
		}
		return null;
	}

	private static bool _isContent(ActorBase _actor)
	{
		return _actor.CanBeSaved();
	}

	#endregion

	#region palette

	//////////
	/// <summary>
	/// The slots offered, in the order of the palette's indexer (every slot when it has none), that
	/// have a prefab and are shown on some layer of the editor's layer palette.
	/// </summary>
	public void RefreshPalette()
	{
		int current = CurrentSlot;
		m_slots.Clear();

		BtmBlockPalette palette = m_level.ActorPalette;
		if (palette == null)
		{
			return;
		}

		m_layerPalette = palette.m_indexer != null ? palette.m_indexer.visibilityHelper : null;
		if (m_layerPalette == null && m_level.Main != null)
		{
			m_layerPalette = m_level.Main.m_editorLayerPalette;
		}
		if (m_layerPalette != null)
		{
			m_layerPalette.CheckDataSize();
		}

		int[] order = palette.m_indexer != null ? palette.m_indexer.indexer : null;
		if (order == null || order.Length == 0)
		{
			order = BtmBlockPalette.SlotIds;
		}

		BtmBlockPalette.Block[] blocks = palette.blocks;
		for (int i = 0; i < order.Length; ++i)
		{
			int slot = order[i];
			if (slot < 0 || slot >= BtmBlockPalette.NumSlots || blocks == null || slot >= blocks.Length || blocks[slot] == null || blocks[slot].prefab == null)
			{
				continue;
			}
			if (m_layerPalette != null && !m_layerPalette.IsSlotVisibleInAnyLayer(slot))
			{
				continue;
			}
			if (!m_slots.Contains(slot))
			{
				m_slots.Add(slot);
			}
		}

		m_slotIndex = Mathf.Max(0, m_slots.IndexOf(current));
	}

	//////////
	/// <summary>
	/// The palette slot placed by a click, -1 when the palette offers none.
	/// </summary>
	public int CurrentSlot
	{
		get { return m_slotIndex < m_slots.Count ? m_slots[m_slotIndex] : -1; }
	}

	public BtmLayer.eBtmLayerType GetLayerForSlot(int _slot)
	{
		if (m_layerPalette != null && _slot >= 0)
		{
			return m_layerPalette.GetLayerForActor((BtmBlockPalette.PaletteSlot)_slot);
		}
		return _slot == BtmBlockPalette.PsychobotID ? BtmLayer.eBtmLayerType.BLT_Player : BtmLayer.eBtmLayerType.BLT_Physics;
	}

	//////////
	/// <summary>
	/// A page holds as many actors as the editor's inventory bar.
	/// </summary>
	public int PageSize
	{
		get { return Mathf.Max(1, m_level.InventoryMaxSize); }
	}

	public int Page
	{
		get { return m_slotIndex / PageSize; }
	}

	public int PageCount
	{
		get { return (m_slots.Count + PageSize - 1) / PageSize; }
	}

	//////////
	/// <summary>
	/// Goes to the next (or previous) page, wrapping around, on its first actor.
	/// </summary>
	public void ShiftActorPage(bool _next)
	{
		int count = PageCount;
		if (count == 0)
		{
			return;
		}
		int page = (Page + (_next ? 1 : count - 1)) % count;
		_select(page * PageSize);
	}

	//////////
	public bool SelectInPage(int _indexInPage)
	{
		int index = Page * PageSize + _indexInPage;
		if (_indexInPage < 0 || _indexInPage >= PageSize || index >= m_slots.Count)
		{
			return false;
		}
		_select(index);
		return true;
	}

	//////////
	public bool SelectSlot(int _slot)
	{
		int index = m_slots.IndexOf(_slot);
		if (index < 0)
		{
			return false;
		}
		_select(index);
		return true;
	}

	//////////
	protected void _select(int _index)
	{
		m_slotIndex = _index;
		m_pickedModel = null;
	}

	#endregion

	#region actions

	//////////
	/// <summary>
	/// Places the current palette actor (or a copy of the picked one, with its settings) on the
	/// cursor's cell. A screen the editor only walked into becomes a real one first.
	/// </summary>
	public ActorBase Place()
	{
		int slot = CurrentSlot;
		if (!m_bValid || slot < 0)
		{
			return null;
		}

		BtmLevelScreen screen = m_level.GetScreenAtSafe(m_li, m_co);
		if (screen == null)
		{
			return null;
		}
		if (screen.EditorEmpty)
		{
			screen.EditorEmpty = false;
			screen.CreateVoid();
			screen.CreateBackgroundIfUnexisting(true);
		}

		ActorBase model = m_pickedModel != null && m_pickedModel.ID == slot ? m_pickedModel : m_level.ActorPalette.GetItem(slot);
		BtmLayer layer = screen.GetLayer(GetLayerForSlot(slot));

		float x, y;
		BtmGridUtil.SnapToGrid(m_li, m_co, out x, out y);
		ActorBase actor = m_level.EditorInstanciateAt(screen, model, m_level, layer, x, y, m_li, m_co);
		if (actor != null && m_bOriented && actor.IsEditorOrientable())
		{
			actor.OnEditorOrientate(m_dirx, m_diry);
		}
		return actor;
	}

	//////////
	public bool Delete()
	{
		BtmLayer.eBtmLayerType layer;
		ActorBase actor = GetActorUnder(out layer);
		if (actor == null)
		{
			return false;
		}
		m_editor.EditorDestroy(actor, null);
		return true;
	}

	//////////
	/// <summary>
	/// Pick mode: the actor under the cursor becomes the one placed, settings included; the mode
	/// ends with the pick.
	/// </summary>
	public ActorBase Pick()
	{
		BtmLayer.eBtmLayerType layer;
		ActorBase actor = GetActorUnder(out layer);
		if (actor == null || !SelectSlot(actor.ID))
		{
			return null;
		}
		m_pickedModel = actor;
		m_bPick = false;
		return actor;
	}

	//////////
	/// <summary>
	/// Turns the orientable actor under the cursor a quarter clockwise; later orientable actors are
	/// placed facing the same way.
	/// </summary>
	public bool Orientate()
	{
		BtmLayer.eBtmLayerType layer;
		ActorBase actor = GetActorUnder(out layer);
		if (actor == null || !actor.IsEditorOrientable())
		{
			return false;
		}
		int dirx = m_diry;
		m_diry = -m_dirx;
		m_dirx = dirx;
		m_bOriented = true;
		actor.OnEditorOrientate(m_dirx, m_diry);
		m_editor.SetDirty();
		return true;
	}

	#endregion

	#region modes

	public bool CanPick { get { return m_bPick; } }
	public bool CanTweak { get { return m_bTweak; } }

	//////////
	public void TogglePick()
	{
		m_bPick = !m_bPick;
		if (m_bPick)
		{
			m_bTweak = false;
		}
	}

	//////////
	public void ToggleTweak()
	{
		m_bTweak = !m_bTweak;
		if (m_bTweak)
		{
			m_bPick = false;
		}
		else
		{
			SetTweakTarget(null);
		}
	}

	//////////
	public void ResetModes()
	{
		m_bPick = false;
		m_bTweak = false;
		SetTweakTarget(null);
	}

	#endregion

	#region tweak

	//////////
	/// <summary>
	/// Tweak mode: the actor under the cursor becomes the tweaked one and its settings page opens.
	/// </summary>
	public ActorBase Tweak()
	{
		BtmLayer.eBtmLayerType layer;
		ActorBase actor = GetActorUnder(out layer);
		if (actor == null)
		{
			return null;
		}
		SetTweakTarget(actor);
		if (Manager.communityMenu)
		{
			Manager.communityMenu.edit(actor);
		}
		return actor;
	}

	public ActorBase TweakTarget
	{
		get { return m_tweakTarget; }
	}

	//////////
	/// <summary>
	/// The actor's editor settings are its [BtmEditorData] properties and fields that their filter
	/// shows for it.
	/// </summary>
	public void SetTweakTarget(ActorBase _actor)
	{
		m_tweakTarget = _actor;
		m_tweakMembers.Clear();
		m_tweakIndex = 0;
		if (_actor == null)
		{
			return;
		}

		const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance;
		Type type = _actor.GetType();
		foreach (PropertyInfo property in type.GetProperties(flags))
		{
			if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0 && _isShown(property, _actor))
			{
				m_tweakMembers.Add(property);
			}
		}
		foreach (FieldInfo field in type.GetFields(flags))
		{
			if (!field.IsInitOnly && _isShown(field, _actor))
			{
				m_tweakMembers.Add(field);
			}
		}
	}

	public int TweakIndex
	{
		get { return m_tweakIndex; }
		set { m_tweakIndex = m_tweakMembers.Count > 0 ? (value % m_tweakMembers.Count + m_tweakMembers.Count) % m_tweakMembers.Count : 0; }
	}

	//////////
	public object GetTweakValue(int _index)
	{
		MemberInfo member = m_tweakMembers[_index];
		PropertyInfo property = member as PropertyInfo;
		return property != null ? property.GetValue(m_tweakTarget, null) : ((FieldInfo)member).GetValue(m_tweakTarget);
	}

	//////////
	/// <summary>
	/// Sets a setting of the tweaked actor, which then applies its settings again.
	/// </summary>
	public bool SetTweakValue(int _index, object _value)
	{
		if (m_tweakTarget == null || _index < 0 || _index >= m_tweakMembers.Count)
		{
			return false;
		}
		MemberInfo member = m_tweakMembers[_index];
		PropertyInfo property = member as PropertyInfo;
		Type type = property != null ? property.PropertyType : ((FieldInfo)member).FieldType;
		object value = type.IsEnum ? Enum.ToObject(type, _value) : Convert.ChangeType(_value, type);
		if (property != null)
		{
			property.SetValue(m_tweakTarget, value, null);
		}
		else
		{
			((FieldInfo)member).SetValue(m_tweakTarget, value);
		}
		m_tweakTarget.OnParamLoaded();
		m_editor.SetDirty();
		return true;
	}

	//////////
	/// <summary>
	/// Steps a setting: a flag flips, an enum goes to the next value its filter offers, a number
	/// goes up or down (by 0.1 for decimals).
	/// </summary>
	public bool StepTweakValue(int _index, int _step)
	{
		if (m_tweakTarget == null || _index < 0 || _index >= m_tweakMembers.Count || _step == 0)
		{
			return false;
		}
		object value = GetTweakValue(_index);
		Type type = value != null ? value.GetType() : null;
		if (type == typeof(bool))
		{
			return SetTweakValue(_index, !(bool)value);
		}
		if (type == typeof(int))
		{
			return SetTweakValue(_index, (int)value + _step);
		}
		if (type == typeof(float))
		{
			return SetTweakValue(_index, (float)value + _step * TweakFloatStep);
		}
		if (type != null && type.IsEnum)
		{
			AttributeFilter filter = _filter(_attribute(m_tweakMembers[_index]));
			List<int> offered = new List<int>();
			foreach (object enumValue in Enum.GetValues(type))
			{
				int v = Convert.ToInt32(enumValue);
				if ((filter == null || filter.DisplayEnum(m_tweakTarget, v)) && !offered.Contains(v))
				{
					offered.Add(v);
				}
			}
			if (offered.Count == 0)
			{
				return false;
			}
			int at = offered.IndexOf(Convert.ToInt32(value));
			int next = at < 0 ? 0 : ((at + _step) % offered.Count + offered.Count) % offered.Count;
			return SetTweakValue(_index, offered[next]);
		}
		return false;
	}

	//////////
	private static BtmEditorDataAttribute _attribute(MemberInfo _member)
	{
		return (BtmEditorDataAttribute)Attribute.GetCustomAttribute(_member, typeof(BtmEditorDataAttribute), true);
	}

	//////////
	private static AttributeFilter _filter(BtmEditorDataAttribute _attribute)
	{
		if (_attribute.filterType == null || !typeof(AttributeFilter).IsAssignableFrom(_attribute.filterType))
		{
			return null;
		}
		return (AttributeFilter)Activator.CreateInstance(_attribute.filterType);
	}

	//////////
	private static bool _isShown(MemberInfo _member, ActorBase _actor)
	{
		BtmEditorDataAttribute attribute = _attribute(_member);
		if (attribute == null)
		{
			return false;
		}
		AttributeFilter filter = _filter(attribute);
		return filter == null || filter.Display(_actor);
	}

	#endregion
}
