/*
 * Extends the base screen button with AnimationGroup playback. On enable, the click and hover
 * animations are snapped to their start pose and the optional idle animation begins; on disable,
 * the idle animation is cut off. Each update fires onClick and the click animation when the button
 * is clicked, then plays the hover animation according to animOnMouseOverMode. The click and hover
 * states come from the base class, so base.update() runs first.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimatedScreenButton : ScreenButton
{
    public AnimationGroup animOnMouseOver;
    public AnimationGroup animOnClick;
    public AnimationGroup animPing;
    public bool idle;
    /// <summary>
    /// Only playIdle and stopIdle touch this, and only when idle is true.
    /// </summary>
    [DependsOn("idle")] public AnimationGroup animIdle;

    public Mode animOnMouseOverMode = Mode.OnMouseEnterAndExit;

    public Action onClick;

    public enum Mode
    {
        None,
        Loop,
        OnMouseEnter,
        OnMouseEnterAndExit,
    }

    public override void onEnable()
    {
        base.onEnable();
        animOnClick.goToStart();
        animOnMouseOver.goToStart();
        playIdle();
    }

    public override void onDisable()
    {
        base.onDisable();
        stopIdle(StopMode.Interrupt);
    }

    private void playIdle()
    {
        if(!idle)
            return;

        animIdle.play();
    }
    private void stopIdle(StopMode _stopMode)
    {
        if(!idle)
            return;

        animIdle.stop(_stopMode);
    }

    public override void update()
    {
        base.update();

        // onClick runs before the click animation starts; a null callback still lets the animation
        // play.
        if(isClicked)
        {
            if (onClick != null)
                onClick.Invoke();

            animOnClick.play();
        }

        switch (animOnMouseOverMode)
        {
            case Mode.None:
                break;
            case Mode.Loop:
                if (isMouseEnter)
                {
                    animOnMouseOver.play();
                }
                else if (isMouseExit)
                {
                    // Loop mode ends the hover animation by switching its wrap mode to Once rather
                    // than stopping it outright.
                    animOnMouseOver.stop(StopMode.FinishLoop);
                }
                break;
            case Mode.OnMouseEnter:
                if (isMouseEnter)
                {
                    animOnMouseOver.play();
                }
                break;
            case Mode.OnMouseEnterAndExit:
                if (isMouseEnter)
                {
                    animOnMouseOver.play();
                }
                else if (isMouseExit)
                {
                    // Plays the hover animation backward from its current point, or from its end
                    // if its time is at zero, so leaving mid-hover rewinds from where it reached.
                    animOnMouseOver.play(true);
                }
                break;
            default:
                // Reached only by a value cast from outside the four named modes.
                throw new ArgumentOutOfRangeException();
        }
    }
}
