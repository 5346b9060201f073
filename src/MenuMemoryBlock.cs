/*
 * Holds an Animation with clips for the off, off-to-on and on states, and maps visible onto the
 * game object's active flag; none of the clips is played here.
 */
using UnityEngine;
using Animation = UnityEngine.Animation;

public class MenuMemoryBlock : BaseMonoBehaviour {
    public Animation animation;
    public AnimationClip clipOff;
    public AnimationClip clipOffToOn;
    public AnimationClip clipOn;

    public bool visible {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }
}
