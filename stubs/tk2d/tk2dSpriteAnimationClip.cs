// Stand-in for tk2dSpriteAnimationClip and tk2dSpriteAnimationFrame (2D Toolkit): a named run of sprite frames
// shown at fps frames a second, repeated or not as wrapMode says.
[System.Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		PingPong,
		Once,
		Single,
	}

	public string name = "Default";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

[System.Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
}
