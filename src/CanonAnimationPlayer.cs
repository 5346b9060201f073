using UnityEngine;

/// <summary>
/// Plays the clips of a canon's body (Canon.AnimationPlayer): the shot that sends a block away.
/// </summary>
public class CanonAnimationPlayer : AnimationPlayerBase
{
    public AnimationNode nodeShoot;
}
