/*
 * Base for components that play one clip at a time on an Animation, with the current clip and
 * state exposed to subclasses.
 */
using UnityEngine;

public abstract class BaseAnimationPlayer:BaseMonoBehaviour {

	public new Animation	animation = null;

	protected AnimationState	currentAnim = null;
	
	protected bool isPlayingAnim {
		get { return currentAnim != null && currentAnim.enabled; }
	}

	protected AnimationClip currentClip {
		get { return isPlayingAnim ? currentAnim.clip : null; }
	}

	protected bool playAnim(AnimationClip _clip, float _speed = 1) {
		// Returns false and leaves the speed unchanged while the current state is still enabled.
		if (isPlayingAnim) return false;

		currentAnim = animation[_clip.name];
		currentAnim.speed = _speed;

		return animation.Play(_clip.name);
	}
}
