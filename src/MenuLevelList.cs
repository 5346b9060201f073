/*
 * Drives the level-selection row for the chapter chosen in chapterList. It fills each MenuLevel
 * slot from the profile's chapter save, plays the one-level or five-level layout clip, and turns
 * clicks into a play request or a locked-level notice. inTransition blocks input while slots
 * appear or hide: hide sets it and show clears it once setup ends. playLevelRequested is set when
 * a level is launched and is never reset in this class, so later clicks are ignored.
 */
using UnityEngine;

public class MenuLevelList : BaseMonoBehaviour {
    public MenuChapterList chapterList;
    public MenuLevel[] menuLevels;
    public float appearDelay = 0.5f;
    public UILabel levelTitle;
    public AnimationNode clipLevelX1;
    public AnimationNode clipLevelX5;
    /// <summary>
    /// Reused scratch object; setupLevels overwrites its fields for each level before passing it to
    /// that slot's setup.
    /// </summary>
    private readonly LevelInfo info = new LevelInfo();
    private bool inTransition;
    private bool playLevelRequested;

    //------------------------------------------------------------------------//
    // Life-cycle                                                             //
    //------------------------------------------------------------------------//

    public void hide(bool _instant = false) {
        // Only show clears inTransition, so repeated hide calls before a show do nothing.
        if (inTransition)
            return;

        inTransition = true;
        hideLevels(_instant);
        clearLevelTitle();
    }

    public void show(bool _instant = false) {
        // Hidden chapters hide the slots and end the transition at once; the three visible states
        // run the coroutine; any other state throws.
        var chapter = BtmGameProfile.current.chapters[chapterList.currentChapterIndex];
        switch (chapter.state) {
            case ChapterState.Hidden:
                hideLevels(_instant);
                inTransition = false;
                break;

            case ChapterState.Locked:
            case ChapterState.Unlocked:
            case ChapterState.Repaired:
                StartCoroutine(showCoroutine(chapter, _instant));
                break;

            default:
                throw new System.ArgumentOutOfRangeException();
        }
    }

    // co-routine
    private System.Collections.IEnumerator showCoroutine(ChapterSave _chapter, bool _instant) {
        setupLevels(_chapter, _instant);

        // Big Mama chapters use the one-level clip. Chapters without an unlocked bonus level, or
        // whose bonus-unlock animation was already seen, play the X5 clip directly. The first
        // visit after unlocking plays it, waits, then plays it again.
        if (_chapter.isBigMamaChapter) {
            clipLevelX1.play(false);
        } else if (!_chapter.isBonusLevelUnlocked) {
            clipLevelX5.play(true, true);
        } else if (!_chapter.bonusLevelUnlockAnimViewed) {
            clipLevelX5.play(true, true);

            // hacky way to wait for X5 appearance to finish
            yield return new WaitForSeconds((appearDelay * 4) + menuLevels[0].clipAppear.length);

            clipLevelX5.play(false);
            // Saved on the chapter so the unlock animation plays only on the first visit after
            // unlocking.
            _chapter.bonusLevelUnlockAnimViewed = true;
        } else {
            clipLevelX5.play(false, true);
        }

        inTransition = false;
    }

    private void hideLevels(bool _instant) {
        foreach (var level in menuLevels) {
            level.hide(_instant);
        }
    }

    private void setupLevels(ChapterSave _chapter, bool _instant) {
        string format = _chapter.gameChapter.levelLabelFormat;
        info.chapterIndex = chapterList.currentChapterIndex;
        info.chapterSave = _chapter;

        // menuLevels needs at least as many slots as the chapter has levels. Locked levels get an
        // empty label and the others a 1-based number, so index 2 shows 3. Each slot appears after
        // appearDelay times its index.
        for (int i = 0; i < _chapter.levels.Length; ++i) {
            info.levelIndex = i;
            info.levelSave = _chapter.levels[i];
            info.computeGoal();

            var menuLevel = menuLevels[i];
            menuLevel.setup(info, info.levelSave.isLocked ? string.Empty : format.format(i + 1), _instant, appearDelay * i);
        }
    }

    //------------------------------------------------------------------------//
    // Update                                                                 //
    //------------------------------------------------------------------------//

    protected void Awake() {
        hide(true);
    }

    protected void Update() {
        // Without a loaded profile, the list is forced hidden every frame and input is ignored.
        if (BtmGameProfile.current == null) {
            hide(true);
            return;
        }

        if (inTransition)
            return;

        updateInput();
    }

    private void updateInput() {
        if (playLevelRequested)
            return;
        
        // wait for level chapter switch to end
        if (!chapterList.allowInput)
            return;

        var chapter = BtmGameProfile.current.chapters[chapterList.currentChapterIndex];

        int mouseOverIndex = -1;

        // A click returns at once, so the title is not updated that frame. Locked levels ignore
        // hover, and when several unlocked slots report hover, the last one wins.
        for (int i = 0; i < chapter.levels.Length; ++i) {
            var levelSave = chapter.levels[i];
            var ui = menuLevels[i];

            if (levelSave.isLocked) {
                if (ui.button.isClicked) {
                    chapterList.onLockedLevelClicked();
                    return;
                }
            } else {
                if (ui.button.isClicked) {
                    onPlayLevel(i);
                    return;
                } else if (ui.button.isMouseOver) {
                    mouseOverIndex = i;
                }
            }
        }

        if (mouseOverIndex != -1) {
            setLevelTitle(mouseOverIndex);
        } else {
            clearLevelTitle();
        }
    }

    private void onPlayLevel(int _iLevel) {
        // Set first so updateInput ignores every later click.
        playLevelRequested = true;

        // Passes the profile's completion to the feedback helper, or 0 when no profile is loaded.
        FeedbackBank.gui.helperPlayLevelSelectedDependingProgression(BtmGameProfile.current != null ? BtmGameProfile.current.completion : 0);
        chapterList.screen.playLevel(chapterList.currentChapterIndex, _iLevel);
    }

    private void setLevelTitle(int _iLevel) {
        // The title comes from the static chapter table rather than the save, indexed by the same
        // chapter index.
        var chapter = MetaGame.table.Chapters[chapterList.currentChapterIndex];
        levelTitle.text = chapter.getLevelTitle(_iLevel);
    }

    private void clearLevelTitle() {
        levelTitle.text = string.Empty;
    }
}
