/*
 * A chapter robot that plays its fade-in group after an unlock.
 */
using UnityEngine;

public class MenuChapterRobotBroken : MenuChapter {
    public  AnimationGroup fadeIn;

    public override void fadeInAfterUnlock() {
        fadeIn.play(false, false);
    }
}
