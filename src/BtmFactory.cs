using UnityEngine;

/// <summary>
/// Makes actors from the block palette of the gameplay table: a palette slot id gives the prefab,
/// which is copied, placed at a world position on a layer of a level, initialised and registered.
/// </summary>
public static class BtmFactory
{
	//////////
	public static BtmBlockPalette GetPalette()
	{
		return BtmGameplayTable.Current.m_defaultBlockPalette;
	}

	//////////
	/// <summary>
	/// The actor of the slot at (_x, _y) on the layer. With _bPhysics it is held by its layer (in
	/// the grid of the physics layer, in the list of the others) and saved with the level; without,
	/// it only hangs under the level root.
	/// </summary>
	public static ActorBase CreateActor(int _id, float _x, float _y, BtmLevel _level, BtmLayer _layer, bool _bPhysics)
	{
		return _create(_id, _x, _y, _level, _layer.Type, _bPhysics);
	}

	//////////
	/// <summary>
	/// Same, for a layer given by its type. With _bAttachToScreen an actor that is not held by its
	/// layer still hangs under the layer of its screen (shown and culled with it) rather than under
	/// the level root.
	/// </summary>
	public static ActorBase CreateActor(int _id, float _x, float _y, BtmLevel _level, BtmLayer.eBtmLayerType _layerType, bool _bPhysics, bool _bAttachToScreen)
	{
		ActorBase actor = _create(_id, _x, _y, _level, _layerType, _bPhysics);
		if (actor != null && _bAttachToScreen && !_bPhysics)
		{
			_level.AttachActorToRoot(actor);
		}
		return actor;
	}

	//////////
	/// <summary>
	/// A copy of the slot's prefab under _pivot, for a menu icon: it belongs to no level, so it is
	/// neither initialised nor ticked.
	/// </summary>
	public static ActorBase CreateDummyActor(int _id, Transform _pivot)
	{
		ActorBase prefab = _getPrefab(GetPalette(), _id);
		if (prefab == null)
		{
			return null;
		}

		ActorBase actor = Object.Instantiate(prefab);
		actor.enabled = false;
		actor.ID = _id;

		Transform tr = actor.transform;
		tr.parent = _pivot;
		tr.localPosition = Vector3.zero;
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;
		_setLayer(tr, _pivot.gameObject.layer);
		return actor;
	}

	//////////
	private static ActorBase _create(int _id, float _x, float _y, BtmLevel _level, BtmLayer.eBtmLayerType _layerType, bool _bPhysics)
	{
		BtmBlockPalette palette = _level.ActorPalette != null ? _level.ActorPalette : GetPalette();
		ActorBase prefab = _getPrefab(palette, _id);
		if (prefab == null)
		{
			Debug.LogWarning("No actor in palette slot " + _id);
			return null;
		}

		ActorBase actor = (ActorBase)Object.Instantiate(prefab, new Vector3(_x, _y, 0.0f), Quaternion.identity);
		actor.ID = _id;
		actor.Setup(_level, _layerType, _x, _y, _bPhysics);
		return actor;
	}

	//////////
	private static ActorBase _getPrefab(BtmBlockPalette _palette, int _id)
	{
		BtmBlockPalette.Block[] blocks = _palette != null ? _palette.blocks : null;
		if (blocks == null || _id < 0 || _id >= blocks.Length || blocks[_id] == null)
		{
			return null;
		}
		return blocks[_id].prefab;
	}

	//////////
	private static void _setLayer(Transform _tr, int _layer)
	{
		_tr.gameObject.layer = _layer;
		foreach (Transform child in _tr)
		{
			_setLayer(child, _layer);
		}
	}
}
