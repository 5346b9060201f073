/*
 * Plays a level icon's animations. A locked or unlocked clip runs on the base layer according to
 * the level state, and a hover clip on layer 1 plays forward on mouse enter and backward on mouse
 * exit. Entering also triggers a note sequence based on the profile's completion, or 0 without a
 * profile. Enabling the object replays the state clip and runs the hover clip backward.
 */
using System;
using UnityEngine;

public class MenuLevelIcon : BaseMonoBehaviour {
    public Animation animation;
    public AnimationClip clipLocked;
    public AnimationClip clipUnlocked;
    public AnimationClip clipMouseOver;

    private LevelState _state;
    public LevelState state {
        get {
            return _state;
        }
        set {
            // The clip is replayed only when the state changes. An unknown state throws.
            if (_state == value)
                return;
            _state = value;
            playStateAnim();
        }
    }

    private void playStateAnim() {
        switch (state) {
        case LevelState.Locked:
            animation.Play(clipLocked.name);
            break;
        case LevelState.Unlocked:
        case LevelState.Played:
        case LevelState.ExitReached:
            animation.Play(clipUnlocked.name);
            break;
        default:
            throw new ArgumentOutOfRangeException();
        }
    }

    protected void OnEnable() {
        playStateAnim();
        onMouseExit();
    }

    public void onMouseEnter() {
        if (clipMouseOver == null)
            return;
        if (state == LevelState.Locked)
            return;

        playAnim(clipMouseOver, false, false, 1);
        FeedbackBank.gui.helperPlayNoteSequenceMusicDependingProgression((BtmGameProfile.current != null ? BtmGameProfile.current.completion : 0));
    }

    public void onMouseExit() {
        if (clipMouseOver == null)
            return;
        playAnim(clipMouseOver, true, false, 1);
    }

    /// <summary>
    /// Reversing runs the clip at speed -1. A reversed clip sitting at time 0 first jumps to its
    /// end, so it actually plays back. An instant play jumps to the end, or to the start when
    /// reversed, and samples that frame at once.
    /// </summary>
    private void playAnim(AnimationClip _clip, bool _reverse = false, bool _instant = false, int _layer = 0) {
        var _clipState = animation[_clip.name];
        _clipState.layer = _layer;
        _clipState.speed = (_reverse ? -1 : 1);
        if (_reverse && _clipState.normalizedTime < Mathf.Epsilon)
            _clipState.normalizedTime = 1;
        animation.Play(_clip.name);
        if (_instant) {
            _clipState.normalizedTime = (_reverse ? 0 : 1);
            animation.Sample();
        }
    }
}
