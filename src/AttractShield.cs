/*
 * Shows a spinning shield on an actor while that actor is being pulled by another one, and takes
 * it down afterwards. Show picks the look from the source actor's ID, parents TransformLink to the
 * followed actor, and starts a bounce scale-in plus a Sphere rotation. Each managed tick,
 * UpdateManaged copies scale onto the actor and starts the particles once the horizontal direction
 * is known. Stop detaches the shield and turns off emission. Teardown in _realStop runs at once
 * when forced or for Canon; otherwise Update waits until the remaining particles die out (or the
 * type skips particles), then destroys the tweens and invokes the callback.
 */
using System.Collections;
using UnityEngine;

public class AttractShield : MonoBehaviour
{
	public ActorBase ActorToFollow {
		get { return actorToFollow; }
	}

	public enum Type

	{
		Unknown,
		Psychobot,
		Canon,
		Collector
	}

	[BtmEditorLiveTweakData("DBG_ChangeType")]
	public Type DBG_ChangeType {
		get {
			return m_type;
		}

		set {
			ChangeType(value);
		}
	}

	/// <summary>
	/// Show always sets the type, so this default only matters if the shield becomes active before
	/// Show or a tweak sets it.
	/// </summary>
	void Start() {
		if (m_type == Type.Unknown)
		{
			ChangeType(Type.Psychobot);
		}
	}
	/// <summary>
	/// Returns early when the type is unchanged. Canon and Collector both use ShieldCanon and its
	/// particle material and differ only in tint. Both set bAvoidParticle, so UpdateManaged never
	/// starts emission for them and Update does not wait for particles before stopping.
	/// </summary>
	public void ChangeType(Type _type) {
		if (m_type == _type) {
			return;
		}
		m_type = _type;

		switch (_type) {
		case Type.Psychobot:
			Shield.gameObject.SetActive(true);
			ShieldCanon.gameObject.SetActive(false);
			ParticleEmitter.renderer.material = ShieldParticuleMaterial;
			bAvoidParticle = false;
			break;

		case Type.Canon:
			Shield.gameObject.SetActive(false);
			ShieldCanon.gameObject.SetActive(true);
			ShieldCanon.color = ShieldCanon.color.rgb(1f,1f,1f);
			ParticleEmitter.renderer.material = ShieldCanonParticuleMaterial;
			bAvoidParticle = true;
			break;

		case Type.Collector:
			Shield.gameObject.SetActive(false);
			ShieldCanon.gameObject.SetActive(true);
			ShieldCanon.color = ShieldCanon.color.rgb(rCollector, gCollector, bCollector);
			ParticleEmitter.renderer.material = ShieldCanonParticuleMaterial;
			bAvoidParticle = true;
			break;
		}
	}

	/// <summary>
	/// Local offset of the link under the followed actor. The two rotations turn the particle
	/// emitter 90 degrees one way or the other about z, chosen by the sign of dx in UpdateManaged.
	/// </summary>
	static Vector3 LocalPos = new Vector3 (0f, 0f, -20.5f);
	static Vector3 LocalRotationDxNeg = new Vector3 (0f, 0f, 90f);
	static Vector3 LocalRotationDxPos = new Vector3 (0f, 0f, -90f);

	/// <summary>
	/// Collector tint given as 0–255 channel values scaled to Unity's 0–1 range, e.g. 86/255 ≈
	/// 0.337.
	/// </summary>
	private const float rCollector = (12f / 255f);
	private const float gCollector = (86f / 255f);
	private const float bCollector = (84f / 255f);

	private const int PsychobotID = BtmBlockPalette.PsychobotID;
	private const int CanonID = BtmBlockPalette.CanonID;
	private const int CollectorID = BtmBlockPalette.BlockCollectorID;

	public Transform ShieldTransform;
	public tk2dSprite Shield;
	public tk2dSprite ShieldCanon;
	public Material ShieldParticuleMaterial;
	public Material ShieldCanonParticuleMaterial;
	public Transform TransformLink;
	public ParticleSystem ParticleEmitter;
	public GameObject Sphere;

	protected ActorBase actorToFollow;

	/// <summary>
	/// Show clears bOrientationDone and UpdateManaged sets it. Stop sets bStopRequired, Update
	/// polls it, and _realStop clears it.
	/// </summary>
	protected bool bOrientationDone;
	protected bool bStopRequired;

	protected OnShieldDoneCallback doneCallback;
	protected bool bAvoidParticle;

	private Type m_type = Type.Unknown;

	public delegate void OnShieldDoneCallback(AttractShield _shield);

	/// <summary>
	/// Spin direction for Update, either 1 or -1, chosen in Show.
	/// </summary>
	protected float rotationFactor = 1;

	iTween tweenScale;
	iTween tweenRotate;

	public void Show(float _time, ActorBase _actorToFollow, ActorBase _attractionSource) {
		// Any source ID other than the three listed falls back to the Canon look.
		switch (_attractionSource.ID) {
		case PsychobotID:
			ChangeType(Type.Psychobot);
			break;

		case CanonID:
			ChangeType(Type.Canon);
			break;

		case CollectorID:
			ChangeType(Type.Collector);
			break;

		default :
			ChangeType (Type.Canon);
			break;
		}

		bOrientationDone = false;
		bStopRequired = false;
		actorToFollow = _actorToFollow;

		TransformLink.localScale = new Vector3(1f,1f,1f);

		TransformLink.parent = _actorToFollow.transform;
		TransformLink.localPosition = LocalPos;

		// Starts at zero so ScaleTo grows it to full size with a bounce over _time.
		ShieldTransform.localScale = Vector3.zero;

		{
			GameObject go = ShieldTransform.gameObject;

			Hashtable data = new Hashtable();
			
			data.Add("time", _time);
			data.Add("scale", new Vector3(1,1,1));
			data.Add("easetype", iTween.EaseType.easeOutBounce);
			
			iTween.ScaleTo(go, data);
			// The launched tween component is kept so _realStop can destroy it if it is still
			// running.
			tweenScale = iTween.LastTweenLaunched;
		}

		iTween.RotateBy (Sphere, new Vector3 (0f, 1f, 0f), _time);
		tweenRotate = iTween.LastTweenLaunched;

		gameObject.SetActive(true);

		gameObject.setLayerRecursively(0);

		float xOffset = _attractionSource.x - _actorToFollow.x;
		float yOffset = _attractionSource.y - _actorToFollow.y;

		// The larger axis of the source-to-actor offset picks the spin sign. For an offset of (3,
		// 1), x dominates and is positive, giving -1. For (0, -2), y dominates and is negative,
		// also giving -1.
		if (xOffset * xOffset > yOffset * yOffset) {
			rotationFactor = xOffset > 0 ? -1 : 1;
		} else {
			rotationFactor = yOffset > 0 ? 1 : -1;
		}
	}

	/// <summary>
	/// Unparenting leaves the shield where it is while the remaining particles fade out.
	/// </summary>
	public void Stop(OnShieldDoneCallback _doneCallback, bool _bForce = false) {
		if (m_type == Type.Canon) {
			_bForce = true;
		}
		doneCallback = _doneCallback;

		TransformLink.parent = null;

		bStopRequired = true;
		ParticleEmitter.enableEmission = false;

		if (_bForce) {
			_realStop();
		}
	}

	/// <summary>
	/// The callback runs before actorToFollow is cleared, so the callback can still read
	/// ActorToFollow.
	/// </summary>
	protected void _realStop() {
		gameObject.SetActive(false);
		ParticleEmitter.Stop();
		bStopRequired = false;

		Destroy(tweenRotate);
		tweenRotate = null;

		Destroy(tweenScale);
		tweenScale = null;

		if (doneCallback != null) {
			doneCallback(this);
		}

		actorToFollow = null;
		gameObject.SetActive(false);
	}

	void Update() {
		if (bStopRequired) {
			// Emission was turned off in Stop, so the count only falls. Teardown waits until it
			// reaches zero.
			if (bAvoidParticle || ParticleEmitter.particleCount <= 0) {
				_realStop();
			}
		}

		if (Shield.Visible || ShieldCanon.Visible) {
			Vector3 rotation = ShieldTransform.localEulerAngles;
			// Spins at 1500 degrees per second in the direction of rotationFactor.
			rotation.z += Time.deltaTime * 1500f * rotationFactor;
			ShieldTransform.localEulerAngles = rotation;
		}
	}

	/// <summary>
	/// Does nothing before Show or after _realStop. A dx of exactly zero leaves the orientation
	/// pending, and it is retried on the next call. The emitter is started only once per Show.
	/// </summary>
	public void UpdateManaged(float _scalex, float _scaley, float _dx, float dy) {
		if (actorToFollow == null) {
			return;
		}

		actorToFollow.sx = _scalex;
		actorToFollow.sy = _scaley;

		if (!bOrientationDone) {
			if (_dx > 0) {
				ParticleEmitter.gameObject.transform.localEulerAngles = LocalRotationDxNeg;
				bOrientationDone = true;
			} else if (_dx < 0) {
				ParticleEmitter.gameObject.transform.localEulerAngles = LocalRotationDxPos;
				bOrientationDone = true;
			}

			if (bOrientationDone && !bAvoidParticle) {
				ParticleEmitter.enableEmission = true;
				ParticleEmitter.Play();
				ParticleEmitter.Simulate(0);
				ParticleEmitter.Play();
			}
		}
	}
}
