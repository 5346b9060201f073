using UnityEngine;

/// <summary>
/// Turns the player's input in edit mode into editor actions. The cursor follows the mouse over the
/// current screen; the left button places the palette actor (held down, it paints), or picks or
/// tweaks in those modes; the right button deletes (held down, it erases). Keys: Q/E palette page,
/// 1-9 and 0 actor of the page, arrows/WASD go to (or make) the neighbouring screen, M minimap,
/// P pick, T tweak, B background, O turns the actor under the cursor. While an actor is tweaked
/// the arrows choose a setting (up/down) and change it (left/right). In the minimap a click goes to
/// the screen clicked, or makes one where there is none.
/// </summary>
public class BtmEditorController
{
	private const int kRightButton = 1;

	protected BtmEditor m_editor = null;
	protected BtmLevel m_level = null;
	protected BtmEditorCursor m_cursor = null;

	// painting and erasing while a button is held, once per cell
	protected bool m_bPainting = false;
	protected bool m_bErasing = false;
	protected int m_lastLi = 0;
	protected int m_lastCo = 0;

	//////////
	public BtmEditorController(BtmEditor _editor, BtmLevel _level)
	{
		m_editor = _editor;
		m_level = _level;
		m_cursor = new BtmEditorCursor(_editor, _level);
	}

	//////////
	public BtmEditorCursor Cursor
	{
		get { return m_cursor; }
	}

	//////////
	/// <summary>
	/// Level input only: nothing while paused, over a button or under a menu.
	/// </summary>
	protected bool _gameMayListen
	{
		get { return Manager.input != null && !Manager.input.paused && Manager.input.ListenerType == InputListenerType.Game; }
	}

	//////////
	public void Update()
	{
		if (!_gameMayListen)
		{
			m_bPainting = false;
			m_bErasing = false;
			m_cursor.UpdateVisual();
			return;
		}

		Vector3 world = Manager.input.InputWorldPosition;

		if (m_editor.MinimapVisible)
		{
			m_cursor.UpdateVisual();
			if (Input.GetKeyDown(KeyCode.M))
			{
				m_editor.ToggleMinimap();
			}
			else if (Manager.input.InputJustDown)
			{
				m_editor.MinimapClick(world.x, world.y);
			}
			return;
		}

		m_cursor.MoveTo(world.x, world.y);

		if (_updateKeys())
		{
			return;
		}
		_updateMouse();
	}

	//////////
	public void Reset()
	{
		m_bPainting = false;
		m_bErasing = false;
		m_cursor.ResetModes();
		m_cursor.UpdateVisual();
	}

	//////////
	public void Destroy()
	{
		m_cursor.Destroy();
	}

	//////////
	/// <summary>
	/// True when a key changed the level or the editor's state so much that this frame's mouse is
	/// left alone.
	/// </summary>
	protected bool _updateKeys()
	{
		BtmInputProfile action = Manager.action;
		if (action != null)
		{
			if (action.tabLeft.isPressed) m_cursor.ShiftActorPage(false);
			if (action.tabRight.isPressed) m_cursor.ShiftActorPage(true);
		}

		for (int i = 0; i < 10; ++i)
		{
			// 1 to 9 are the first nine actors of the page, 0 the tenth.
			if (Input.GetKeyDown(KeyCode.Alpha0 + (i + 1) % 10))
			{
				m_cursor.SelectInPage(i);
			}
		}

		if (Input.GetKeyDown(KeyCode.P)) m_editor.TogglePick();
		if (Input.GetKeyDown(KeyCode.T)) m_editor.ToggleTweak();
		if (Input.GetKeyDown(KeyCode.O)) m_cursor.Orientate();

		if (Input.GetKeyDown(KeyCode.M))
		{
			m_editor.ToggleMinimap();
			return true;
		}
		if (Input.GetKeyDown(KeyCode.B))
		{
			m_editor.CycleBackground(1);
			return true;
		}

		if (m_cursor.CanTweak && m_cursor.TweakTarget != null)
		{
			if (Input.GetKeyDown(KeyCode.UpArrow)) m_cursor.TweakIndex = m_cursor.TweakIndex - 1;
			if (Input.GetKeyDown(KeyCode.DownArrow)) m_cursor.TweakIndex = m_cursor.TweakIndex + 1;
			if (Input.GetKeyDown(KeyCode.LeftArrow)) m_cursor.StepTweakValue(m_cursor.TweakIndex, -1);
			if (Input.GetKeyDown(KeyCode.RightArrow)) m_cursor.StepTweakValue(m_cursor.TweakIndex, 1);
			return false;
		}

		if (action != null)
		{
			int dx = (action.moveRight.isPressed ? 1 : 0) - (action.moveLeft.isPressed ? 1 : 0);
			int dy = (action.moveUp.isPressed ? 1 : 0) - (action.moveDown.isPressed ? 1 : 0);
			if (dx != 0 || dy != 0)
			{
				m_level.ShiftScreen(dx, dy, true, false);
				return true;
			}
		}
		return false;
	}

	//////////
	protected void _updateMouse()
	{
		bool left = Manager.input.InputDown;
		bool right = Input.GetMouseButton(kRightButton);
		bool moved = m_cursor.Li != m_lastLi || m_cursor.Co != m_lastCo;

		if (Manager.input.InputJustDown)
		{
			if (m_cursor.CanPick)
			{
				m_cursor.Pick();
			}
			else if (m_cursor.CanTweak)
			{
				m_cursor.Tweak();
			}
			else
			{
				m_cursor.Place();
				m_bPainting = true;
			}
			_markCell();
		}
		else if (left && m_bPainting && moved)
		{
			m_cursor.Place();
			_markCell();
		}

		if (Input.GetMouseButtonDown(kRightButton))
		{
			m_cursor.Delete();
			m_bErasing = true;
			_markCell();
		}
		else if (right && m_bErasing && moved)
		{
			m_cursor.Delete();
			_markCell();
		}

		m_bPainting &= left;
		m_bErasing &= right;
	}

	//////////
	protected void _markCell()
	{
		m_lastLi = m_cursor.Li;
		m_lastCo = m_cursor.Co;
	}
}
