/*
 * Plays a list of shots back to back once the component starts, then unloads the loaded scene.
 * playSequence starts the optional music track and feedback loop and hides every shot. It then
 * activates each shot in turn and waits for that shot's play coroutine, which runs its clips and
 * drives fader fades at the start and end. The previous shot is hidden one frame after the next
 * one becomes active. finish runs when the sequence ends or through interrupt: it stops the loop,
 * calls the subclass hook, unloads the scene and frees unused assets.
 */
using System.Collections;
using UnityEngine;

public class Cinematic:BaseMonoBehaviour {

	public LoadableSceneRoot	sceneRoot = null;
	public AudioNodes	musicTrack = null;
	public FeedbackLoop	fxTrack = null;
	FeedbackManager.LoopInstance	fxHandle = null;

	[System.Serializable]
	public class Shot {
		
		public AnimationGroup clips;

		public Fade fadeIn;
		public Fade fadeOut;

		[System.Serializable]
		public class Fade {
			public float duration;
			public Color color = Color.black;
		}

		/// <summary>
		/// The GameObject comes from the first animation node, so clips needs at least one node.
		/// </summary>
		private GameObject gameObject { get { return clips.nodes[0].animation.gameObject; } }

		public void init() {
			setActive(false);

			// To avoid weird effects between scenes with a moved origin in 0;0
			gameObject.transform.positionY(0);
		}

		public void setActive(bool _active) {
			gameObject.SetActive(_active);
		}

		public IEnumerator play(MenuSprite _fader) {
			clips.play(false, false);

			// Alpha starts at 0, so a shot without a fade in shows no fader color left over from
			// the previous shot.
			_fader.color.a = 0f;
			if (fadeIn.duration > 0f) {
				_fader.color = fadeIn.color;
				_fader.fadeOut(fadeIn.duration);
			}

			if (fadeOut.duration > 0f) {
				// The fade out is timed to end with the clips. For example, 5 s clips with a 1 s
				// fade wait 4 s and then fade for 1 s.
				yield return new WaitForSeconds(clips.length - fadeOut.duration);

				_fader.color = fadeOut.color;
				_fader.fadeIn(fadeOut.duration);

				yield return new WaitForSeconds(fadeOut.duration);
			} else {
				yield return new WaitForSeconds(clips.length);
			}
		}
	}

	public Shot[]	shots = null;

	public MenuSprite	fader = null;

	//-----------------------------------------------------
	#region Time
	public bool isPlaying {get; private set;}
	public float	startTime {get; private set;}
	public float	totalDuration {get; private set;}

	/// <summary>
	/// totalDuration sums only the clip lengths, because both fades run inside the clips' time.
	/// </summary>
	void initTime() {
		startTime = Time.time;
		totalDuration = 0;
		for(int i = 0; i < shots.Length; ++i) {
			Shot shot = shots[i];
			totalDuration += shot.clips.length;
		}
	}
	#endregion

	//-----------------------------------------------------
	protected void Start() {
		initTime();

		StartCoroutine(playSequence());
	}

	IEnumerator playSequence() {
		isPlaying = true;
		onSequenceStarted();

		if (musicTrack) Manager.audio.MusicPlayer.PlayTrack(musicTrack, false);
		if (fxTrack) fxHandle = Manager.feedback.play(fxTrack);

		for(int i = 0; i < shots.Length; ++i) {
			Shot shot = shots[i];
			shot.init();
		}

		for(int i = 0; i < shots.Length; ++i) {
			if (i > 0) {
				// The previous shot stays active for one more frame while the new shot is already
				// active, instead of being switched off first.
				StartCoroutine(delayDeactivation(shots[i - 1]));
			}
			Shot shot = shots[i];
			shot.setActive(true);
			yield return StartCoroutine(shot.play(fader));
		}
		
		finish();
	}

	void finish() {
		isPlaying = false;
		if (fxHandle != null) Manager.feedback.stop(ref fxHandle);

		onSequenceFinished();

		sceneRoot.loadedScene.unload();

		Resources.UnloadUnusedAssets();
	}

	public void interrupt() {
		// Acts only while the sequence is playing, so finish is not run a second time from here.
		if (isPlaying) {
			StopAllCoroutines();
			finish();
		}
	}

	IEnumerator delayDeactivation(Shot _shot) {
		yield return null;
		_shot.setActive(false);
	}

	protected virtual void onSequenceStarted() {}
	protected virtual void onSequenceFinished() {}
}
