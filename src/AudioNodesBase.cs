using UnityEngine;

/// <summary>
/// A sound asset AudioManager can play: it picks the clip and says how loud it is, whether it loops
/// and whether it follows the music or the effects volume.
/// </summary>
public abstract class AudioNodesBase : ScriptableObject
{
	public float volume = 1.0f;
	public bool loop = false;

	//////////
	public abstract AudioClip pickClip();

	//////////
	public abstract bool isMusic { get; }
}
