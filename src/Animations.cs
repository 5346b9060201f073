/*
 * Wraps legacy Animation clips so they can be played forward, backward or snapped to either end,
 * one at a time (AnimationNode) or in sets (AnimationGroup). Each node applies its own layer, its
 * speeds and a reverse flag that flips the direction of every play call. Groups forward each call
 * to all their nodes and report the longest non-looping length. AnimationGroupWithDelay adds
 * WaitForSeconds helpers for coroutines, including a staggered reversed play in which all nodes
 * finish together.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationNode
{
    public Animation animation;
    public AnimationClip clip;
    public int layer = 0;

    public float speed = 1;
    /// <summary>
    /// When true, play(false) runs backward and play(true) runs forward.
    /// </summary>
    public bool reverse = false;
    public float reverseSpeed = 1;

    bool isPlayingReverse;

    /// <summary>
    /// Uses the speed of the direction played last, which is forward before any play. Example: a 2
    /// s clip at speed 2 gives 1 s.
    /// </summary>
    public float length { get { return clip.length / (isPlayingReverse ? reverseSpeed : speed); } }

    /// <summary>
    /// Playback time in seconds of play(true), whichever direction played last.
    /// </summary>
    public float reversedLength { get { return clip.length / (reverse ? speed : reverseSpeed); } }

    public void play(bool _reverse = false, bool _instant = false)
    {
        // The clip must be registered on the Animation component under its own name for this
        // lookup to work.
        AnimationState state = animation[clip.name];
        // Restores the clip's wrap mode on every play, which undoes the Once set by a FinishLoop
        // stop.
        state.wrapMode = clip.wrapMode;
        state.layer = layer;
        
        _reverse ^= reverse;

        isPlayingReverse = _reverse;
        state.speed = _reverse ? -reverseSpeed : speed;

        // A reverse play starting from time zero is moved to the end, so it has the whole clip to
        // run back through.
        if (_reverse && state.normalizedTime < float.Epsilon)
            state.normalizedTime = 1;

        animation.Play(clip.name);

        // An instant play jumps to the end point of the chosen direction and samples, so the pose
        // applies this frame. For a node with reverse set, goToStart therefore lands at
        // normalizedTime 1.
        if (_instant)
        {
            state.normalizedTime = (float)(_reverse ? 0 : 1);
            animation.Sample();
        }
    }

    public void stop(StopMode _mode)
    {
        switch (_mode)
        {
            case StopMode.FinishLoop:
                AnimationState state = animation[clip.name];
                // Leaves the clip running, but as a single pass instead of a loop.
                state.wrapMode = WrapMode.Once;
                break;
            case StopMode.Interrupt:
                animation.Stop(clip.name);
                break;
            default:
                throw new ArgumentOutOfRangeException("_mode");
        }
        
    }

    public void goToStart() { play(_reverse: true, _instant: true); }
    public void goToEnd() { play(_reverse: false, _instant: true); }

    public override string ToString()
    {
        return "{0} - {1}".format(animation ? animation.name : "null", clip ? clip.name : "null");
    }

    public static implicit operator bool(AnimationNode _this)
    {
        // A node counts as usable only when both its Animation and its clip are assigned.
        return _this.animation && _this.clip;
    }
}

[Serializable]
public class AnimationGroup
{
    [SerializeField] AnimationNode[] items;

    /// <summary>
    /// Returns the serialized array itself, not a copy.
    /// </summary>
    public AnimationNode[] nodes { get { return items; } }

    /// <summary>
    /// Example: nodes of 1.5 s, 0.8 s and a looping clip give 1.5. An empty group, or one made only
    /// of loops, gives 0.
    /// </summary>
    public float length
    {
        get
        {
            float result = 0;
            
            for (int i=0;i<nodes.Length;i++)
            {
                AnimationNode node = nodes[i];
                if(node.clip.wrapMode == WrapMode.Loop) // ignore loops for computing the length of the animation group
                    continue;
                result = Mathf.Max(result, node.length);
            }

            return result;
        }
    }

    public void play(bool _reverse = false, bool _instant = false)
    {
        for (int i=0;i<nodes.Length;i++)
        {
            AnimationNode node = nodes[i];
            node.play(_reverse, _instant);
        }
    }

    public void stop(StopMode _mode)
    {
        for (int i=0;i<nodes.Length;i++)
        {
            AnimationNode node = nodes[i];
            node.stop(_mode);
        }
    }

    public void goToStart()
    {
        for (int i = 0; i < nodes.Length; i++)
        {
            AnimationNode node = nodes[i];
            node.goToStart();
        }
    }

    public void goToEnd()
    {
        for (int i = 0; i < nodes.Length; i++)
        {
            AnimationNode node = nodes[i];
            node.goToEnd();
        }
    }

    public bool isPlaying
    {
        get
        {
            for (int i = 0; i < nodes.Length; i++)
            {
                // Animation.isPlaying is true if any clip on that component is playing, not only
                // this node's clip.
                if (nodes[i].animation.isPlaying)
                    return true;
            }

            return false;
        }
    }
}

[Serializable]
public class AnimationGroupWithDelay : AnimationGroup
{
    public bool waitForEnd;
    public float delay;

    public System.Collections.IEnumerator playCoroutine(bool _reverse = false)
    {
        play(_reverse);
        yield return wait();
    }

    public WaitForSeconds playAndWait(bool _reverse = false)
    {
        play(_reverse);
        return wait();
    }

    private WaitForSeconds wait()
    {
        float waitTime = delay;
        // Example: a delay of 0.2 with waitForEnd and a group length of 1.5 waits 1.7 s; without
        // waitForEnd it waits only 0.2 s.
        if (waitForEnd)
            waitTime += length;
        return new WaitForSeconds(waitTime);
    }

    public System.Collections.IEnumerator playReversedCoroutine()
    {
        if (nodes.Length == 0)
            yield break;

        // Each run sorts its own copy, so groups playing reversed at once keep their own order.
        AnimationNode[] nodesByLength = (AnimationNode[]) nodes.Clone();
        // Sorts nodes so the longest reversed playback comes first.
        Array.Sort(nodesByLength, (_a, _b) => - _a.reversedLength.CompareTo(_b.reversedLength));

        AnimationNode n0 = nodesByLength[0];
        n0.play(true);
        for (int i = 1; i < nodesByLength.Length; i++)
        {
            AnimationNode n1 = nodesByLength[i];

            // Each later node waits out the difference in lengths, so all nodes end together.
            // Example: lengths of 2, 1.5 and 0.5 start at 0, 0.5 and 1.5 s, and all finish at 2 s.
            yield return new WaitForSeconds(n0.reversedLength - n1.reversedLength);
            n1.play(true);
            n0 = n1;
        }
        // This final wait begins once the shortest node has started playing.
        yield return wait();
    }
}
