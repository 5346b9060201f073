using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns effect prefabs (particle systems and animations) under itself. One-shot effects are
/// removed once nothing on them plays any more; the others live until released.
/// </summary>
public class ParticleManager : BaseMonoBehaviour
{
	public class ParticleInstance
	{
		public GameObject gameObject { get; private set; }
		public ParticleSystem ParticleSystem { get; private set; }
		public Animation animation { get; private set; }

		//////////
		internal ParticleInstance(GameObject _gameObject)
		{
			gameObject = _gameObject;
			ParticleSystem = _gameObject.GetComponentInChildren<ParticleSystem>();
			animation = _gameObject.GetComponentInChildren<Animation>();
		}

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		/// <summary>
		/// Whether its particle system or animation still plays.
		/// </summary>
		public bool isPlaying
		{
			get
			{
				return (ParticleSystem != null && ParticleSystem.isPlaying)
					|| (animation != null && animation.isPlaying);
			}
		}
	}

	private readonly List<ParticleInstance> m_oneshots = new List<ParticleInstance>();

	//////////
	protected void Awake()
	{
		Manager.particle = this;
	}

	//////////
	/// <summary>
	/// Instantiates _prefab at _position and plays its particle system and animation.
	/// </summary>
	public ParticleInstance spawn(GameObject _prefab, Vector3 _position, bool _oneshot)
	{
		GameObject instanceObject = Instantiate(_prefab);
		instanceObject.transform.parent = transform;
		instanceObject.transform.position = _position;

		ParticleInstance instance = new ParticleInstance(instanceObject);
		if (instance.ParticleSystem != null)
			instance.ParticleSystem.Play();
		if (instance.animation != null)
			instance.animation.Play();

		if (_oneshot)
			m_oneshots.Add(instance);
		return instance;
	}

	//////////
	public void release(ParticleInstance _instance)
	{
		m_oneshots.Remove(_instance);
		if (_instance.gameObject != null)
			Destroy(_instance.gameObject);
	}

	//////////
	protected void Update()
	{
		for (int i = m_oneshots.Count - 1; i >= 0; --i)
		{
			ParticleInstance instance = m_oneshots[i];
			if (instance.gameObject == null)
				m_oneshots.RemoveAt(i);
			else if (!instance.isPlaying)
				release(instance);
		}
	}
}
