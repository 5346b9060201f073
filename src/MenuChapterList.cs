/*
 * Runs the chapter carousel. It has seven slots centred on the current chapter, and the slots
 * change either by a button-driven cycle animation or by a horizontal drag. LateUpdate gates on
 * allowInput, then advances the swipe state machine (Unactive, Swiping, SwipingInertia,
 * SwipingTargetSlot) before it checks the buttons. A drag moves a pixel offset, and each time the
 * offset passes half a slot width the robots shift one slot over and the current chapter changes.
 * At the first and last chapter, extra drag goes into a damped elastic offset instead. The title
 * and the level list follow the current chapter, and screen focus changes re-initialise it from
 * the profile.
 */
using System;
using UnityEngine;

public class MenuChapterList : BaseAnimationPlayer {
    private enum CycleClip {
        Left,
        Right
    }

    private enum SwipeState {
        Unactive,
        Swiping,                // user is moving the swipe button
        SwipingInertia,         // user has released the swipe button, now decreasing inertia
        SwipingTargetSlot       // no more inertia, returning to target slot (no flexible offset)
    }

    /// <summary>
    /// The centre slot is index 3 of 7, so slot i shows chapter current - 3 + i.
    /// </summary>
    private const int slotHalfCount = 3;
    private const int slotCount = slotHalfCount * 2 + 1;
    /// <summary>
    /// One slot is 350 units wide. Half of that, 175, is the offset at which a drag switches
    /// chapter.
    /// </summary>
    private const float slotGranularity = 350;
    private const float slotGranularityHalf = slotGranularity / 2;
    private const float flexibleOffsetMax = 280;

    public AnimationClip clipLeft;
    public AnimationClip clipRight;
    public MenuChapterSlot[] chapterSlots;
    public MenuScreenPlay screen;
    public MenuChapterListButtons buttons;
    public UILabel title;
    public Transform robotAnchor;
    public MenuLevelList levelList;
    public float swipeTargetSlotSpeed = 5;
    public float swipeMinMove = 5;
    public float swipeInertiaDecreaseSpeed = 3;
    public float swipeInertiaThreashold = 2;
    public float swipeInertiaMultiplier = 10;

    private float swipeOffset;
    private float flexibleOffset;
    private float swipeInertia;
    private float swipeOffsetRelease;
    private float swipeOffsetReleaseTarget;
    private float tMagnify;
    private int swipeLevelsChapterIndex = -1;
    private int _currentChapterIndex = -1;
    private bool isInit = false;
    private SwipeState swipeState = SwipeState.Unactive;
    /// <summary>
    /// This holds the horizontal mouse delta of the last pressed frame, so on release it is the
    /// throw speed.
    /// </summary>
    private float inertia;
    /// <summary>
    /// This holds the menu filter group saved on entering Swiping, and it is written back on
    /// leaving Swiping.
    /// </summary>
    private int filterGroupRestore;

    public float animSpeed = 1;

    /// <summary>
    /// Input is refused until the list has been initialised, and also while the screen, the menu
    /// manager or a running cycle animation blocks it, or while a filter group above zero is set.
    /// </summary>
    public bool allowInput {
        get {
            if (!isInit)
                return false;
            if (screen && !screen.allowInput)
                return false;
            if (isPlayingAnim)
                return false;
            if (!MenuManager.allowInput)
                return false;
            if (Manager.menu.filterGroup > 0)
                return false;
            return true;
        }
    }

    public int currentChapterIndex {
        get {
            return _currentChapterIndex;
        }
        // Only changes of value do anything. When the screen is neither focused nor returning from
        // in-game, the title waits for a later focus-state handler to call setTitle.
        private set {
            if (_currentChapterIndex == value)
                return;
            _currentChapterIndex = value;

            /* we want to update the title only if we are sure we don't have to wait to start showing robots above the title (focused or instant envent)
             * because if the title already display the chapter name while some robot are offscreen, it'll still decount the time to unlock since title is readable behind the text
             */
            if (screen.focused || MainMenu.comingFromIngame)
                setTitle();
        }
    }

    /// <summary>
    /// Example: current chapter 0 gives the slots chapters -3 to 3. The negative ones resolve to no
    /// chapter, so they show no robot.
    /// </summary>
    private void setupSlots() {
        int chapterIndex = currentChapterIndex - slotHalfCount;
        for (int slotIndex = 0; slotIndex < slotCount; slotIndex++) {
            var slot = chapterSlots[slotIndex];
            slot.chapterIndex = chapterIndex;
            chapterIndex++;
        }
    }

    /// <summary>
    /// The list initialises at once if a profile already exists, and otherwise waits for
    /// onProfileLoaded.
    /// </summary>
    protected void Awake() {
        clearTitle();

        if (BtmGameProfile.current != null)
            checkInit();

        BtmGameProfile.onProfileLoaded += onProfileLoaded;
        screen.onFocusStateChanged += onScreenFocusStateChanged;
    }

    protected void OnDestroy() {
        BtmGameProfile.onProfileLoaded -= onProfileLoaded;
        screen.onFocusStateChanged -= onScreenFocusStateChanged;
        // Leaving Swiping here puts back the saved filter group if the object is destroyed
        // mid-drag.
        goToSwipeState(SwipeState.Unactive);
    }

    /// <summary>
    /// This always resets to the profile's last played chapter and rebuilds all slots, even when
    /// the list was already initialised.
    /// </summary>
    private void init() {
        isInit = true;
        currentChapterIndex = BtmGameProfile.current.lastChapterPlayed;
        setupSlots();
    }

    private void checkInit() {
        if (isInit)
            return;
        init();
    }

    private void onProfileLoaded() {
        init();
    }

    /// <summary>
    /// Unfocused clears the title, hides the levels instantly and re-reads the last played chapter.
    /// Transition shows the title while it hides the levels with animation. Both focused states
    /// show the levels and the title. Any other state throws.
    /// </summary>
    private void onScreenFocusStateChanged() {
        switch (screen.focusState) {
        case MenuScreenState.Unfocused:
            clearTitle();
            //Note: might not want to show instantaneously? But if not, it will show the latest level and play the disappear anim
            levelList.hide(true);
            init();
            break;
        case MenuScreenState.Transition:
            checkInit();
            setTitle();
            levelList.hide(false);
            break;
        case MenuScreenState.Focused: 
            checkInit();
            //Note: levelList.show(false) might make the level disappear (matter of instaFocus on different panel, sync to chapter list focus while transition is going & appear delay), and will make us wait needlessly
            levelList.show(false);
            setTitle();
            break;
        case MenuScreenState.FocusedInstant:
            checkInit();

            //Fix for EVE-2395, if CofirmLevel screen is ended to play
            if (!MainMenu.comingFromIngame)
                levelList.show(true);

            setTitle();
            break;
        default:
            throw new ArgumentOutOfRangeException();
        }
    }

    private void clearTitle() {
        title.text = string.Empty;
    }

    /// <summary>
    /// Hidden and locked chapters show "???" instead of their name.
    /// </summary>
    private void setTitle() {
        var chapter = BtmGameProfile.current.chapters[_currentChapterIndex];
        switch (chapter.state) {
        case ChapterState.Hidden:
        case ChapterState.Locked:
            title.text = "???";
            break;
        case ChapterState.Unlocked:
        case ChapterState.Repaired:
            title.text = chapter.gameChapter.title;
            break;
        default:
            throw new ArgumentOutOfRangeException();
        }
    }

    protected void LateUpdate() {
        buttons.enabled = allowInput;
        if (!allowInput)
            return;

        // While a drag that was already under way continues, the chapter buttons are not checked
        // that frame.
        if (updateSwipe())
            return;

        if (buttons.buttonPrevChapter.isJustUp) {
            onPrevChapter();
            return;
        }
        if (buttons.buttonNextChapter.isJustUp) {
            onNextChapter();
            return;
        }
        if (buttons.buttonCurrentChapter.isClicked) {
            onCurrentChapter();
            return;
        }
    }

    /// <summary>
    /// The method returns true only when the frame began in Swiping. Magnify, elastic decay and
    /// anchor position update every frame whatever the state.
    /// </summary>
    private bool updateSwipe() {
        var _stateAtStart = swipeState;
        if (Manager.menu.isPressed)
            inertia = Manager.menu.mousePositionDelta.x;
        switch (swipeState) {
        case SwipeState.Unactive:
            // Idle frames keep the offset at zero, so a new drag always starts from a centred
            // slot.
            swipeOffset = 0;
            checkGoToSwipingState();
            break;
        case SwipeState.Swiping:
            if (!Manager.menu.isPressed) {
                goToSwipeState(SwipeState.SwipingInertia);
            }
            else {
                shiftSwipeOffset(Manager.menu.mousePositionDelta.x);
            }
            break;
        case SwipeState.SwipingInertia:
            if (!checkGoToSwipingState()) {
                // Each frame removes a fraction of the remaining inertia and moves the offset by
                // that same amount. Example: 3 × 0.0167 s gives about 0.05, so 660 of inertia
                // moves the offset 33 and leaves 627. The total movement therefore approaches the
                // full starting inertia.
                float _percentage = Mathf.Clamp(swipeInertiaDecreaseSpeed * Time.deltaTime, 0, 0.99f);
                float _diff = (0 - swipeInertia) * _percentage;
                swipeInertia += _diff;
                shiftSwipeOffset(-_diff);
                // The fade ends once a frame's step is under about 0.03 units (its square below
                // 0.001).
                if (_diff * _diff < 0.001f) {
                    goToSwipeState(SwipeState.SwipingTargetSlot);
                }
            }
            break;
        case SwipeState.SwipingTargetSlot:
            if (!checkGoToSwipingState()) {
                // Each frame closes the same fraction of the gap between the release offset and
                // its target. Example: released at 120 with target 0 and a fraction of 0.083, the
                // offset moves by -10 on the first frame.
                float _percentage = Mathf.Clamp(swipeTargetSlotSpeed * Time.deltaTime, 0, 0.99f);
                float _diff = (swipeOffsetReleaseTarget - swipeOffsetRelease) * _percentage;
                swipeOffsetRelease += _diff;
                shiftSwipeOffset(_diff);
                if (_diff * _diff < 0.001f)
                    goToSwipeState(SwipeState.Unactive);
            }
            break;
        }

        updateMagnify();
        updateFlexibleOffset();
        updateAnchorPosition();
        if (_stateAtStart == SwipeState.SwipingInertia || _stateAtStart == SwipeState.SwipingTargetSlot || _stateAtStart == SwipeState.Unactive)
            return false;
        return true;
    }

    /// <summary>
    /// A drag starts only when the press is over the current-chapter button, it is not the press's
    /// first frame, and the horizontal delta exceeds swipeMinMove.
    /// </summary>
    private bool checkGoToSwipingState() {
        if (!Manager.menu.isPressed)
            return false;
        if (!Manager.menu.isMouseInRange(buttons.buttonCurrentChapter, true))
            return false;
        if (Manager.menu.isJustDown)
            return false;
        if (!Manager.menu.isPressed)
            return false;
        if (Mathf.Abs(Manager.menu.mousePositionDelta.x) <= swipeMinMove)
            return false;
        goToSwipeState(SwipeState.Swiping);
        return true;
    }

    /// <summary>
    /// Exit actions for the previous state run before entry actions for the new one. When the
    /// previous state was Unactive, the chapter at the start of the swipe is recorded for the later
    /// chapter steps.
    /// </summary>
    private void goToSwipeState(SwipeState _state) {
        var _statePrevious = swipeState;
        swipeState = _state;
        switch (_statePrevious) {
        case SwipeState.Swiping:
            //unlock inputs, go back to normal filter group
            Manager.menu.filterGroup = filterGroupRestore;
            break;
        case MenuChapterList.SwipeState.Unactive:
            swipeLevelsChapterIndex = currentChapterIndex;
            break;
        }

        switch (_state) {
        case SwipeState.Swiping:
            //block inputs, if filter group was set, save it to restore on stop swiping
            var _filter = Manager.menu.filterGroup;
            // A filter group of -1 blocks other menu input during the drag. The previous value is
            // kept only when it is -1 or above.
            if (_filter > -1) {
                filterGroupRestore = _filter;
                Manager.menu.filterGroup = -1;
            }
            break;
        case SwipeState.SwipingInertia:
            if (Mathf.Abs(inertia) > swipeInertiaThreashold) {
                swipeInertia = inertia * swipeInertiaMultiplier;
                // Snaps the throw to whole slots: 619/350 = 1.77 rounds to 2, giving 700; -619 gives -700.
                swipeInertia = Mathf.RoundToInt(swipeInertia / slotGranularity) * slotGranularity;   // example: rounds 619 to 700, rounds 729 to 700
                // The offset already travelled is subtracted, so the throw ends on a slot
                // boundary. Example: a delta of 62 × 10 = 620 rounds to 700, and from an offset of
                // 40 the inertia becomes 660. The move then ends at 40 + 660 = 700, which two slot
                // swaps bring back to 0.
                swipeInertia -= swipeOffset;
            }
            else {
                // A throw too weak to count skips the inertia phase and settles straight to a
                // slot.
                goToSwipeState(SwipeState.SwipingTargetSlot);
            }
            break;
        case SwipeState.SwipingTargetSlot:
            swipeOffsetRelease = swipeOffset;
            // An offset inside half a slot settles to 0. From 175 or beyond, it settles a full
            // slot away in the offset's direction.
            swipeOffsetReleaseTarget = Mathf.Abs(swipeOffsetRelease) < slotGranularityHalf ? 0 : Mathf.Sign(swipeOffsetRelease) * slotGranularity;
            break;
        }
    }

    /// <summary>
    /// This applies a horizontal move to the drag offset. At an end chapter, it also turns any push
    /// past the end into elastic offset, and it swaps slots whenever the offset passes half a slot.
    /// </summary>
    private void shiftSwipeOffset(float _amount) {
        float _shiftAmount = _amount;

        //ignore if swiping input is too weak
        if (_shiftAmount.approx(0, 1e-6f))
            return;
        
        //try to shift swipe offset
        float _signWanted = _shiftAmount > 0 ? 1 : -1;

        //if we won't change chapter we want to add flexible offset to give player visual feedback
        if (currentChapterIndex == 0 && _signWanted > 0 || currentChapterIndex == BtmGameProfile.current.chapters.Length - 1 && _signWanted < 0) {
            var _offsetPotential = swipeOffset + _shiftAmount;
            if (_offsetPotential * _signWanted >= 0)
                _shiftAmount -= _offsetPotential;               //sign unchanged or offset robot swipe is zero: add flexible offset
            if (_shiftAmount.approx(0, 1e-6f)) {
                float _flexibleRatio = Mathf.Clamp01(Mathf.Abs(flexibleOffset) / flexibleOffsetMax);
                // The elastic pull weakens as it stretches. At 140 of the 280 maximum, a move of
                // 50 adds only 25.
                float _damping = Mathf.Lerp(1, 0, _flexibleRatio);
                flexibleOffset += _amount * _damping;
                flexibleOffset = Mathf.Clamp(flexibleOffset, -flexibleOffsetMax, flexibleOffsetMax);
            }
        }
        swipeOffset += _shiftAmount;

        //trigger slot swapping (Swipe shifted too much)
        float _swipeOffsetAbs = Mathf.Abs(swipeOffset);
        if (_swipeOffsetAbs > slotGranularityHalf) {
            int _chapterStep = swipeOffset > 0 ? -1 : 1;
            var _cycleClip = _chapterStep < 0 ? CycleClip.Right : CycleClip.Left;
            slotSwap(_cycleClip);

            swipeOffset += _chapterStep * slotGranularity;     //example: from 180 to -170, from -180 to 170
            // The chapter index at the start of the swipe steps once per slot crossed, and the
            // current chapter is set to match it.
            swipeLevelsChapterIndex += _chapterStep;

            currentChapterIndex = swipeLevelsChapterIndex;
            // The level list is hidden instantly and shown again with animation, so it switches to
            // the new chapter's levels.
            levelList.hide(true);
            levelList.show(false);
            setTitle();
        }
    }

    private void updateFlexibleOffset() {
        if (swipeState == SwipeState.Swiping)
            return;

        //slow decrease towards 0 (strong at first, smooth at the end)
        float _percentage = Mathf.Clamp(10 * Time.deltaTime, 0, 0.99f);
        float _diff = (0 - flexibleOffset) * _percentage;
        flexibleOffset += _diff;
    }

    private void updateAnchorPosition() {
        // The anchor is moved only while one of the two offsets is non-zero, and its x is their
        // sum.
        if (swipeOffset.approx(0, 1e-6f) && flexibleOffset.approx(0, 1e-6f))
            return;
        robotAnchor.localPosition = new Vector3(swipeOffset + flexibleOffset, 0, 0);
    }

    private void updateMagnify() {
        // Example: an offset of 105 gives 0.3, so the centre slot is magnified by 0.7 and the
        // neighbour being dragged in by 0.3.
        tMagnify = Mathf.Abs(swipeOffset) / slotGranularity;
        updateSlots();
    }

    private void updateSlots() {
        // A positive offset brings in the previous chapter (its index + 1 equals the current one).
        // A negative offset brings in the next chapter.
        var tRight = swipeOffset > 0 ? tMagnify : 0;
        var tLeft = swipeOffset < 0 ? tMagnify : 0;
        for (int _slotIndex = 0; _slotIndex < slotCount; _slotIndex++) {
            var _slot = chapterSlots[_slotIndex];
            int _chapterIndex = _slot.chapterIndex;
            if (_chapterIndex + 1 == currentChapterIndex) {
                _slot.magnify(tRight);
            }
            else if (_chapterIndex == currentChapterIndex) {
                _slot.magnify(1 - tMagnify);
            }
            else if (_chapterIndex - 1 == currentChapterIndex) {
                _slot.magnify(tLeft);
            }
            else {
                _slot.magnify(0);
            }
        }
    }

    /// <summary>
    /// Right steps to the previous chapter. Slots 5 down to 0 each hand their robot one slot right,
    /// with indexes current + 3 down to current - 2, and slot 6's old robot is destroyed. Slot 0
    /// then gets the new far-left index, and the chapterIndex setter builds a new robot for it
    /// because the index has changed. The Left case mirrors this. A swap at either end chapter does
    /// nothing.
    /// </summary>
    private void slotSwap(CycleClip _cycleClip) {
        switch (_cycleClip) {
        case CycleClip.Right:
            if (currentChapterIndex == 0)
                return;
            currentChapterIndex--;
            int chapterIndexRight = currentChapterIndex + slotHalfCount;
            for (int _slotIndex = slotCount - 2; _slotIndex >= 0; _slotIndex--) {
                var _fromSlot = chapterSlots[_slotIndex];
                var _toSlot = chapterSlots[_slotIndex + 1];
                _toSlot.takeRobot(_fromSlot, chapterIndexRight--);
            }
            chapterSlots[0].chapterIndex = currentChapterIndex - slotHalfCount;
            break;
        default:
            if (currentChapterIndex == BtmGameProfile.current.chapters.Length - 1)
                return;
            currentChapterIndex++;
            int chapterIndexLeft = currentChapterIndex - slotHalfCount;
            for (int _slotIndex = 1; _slotIndex < slotCount; _slotIndex++) {
                var _fromSlot = chapterSlots[_slotIndex - 1];
                var _toSlot = chapterSlots[_slotIndex];
                _fromSlot.takeRobot(_toSlot, chapterIndexLeft++);
            }
            chapterSlots[slotCount - 1].chapterIndex = currentChapterIndex + slotHalfCount;
            break;
        }
    }

    /// <summary>
    /// The step itself happens in onEndCycling once the clip finishes, and input is refused while
    /// the clip plays.
    /// </summary>
    private void onPrevChapter() {
        if (currentChapterIndex > 0) {
            onStartCycling(CycleClip.Right);
            playAnim(clipRight, animSpeed);
        }
    }

    private void onNextChapter() {
        if (currentChapterIndex < BtmGameProfile.current.chapters.Length - 1) {
            onStartCycling(CycleClip.Left);
            playAnim(clipLeft, animSpeed);
        }
    }

    /// <summary>
    /// Runs onEndCycling with the direction it is given.
    /// </summary>
    private void animEvent_cycleFinished(CycleClip _cycleClip) {
        onEndCycling(_cycleClip);
    }

    private void onStartCycling(CycleClip _cycleClip) {
        levelList.hide(false);
    }

    /// <summary>
    /// This shifts the slots the same way slotSwap does, but without the end-chapter check, which
    /// onPrevChapter and onNextChapter have already made.
    /// </summary>
    private void onEndCycling(CycleClip _cycleClip) {
        switch (_cycleClip) {
        case CycleClip.Right:
            currentChapterIndex--;
            levelList.show(false);
            int chapterIndexRight = currentChapterIndex + slotHalfCount;
            for (int _slotIndex = slotCount - 2; _slotIndex >= 0; _slotIndex--) {
                var _fromSlot = chapterSlots[_slotIndex];
                var _toSlot = chapterSlots[_slotIndex + 1];
                _toSlot.takeRobot(_fromSlot, chapterIndexRight--);
            }
            chapterSlots[0].chapterIndex = currentChapterIndex - slotHalfCount;
            break;
        default:
            currentChapterIndex++;
            levelList.show(false);
            int chapterIndexLeft = currentChapterIndex - slotHalfCount;
            for (int _slotIndex = 1; _slotIndex < slotCount; _slotIndex++) {
                var _fromSlot = chapterSlots[_slotIndex - 1];
                var _toSlot = chapterSlots[_slotIndex];
                _fromSlot.takeRobot(_toSlot, chapterIndexLeft++);
            }
            chapterSlots[slotCount - 1].chapterIndex = currentChapterIndex + slotHalfCount;
            break;
        }

        // Rewinding, sampling and stopping returns the animated objects to the clip's first frame,
        // so the already-shifted slots appear in their resting places.
        animation.Rewind();
        animation.Sample();
        animation.Stop();
    }

    private void onCurrentChapter() {
        // The centre slot holds the current chapter.
        chapterSlots[slotHalfCount].onClick();
        levelList.show(false);
        setTitle();
    }

    /// <summary>
    /// This acts only for a locked chapter of game type, and then behaves like clicking the centre
    /// slot.
    /// </summary>
    public void onLockedLevelClicked() {
        var _chapter = BtmGameProfile.current.chapters[currentChapterIndex];
        if (_chapter.state != ChapterState.Locked)
			return;
        if (_chapter.gameChapter.type != ChapterType.Game)
			return;
        
        onCurrentChapter();
    }
}
