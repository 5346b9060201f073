using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound assets on AudioSources of their own and keeps their volume up to date with the
/// audio preferences, the level attenuation and the visible screen.
/// </summary>
public class AudioManager : BaseMonoBehaviour
{
	private const float kFadeOutDuration = 0.5f;

	/// <summary>
	/// One playing sound. A sound that does not loop ends by itself once its clip is over.
	/// </summary>
	public class AudioNodesHandler
	{
		public AudioNodesBase nodes { get; private set; }
		public AudioSource source { get; private set; }

		internal readonly bool levelSound;
		internal readonly BtmLevelScreen screen;
		internal float fade = 1.0f;
		internal bool stopping = false;

		//////////
		internal AudioNodesHandler(AudioNodesBase _nodes, AudioSource _source, bool _levelSound, BtmLevelScreen _screen)
		{
			nodes = _nodes;
			source = _source;
			levelSound = _levelSound;
			screen = _screen;
		}
	}

	private readonly List<AudioNodesHandler> m_handlers = new List<AudioNodesHandler>();
	private float m_lastRealtime;

	public AudioBackgroundMusicPlayer MusicPlayer { get; private set; }

	/// <summary>
	/// Volume factor of the level's sounds; the level lowers it while it fades out.
	/// </summary>
	public float LevelAttenuationFactor { get; set; }

	//////////
	protected void Awake()
	{
		Manager.audio = this;

		LevelAttenuationFactor = 1.0f;
		m_lastRealtime = Time.realtimeSinceStartup;

		MusicPlayer = GetComponent<AudioBackgroundMusicPlayer>();
		if (MusicPlayer == null)
			MusicPlayer = gameObject.AddComponent<AudioBackgroundMusicPlayer>();
	}

	//////////
	/// <summary>
	/// Starts _nodes on a new AudioSource placed under _parent (under this manager when null), so a
	/// sound on an object ends with it. Level sounds follow LevelAttenuationFactor and are silent
	/// while their screen is not the one shown. Returns null when there is nothing to play.
	/// </summary>
	public AudioNodesHandler play(Transform _parent, AudioNodesBase _nodes, bool _levelSound, BtmLevelScreen _screen)
	{
		if (_nodes == null)
			return null;

		AudioClip clip = _nodes.pickClip();

		GameObject sourceObject = new GameObject(_nodes.name);
		sourceObject.transform.parent = _parent != null ? _parent : transform;
		sourceObject.transform.localPosition = Vector3.zero;

		AudioSource source = sourceObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = _nodes.loop;

		AudioNodesHandler handler = new AudioNodesHandler(_nodes, source, _levelSound, _screen);
		source.volume = volumeOf(handler);
		source.Play();

		m_handlers.Add(handler);
		return handler;
	}

	//////////
	/// <summary>
	/// Stops the sound and clears the handle; without _immediate it fades out first.
	/// </summary>
	public void stop(ref AudioNodesHandler _handler, bool _immediate)
	{
		if (_handler == null)
			return;

		if (_immediate)
			release(_handler);
		else
			_handler.stopping = true;

		_handler = null;
	}

	//////////
	/// <summary>
	/// Whether _nodes is playing and not on its way out.
	/// </summary>
	public bool isPlaying(AudioNodesBase _nodes)
	{
		if (_nodes == null)
			return false;

		for (int i = 0; i < m_handlers.Count; ++i)
		{
			AudioNodesHandler handler = m_handlers[i];
			if (handler.nodes == _nodes && !handler.stopping && handler.source != null)
				return true;
		}
		return false;
	}

	//////////
	/// <summary>
	/// Real time is used, so fades go on while the game's time is stopped.
	/// </summary>
	protected void Update()
	{
		float now = Time.realtimeSinceStartup;
		float dt = now - m_lastRealtime;
		m_lastRealtime = now;

		for (int i = m_handlers.Count - 1; i >= 0; --i)
		{
			AudioNodesHandler handler = m_handlers[i];

			// The object the sound was placed on is gone.
			if (handler.source == null)
			{
				m_handlers.RemoveAt(i);
				continue;
			}

			if (handler.stopping)
			{
				handler.fade -= dt / kFadeOutDuration;
				if (handler.fade <= 0.0f)
				{
					release(handler);
					continue;
				}
			}

			// A sound that does not loop is over once its source stops (at once without a clip).
			if (!handler.nodes.loop && !handler.source.isPlaying)
			{
				release(handler);
				continue;
			}

			handler.source.volume = volumeOf(handler);
		}
	}

	//////////
	private void release(AudioNodesHandler _handler)
	{
		m_handlers.Remove(_handler);
		if (_handler.source != null)
		{
			_handler.source.Stop();
			Destroy(_handler.source.gameObject);
		}
	}

	//////////
	private float volumeOf(AudioNodesHandler _handler)
	{
		if (AudioPrefs.mute)
			return 0.0f;

		float volume = _handler.nodes.volume * _handler.fade;
		volume *= _handler.nodes.isMusic ? AudioPrefs.musicVolume : AudioPrefs.fxVolume;

		if (_handler.levelSound)
		{
			volume *= LevelAttenuationFactor;
			if (!isScreenShown(_handler.screen))
				volume = 0.0f;
		}
		return volume;
	}

	//////////
	private static bool isScreenShown(BtmLevelScreen _screen)
	{
		if (_screen == null || BtmMain.Instance == null || BtmMain.Instance.Level == null)
			return true;
		return BtmMain.Instance.Level.CurrentScreen == _screen;
	}
}
