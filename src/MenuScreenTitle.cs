/*
 * Title screen where the player picks or deletes one of several save-profile disks. A State value
 * gates input: Intro, Selecting and Deleting block it, while Select and Delete let TacButtonUpdate
 * turn clicks into a profile load or delete. Each of those runs in a coroutine that passes through
 * a busy state and returns to Select. changeState applies each state's effects on the disks, their
 * delete buttons and the delete animation. When nothing is hovered in Select, a repeating
 * coroutine pings the disks in turn, and the psychobot sprite fades to the hovered disk's color.
 */
using UnityEngine;
using System.Collections;

public class MenuScreenTitle : MenuScreen {
    public AnimationSequence sequenceIntro;
    public MenuScreenTitleDisk[] profileDisks;
    public SimpleScreenButton buttonDelete;
    public AnimationGroup animDelete;
    public MenuSprite psychobot;

    private Color psychobotDefaultColor;

    public float sequenceIntroLockDuration = 1f;
    public float selectProfileDelay = 0.5f;
    public float psychobotColorFadeDuration = 0.2f;

    public Vector2 pingDiskSequenceFreqency = new Vector2(4, 6);
    public float pingTimeBetweenDisks = 0.25f;
    /// <summary>
    /// True while shakeDisksCoroutine runs; it prevents starting the coroutine twice or stopping it
    /// when it is not running.
    /// </summary>
    private bool playingShakeSequence;

    private enum State {
        Intro,
        Select,
        Selecting, // play selection animation, wait for other disks to disappear
        Delete,
        Deleting,
    }

    /// <summary>
    /// Starts as Select without calling changeState, so the Select setup, such as hiding the disk
    /// delete buttons, runs only on a later changeState.
    /// </summary>
    private State state = State.Select;

    /// <summary>
    /// Disk hovered on the previous frame, or -1 for none; comparing against it starts the
    /// psychobot fade only when hover changes.
    /// </summary>
    private int prevMouseOverIndex = -1;

    protected void Awake() {
        // Stored so the psychobot can fade back to it when no disk is hovered.
        psychobotDefaultColor = psychobot.color;
    }

    private bool allowInput {
        get {
            // An unfocused screen blocks input in every state.
            if (!focused) return false;

            switch (state) {
                case State.Intro:
                case State.Selecting:
                case State.Deleting:
                    return false;

                case State.Select:
                case State.Delete:
                    return true;

                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }
    }

    public override void TacButtonUpdate() {
        // Buttons are enabled or disabled before the early return, so they turn off on the same
        // frame a busy state begins.
        enableButtons(allowInput);

        if (!allowInput)
            return;

        base.TacButtonUpdate();

        updateState();
    }

    private void updateState() {
        switch (state) {
            case State.Select:
                // updateSelect may start a profile load that switches to Selecting; hover handling
                // is then skipped for this frame.
                updateSelect();

                if (state != State.Selecting)
                    updateMouseOver(true);

                // The same main button toggles between Select and Delete; in Delete, the back
                // input also returns to Select.
                if (this.buttonDelete.isClicked) {
                    changeState(State.Delete);
                }

                break;

            case State.Delete:
                updateDelete();

                if (state != State.Deleting)
                    updateMouseOver(false);

                if (this.buttonDelete.isClicked || Manager.input.isBackUp()) {
                    changeState(State.Select);
                }
                break;
        }
    }

    private void changeState(State _newState) {
        // State is stored before the effects, so anything run from the switch already sees the new
        // state.
        state = _newState;

        switch (_newState) {
            case State.Intro:
                foreach (var disk in profileDisks) {
                    disk.buttonDelete.gameObject.SetActive(false);
                }
                break;

            case State.Select:
                foreach (var disk in profileDisks) {
                    // Leaving delete mode lets each disk's deleting loop finish its cycle and
                    // hides the per-disk delete buttons; the main button gets its hover animation
                    // back.
                    disk.animDeleting.stop(StopMode.FinishLoop);
                    disk.buttonDelete.gameObject.SetActive(false);
                }
                buttonDelete.button.animOnMouseOverMode = AnimatedScreenButton.Mode.OnMouseEnterAndExit;
                animDelete.stop(StopMode.FinishLoop);
                break;

            case State.Selecting:
                break;

            case State.Delete:
                foreach (var disk in profileDisks) {
                    disk.animDeleting.play();
                    disk.buttonDelete.gameObject.SetActive(true);
                }
                // The main delete button's hover animation is turned off while its own delete
                // animation loops.
                buttonDelete.button.animOnMouseOverMode = AnimatedScreenButton.Mode.None;
                animDelete.play();
                break;

            case State.Deleting:
                foreach (var disk in profileDisks) {
                    disk.animDeleting.stop(StopMode.FinishLoop);
                }
                animDelete.stop(StopMode.FinishLoop);
                break;

            default:
                throw new System.ArgumentOutOfRangeException("_newState");
        }
    }

    private void updateSelect() {
        for (int i = 0; i < profileDisks.Length; ++i) {
            var profile = profileDisks[i];
            var button = profile.buttonSelect.button;
            if (button.isClicked) {
                onLoadProfile(i);
                return;
            }
        }

        // allow to quit from main menu
        if (Manager.input.isBackUp()) {
            // Back input on the title screen in Select quits the application.
            Application.Quit();
        }
    }

    private void updateDelete() {
        // Escape leaves delete mode directly, in addition to the back input checked in
        // updateState.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            changeState(State.Select);
            return;
        }

        for (int i = 0; i < profileDisks.Length; ++i) {
            var profile = profileDisks[i];
            var button = profile.buttonDelete.button;
            if (button.isClicked) {
                onDeleteProfile(i);
                return;
            }
        }
    }

    private void updateMouseOver(bool _watchButtonSelect) {
        // find first mouse over if any
        int mouseOverIndex = -1;
        // Only the first hovered disk counts. Select watches the select buttons and Delete watches
        // the per-disk delete buttons.
        for (int i = 0; i < profileDisks.Length; ++i) {
            var disk = profileDisks[i];
            var button = _watchButtonSelect ? disk.buttonSelect.button : disk.buttonDelete.button;
            if (button.isMouseOver) {
                mouseOverIndex = i;
                break;
            }
        }

        //Random shake behavior
        if(mouseOverIndex == -1 && state == State.Select) {
            startShakeDisks();
        } else {
            stopShakeDisks();
        }

        // color psychobot when mouse over
        if (mouseOverIndex != prevMouseOverIndex) {
            // Fades from the psychobot's current color, so a hover change mid-fade starts from the
            // color reached so far.
            var newColor = (mouseOverIndex != -1) ? profileDisks[mouseOverIndex].color : psychobotDefaultColor;
            psychobot.fade(psychobotColorFadeDuration, psychobot.color, newColor);
        }

        prevMouseOverIndex = mouseOverIndex;
    }

    #region buttons
    private void enableButtons(bool _enabled) {
        for (int i = 0; i < profileDisks.Length; ++i) {
            var profile = profileDisks[i];
            // Each disk's select button works only in Select and its delete button only in Delete;
            // the main delete button depends on input permission alone.
            profile.buttonSelect.button.enabled = _enabled && (state == State.Select);
            profile.buttonDelete.button.enabled = _enabled && (state == State.Delete);
        }

        buttonDelete.button.enabled = _enabled;
    }
    #endregion

    #region profile load / delete
    private void onLoadProfile(int _iProfile) {
        StartCoroutine(onLoadProfileCoroutine(_iProfile));
    }

    private System.Collections.IEnumerator onLoadProfileCoroutine(int _iProfile) {
        // Selecting blocks input while the chosen disk plays its select animation, the other disks
        // hide and the profile loads.
        changeState(State.Selecting);

        profileDisks[_iProfile].animSelect.play();
        hideProfiles(_iProfile);

        BtmGameSave.loadProfile(_iProfile);

        // small fixed delay to see disk in selected mode
        yield return waitForSeconds(selectProfileDelay);

        Manager.mainMenu.goToScreen(MainMenuScreen.Main);

        // Returns to Select after leaving for the main screen, so the title screen accepts input
        // when shown again.
        changeState(State.Select);
    }

    private void onDeleteProfile(int _iProfile) {
        StartCoroutine(onDeleteProfileCoroutine(_iProfile));
    }

    private System.Collections.IEnumerator onDeleteProfileCoroutine(int _iProfile) {
        changeState(State.Deleting);

        var disk = profileDisks[_iProfile];
        // Profile data is cleared only after the disk's delete animation has finished.
        yield return disk.animDelete.playAndWait();

        BtmGameSave.clearProfile(_iProfile);

        changeState(State.Select);
    }
    #endregion

    #region show/hide
    public void playIntro(bool _instant = false) {
        if (_instant) {
            // Instant mode jumps the intro to its end and allows selection at once. Otherwise
            // input stays blocked for sequenceIntroLockDuration seconds, independent of the
            // sequence's actual length.
            sequenceIntro.goToEnd();
            changeState(State.Select);
        } else {
            StartCoroutine(playIntroCoroutine());
        }
    }

    private System.Collections.IEnumerator playIntroCoroutine() {
        changeState(State.Intro);
        sequenceIntro.goToStart();
        sequenceIntro.play(this);

        // could be improved to be dependent on intro sequence
        yield return waitForSeconds(sequenceIntroLockDuration);

        changeState(State.Select);
    }

    #endregion
    #region Shake

    private void startShakeDisks() {
        if (this.playingShakeSequence)
            return;

        this.playingShakeSequence = true;
        // Started by name so that StopCoroutine with the same name can stop it.
        StartCoroutine("shakeDisksCoroutine");
    }

    private void stopShakeDisks() {
        if (!this.playingShakeSequence)
            return;

        StopCoroutine("shakeDisksCoroutine");
        this.playingShakeSequence = false;
    }

    public System.Collections.IEnumerator shakeDisksCoroutine() {
        while (true) {
            // Each cycle waits a random time between pingDiskSequenceFreqency.x and .y seconds, 4
            // to 6 by default, then pings the disks pingTimeBetweenDisks apart. With three disks
            // and 0.25 s, one pass takes 0.75 s.
            yield return waitForSeconds(Random.Range(pingDiskSequenceFreqency.x, pingDiskSequenceFreqency.y));
            for(int i = 0; i < this.profileDisks.Length;i++) {
                var disk = this.profileDisks[i];
                disk.buttonSelect.button.animPing.play();
                yield return waitForSeconds(pingTimeBetweenDisks);
            }
        }
    }

    #endregion


    #region external calls
    public void backToTitle() {
        // Shows every disk except the last loaded profile's, reversing the hide done when that
        // profile was selected.
        showProfiles(BtmGameSave.lastProfile);
        changeState(State.Select);
    }

    public void teleportProfile() {
        // Loads profile 0 when lastProfile is -1, because the next line uses lastProfile as an
        // index into profileDisks.
        if (BtmGameSave.lastProfile == -1) {
            BtmGameSave.loadProfile(0);
        }

        psychobot.color = profileDisks[BtmGameSave.lastProfile].color;
        // The other disks are hidden instantly and the psychobot takes the profile's disk color,
        // matching the state after a normal selection.
        hideProfiles(BtmGameSave.lastProfile, true);

        changeState(State.Select);
    }

    private void showProfiles(int _selectedProfile) {
        for (int i = 0; i < profileDisks.Length; ++i) {
            if (i != _selectedProfile)
                profileDisks[i].animShow.play();
        }
    }

    private void hideProfiles(int _selectedProfile, bool _instant = false) {
        for (int i = 0; i < profileDisks.Length; ++i) {
            if (i != _selectedProfile)
                profileDisks[i].animShow.play(true, _instant);
        }
    }
    #endregion
}
