using System;
using UnityEngine;

/// <summary>
/// The game's camera rig: the orthographic cameras that draw the level, the HUD and the editor,
/// the screen vignette and a full-view fade. The rig sits on the current screen's centre; the
/// cameras are its children, CameraDistance in front of the level plane. Archived by the rewind.
/// </summary>
public class BtmCamera : BaseMonoBehaviour, IArchivable
{
	/// <summary>
	/// Object layers of the overlays drawn by the other cameras; the main camera draws the rest.
	/// </summary>
	public const int HudLayer = 8;
	public const int EditorLayer = 9;
	public const int CursorLayer = 10;
	public const int EditorMenuLayer = 11;

	public const float CameraDistance = 10.0f;

	//////////
	public Camera m_MainCamera;
	public Camera m_HudCamera;
	public Camera m_ClearCamera;
	public Camera m_CursorCamera;
	public Camera m_EditorCamera;
	public Camera m_EditorInGameMenuCamera;
	public Vignetting m_CameraVignetting;

	//////////
	protected BtmMain			m_main = null;

	protected int				m_playableW = BtmLevel.DefaultScreenBlockWidth;
	protected int				m_playableH = BtmLevel.DefaultScreenBlockHeight;
	protected int				m_adjustedPixelW = -1;
	protected int				m_adjustedPixelH = -1;

	protected bool				m_bCenteringAllowed = true;
	protected bool				m_bPaused = false;

	protected bool				m_bMoving = false;
	protected Vector3			m_moveFrom;
	protected Vector3			m_moveTo;
	protected float				m_moveTime;
	protected float				m_moveTimeLeft;

	protected GameObject		m_fadeObject = null;
	protected Renderer			m_fadeRenderer = null;
	protected Material			m_fadeMaterial = null;
	protected Color				m_fadeColor = Color.black;
	protected float				m_fadeAlpha = 0.0f;
	protected float				m_fadeFrom = 0.0f;
	protected float				m_fadeTo = 0.0f;
	protected float				m_fadeTime = 0.0f;
	protected float				m_fadeTimeLeft = 0.0f;
	protected Action			m_fadeDone = null;
	protected float				m_lastRealTime = 0.0f;

	//////////
	/// <summary>
	/// While false, CenterOnScreen leaves the view where it is and the view does not follow the
	/// player to another screen.
	/// </summary>
	public bool CenteringAllowed
	{
		get { return m_bCenteringAllowed; }
		set { m_bCenteringAllowed = value; }
	}

	//////////
	public int PlayableW { get { return m_playableW; } }
	public int PlayableH { get { return m_playableH; } }

	//////////
	/// <summary>
	/// True when the window size changed since the view was last fitted.
	/// </summary>
	public bool ViewSizeChanged
	{
		get { return Screen.width != m_adjustedPixelW || Screen.height != m_adjustedPixelH; }
	}

	//////////
	/// <summary>
	/// Makes the cameras the scene did not set, the vignette and the fade.
	/// </summary>
	public void Init(BtmMain _main)
	{
		m_main = _main;

		if (m_ClearCamera == null)
		{
			m_ClearCamera = _createCamera("clear camera", -1.0f, CameraClearFlags.SolidColor, 0);
			m_ClearCamera.backgroundColor = Color.black;
		}
		if (m_MainCamera == null)
		{
			m_MainCamera = _createCamera("main camera", 0.0f, CameraClearFlags.Depth, ~((1 << HudLayer) | (1 << EditorLayer) | (1 << CursorLayer) | (1 << EditorMenuLayer)));
			m_MainCamera.gameObject.tag = "MainCamera";
		}
		if (m_EditorCamera == null)
		{
			m_EditorCamera = _createCamera("editor camera", 1.0f, CameraClearFlags.Depth, 1 << EditorLayer);
		}
		if (m_CursorCamera == null)
		{
			m_CursorCamera = _createCamera("cursor camera", 2.0f, CameraClearFlags.Depth, 1 << CursorLayer);
		}
		if (m_HudCamera == null)
		{
			m_HudCamera = _createCamera("hud camera", 3.0f, CameraClearFlags.Depth, 1 << HudLayer);
		}
		if (m_EditorInGameMenuCamera == null)
		{
			m_EditorInGameMenuCamera = _createCamera("editor menu camera", 4.0f, CameraClearFlags.Depth, 1 << EditorMenuLayer);
		}

		if (m_CameraVignetting == null)
		{
			GameObject vignetting = new GameObject("vignetting");
			vignetting.layer = HudLayer;
			vignetting.transform.parent = m_HudCamera.transform;
			vignetting.transform.localPosition = new Vector3(0.0f, 0.0f, m_HudCamera.nearClipPlane + 1.0f);
			vignetting.AddComponent<MeshFilter>();
			vignetting.AddComponent<MeshRenderer>();
			m_CameraVignetting = vignetting.AddComponent<Vignetting>();
		}

		if (m_fadeObject == null)
		{
			// A plain quad just past the near plane: it covers the whole view while its alpha is
			// above 0 and is switched off otherwise.
			m_fadeObject = new GameObject("fade");
			m_fadeObject.transform.parent = m_MainCamera.transform;
			m_fadeObject.transform.localPosition = new Vector3(0.0f, 0.0f, m_MainCamera.nearClipPlane + 0.01f);
			m_fadeRenderer = m_fadeObject.AddComponent<MeshRenderer>();
			m_fadeMaterial = new Material(Shader.Find("Sprites/Default"));
			m_fadeRenderer.sharedMaterial = m_fadeMaterial;
			_applyFade();
		}

		m_lastRealTime = Time.realtimeSinceStartup;
	}

	//////////
	protected Camera _createCamera(string _name, float _depth, CameraClearFlags _clearFlags, int _cullingMask)
	{
		GameObject cameraObject = new GameObject(_name);
		cameraObject.transform.parent = transform;
		cameraObject.transform.localPosition = new Vector3(0.0f, 0.0f, -CameraDistance);

		Camera camera = cameraObject.AddComponent<Camera>();
		camera.orthographic = true;
		camera.depth = _depth;
		camera.clearFlags = _clearFlags;
		camera.cullingMask = _cullingMask;
		return camera;
	}

	#region size

	//////////
	/// <summary>
	/// Fits the view to the playable area plus the HUD's border around it, whatever the window's
	/// aspect: the orthographic size is the larger of what the height and the width need.
	/// </summary>
	public void AdjustSize(BtmHud _hud, int _playableW, int _playableH)
	{
		m_playableW = _playableW;
		m_playableH = _playableH;
		m_adjustedPixelW = Screen.width;
		m_adjustedPixelH = Screen.height;

		float viewW = _playableW + 2.0f * _hud.BorderWidth;
		float viewH = _playableH + 2.0f * _hud.BorderHeight;

		float aspect = m_MainCamera.aspect;
		float size = Mathf.Max(viewH * 0.5f, viewW * 0.5f / aspect);

		_setSize(m_MainCamera, size);
		_setSize(m_ClearCamera, size);
		_setSize(m_EditorCamera, size);
		_setSize(m_CursorCamera, size);
		_setSize(m_HudCamera, size);
		_setSize(m_EditorInGameMenuCamera, size);

		float fullW = 2.0f * size * aspect;
		float fullH = 2.0f * size;

		if (m_CameraVignetting != null)
		{
			// The vignette's scale setter doubles x: half the width gives the full width.
			m_CameraVignetting.scale = new Vector3(fullW * 0.5f, fullH, 1.0f);
		}

		if (m_fadeObject != null)
		{
			m_fadeObject.transform.localScale = new Vector3(fullW + 1.0f, fullH + 1.0f, 1.0f);
		}

		// The cell alignment depends on the size: centre again.
		BtmLevel level = m_main != null ? m_main.Level : null;
		if (level != null && level.CurrentScreen != null)
		{
			CenterOnScreen(level.CurrentScreen, 0.0f);
		}
	}

	//////////
	protected void _setSize(Camera _camera, float _size)
	{
		if (_camera != null)
		{
			_camera.orthographic = true;
			_camera.orthographicSize = _size;
		}
	}

	#endregion

	#region position

	//////////
	/// <summary>
	/// Moves the view onto the screen's centre, at once or over _transitionTime seconds.
	/// </summary>
	public void CenterOnScreen(BtmLevelScreen _screen, float _transitionTime)
	{
		if (_screen == null)
		{
			return;
		}

		_screen.RefreshAmbiantColor();

		if (!m_bCenteringAllowed)
		{
			return;
		}

		Vector3 target = transform.position;
		_screen.GetCenterPos(out target.x, out target.y);
		target = _alignToCells(target);

		if (_transitionTime <= 0.0f)
		{
			m_bMoving = false;
			transform.position = target;
		}
		else
		{
			m_bMoving = true;
			m_moveFrom = transform.position;
			m_moveTo = target;
			m_moveTime = _transitionTime;
			m_moveTimeLeft = _transitionTime;
		}
	}

	//////////
	/// <summary>
	/// Moves a view centre by less than half a cell so that the left and bottom edges of the view
	/// fall on cell borders (cells are then drawn whole from the view's corner).
	/// </summary>
	protected Vector3 _alignToCells(Vector3 _center)
	{
		float halfH = m_MainCamera.orthographicSize;
		float halfW = halfH * m_MainCamera.aspect;
		float left = _center.x - halfW;
		float bottom = _center.y - halfH;
		_center.x += Mathf.Floor(left + 0.5f) - left;
		_center.y += Mathf.Floor(bottom + 0.5f) - bottom;
		return _center;
	}

	//////////
	/// <summary>
	/// Whether the world position is inside the main camera's view.
	/// </summary>
	public bool Contains(float _x, float _y)
	{
		Vector3 viewport = m_MainCamera.WorldToViewportPoint(new Vector3(_x, _y, 0.0f));
		return viewport.x >= 0.0f && viewport.x <= 1.0f && viewport.y >= 0.0f && viewport.y <= 1.0f;
	}

	#endregion

	#region fade

	//////////
	/// <summary>
	/// Covers the view with _color over _duration seconds (at once for 0), then calls _onDoneOrNil.
	/// </summary>
	public void FadeIn(float _duration, Action _onDoneOrNil, Color _color)
	{
		_startFade(1.0f, _duration, _onDoneOrNil, _color);
	}

	//////////
	/// <summary>
	/// Uncovers the view over _duration seconds (at once for 0), then calls _onDoneOrNil.
	/// </summary>
	public void FadeOut(float _duration, Action _onDoneOrNil, Color _color)
	{
		_startFade(0.0f, _duration, _onDoneOrNil, _color);
	}

	//////////
	protected void _startFade(float _targetAlpha, float _duration, Action _onDoneOrNil, Color _color)
	{
		m_fadeColor = _color;
		m_fadeFrom = m_fadeAlpha;
		m_fadeTo = _targetAlpha;
		m_fadeTime = _duration;
		m_fadeTimeLeft = _duration;
		m_fadeDone = _onDoneOrNil;

		if (_duration <= 0.0f)
		{
			_endFade();
		}
		else
		{
			_applyFade();
		}
	}

	//////////
	protected void _endFade()
	{
		m_fadeTimeLeft = 0.0f;
		m_fadeAlpha = m_fadeTo;
		_applyFade();

		// Cleared before the call, so the callback may start another fade.
		Action done = m_fadeDone;
		m_fadeDone = null;
		if (done != null)
		{
			done();
		}
	}

	//////////
	protected void _applyFade()
	{
		if (m_fadeRenderer == null)
		{
			return;
		}

		Color color = m_fadeColor;
		color.a = m_fadeAlpha;
		m_fadeMaterial.color = color;
		m_fadeRenderer.enabled = m_fadeAlpha > 0.0f;
	}

	#endregion

	#region update

	//////////
	/// <summary>
	/// Runs the fade on real time (it goes on while the game time is stopped), moves the view
	/// towards its target and follows the player when it ends up on another screen.
	/// </summary>
	public void update()
	{
		float realTime = Time.realtimeSinceStartup;
		float realDt = Mathf.Max(0.0f, realTime - m_lastRealTime);
		m_lastRealTime = realTime;

		if (m_fadeTimeLeft > 0.0f)
		{
			m_fadeTimeLeft -= realDt;
			if (m_fadeTimeLeft <= 0.0f)
			{
				_endFade();
			}
			else
			{
				m_fadeAlpha = Mathf.Lerp(m_fadeFrom, m_fadeTo, 1.0f - m_fadeTimeLeft / m_fadeTime);
				_applyFade();
			}
		}

		if (m_bPaused)
		{
			return;
		}

		if (m_bMoving)
		{
			m_moveTimeLeft -= Time.deltaTime;
			float t = 1.0f - Mathf.Clamp(m_moveTimeLeft / m_moveTime, 0.0f, 1.0f);
			transform.position = Vector3.Lerp(m_moveFrom, m_moveTo, MathfExt.Smooth(t));
			if (m_moveTimeLeft <= 0.0f)
			{
				m_bMoving = false;
			}
		}

		_followPlayer();
	}

	//////////
	/// <summary>
	/// Out of edit mode, a player found on another screen than the current one (carried by a pipe
	/// or a portal) makes that screen current.
	/// </summary>
	protected void _followPlayer()
	{
		if (!m_bCenteringAllowed || m_main == null)
		{
			return;
		}

		BtmLevel level = m_main.Level;
		if (level == null || !level.Activated || level.IsInEditMode() || level.CurrentScreen == null)
		{
			return;
		}

		Psychobot player = m_main.MainPlayer;
		if (player == null || !player.Visible)
		{
			return;
		}

		if (!level.CurrentScreen.Contains(player.x, player.y))
		{
			BtmLevelScreen screen = level.GetScreenAtSafe(player.x, player.y);
			if (screen != null)
			{
				level.ChangeScreen(screen, true);
			}
		}
	}

	#endregion

	#region IArchivable

	//////////
	public class FrameArchive
	{
		public Vector3 position;
		public int screenLi;
		public int screenCo;

		/// <summary>
		/// Three floats and two ints.
		/// </summary>
		public static int sizeOf { get { return 20; } }
	}

	//////////
	public bool useArchive { get { return true; } }
	public Type archiveType { get { return typeof(FrameArchive); } }
	public int sizeOf { get { return FrameArchive.sizeOf; } }

	//////////
	public object Save()
	{
		FrameArchive frame = new FrameArchive();
		Save(frame);
		return frame;
	}

	//////////
	public void Save(object _frame)
	{
		FrameArchive frame = (FrameArchive)_frame;
		frame.position = m_bMoving ? m_moveTo : transform.position;

		BtmLevelScreen screen = m_main != null && m_main.Level != null ? m_main.Level.CurrentScreen : null;
		frame.screenLi = screen != null ? screen.ID.y : -1;
		frame.screenCo = screen != null ? screen.ID.x : -1;
	}

	//////////
	/// <summary>
	/// A move in progress is dropped; the restored frame decides where the view is.
	/// </summary>
	public void PreLoad()
	{
		m_bMoving = false;
	}

	//////////
	public void Load(object _frame)
	{
		FrameArchive frame = (FrameArchive)_frame;
		transform.position = frame.position;
	}

	//////////
	/// <summary>
	/// The saved screen is made current once every actor is back in place.
	/// </summary>
	public void PostLoad(object _frame)
	{
		FrameArchive frame = (FrameArchive)_frame;
		if (m_main == null || m_main.Level == null)
		{
			return;
		}

		BtmLevelScreen screen = m_main.Level.GetScreenAtLocalIDSafe(frame.screenLi, frame.screenCo);
		if (screen != null)
		{
			m_main.Level.ChangeScreen(screen, true);
		}
		transform.position = frame.position;
	}

	//////////
	public void Pause()
	{
		m_bPaused = true;
	}

	//////////
	public void Unpause()
	{
		m_bPaused = false;
	}

	#endregion
}
