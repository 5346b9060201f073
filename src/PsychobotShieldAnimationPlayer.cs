using UnityEngine;

/// <summary>
/// Plays the clips of one robot shield segment (PsychobotShieldItem): appearing, idling while it
/// follows a block, the short impulse of a block pushed away, and disappearing.
/// </summary>
public class PsychobotShieldAnimationPlayer : AnimationPlayerBase
{
    public AnimationNode nodeAppear;
    public AnimationNode nodeIdle;
    public AnimationNode nodeImpulse;
    public AnimationNode nodeDisappear;
}
