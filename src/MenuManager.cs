using UnityEngine;

/// <summary>
/// This class is mainly a wrapper class to handle input in a more convenient way.
/// </summary>
public class MenuManager : BaseMonoBehaviour
{
	private const float focusMaxTime = 0.5f;

	/// <summary>
	/// Camera used by the menu scene.
	/// Used to properly compute the mouse position.
	/// </summary>
	public Camera camera;



	/// <summary>
	/// Used to prevent clicking through (way) multiple popups.
	/// </summary>
	public static int popupCount;

	// Between frames.
	private Vector2 mousePositionLast;

	// Keep focus on a button for some time after the last press.
	private float focusTimeLeft;

	private static bool _allowInput = true;



	protected void Awake()
	{
		Manager.menu = this;
	}

	protected void OnDestroy()
	{
		Manager.menu = null;
	}



	public static bool allowInput
	{
		get
		{
			return _allowInput;
		}
		set
		{
			// Setting the same value again does nothing, so the menu's enabled flag is only
			// touched on a real change.
			if (_allowInput == value) return;		
		
			_allowInput = value;

			// Don't use the update anymore if input is not allowed.
			// This makes the OnEnable/OnDisable methods automatically accurate.
			if (Manager.menu)
				Manager.menu.enabled = value;
		}
	}

	public static bool popupVisible { get; private set; }

	protected void OnEnable()
	{
		// Keeps the component disabled when something re-enables it while input is blocked.
		if (!allowInput)
			enabled = false;
	}

	protected void OnDisable()
	{
		// Disabling clears every press flag and moves the mouse to (-1,-1), so no stale click or
		// focus is left behind.
		isJustDown = false;
		isJustUp = false;
		isPressed = false;
		mousePosition = mousePositionLast = new Vector2(-1, -1);
	}



	public bool isJustDown { get; private set; }
	public bool isJustUp { get; private set; }
	public bool isPressed { get; private set; }
	public Vector2 mousePosition { get; private set; }

	public Vector2 mousePositionDelta
	{
		get { return mousePosition - mousePositionLast; }
	}



	/// <summary>
	/// Set to true by <see cref="isFocused"/>.
	/// which keeps prior focus for some time after the last press.
	/// Therefore might return true, even if there is no focus conceptually.
	/// Reset to false at the beginning of every frame.
	/// </summary>
	public bool isFocusingButton { get; private set; }

	public void update()
	{
		isFocusingButton = false;

		isJustDown = Manager.input.isInputJustDown(In.menuClick);
		isJustUp = Manager.input.isInputJustUp(In.menuClick);
		isPressed = Manager.input.isInputDown(In.menuClick);
		mousePositionLast = mousePosition;
		// Turns the screen position into world space through the menu camera, so it can be
		// compared with button transforms.
		mousePosition = camera.ScreenToWorldPoint(Manager.input.InputScreenPosition);

		popupVisible = popupCount > 0;

		// Decrease focus time.
		// It is reset to a total of 0.5s while the input is pressed.
		if (!isPressed && !isJustDown)
			focusTimeLeft -= Time.deltaTime;
		else focusTimeLeft = focusMaxTime;
	}



	/// <summary>
	/// See <see cref="isFocused"/>.
	/// </summary>
	public int filterGroup { get; set; }

	/// <summary>
	/// You must call this every frame.
	/// Focus will be cancelled once the focus time has run out.
	/// </summary>
	public bool isFocused(ScreenButton _button)
	{
		// Once the timer runs out, no button reports focus until the next press.
		if (focusTimeLeft < 0)
			return false;

		// Only buttons in the current filterGroup can get focus.
		if (_button.group != filterGroup)
			return false;

		var mousePositionLocal = _button.transform.InverseTransformPoint(mousePosition);
		var focused = _button.rect.Contains(mousePositionLocal);

		// Keep prior focus while focusTimeLeft >= 0.
		isFocusingButton |= focused;

		return focused;
	}

	public bool isMouseInRange(ScreenButton _button, bool _horizontal)
	{
		var mousePositionLocal = _button.transform.InverseTransformPoint(mousePosition);
		var rect = _button.rect;

		// Checks only one axis: with _horizontal, the y band the button spans; otherwise the x
		// band.
		return _horizontal
			? rect.yMin < mousePositionLocal.y && rect.yMax > mousePositionLocal.y
			: rect.xMin < mousePositionLocal.x && rect.xMax > mousePositionLocal.x;
	}
}
