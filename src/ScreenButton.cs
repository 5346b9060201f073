/*
 * Input state for one on-screen button, triggered by mouse hover plus a menu click, by mapped
 * controller buttons, or by a back command. update must run once per frame: it keeps last frame's
 * hover for the enter and exit edges and recomputes hover and isJustUp only while enabled and
 * screen-focused. Changing enabled or screenFocused resets isJustUp, so a click cannot carry
 * across the change. worldRect and guiRect map the local rect through the transform given to init.
 */
using UnityEngine;

[System.Serializable]
public class ScreenButton {
    public int group = 0;
    public XboxInput[] triggerButtons; // a, b, x, y, start, back
    /// <summary>
    /// Local-space rect, 200 by 200 and centred on the origin by default; worldRect transforms its
    /// corners.
    /// </summary>
    public Rect rect = new Rect(-100, -100, 200, 200);
    public bool allowTriggerButtonsIfPopupVisible = false;
    public bool reactToBackCommand = false;

    /// <summary>
    /// Set by init and read by worldRect, guiRect and isVisibleOnCamera, so init must run before
    /// any of them is used.
    /// </summary>
    public Transform transform { get; private set; }

    public void init(Transform _transform) {
        transform = _transform;
    }

    bool wasMouseOver = false;

    private bool _enabled = true;

    /// <summary>
    /// Clears hover and click state so a re-enabled button does not report stale hover or clicks.
    /// </summary>
    public virtual void onEnable() {
        wasMouseOver = false;
        isMouseOver = false;
        isJustUp = false;
    }

    public virtual void onDisable() {
        
    }

    public bool enabled {
        get { return _enabled; }
        set {
            if (_enabled == value)
                return;
            
            _enabled = value;
            isJustUp = false;
        }
    }

    private bool _screenFocused = true;
    public bool screenFocused {
        get { return _screenFocused; }
        set {
            if (_screenFocused == value)
                return;
            
            _screenFocused = value;
            isJustUp = false;
        }
    }

    public virtual void update() {
        // Copied before recomputing so isMouseEnter and isMouseExit can compare the two frames.
        wasMouseOver = isMouseOver;

        if (enabled && screenFocused) {
            isMouseOver = Manager.menu.isFocused(this);
            isJustUp = isJustUpInternal;
        } else {
            isMouseOver = false;
            isJustUp = false;
        }
    }
    
    public bool isMouseOver { get; private set; }
    public bool isMouseEnter { get { return (isMouseOver && !wasMouseOver); } }
    public bool isMouseExit { get { return (!isMouseOver && wasMouseOver); } }

    // this function checks if the button is hovered with the cursor and clicked with some button
    public bool isJustUp { get; private set; }

    private bool isJustUpInternal {
        get {
            if (Manager.menu.isJustUp && isMouseOver)
                return true;

            // Controller triggers are ignored while a menu popup is visible, unless
            // allowTriggerButtonsIfPopupVisible is set.
            if (allowTriggerButtonsIfPopupVisible || !MenuManager.popupVisible) {
                for (int i = 0; i < triggerButtons.Length; ++i) {
                    if (Manager.action.isJustUp(triggerButtons[i]))
                        return true;
                }
            }

            if (reactToBackCommand) {
                bool back = Manager.input.isBackUp();

                // Back counts as a click only if a camera renders the button on screen.
                if (back && isVisibleOnCamera()) {
                    return true;
                }
            }

            return false;
        }
    }

    private bool isVisibleOnCamera() {
        var cameras = Camera.allCameras;
        // Bit for this object's layer; layer 5, for example, gives 32, and a camera sees the
        // object when its cullingMask has that bit.
        int layerMask = 1 << transform.gameObject.layer; // if one of the camera sees this layer, that it's visible

        for (int iCamera = 0; iCamera < cameras.Length; ++iCamera) {
            var camera = cameras[iCamera];
            // Only the first camera that renders the layer decides; the viewport position must lie
            // strictly between 0 and 1 on both axes.
            if ((camera.cullingMask & layerMask) > 0) {
                var pos = camera.WorldToViewportPoint(transform.position);
                return (pos.x > 0f) && (pos.y > 0f && pos.x < 1f && pos.y < 1f);
            }
        }

        return false;
    }
    
    // this function checks if the button is hovered with the cursor and pressed with some button
    public bool isPressed {
        // Unlike isJustUp, this is computed on each read, ignores enabled, focus and popups, and
        // has no back-command path.
        get {
            if (Manager.menu.isPressed && isMouseOver)
                return true;

            for (int i = 0; i < triggerButtons.Length; ++i) {
                if (Manager.action.isPressed(triggerButtons[i]))
                    return true;
            }

            return false;
        }
    }

    // alias for isJustUp
    public bool isClicked { get { return isJustUp; } }

    public Rect worldRect {
        get {
            var min = transform.TransformPoint(rect.xMinYMin());
            var max = transform.TransformPoint(rect.xMaxYMax());
            return RectExtensions.fromMinMax(min, max);
        }
    }
    
    public Rect guiRect { get { return Manager.menu.camera.worldToGUIRect(worldRect); } }
}
