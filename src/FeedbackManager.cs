using UnityEngine;

/// <summary>
/// Plays feedbacks: the sound through AudioManager and the effect prefab through ParticleManager.
/// A feedback given a level screen (or an actor, whose screen is then used) is a level feedback:
/// a one-shot on a screen that is not shown is skipped, and a loop's sound is silent while its
/// screen is not shown.
/// </summary>
public class FeedbackManager : BaseMonoBehaviour
{
	/// <summary>
	/// A playing loop, until FeedbackManager.stop.
	/// </summary>
	public class LoopInstance
	{
		private Vector3 m_position;

		internal AudioManager.AudioNodesHandler sound;

		public FeedbackLoop loop { get; private set; }
		public ParticleManager.ParticleInstance particle { get; internal set; }

		//////////
		internal LoopInstance(FeedbackLoop _loop, Vector3 _position)
		{
			loop = _loop;
			m_position = _position;
		}

		/// <summary>
		/// Where the effect is; setting it moves the effect.
		/// </summary>
		public Vector3 position
		{
			get { return m_position; }
			set
			{
				m_position = value;
				if (particle != null && particle.gameObject != null)
					particle.transform.position = value;
			}
		}

		//////////
		/// <summary>
		/// Puts the effect under _parent at _localOffset, so it follows it.
		/// </summary>
		public void AttachTo(Transform _parent, Vector3 _localOffset)
		{
			if (particle == null || particle.gameObject == null)
				return;
			particle.transform.parent = _parent;
			particle.transform.localPosition = _localOffset;
		}

		//////////
		/// <summary>
		/// Puts the effect back under the particle manager, where it is.
		/// </summary>
		public void Unattach()
		{
			if (particle == null || particle.gameObject == null)
				return;
			m_position = particle.transform.position;
			particle.transform.parent = Manager.particle.transform;
		}
	}

	/// <summary>
	/// The banks; FeedbackBank makes an empty one for each left unset.
	/// </summary>
	public FeedbackBank.Block blockBank;
	public FeedbackBank.Gui guiBank;
	public FeedbackBank.Psy psyBank;

	/// <summary>
	/// Copied by the block groups for their highlight.
	/// </summary>
	public Material HighlightGroupMaterial;

	/// <summary>
	/// Set while a level loads: one-shots are skipped and loops start as usual.
	/// </summary>
	public bool SkipOneshotAndStartLoop { get; set; }

	//////////
	protected void Awake()
	{
		Manager.feedback = this;

		if (blockBank != null)
			FeedbackBank.block = blockBank;
		if (guiBank != null)
			FeedbackBank.gui = guiBank;
		if (psyBank != null)
			FeedbackBank.psy = psyBank;
	}

	//////////
	public void play(FeedbackOneshot _oneshot, BtmLevelScreen _screen = null, Vector3 _position = default(Vector3), ActorBase _actor = null)
	{
		if (_oneshot == null || SkipOneshotAndStartLoop)
			return;

		BtmLevelScreen screen = screenOf(_screen, _actor);
		if (screen != null && !isScreenShown(screen))
			return;

		Manager.audio.play(_actor != null ? _actor.transform : null, _oneshot.sound, screen != null, screen);

		if (_oneshot.particle != null)
			Manager.particle.spawn(_oneshot.particle, _position, true);
	}

	//////////
	/// <summary>
	/// Always gives an instance, also for an unset loop, so callers can hold and stop it.
	/// </summary>
	public LoopInstance play(FeedbackLoop _loop, BtmLevelScreen _screen = null, Vector3 _position = default(Vector3), ActorBase _actor = null)
	{
		LoopInstance instance = new LoopInstance(_loop, _position);
		if (_loop == null)
			return instance;

		BtmLevelScreen screen = screenOf(_screen, _actor);
		instance.sound = Manager.audio.play(_actor != null ? _actor.transform : null, _loop.sound, screen != null, screen);

		if (_loop.particle != null)
			instance.particle = Manager.particle.spawn(_loop.particle, _position, false);
		return instance;
	}

	//////////
	/// <summary>
	/// Fades the loop's sound out, removes its effect and clears the handle.
	/// </summary>
	public void stop(ref LoopInstance _instance)
	{
		if (_instance == null)
			return;

		Manager.audio.stop(ref _instance.sound, false);
		if (_instance.particle != null)
		{
			Manager.particle.release(_instance.particle);
			_instance.particle = null;
		}
		_instance = null;
	}

	//////////
	public void stopIfNotNil(ref LoopInstance _instance)
	{
		if (_instance != null)
			stop(ref _instance);
	}

	//////////
	/// <summary>
	/// Whether the world point is in the game camera's view.
	/// </summary>
	public bool IsInsideVisibleScreen(float _x, float _y)
	{
		return BtmMain.Instance.MainCamera.Contains(_x, _y);
	}

	//////////
	private static BtmLevelScreen screenOf(BtmLevelScreen _screen, ActorBase _actor)
	{
		if (_screen != null)
			return _screen;
		return _actor != null ? _actor.getScreen() : null;
	}

	//////////
	private static bool isScreenShown(BtmLevelScreen _screen)
	{
		BtmMain main = BtmMain.Instance;
		if (main == null || main.Level == null)
			return true;
		return main.Level.CurrentScreen == _screen;
	}
}
