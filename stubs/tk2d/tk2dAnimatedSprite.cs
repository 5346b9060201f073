// Stand-in for tk2dAnimatedSprite (2D Toolkit): a sprite that plays a clip of its animation library, one frame
// after another at the clip's fps, following the clip's wrap mode; a "Once" clip stops on its last frame.
using System;
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public tk2dSpriteAnimation anim;
	public int clipId = 0;
	public bool playAutomatically = false;

	[NonSerialized] private tk2dSpriteAnimationClip m_clip;
	[NonSerialized] private float m_clipTime;
	[NonSerialized] private bool m_playing;

	protected override void Awake()
	{
		base.Awake();
		if (playAutomatically)
		{
			Play(clipId);
		}
	}

	// A name not in the library stops the animation on the frame it shows.
	public void Play(string name)
	{
		Play(anim != null ? anim.GetClipIdByName(name) : -1);
	}

	// Starts clip id from its first frame.
	public virtual void Play(int id)
	{
		if (anim == null || id < 0 || id >= anim.clips.Length || anim.clips[id] == null || anim.clips[id].frames.Length == 0)
		{
			m_clip = null;
			m_playing = false;
			return;
		}
		clipId = id;
		m_clip = anim.clips[id];
		m_clipTime = 0f;
		m_playing = m_clip.wrapMode != tk2dSpriteAnimationClip.WrapMode.Single && m_clip.frames.Length > 1;
		showFrame(0);
	}

	protected override void Update()
	{
		base.Update();
		if (!m_playing)
		{
			return;
		}
		m_clipTime += Time.deltaTime * m_clip.fps;
		int frameCount = m_clip.frames.Length;
		int step = (int)m_clipTime;
		int frame;
		switch (m_clip.wrapMode)
		{
			case tk2dSpriteAnimationClip.WrapMode.PingPong:
				// Forward then back without showing either end twice: 0 1 2 1 0 1 ...
				int period = frameCount * 2 - 2;
				int phase = step % period;
				frame = phase < frameCount ? phase : period - phase;
				break;
			case tk2dSpriteAnimationClip.WrapMode.Once:
				if (step >= frameCount)
				{
					frame = frameCount - 1;
					m_playing = false;
				}
				else
				{
					frame = step;
				}
				break;
			default:
				frame = step % frameCount;
				break;
		}
		showFrame(frame);
	}

	private void showFrame(int _frame)
	{
		tk2dSpriteAnimationFrame frame = m_clip.frames[_frame];
		SwitchCollectionAndSprite(frame.spriteCollection != null ? frame.spriteCollection : collection, frame.spriteId);
	}
}
