using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The level editor of a community level. Every level has one; it is active while the level is
/// edited. Leaving edit mode (test or play) writes the level file and reloads the level from it in
/// the new mode; coming back reloads the file in edit mode, so what was played is dropped and the
/// edited level comes back. A level loaded for editing is also written when it is unloaded (level
/// settings saved, background changed, back to the menu).
/// </summary>
public class BtmEditor
{
	protected BtmLevel m_level = null;
	protected bool m_bActive = false;
	protected BtmEditorController m_controller = null;

	protected List<ActorBase> m_editorUpdate = new List<ActorBase>(10);

	protected bool m_bMinimap = false;

	/// <summary>
	/// The level changed since it was last written; it is written once no mouse button is held.
	/// </summary>
	protected bool m_bDirty = false;

	/// <summary>
	/// Set once the editor asked for the mode change: the level is about to be reloaded.
	/// </summary>
	protected bool m_bTogglePending = false;
	/// <summary>
	/// Frame of the last refused exit (no player spawn); the level's integrity check that this
	/// queues calls ToggleEdit the next frame, which must not queue it again.
	/// </summary>
	protected int m_refusedFrame = -10;

	//////////
	public BtmEditor(BtmLevel _level, bool _bActive)
	{
		m_level = _level;
		m_bActive = _bActive;
		m_controller = new BtmEditorController(this, _level);
		BtmMain.onLevelUnloaded += _onLevelUnloaded;
	}

	//////////
	public bool Active
	{
		get { return m_bActive; }
	}

	public BtmEditorController Controller
	{
		get { return m_controller; }
	}

	//////////
	/// <summary>
	/// The HUD's inventory bar (and the editor buttons) make way for the minimap.
	/// </summary>
	public bool ShouldHideInventory
	{
		get { return m_bActive && m_bMinimap; }
	}

	#region life

	//////////
	public void OnLevelLoaded()
	{
		m_controller.Cursor.RefreshPalette();
		if (!m_bActive)
		{
			return;
		}

		if (m_level.Main != null && m_level.Main.PlayerManager != null)
		{
			m_level.Main.PlayerManager.HidePlayers();
		}

		// A new level gets its file at once.
		FileInfo file = m_level.file.community;
		if (file != null)
		{
			file.Refresh();
			if (!file.Exists)
			{
				_trySave();
			}
		}

		if (BtmMain.onEnterEditMode != null)
		{
			BtmMain.onEnterEditMode();
		}
	}

	//////////
	public void Update()
	{
		if (!m_bActive || m_bTogglePending)
		{
			return;
		}

		// Actors that asked for it are ticked in edit mode too (the level is not active then).
		ActorBase[] actors = m_editorUpdate.ToArray();
		for (int i = 0; i < actors.Length; ++i)
		{
			if (actors[i] != null)
			{
				actors[i].TacUpdate();
			}
		}

		m_controller.Update();

		if (m_bDirty && !Input.GetMouseButton(0) && !Input.GetMouseButton(1))
		{
			m_bDirty = false;
			_trySave();
		}
	}

	//////////
	public void Destroy()
	{
		BtmMain.onLevelUnloaded -= _onLevelUnloaded;
		if (m_bMinimap)
		{
			_setMinimap(false);
		}
		m_controller.Destroy();
		m_editorUpdate.Clear();
	}

	//////////
	public void RegisterEditorUpdate(ActorBase _actor)
	{
		if (!m_editorUpdate.Contains(_actor))
		{
			m_editorUpdate.Add(_actor);
		}
	}

	//////////
	public void UnregisterEditorUpdate(ActorBase _actor)
	{
		m_editorUpdate.Remove(_actor);
	}

	#endregion

	#region mode

	//////////
	/// <summary>
	/// From edit mode: to _mode (test or play), when the level can be played. Otherwise: back to
	/// edit mode, for a community level in an editing context.
	/// </summary>
	public void ToggleEdit(BtmLevel.LevelMode _mode)
	{
		if (m_bTogglePending)
		{
			return;
		}

		if (m_bActive)
		{
			if (_mode == BtmLevel.LevelMode.Edit || Time.frameCount - m_refusedFrame <= 1)
			{
				return;
			}
			if (!m_level.CanEnterPlayMode())
			{
				m_refusedFrame = Time.frameCount;
				return;
			}

			// The level is played from its file: it must hold the edits.
			_save();
			m_bTogglePending = true;
			_leaveEditState();
			m_bActive = false;
			m_level.ExitEditMode(_mode);
		}
		else
		{
			if (m_level.Type != BtmLevel.LevelType.Community || !m_level.CanEdit)
			{
				return;
			}
			m_bTogglePending = true;
			m_level.EnterEditMode();
		}
	}

	//////////
	public void OnEnterEditMode()
	{
		m_bActive = true;
	}

	//////////
	public void OnExitEditMode(BtmLevel.LevelMode _mode)
	{
		m_bActive = false;
		_leaveEditState();
		if (BtmMain.onEnterPlayMode != null)
		{
			BtmMain.onEnterPlayMode();
		}
	}

	//////////
	protected void _leaveEditState()
	{
		if (m_bMinimap)
		{
			_setMinimap(false);
		}
		m_controller.Reset();
	}

	//////////
	public void TogglePick()
	{
		m_controller.Cursor.TogglePick();
	}

	//////////
	public void ToggleTweak()
	{
		m_controller.Cursor.ToggleTweak();
	}

	#endregion

	#region file

	//////////
	/// <summary>
	/// Writes the level to its file, for a community level in an editing context.
	/// </summary>
	protected void _save()
	{
		if (m_level.Type == BtmLevel.LevelType.Community && m_level.CanEdit)
		{
			BtmLevelFactory.SaveLevel(m_level);
		}
	}

	//////////
	protected void _trySave()
	{
		try
		{
			_save();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	//////////
	/// <summary>
	/// The editor changed the level: it is written soon, so the file always holds the edits.
	/// </summary>
	public void SetDirty()
	{
		m_bDirty = true;
	}

	//////////
	/// <summary>
	/// Before a level loaded for editing is destroyed, its content is written.
	/// </summary>
	protected void _onLevelUnloaded()
	{
		if (m_level.editor == this && m_level.Mode == BtmLevel.LevelMode.Edit)
		{
			_trySave();
		}
	}

	#endregion

	#region actors

	//////////
	/// <summary>
	/// Makes a copy of _model (a palette prefab, or an actor of the level whose settings are copied
	/// too) on the layer at the global cell, when the model accepts that cell.
	/// </summary>
	public ActorBase InstanciateAt(BtmLevelScreen _screen, ActorBase _model, BtmLevel _level, BtmLayer _layer, float _x, float _y, int _globalLi, int _globalCo)
	{
		if (_model == null || _layer == null || _screen == null)
		{
			return null;
		}
		if (!_model.IsEditorInstantiatableAt(_level, _layer.Type, _globalLi, _globalCo))
		{
			return null;
		}

		ActorBase actor = BtmFactory.CreateActor(_model.ID, _x, _y, _level, _layer, true);
		if (actor != null && _model.Level != null)
		{
			byte[] settings = Factory.Data.TypeFactory.toBinary(_model);
			if (settings != null && actor.GetType() == _model.GetType())
			{
				Factory.Data.TypeFactory.fromBinary(actor, settings);
			}
		}
		if (actor != null)
		{
			SetDirty();
		}
		return actor;
	}

	//////////
	public void EditorDestroyAt(BtmLayer.eBtmLayerType _layerType, int _globalLi, int _globalCo, ActorBase _avoidDestroyOrNil)
	{
		ActorBase actor = m_level.GetActorAt(_layerType, _globalLi, _globalCo, (ActorBase _a) => _a != _avoidDestroyOrNil);
		if (actor != null && actor != _avoidDestroyOrNil)
		{
			EditorDestroy(actor, _avoidDestroyOrNil);
		}
	}

	//////////
	/// <summary>
	/// Destroys the actor as the editor does, and first the actors of the other layers on its cell
	/// that depend on it. An actor that refuses the editor's destroy handles the refusal itself.
	/// </summary>
	public void EditorDestroy(ActorBase _actor, ActorBase _avoidDestroyOrNil)
	{
		int li = _actor.GlobalLiID;
		int co = _actor.GlobalCoID;
		for (int type = 0; type < BtmLayer.NumLayer; ++type)
		{
			if ((BtmLayer.eBtmLayerType)type == _actor.LayerID)
			{
				continue;
			}
			ActorBase dependent = m_level.GetActorAt((BtmLayer.eBtmLayerType)type, li, co, (ActorBase _a) => _a != _avoidDestroyOrNil && _a != _actor);
			if (dependent != null && dependent != _avoidDestroyOrNil && dependent != _actor && dependent.IsEditorDependencyDestroyableAt(_actor))
			{
				_destroy(dependent);
			}
		}
		_destroy(_actor);
		SetDirty();
	}

	//////////
	protected static void _destroy(ActorBase _actor)
	{
		if (_actor.CanBeEditorDestroyed())
		{
			_actor.OnEditiorDestroyed();
			_actor.DestroyEditor();
		}
		else
		{
			_actor.HandleEditorDestroyDiscard();
		}
	}

	#endregion

	#region minimap and background

	public bool MinimapVisible
	{
		get { return m_bMinimap; }
	}

	//////////
	public void ToggleMinimap()
	{
		_setMinimap(!m_bMinimap && m_bActive);
	}

	//////////
	/// <summary>
	/// A click on the minimap: on a screen, the editor goes back to it; beside the screens, a new
	/// screen is made there.
	/// </summary>
	public void MinimapClick(float _x, float _y)
	{
		int li, co, screenLi, screenCo;
		BtmGridUtil.GetCellID(_x, _y, out li, out co);
		BtmGridUtil.GetScreenIdFromGlobalCellID(m_level, li, co, out screenLi, out screenCo);

		BtmLevelScreen screen = m_level.GetScreenAtLocalIDSafe(screenLi, screenCo);
		if (screen != null)
		{
			m_level.ChangeScreen(screen, true);
			_setMinimap(false);
		}
		else if (screenLi >= 0 && screenCo >= 0 && screenLi < 100 && screenCo < 100)
		{
			m_level.CreateScreenEditor(li, co);
			SetDirty();
			_fitMinimap();
		}
	}

	//////////
	protected void _setMinimap(bool _bVisible)
	{
		if (m_bMinimap == _bVisible)
		{
			return;
		}
		m_bMinimap = _bVisible;

		if (_bVisible)
		{
			_fitMinimap();
		}
		else if (m_level.Main != null && m_level.Main.MainCamera != null)
		{
			BtmCamera camera = m_level.Main.MainCamera;
			camera.AdjustSize(m_level.Main.Hud, m_level.PlayableScreenW, m_level.PlayableScreenH);
			camera.CenterOnScreen(m_level.CurrentScreen, 0.0f);
		}
		m_controller.Cursor.UpdateVisual();
	}

	//////////
	/// <summary>
	/// The view takes in every screen of the level and one screen more around them, where a click
	/// makes a new one.
	/// </summary>
	protected void _fitMinimap()
	{
		int minLi = 100, minCo = 100, maxLi = -1, maxCo = -1;
		for (int li = 0; li < 100; ++li)
		{
			for (int co = 0; co < 100; ++co)
			{
				if (m_level.GetScreenAt(li, co) != null)
				{
					minLi = Mathf.Min(minLi, li);
					minCo = Mathf.Min(minCo, co);
					maxLi = Mathf.Max(maxLi, li);
					maxCo = Mathf.Max(maxCo, co);
				}
			}
		}
		if (maxLi < 0 || m_level.Main == null || m_level.Main.MainCamera == null)
		{
			return;
		}

		minLi = Mathf.Max(0, minLi - 1);
		minCo = Mathf.Max(0, minCo - 1);
		maxLi = Mathf.Min(99, maxLi + 1);
		maxCo = Mathf.Min(99, maxCo + 1);

		int w = (maxCo - minCo + 1) * m_level.FullScreenW;
		int h = (maxLi - minLi + 1) * m_level.FullScreenH;

		BtmCamera camera = m_level.Main.MainCamera;
		camera.AdjustSize(m_level.Main.Hud, w, h);
		Vector3 position = camera.transform.position;
		position.x = minCo * m_level.FullScreenW + w * 0.5f;
		position.y = minLi * m_level.FullScreenH + h * 0.5f;
		camera.transform.position = position;
	}

	//////////
	/// <summary>
	/// Steps through the sub-skins of the ground skins (mecanic, slime, water) by _step, then
	/// rebuilds the level with it from its file (written on the way).
	/// </summary>
	public void CycleBackground(int _step)
	{
		BtmBlockPalette.PaletteSlot[] skins = { BtmBlockPalette.PaletteSlot.VoidMecanic, BtmBlockPalette.PaletteSlot.VoidSlime, BtmBlockPalette.PaletteSlot.VoidWater };
		BackgroundPalette backgrounds = BtmGameplayTable.Current.m_defaultBackgroundPalette;

		int skin = Mathf.Max(0, Array.IndexOf(skins, m_level.GroundSkin));
		int sub = m_level.SubSkinID + _step;
		while (sub >= _skinCount(backgrounds, skins[skin]))
		{
			sub -= _skinCount(backgrounds, skins[skin]);
			skin = (skin + 1) % skins.Length;
		}
		while (sub < 0)
		{
			skin = (skin + skins.Length - 1) % skins.Length;
			sub += _skinCount(backgrounds, skins[skin]);
		}

		m_level.GroundSkin = skins[skin];
		m_level.SubSkinID = sub;
		if (backgrounds != null)
		{
			backgrounds.ApplyPlayGroundBackgroundColors(m_level.GroundSkin, m_level.SubSkinID, true);
		}

		if (m_bActive && m_level.Type == BtmLevel.LevelType.Community && m_level.file.community != null && m_level.Main != null)
		{
			m_level.Main.HotReloadLoadLevel();
		}
	}

	//////////
	protected static int _skinCount(BackgroundPalette _backgrounds, BtmBlockPalette.PaletteSlot _skin)
	{
		if (_backgrounds == null || _backgrounds[_skin] == null || _backgrounds[_skin].skins == null)
		{
			return 1;
		}
		return Mathf.Max(1, _backgrounds.GetNumSkin(_skin));
	}

	#endregion
}
