/*
 * Exposes the speed of all animation states as one property, plus a write-only trigger that
 * restarts the default clip.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimTweak : MonoBehaviour {
	
	[BtmEditorData("AnimSpeed")] public float AnimSpeed
	{
	    get {
			foreach (AnimationState state in animation) {
				// Reads only the first state's speed; the getter returns zero when there are no
				// states.
				return state.speed;
			}
			return 0.0f;
		}
	    set {
			foreach (AnimationState state in animation) {
				state.speed = value;
			}
		}
	}
	
	[BtmEditorData("ForceRefreshAnim")] public bool ForceRefreshAnim
	{
	    get { return false; }
	    set {
			animation.Play (animation.clip.name);
		}
	}
}
