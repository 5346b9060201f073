/*
 * Registers its AnimatedScreenButton through initButton on Awake and forwards the button's
 * isClicked.
 */
using UnityEngine;

public class SimpleScreenButton : BaseScreenButtonBehavior {
    public AnimatedScreenButton button;

    protected new void Awake() {
        initButton(button);
    }

    public bool isClicked {
        get {
            return button.isClicked;
        }
    }
}
