/*
 * Records and restores level state for rewind through one Archive per IArchivable, built when a
 * playable level loads and cleared when it unloads. While unpaused, TacUpdate refreshes every
 * pending snapshot, and a keyframe requested through MarkLastFrameAsKeyFrame is committed by the
 * next TacLateUpdate. An undo request waits out the fade-in, then the next TacUpdate loads the
 * newest keyframe with time and targets paused around the load. currentKeyFrame indexes every
 * archive's ring alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BtmRewind : MonoBehaviour
{
	const float kFadeInDuration  = 0.05f;
	const float kFadeOutDuration = 0.35f;


	public static Action onRewindLoadBegin;
	public static Action onRewindLoadEnd;


	public static bool SaveOnlyKeyFrame = true;


	public int maxRecordDuration = 30; // in seconds
	public int recordFrequency = 2;

	public float maxRewindSpeed = 1f;
	public float rewindAcceleration = 1f;


	List<Archive>                    archives = new List<Archive>();
	Dictionary<ActorBase, object> pinnedFrames;
	int                           maxRecordFrameCount;
	int                           gameFrameCount;
	int                           recordedFrameCount;
	bool                          hasRetryFrame;
	int                           currentFrame;

	int                           currentKeyFrame = -1;
	bool                          paused;
	float                         rewindSpeed;

	public int gameFramerate = 60; // for calculating max frame count during rewind


	public bool Paused
	{
		get { return this.paused; }
	}

	public bool UndoThisFrame { get; private set; }

	public static BtmRewind instance;


	void clearArchives()
	{
		this.gameFrameCount     = 0;
		this.recordedFrameCount = 0;

		this.currentFrame   = 0;
		this.currentKeyFrame = -1;

		this.hasRetryFrame = false;

		this.archives = new List<Archive>();

		this.pinnedFrames = new Dictionary<ActorBase, object>();
	}

	void initArchives()
	{
		// With the defaults 60 and 2 this is ceil(60 / 2) = 30, so maxRecordFrameCount = 30 * 30 =
		// 900, the capacity of every ring created below.
		int recordFrequencyPerSec = Mathf.CeilToInt((float)this.gameFramerate / (float)this.recordFrequency);
		this.maxRecordFrameCount = this.maxRecordDuration * recordFrequencyPerSec;

		clearArchives();

		var level = BtmMain.Instance.Level;

		// Screens are probed over a fixed 100 by 100 grid; empty cells return null and are
		// skipped.
		for (int j = 0; j < 100; ++j)
		{
			for (int k = 0; k < 100; ++k)
			{
				BtmLevelScreen screen = level.GetScreenAt(k, j);
				if (screen != null)
				{
					addArchive(level, screen);
				}
			}
		}

		IArchivable player = BtmMain.Instance.MainPlayer;
		// The player gets an archive here only if the screen scan did not already add one.
		if (!this.archives.Exists(delegate(Archive a) { return a.target == player; }))
		{
			Archive playerArchive = new Archive(this.maxRecordFrameCount);
			playerArchive.target = player;
			archives.Insert(0, playerArchive);
		}

		// Inserting at index 0 after the player puts the stack archive first, while the camera,
		// appended, comes last in every load loop.
		Archive stackArchive = new Archive(this.maxRecordFrameCount);
		stackArchive.target = BtmAlimentaryStack.instance;
		archives.Insert(0, stackArchive);

		Archive cameraArchive = new Archive(this.maxRecordFrameCount);
		cameraArchive.target = BtmMain.Instance.MainCamera;
		archives.Add(cameraArchive);

		level.rewindUseCount = 0;
	}

	void addArchive(BtmLevel _level, BtmLevelScreen _screen)
	{
		// Only the playable area, offset past the void margins, is scanned, on the physics and
		// player layers.
		for (int j = _level.ScreenVoidWidth; j < _level.ScreenVoidWidth + _level.PlayableScreenW; ++j)
		{
			for (int k = _level.ScreenVoidHeight; k < _level.ScreenVoidHeight + _level.PlayableScreenH; ++k)
			{
				addArchive(_screen.GetActorAt(BtmLayer.eBtmLayerType.BLT_Physics, k, j, null));
				addArchive(_screen.GetActorAt(BtmLayer.eBtmLayerType.BLT_Player,  k, j, null));
			}
		}
	}

	public void PinFrame(ActorBase _actor, object _frame)
	{
		pinnedFrames[_actor] = _frame;
	}

	public object GetPinnedFrame(ActorBase _actor)
	{
		// Unpinned actors yield null because TryGetValue leaves the out value at its default.
		object frame;
		pinnedFrames.TryGetValue(_actor, out frame);
		return frame;
	}

	public void ManuallyAddArchive(ActorBase _actor)
	{
		addArchive(_actor);
	}

	void addArchive(ActorBase _actor)
	{
		if (!_actor)
		{
			return;
		}

		IArchivable archivable = _actor as IArchivable;
		if (archivable == null)
		{
			return;
		}

		if (!archivable.useArchive)
		{
			return;
		}

		Archive archive = new Archive(this.maxRecordFrameCount);
		archive.target = archivable;
		this.archives.Add(archive);
	}

	void saveKeyFrame()
	{
		for (int i = 0; i < this.archives.Count; ++i)
		{
			var archive = this.archives[i];
			archive.saveKeyFrame();
		}
	}

	void loadKeyFrame(int _keyframe)
	{
		this.currentKeyFrame = _keyframe;

		// After pause() paused is true, so the unpause() below always runs, which also truncates
		// every ring at this keyframe.
		if (!this.paused)
		{
			this.pause();
		}

		preload();

		for (int i = 0; i < this.archives.Count; ++i)
		{
			var archive = this.archives[i];
			archive.loadKeyFrame(_keyframe);
		}

		postload(_keyframe);

		if (this.paused)
		{
			this.unpause();
		}
	}

	void saveFrame()
	{
		for (int i = 0; i < this.archives.Count; ++i)
		{
			var archive = this.archives[i];
			archive.save();
		}
	}

	void loadFrame(int _frame)
	{
		this.currentFrame = _frame;

		preload();

		for (int i = 0; i < this.archives.Count; ++i)
		{
			var archive = this.archives[i];
			archive.load(_frame);
		}

		// postload calls postLoadKeyFrame with this frame index, so PostLoad receives the same
		// ring entry Load received.
		postload(_frame);
	}

	void saveRetry()
	{
		for (int i = 0; i < this.archives.Count; ++i)
		{
			var archive = this.archives[i];
			archive.saveRetry();
		}
	}

	void preload()
	{
		if (onRewindLoadBegin != null)
			onRewindLoadBegin();

		for (int i = 0; i < this.archives.Count; ++i)
		{
			var archive = this.archives[i];
			archive.target.PreLoad();
		}
	}

	/// <summary>
	/// Runs after every target's Load, so each PostLoad sees all targets already restored; the end
	/// event fires last.
	/// </summary>
	void postload(int _keyframe)
	{
		for (int i = 0, n = this.archives.Count; i < n ; ++i)
		{
			Archive archive = this.archives[i];
			archive.postLoadKeyFrame(_keyframe);
		}

		if (onRewindLoadEnd != null)
			onRewindLoadEnd();
	}

	void pause()
	{
		this.pauseTime();
		this.pauseArchives();

		BtmLevel level = BtmMain.Instance.Level;
		level.rewindUseCount += 1;

		if (Manager.achievement != null)
			Manager.achievement.checkUseRewind25Times(level);
	}

	void pauseTime()
	{
		this.paused = true;
		// Time scale 0 freezes scaled time, including the WaitForSeconds used by the undo
		// coroutines.
		Time.timeScale = 0f;
	}

	void pauseArchives()
	{
		for (int i = 0, n = this.archives.Count; i < n; ++i)
		{
			Archive archive = this.archives[i];
			archive.target.Pause();
		}
	}

	void unpause()
	{
		this.unpauseTime();
		this.unpauseArchives();

		this.truncateArchives();
	}

	void unpauseTime()
	{
		this.paused = false;
		Time.timeScale = 1f;
	}

	void unpauseArchives()
	{
		for (int i = 0, n = this.archives.Count; i < n; ++i)
		{
			Archive archive = this.archives[i];
			archive.target.Unpause();
		}
	}

	void truncateArchives()
	{
		// With no keyframe (-1) the rings are left untouched.
		if (this.currentKeyFrame > -1)
		{
			for (int i = 0, n = this.archives.Count; i < n; ++i)
			{
				Archive archive = this.archives[i];
				archive.truncate(this.currentKeyFrame);
			}
		}
	}

	void Awake()
	{
		instance = this;
		enabled = false;

	    BtmMain.onLevelLoaded += onLevelLoaded;
	    BtmMain.onLevelUnloaded += onLevelUnloaded;
	}

    void onLevelLoaded()
    {
        if (BtmMain.Instance.Level.IsInEditMode())
            return;

        // Time scale is restored to 1 in case the previous level ended while paused.
        this.unpauseTime();
        this.initArchives();
        enabled = true;
    }

    void onLevelUnloaded()
    {
        clearArchives();
        enabled = false;
    }

	bool canStepBack
	{
		get { return this.currentFrame > 0; }
	}

	bool canStepForward
	{
		get { return this.currentFrame < this.recordedFrameCount - 1; }
	}

    public void TacUpdate()
    {
        if (this.paused)
        {
            return;
        }

		// A tick that performs an undo records nothing.
		if(this.updateUndoUntilLastKeyframe())
			return;

		// not going back from last keyframe
		if (!this.hasRetryFrame)
		{
			// The retry snapshot is taken once, on the first recording tick after archives are
			// cleared.
			this.saveRetry();
			this.hasRetryFrame = true;
		}

		// record
		this.gameFrameCount++;
		// Each tick only refreshes the pending snapshot in every archive; rings grow only when a
		// keyframe is committed.
		this.saveFrame();

		// recordedFrameCount stops at maxRecordFrameCount, after which currentFrame stays at the
		// last index, 899 with the defaults.
		if (this.recordedFrameCount < this.maxRecordFrameCount)
		{
			this.currentFrame = this.recordedFrameCount;
			this.recordedFrameCount++;
		}
    }

	public bool hasKeyframe
	{
		get { return this.currentKeyFrame != -1; }
	}

	private bool markThisFrameAsKeyFrame;

	public void MarkLastFrameAsKeyFrame()
	{
		// Requests are refused during an undo, during pipe movement handling, or while any player
		// is in a rewind-incompatible state; otherwise the flag waits for TacLateUpdate.
		if(isUndoingUntilLastKeyframe)
			return;

		if(BtmMain.Instance.Level.BlockManager.PipeMoveHandlingOccuring)
			return;


		if(BtmMain.Instance.PlayerManager.AnyPlayerInRewindIncompatibleState())
			return;


		markThisFrameAsKeyFrame = true;
	}





	private bool undoUntilLastKeyframeRequested = false;
	public bool isUndoingUntilLastKeyframe { get; private set; }

    public void TacLateUpdate()
    {
		if (markThisFrameAsKeyFrame)
		{
			// Index wraps: at 900 with the defaults it resets to -1, and the increment below makes
			// it 0.
			if (this.currentKeyFrame >= this.maxRecordFrameCount)
			{
				this.currentKeyFrame = -1;
			}

			this.currentKeyFrame++;
			this.saveKeyFrame();

			this.markThisFrameAsKeyFrame = false;
		}
    }

	public void undoUntilLastKeyframe()
	{
		if(isUndoingUntilLastKeyframe)
			return;

		if (currentKeyFrame < 0)
			return;

		if(!BtmMain.Instance.CanUndoUntilLastKeyFrame())
			return;

		// Both coroutines wait kFadeInDuration, so the request is raised about when the fade-in
		// ends and the fade-out starts.
		StartCoroutine(undoUntilLastKeyframeCoroutine());
		StartCoroutine(undoUntilLastKeyframeFeedbackCoroutine());

	}

	IEnumerator undoUntilLastKeyframeFeedbackCoroutine()
	{
		BtmMain.Instance.MainCamera.FadeIn(kFadeInDuration, null, BtmGameplayTable.Current.RewindFadeColor);
		Manager.feedback.play(FeedbackBank.gui.guiRewind, null, Vector3.zero, null);
		yield return new WaitForSeconds(kFadeInDuration);
		BtmMain.Instance.MainCamera.FadeOut(kFadeOutDuration, null, BtmGameplayTable.Current.RewindFadeColor);
	}

	IEnumerator undoUntilLastKeyframeCoroutine()
	{
		// Set at once so repeated undo calls and keyframe marks are ignored during the wait.
		isUndoingUntilLastKeyframe = true;
		yield return new WaitForSeconds(kFadeInDuration);

		undoUntilLastKeyframeRequested = true;
	}

	bool updateUndoUntilLastKeyframe()
	{
		// UndoThisFrame is true only for the tick that consumes the request.
		UndoThisFrame = undoUntilLastKeyframeRequested;

		if(!undoUntilLastKeyframeRequested)
			return false;

		undoUntilLastKeyframeRequested = false;

		isUndoingUntilLastKeyframe = false;

		try
		{
			loadKeyFrame(currentKeyFrame);
			// Decrementing makes the next undo load the keyframe before this one; a keyframe at 0
			// becomes -1, which blocks further undo. If the load throws, this step is skipped.
			currentKeyFrame--;
		}
		catch (Exception)
		{
			// A failed load must not leave the game paused at time scale 0.
			if (this.paused)
				this.unpause();
		}

		// Returning true stops TacUpdate from saving snapshots in the same tick as the load.
		return true;
	}



	int accelerateAndGetFrameDelta()
	{
		// Speed grows by rewindAcceleration every 60 calls and is capped; with both at 1 the first
		// call gives 1/60, rounded up to a delta of 1, never below 1.
		this.rewindSpeed += this.rewindAcceleration * (1f / 60f);
		this.rewindSpeed  = Mathf.Min(this.rewindSpeed, this.maxRewindSpeed);

		int accelDelta = Mathf.CeilToInt(this.rewindSpeed);
		return Mathf.Max(1, accelDelta);
	}
}
