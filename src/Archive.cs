/*
 * Keeps snapshots of one IArchivable target in a ring of fixed capacity, plus one retry snapshot
 * outside it; save() fills a pending snapshot that saveKeyFrame() commits.
 */
using UnityEngine;

public class Archive
{
	public IArchivable target;

	readonly CircularList<object> frames;
	object                        lastSavedFrame;
	object                        frameRetry;

	public Archive(int _capacity)
	{
		frames = new CircularList<object>(_capacity);
	}

	public void save()
	{
		if (lastSavedFrame == null)
		{
			lastSavedFrame = this.target.Save();
		}
		else
		{
			this.target.Save(lastSavedFrame);
		}
	}

	/// <summary>
	/// Saving a keyframe does not have to happen on the same frame as the last saveFrame().
	/// </summary>
	public void saveKeyFrame()
	{
		// Clearing the pending snapshot makes the next save() ask Save() for a new object instead
		// of passing the committed one back to Save.
		this.frames.add(lastSavedFrame);
		lastSavedFrame = null;
	}

	public void load(int _frame)
	{
		this.target.Load(this.frames[_frame]);
	}

	public void postLoadKeyFrame(int _keyFrame)
	{
		this.target.PostLoad(this.frames[_keyFrame]);
	}

	public void loadKeyFrame(int _keyFrame)
	{
		this.target.Load(this.frames[_keyFrame]);
	}

	public void truncate(int _frame)
	{
		frames.truncate(_frame);
	}

	public void saveRetry()
	{
		this.frameRetry = this.target.Save();
	}

	public void loadRetry()
	{
		this.target.Load(this.frameRetry);
	}
}
