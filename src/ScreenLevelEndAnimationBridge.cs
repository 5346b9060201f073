/*
 * Plays the feedback ScreenLevelEnd has selected for the current reward step through the feedback
 * manager.
 */
using UnityEngine;

public class ScreenLevelEndAnimationBridge : MenuAnimationBridge 
{
    protected void playFeedbackMemoryBlock()
    {
        Manager.feedback.play(ScreenLevelEnd.feedbackMemoryBlock);
    }
}
