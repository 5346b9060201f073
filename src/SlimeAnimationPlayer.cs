using UnityEngine;

/// <summary>
/// Plays the clips of a slime's animated model (Slime's states): walking left or right, turning
/// back, falling and rising again after a fall.
/// </summary>
public class SlimeAnimationPlayer : AnimationPlayerBase
{
    public AnimationNode nodeWalkLeft;
    public AnimationNode nodeWalkRight;
    public AnimationNode nodeTurn;
    public AnimationNode nodeFall;
    public AnimationNode nodeRise;
}
