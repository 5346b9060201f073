using UnityEngine;

/// <summary>
/// Mainly used for menu animations
/// which play sounds at a given moment.
/// </summary>
public class MenuAnimationBridge : BaseAnimationBridge
{
	protected void playFeedback(FeedbackOneshot _oneshot)
	{
		logAudioFeedback();
		Manager.feedback.play(_oneshot);
	}

	protected void playFeedbackForward(FeedbackOneshot _oneshot)
	{
		if (!animIsReversed)
		{
			logAudioFeedback();
			Manager.feedback.play(_oneshot);
		}
	}

	protected void playFeedbackReverse(FeedbackOneshot _oneshot)
	{
		if (animIsReversed)
		{
			logAudioFeedback();
			Manager.feedback.play(_oneshot);
		}
	}



	/// <summary>
	/// Tells whether the clip is playing backwards, so sounds fire on forward or on reverse
	/// playback only.
	/// </summary>
	private bool animIsReversed
	{
		get
		{
			// Check if any animation state currently playing has reverse playback.
			foreach (AnimationState state in animation)
				if (state.enabled && state.speed < 0)
					return true;

			return false;
		}
	}
}
