using System.Text;
using UnityEngine;

/// <summary>
/// Base of the components that an object's animation events call into.
/// </summary>
public class BaseAnimationBridge : BaseMonoBehaviour
{
    /// <summary>
    /// Logs each audio feedback an animation event plays, to find which clip fires which sound.
    /// </summary>
    public bool logFeedbacks = false;

    //////////
    protected void logAudioFeedback()
    {
        if (!logFeedbacks)
        {
            return;
        }

        // The event came from one of the clips playing now.
        StringBuilder clips = new StringBuilder();
        Animation anim = animation;
        if (anim != null)
        {
            foreach (AnimationState state in anim)
            {
                if (state.enabled)
                {
                    clips.Append(clips.Length > 0 ? ", " : "").Append(state.name);
                }
            }
        }
        DebugExt.LogTime("'{0}' plays an audio feedback from clip(s) '{1}'", name, clips);
    }
}
