using UnityEngine;

/// <summary>
/// A feedback that goes on until stopped: a looping sound and an effect prefab, both optional.
/// </summary>
public class FeedbackLoop : ScriptableObject
{
	public AudioNodesBase sound;
	public GameObject particle;
}
