using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pointer and back key, read from Input; BtmMain calls update at the start of each frame.
/// Keeps the listener stack that decides who may take the pointer, the pause flags and the
/// control scheme in use.
/// </summary>
public class BtmInputManager : BaseMonoBehaviour
{
	private const int kPointerButton = 0;

	private readonly List<BtmInputListener> m_listeners = new List<BtmInputListener>();

	private bool m_paused = false;
	/// <summary>
	/// pausedThisFrame as it was set during the previous frame; update moves it here and clears it.
	/// </summary>
	private bool m_pausedByLastFrame = false;
	/// <summary>
	/// Set when the gamepad capture ends with Escape held, so its release is not taken as back.
	/// </summary>
	private bool m_ignoreBackUntilReleased = false;
	private Vector3 m_lastMousePosition;

	public ControlScheme controlScheme { get; private set; }
	public bool configuringGamepad { get; private set; }

	//////////
	protected void Awake()
	{
		Manager.input = this;

		controlScheme = ControlScheme.Touch;
		m_lastMousePosition = Input.mousePosition;
	}

	//////////
	public void update(float _dt)
	{
		m_pausedByLastFrame = pausedThisFrame;
		pausedThisFrame = false;

		if (m_ignoreBackUntilReleased && !Input.GetKey(KeyCode.Escape) && !Input.GetKeyUp(KeyCode.Escape))
			m_ignoreBackUntilReleased = false;

		updateControlScheme();
	}

	//////////
	/// <summary>
	/// The pointer moving or pressing switches to Touch; a key or gamepad button to Classic.
	/// </summary>
	private void updateControlScheme()
	{
		Vector3 mousePosition = Input.mousePosition;
		if (mousePosition != m_lastMousePosition || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.touchCount > 0)
		{
			controlScheme = ControlScheme.Touch;
		}
		else
		{
			KeyCode key = InputUtility.anyKey();
			if (key != KeyCode.None)
				controlScheme = ControlScheme.Classic;
		}
		m_lastMousePosition = mousePosition;
	}

	#region pause

	/// <summary>
	/// Game input (level focus, the robot) is held back while paused. Also true for the frame after
	/// something set pausedThisFrame.
	/// </summary>
	public bool paused
	{
		get { return m_paused || m_pausedByLastFrame; }
		set { m_paused = value; }
	}

	/// <summary>
	/// Set during a frame (e.g. while the pointer is over a button) to pause game input once.
	/// </summary>
	public bool pausedThisFrame { get; set; }

	#endregion

	#region listeners

	//////////
	/// <summary>
	/// Puts the listener on top; a listener already in the stack moves to the top.
	/// </summary>
	public void PushListener(BtmInputListener _listener)
	{
		m_listeners.Remove(_listener);
		m_listeners.Add(_listener);
	}

	//////////
	public void RemoveListener(BtmInputListener _listener)
	{
		m_listeners.Remove(_listener);
	}

	//////////
	public bool CanListen(BtmInputListener _listener)
	{
		return m_listeners.Count > 0 && m_listeners[m_listeners.Count - 1] == _listener;
	}

	//////////
	public InputListenerType ListenerType
	{
		get { return m_listeners.Count > 0 ? m_listeners[m_listeners.Count - 1].type : InputListenerType.Game; }
	}

	#endregion

	#region pointer

	public Vector3 InputScreenPosition
	{
		get { return Input.mousePosition; }
	}

	/// <summary>
	/// The pointer in the world, through the game camera.
	/// </summary>
	public Vector3 InputWorldPosition
	{
		get { return BtmMain.Instance.MainCamera.m_MainCamera.ScreenToWorldPoint(Input.mousePosition); }
	}

	public float InputWorldPositionX
	{
		get { return InputWorldPosition.x; }
	}

	public float InputWorldPositionY
	{
		get { return InputWorldPosition.y; }
	}

	/// <summary>
	/// Pointer presses for the game: none while paused or while a button or menu holds the
	/// listener stack.
	/// </summary>
	private bool gameMayListen
	{
		get { return !paused && m_listeners.Count == 0; }
	}

	public bool InputDown
	{
		get { return gameMayListen && Input.GetMouseButton(kPointerButton); }
	}

	public bool InputJustDown
	{
		get { return gameMayListen && Input.GetMouseButtonDown(kPointerButton); }
	}

	#endregion

	#region input ids

	//////////
	public bool isInputDown(In _input)
	{
		switch (_input)
		{
			case In.menuClick: return Input.GetMouseButton(kPointerButton);
		}
		throw new System.ArgumentOutOfRangeException("_input");
	}

	//////////
	public bool isInputJustDown(In _input)
	{
		switch (_input)
		{
			case In.menuClick: return Input.GetMouseButtonDown(kPointerButton);
		}
		throw new System.ArgumentOutOfRangeException("_input");
	}

	//////////
	public bool isInputJustUp(In _input)
	{
		switch (_input)
		{
			case In.menuClick: return Input.GetMouseButtonUp(kPointerButton);
		}
		throw new System.ArgumentOutOfRangeException("_input");
	}

	//////////
	/// <summary>
	/// The back command: Escape released. Not reported while the gamepad buttons are captured.
	/// </summary>
	public bool isBackUp()
	{
		return !configuringGamepad && !m_ignoreBackUntilReleased && Input.GetKeyUp(KeyCode.Escape);
	}

	#endregion

	#region gamepad configuration

	public BtmInputProfile gamepadProfile
	{
		get { return Manager.action; }
	}

	//////////
	/// <summary>
	/// While the controls page captures buttons, gamepad actions and back are not reported.
	/// </summary>
	public void startGamepadConfiguration()
	{
		configuringGamepad = true;
	}

	//////////
	/// <summary>
	/// A completed capture means the player is on the gamepad, so the scheme turns Classic.
	/// </summary>
	public void endGamepadConfiguration(bool _success)
	{
		configuringGamepad = false;
		m_ignoreBackUntilReleased = Input.GetKey(KeyCode.Escape) || Input.GetKeyUp(KeyCode.Escape);

		if (_success)
			controlScheme = ControlScheme.Classic;
	}

	#endregion
}
