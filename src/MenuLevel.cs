/*
 * Shows one level entry of the level list. The entry has four visibility states, driven by appear
 * and disappear coroutines. setup chooses between an instant show, a disappear-then-reappear when
 * the same chapter's level changed state, and a plain fill with an optional animated appear. hide
 * resets the remembered chapter, so the next setup is not treated as a state change. Button input
 * and hover feedback are allowed only while the entry is fully visible and the chapter list
 * accepts input.
 */
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;
using ScB;

public class MenuLevel : BaseScreenButtonBehavior {
    enum State {
        Visible,
        Appearing,
        Hidden,
        Disappearing
    }

    public AnimationNode clipAppear;
    public AnimationNode clipDisappear;
    public MenuLevelIcon levelIcon;
    public UILabel levelName;
    public MenuLevelNew iconNew;
    public MenuMemoryBlock[] memoryBlocks;
    public MenuMemoryBar memoryBar;
    public GameObject bonusKey;
    public GameObject bigMama;
    public ScreenButton button;
    public MenuLevelList levelList;
    State state;
    int lastChapterIndex = -1;

    protected void Awake() {
        initButton(button);
        // Entries with a memory bar are regular levels, whose blocks, bar and big mama mark start
        // hidden. Entries without one are bonus levels, whose key starts hidden.
        if (memoryBar) {
            for (int i = 0; i < MetaGame.memoryBlocksPerLevel; i++)
                memoryBlocks[i].visible = false;
            memoryBar.visible = false;
            bigMama.SetActive(false);
        }
        else
            bonusKey.SetActive(false);
    }

    bool allowInput {
        get {
            return state == State.Visible && levelList.chapterList.allowInput;
        }
    }

    public override void TacButtonUpdate() {
        button.enabled = allowInput;
        base.TacButtonUpdate();

        // custom code for handling color change on stars when hover
        if (levelIcon.state != LevelState.Locked)	// When locked, the list position is changing on hover
        {
            if (button.isMouseEnter) {
                levelIcon.onMouseEnter();
            }
            else if (button.isMouseExit) {
                levelIcon.onMouseExit();
            }
        }
    }


    public void setup(LevelInfo _data, string _label, bool _instant, float _appearDelay) {
        // Stopping coroutines cancels any pending appear or disappear, so only the path chosen
        // here runs.
        StopAllCoroutines();
        if (_instant) {
            StartCoroutine(appearCoroutine(true, _appearDelay));
            setupInternal(_data, _label);
        }
        else if (_data.chapterIndex == lastChapterIndex && _data.levelSave.state != levelIcon.state)
            StartCoroutine(changeStateCoroutine(_data.clone(), _label));
        else {
            if (state != State.Visible)
                StartCoroutine(appearCoroutine(false, _appearDelay));
            setupInternal(_data, _label);
        }

        lastChapterIndex = _data.chapterIndex;
    }

    private IEnumerator changeStateCoroutine(LevelInfo _data, string _label) {
        yield return StartCoroutine(disappearCoroutine(false));
        StartCoroutine(appearCoroutine(false, 0f));
        setupInternal(_data, _label);
    }

    void setupInternal(LevelInfo _data, string _label) {
        levelIcon.state = _data.levelSave.state;
        levelName.text = _label;
        iconNew.visible = _data.levelSave.isNew;
        if (!_data.isBonusLevel) {	// Level
            for (int i = 0; i < MetaGame.memoryBlocksPerLevel; i++)
                memoryBlocks[i].visible = (!_data.levelSave.memoryBarUnlock) && _data.levelSave.memoryBlockUnlocks[i];
            memoryBar.visible = _data.levelSave.memoryBarUnlock;
            bigMama.SetActive(_data.chapterSave.bigMamaBeaten);
        }
        else {	// Bonus
            bonusKey.SetActive(_data.chapterSave.bonusKeyFound);
        }
    }

    public void hide(bool _instant = false) {
        StopAllCoroutines();
        if (state != State.Hidden)
            StartCoroutine(disappearCoroutine(_instant));
        // Clearing the remembered chapter makes the next setup take the plain path even for the
        // same chapter.
        lastChapterIndex = -1;
    }

    /// <summary>
    /// During the delay the state is Appearing, and the state turns Visible as soon as the last
    /// play call is made. It does not wait for the clip to end.
    /// </summary>
    private IEnumerator appearCoroutine(bool _instant, float _appearDelay) {
        state = State.Appearing;
        if (_instant)
            clipAppear.play(false, true);
        else {
            clipAppear.play(true, true);
            yield return new WaitForSeconds(_appearDelay);
            clipAppear.play(false, false);
        }
        state = State.Visible;
    }

    private IEnumerator disappearCoroutine(bool _instant) {
        state = State.Disappearing;
        clipDisappear.play(false, _instant);
        if (!_instant) {
            // When not instant, the entry counts as Hidden only after the full clip length has
            // passed.
            yield return new WaitForSeconds(clipDisappear.length);
        }
        state = State.Hidden;
    }
}
