/*
 * Lets an animation event play the configured click feedback, if any.
 */
using UnityEngine;

public class MenuButtonAnimationBridge : MenuAnimationBridge
{
	public FeedbackOneshot clickFeedback;



	public void PlayClickFeedback()
	{
		if (clickFeedback != null)
			playFeedback(clickFeedback);
	}
}
