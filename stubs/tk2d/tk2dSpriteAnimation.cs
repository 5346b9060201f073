// Stand-in for tk2dSpriteAnimation (2D Toolkit): a library of animation clips, found by name or by clip id (the array index).
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	// -1 when no clip has that name.
	public int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && clips[i].name == name)
			{
				return i;
			}
		}
		return -1;
	}
}
