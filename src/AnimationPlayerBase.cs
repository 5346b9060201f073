using UnityEngine;

/// <summary>
/// Base of the actors' animation players: plays their AnimationNodes forward or backward, queues
/// them, and calls back once a node has finished.
/// </summary>
public abstract class AnimationPlayerBase : BaseMonoBehaviour
{
    public delegate void OnAnimDone();

    /// <summary>
    /// Default plays a node in its own direction; Backward plays it the other way.
    /// </summary>
    public enum AnimSense
    {
        Default,
        Backward,
    }

    private AnimationNode m_doneNode;
    private OnAnimDone m_onDone;

    //////////
    public void Play(AnimationNode _node)
    {
        Play(_node, false, null, false, AnimSense.Default);
    }

    //////////
    /// <summary>
    /// _bRestart starts the node from its first frame (its last one backward) instead of where it
    /// stands; _bStopOthers stops every clip of the Animation, not only the node's layer.
    /// _onDone, if any, is called once when this node stops playing, unless another Play comes
    /// first.
    /// </summary>
    public void Play(AnimationNode _node, bool _bRestart, OnAnimDone _onDone, bool _bStopOthers, AnimSense _sense)
    {
        bool reverse = _sense == AnimSense.Backward;
        if (_bStopOthers)
        {
            _node.animation.Stop();
        }
        if (_bRestart)
        {
            _node.animation[_node.clip.name].normalizedTime = (reverse ^ _node.reverse) ? 1f : 0f;
        }
        _node.play(reverse);

        m_doneNode = _onDone != null ? _node : null;
        m_onDone = _onDone;
    }

    //////////
    /// <summary>
    /// Plays the node in its own direction after the others, or at once, as Animation.PlayQueued.
    /// </summary>
    public void PlayQueued(AnimationNode _node, QueueMode _mode)
    {
        AnimationState state = _node.animation.PlayQueued(_node.clip.name, _mode);
        if (state == null)
        {
            return;
        }
        state.wrapMode = _node.clip.wrapMode;
        state.layer = _node.layer;
        state.speed = _node.reverse ? -_node.reverseSpeed : _node.speed;
        if (_node.reverse)
        {
            state.normalizedTime = 1f;
        }
    }

    //////////
    public bool IsPlaying(AnimationNode _node)
    {
        return _node.animation.IsPlaying(_node.clip.name);
    }

    //////////
    protected virtual void Update()
    {
        if (m_onDone != null && !IsPlaying(m_doneNode))
        {
            // Cleared before the call, so the callback may start another node with its own.
            OnAnimDone onDone = m_onDone;
            m_onDone = null;
            m_doneNode = null;
            onDone();
        }
    }
}
