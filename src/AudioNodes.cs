using UnityEngine;

/// <summary>
/// A sound made of one or more clips; each play picks one of them at random.
/// </summary>
public class AudioNodes : AudioNodesBase
{
	public enum Type
	{
		Sfx,
		Music,
	}

	public Type type = Type.Sfx;
	public AudioClip[] clips;

	//////////
	public override AudioClip pickClip()
	{
		if (clips == null || clips.Length == 0)
			return null;
		return clips[Random.Range(0, clips.Length)];
	}

	//////////
	public override bool isMusic
	{
		get { return type == Type.Music; }
	}
}
