/*
 * Attaches a shield sprite and particle effect to an actor facing a given direction, and detaches
 * them in two steps. Show parents TransformLink to the actor, rotates it about z, restarts the
 * particles and enables an elastic ping-pong scale tween, which is created on the first Show only.
 * Stop hides the sprite and stops emission at once. Unless forced, Update waits until no particles
 * are left before _realStop deactivates the object, clears the follower and calls the callback.
 */
using System.Collections;
using UnityEngine;

public class RejectCanonShield : MonoBehaviour
{
	public ActorBase FollowingActor
	{
		get
		{
			return this.followingActor;
		}
	}

	public void Show(ActorBase _actor, eDirection _direction)
	{
		this.followingActor = _actor;
		Vector3 euler = Vector3.zero;
		switch (_direction)
		{
		case eDirection.North:
			euler.z = 90f;
			break;
		case eDirection.South:
			euler.z = -90f;
			break;
		case eDirection.East:
			euler.z = 0f;
			break;
		case eDirection.West:
			euler.z = 180f;
			break;
		}
		this.TransformLink.parent = _actor.transform;
		this.TransformLink.localEulerAngles = euler;
		this.TransformLink.localPosition = RejectCanonShield.LocalPos;
		this.ShieldSprite.Visible = true;
		base.gameObject.SetActive(true);
		this.ParticleEmitter.enableEmission = true;
		this.ParticleEmitter.Play();
		this.ParticleEmitter.Simulate(0f);
		this.ParticleEmitter.Play();
		this.ShieldSprite.transform.localScale = Vector3.one;
		if (this.m_scaleTween == null)
		{
			Hashtable tweenArgs = new Hashtable();
			tweenArgs.Add("easetype", iTween.EaseType.easeInOutElastic);
			tweenArgs.Add("looptype", iTween.LoopType.pingPong);
			tweenArgs.Add("speed", 1f);
			tweenArgs.Add("x", 1.2f);
			tweenArgs.Add("y", 1.2f);
			iTween.ScaleTo(this.ShieldSprite.gameObject, tweenArgs);
			this.m_scaleTween = iTween.LastTweenLaunched;
		}
		this.m_scaleTween.enabled = true;
	}

	public void Stop(RejectCanonShield.OnShieldDoneCallback _doneCallback, bool _bForce = false)
	{
		this.doneCallback = _doneCallback;
		this.TransformLink.parent = null;
		this.ShieldSprite.Visible = false;
		// Stop needs an earlier Show, because the tween it disables is created there.
		this.m_scaleTween.enabled = false;
		this.ParticleEmitter.enableEmission = false;
		if (_bForce)
		{
			this._realStop();
		}
		else
		{
			this.bStopRequired = true;
		}
	}

	protected void _realStop()
	{
		base.gameObject.SetActive(false);
		this.ParticleEmitter.Stop();
		this.bStopRequired = false;
		// Cleared before the callback runs, so FollowingActor is null inside it.
		this.followingActor = null;
		if (this.doneCallback != null)
		{
			this.doneCallback(this);
		}
	}

	private void Update()
	{
		if (this.bStopRequired && this.ParticleEmitter.particleCount <= 0)
		{
			this._realStop();
		}
	}

	public ParticleSystem ParticleEmitter;

	public tk2dSprite ShieldSprite;

	public Transform TransformLink;

	private static Vector3 LocalPos = new Vector3(0f, 0f, -15f);

	private RejectCanonShield.OnShieldDoneCallback doneCallback;

	private bool bStopRequired;

	private iTween m_scaleTween;

	private ActorBase followingActor;

	public delegate void OnShieldDoneCallback(RejectCanonShield _shield);
}
