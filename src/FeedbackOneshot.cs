using UnityEngine;

/// <summary>
/// A feedback played once: a sound and an effect prefab (particles and/or an animation), both
/// optional.
/// </summary>
public class FeedbackOneshot : ScriptableObject
{
	public AudioNodesBase sound;
	public GameObject particle;
}
