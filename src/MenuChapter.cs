/*
 * Base chapter display that rewinds its idle animation and plays it on setup. Its unlock and
 * letter methods throw NotImplementedException, so only a component that overrides them may
 * receive those calls.
 */
using System;

using UnityEngine;

public class MenuChapter : BaseMonoBehaviour
{
	public AnimationGroup idle;

	public virtual void setup(ChapterSave _chapter)
	{
		this.idle.goToStart();
		// The animation is rewound before playing, so a repeated setup always starts idle from the
		// beginning.
		this.idle.play(false);
	}

	public virtual void unlockAndDie()
	{
		throw new NotImplementedException("wrong robot prefab?");
	}

	public virtual void fadeInAfterUnlock()
	{
		throw new NotImplementedException("wrong robot prefab?");
	}

	public virtual Coroutine openLetter()
	{
		throw new NotImplementedException("wrong robot prefab?");
	}

	public virtual void closeLetter()
	{
		throw new NotImplementedException("wrong robot prefab?");
	}
}
