/*
 * Runs the end-of-level screen. The static init copies the level's goal, context and reward state
 * into shared data before the screen starts, and Start then plays a coroutine sequence driven by
 * that data. The sequence shows reward animations, flies newly found blocks or the key to the
 * progress counter, reveals the buttons and queues picture and achievement popups. Each button
 * handler stops the shaking, closes popups and coroutines, then hands control to BtmMain to
 * reload, load the next level or return to the main menu. A static feedback field tells
 * ScreenLevelEndAnimationBridge which feedback to play during the reward animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScreenLevelEnd : BaseMonoBehaviour
{
    /// <summary>
    /// Snapshot of the finished level's outcome, filled once by init and read by every part of the
    /// end sequence and the button handlers.
    /// </summary>
    [Serializable]
    private class LevelEndData
    {
        /// <summary>
        /// Picks which reward branch, disabled-object list and music rule apply; init throws for
        /// any value outside the four known goals.
        /// </summary>
        public LevelGoal levelGoal;
        public LevelContext levelContext;
        public ulong workshopId;
        /// <summary>
        /// Memory block flags are set only for MemoryBlocks goals. A true value means the block is
        /// held after this level, whether it was found now or earlier.
        /// </summary>
        [DependsOn("isNormalLevel", default(DependsOnAttribute.Mode), false, false)]
        public bool unlockMemoryBlock1;
        [DependsOn("isNormalLevel", default(DependsOnAttribute.Mode), false, false)]
        public bool unlockMemoryBlock2;
        [DependsOn("isNormalLevel", default(DependsOnAttribute.Mode), false, false)]
        public bool unlockMemoryBlock3;
        [DependsOn("isNormalLevel", default(DependsOnAttribute.Mode), false, false)]
        public bool unlockMemoryBar;
        [DependsOn("isNormalLevel", default(DependsOnAttribute.Mode), false, false)]
        public bool unlockBarChallenge;

        /// <summary>
        /// True only when the block was obtained in this run; these choose the fresh-unlock
        /// animation and the flight to the counter over the already-found one.
        /// </summary>
        [DependsOn("isNormalLevel", default(DependsOnAttribute.Mode), false, false)]
        public bool memoryBlock1JustUnlocked;
        [DependsOn("isNormalLevel", default(DependsOnAttribute.Mode), false, false)]
        public bool memoryBlock2JustUnlocked;
        [DependsOn("isNormalLevel", default(DependsOnAttribute.Mode), false, false)]
        public bool memoryBlock3JustUnlocked;

        [DependsOn("isBonusLevel", default(DependsOnAttribute.Mode), false, false)]
        public bool unlockBonusBlock;
        [DependsOn("isBonusLevel", default(DependsOnAttribute.Mode), false, false)]
        public bool bonusBlockJustUnlocked;
        
        /// <summary>
        /// Only MemoryBlocks levels whose next level is not a bonus level can be true here; when it
        /// is false, Next goes to the main menu.
        /// </summary>
        public bool hasNextLevel;
        /// <summary>
        /// -1 means no picture was unlocked; the notification coroutine skips the popup in that
        /// case.
        /// </summary>
        public int mayaPictureUnlocked = -1;
        public int robotPictureUnlocked = -1;
        public int[] achievementsUnlocked;

        public bool isNormalLevel
        {
            get { return levelGoal == LevelGoal.MemoryBlocks; }
        }
        public bool isBonusLevel
        {
            get { return levelGoal == LevelGoal.BonusKey; }
        }
        public bool isBigMamaLevel
        {
            get { return levelGoal == LevelGoal.BigMama; }
        }
    }

    /// <summary>
    /// Frame cap for waiting on the next level to activate; at 60 frames per second that is about
    /// ten seconds.
    /// </summary>
    private const int maxLoadingFrameDelayCount = 600;

    // UI
    public SimpleScreenButton buttonRetry;
    public SimpleScreenButton buttonMainMenu;
    public SimpleScreenButton buttonNext;
    public UILabel levelTitle;
    public GameObject[] normalLevelDisabledObjects;
    public GameObject[] bonusLevelDisabledObjects;
    public GameObject[] noGoalLevelDisabledObjects;

    // Animations
    public AnimationNode animHideAll;
    public AnimationGroupWithDelay animClosePanels;
    public AnimationGroupWithDelay animShowPage;
    public AnimationGroupWithDelay animMemoryBlock1;
    public AnimationGroupWithDelay animMemoryBlock1AlreadyFound;
    public AnimationGroupWithDelay animMemoryBlock1Missing;
    public AnimationGroupWithDelay animMemoryBlock2;
    public AnimationGroupWithDelay animMemoryBlock2AlreadyFound;
    public AnimationGroupWithDelay animMemoryBlock2Missing;
    public AnimationGroupWithDelay animMemoryBlock3;
    public AnimationGroupWithDelay animMemoryBlock3AlreadyFound;
    public AnimationGroupWithDelay animMemoryBlock3Missing;
    public AnimationGroupWithDelay animMemoryBar;
    public AnimationGroupWithDelay animBonusBlock;
    public AnimationGroupWithDelay animBonusBlockAlreadyFound;
    public AnimationGroupWithDelay animBonusBlockMissing;
    public AnimationGroupWithDelay animBigMama1;
    public AnimationGroupWithDelay animBigMama2;
    public AnimationGroupWithDelay animBigMama3;
    public AnimationGroupWithDelay animLevelComplete;
    public AnimationGroupWithDelay animBarChallengeComplete;
    public AnimationGroupWithDelay animShowButtons;
    public AnimationGroupWithDelay animHidePage;
    public AnimationGroupWithDelay animOpenPanels;
    /// <summary>
    /// Static so init can fill it before this component exists; Start reads it, so init must run
    /// before the screen is instantiated.
    /// </summary>
    static LevelEndData data;

    public FeedbackOneshot[] feedbackMemoryBlockLevels;

    public AnimationCurve moveToIconPosition;
    public AnimationCurve moveToIconFade;
    public AnimationCurve moveToIconScaleFactor;
    public MenuSprite[] movingMemoryBlock;
    public MenuSprite[] memoryBlocks;
    public GameObject progressMemoryBlockIcon;
    public GameObject progressKeyBlockIcon;
    public MenuLabelProgress progressMenu;
    public MenuSprite movingBlockKey;
    public MenuSprite blockKey;

    public FeedbackOneshot[] feedbackBigMamaEyesLevels;
    public FeedbackOneshot feedbackBigMamaAllEyes;
    public FeedbackOneshot feedbackMemoryBlockMissing;
    public FeedbackOneshot feedbackBonusBlock;
    public FeedbackOneshot feedbackBonusBlockMissing;
    /// <summary>
    /// Static and overwritten before each reward animation, so the animation bridge always plays
    /// the feedback for the step now on screen.
    /// </summary>
    public static FeedbackOneshot feedbackMemoryBlock;

    /// <summary>
    /// Seconds between the last reward animation and the buttons appearing; zero or less skips the
    /// wait.
    /// </summary>
    public float animShowButtonsWaitDelay = 1.5f;
    public float moveToIconTime = 1f;
    /// <summary>
    /// Fraction of the flight time the sequence waits before going on: with 1 s and 0.8, the next
    /// animation starts 0.8 s in, while the item is still moving.
    /// </summary>
    public float moveToIconWaitFactor = 0.8f;

    /// <summary>
    /// Minimum and maximum seconds between ping rounds; each round waits a random time in this
    /// range.
    /// </summary>
    public Vector2 pingButtonsSequenceFreqency = new Vector2(4f, 6f);
    public float pingTimeBetweenButtons = 0.25f;
    /// <summary>
    /// Guards against starting a second shake coroutine while one runs.
    /// </summary>
    bool playingButtonsShakeSequence;

    public PicturePopup mayaPicturePopup;
    public float mayaPicturePopupDelay = 0f;
    public PicturePopup robotPicturePopup;

    // Music
    public AudioNodes BackgroundMusicsItem0;
    public AudioNodes BackgroundMusicsItem1;
    public AudioNodes BackgroundMusicsItem2;
    public AudioNodes BackgroundMusicsItemAll;

    int loadingFrameDelayCount = 0;

    // COMMUNITY UI
    public GameObject communityRoot;
    public UILevelVote uiVote;
    public UIButton buttonView;

    #region START

    /// <summary>
    /// Builds a fresh LevelEndData from the level info and inventory. None and BigMama always count
    /// the bar challenge as done; MemoryBlocks requires all three blocks and BonusKey requires the
    /// key.
    /// </summary>
    public static void init(LevelInfo _levelInfo, BtmAlimentaryStack _inventory)
    {
        data = new LevelEndData();
        data.levelGoal = _levelInfo.levelGoal;
        data.levelContext = _levelInfo.levelContext;
        data.workshopId = _levelInfo.workshopId;

        switch (data.levelGoal)
        {
            case LevelGoal.None:
                data.hasNextLevel = false;
                data.unlockBarChallenge = true;
                break;

            case LevelGoal.MemoryBlocks:
                data.unlockMemoryBlock1 = _inventory.GetMemoryBlock(0);
                data.unlockMemoryBlock2 = _inventory.GetMemoryBlock(1);
                data.unlockMemoryBlock3 = _inventory.GetMemoryBlock(2);
                data.memoryBlock1JustUnlocked = _inventory.MemoryBlockJustUnlocked(0);
                data.memoryBlock2JustUnlocked = _inventory.MemoryBlockJustUnlocked(1);
                data.memoryBlock3JustUnlocked = _inventory.MemoryBlockJustUnlocked(2);
                data.unlockMemoryBar = _inventory.HasAllMemoryBlocks();
                data.unlockBarChallenge = data.unlockMemoryBar;
                // A memory block level has a next level unless the next one is a bonus level.
                data.hasNextLevel = !_levelInfo.nextIsBonusLevel;
                break;

            case LevelGoal.BonusKey:
                // The bar challenge and the bonus block share the key's state.
                data.unlockBarChallenge = data.unlockBonusBlock = _inventory.HasBonusKey();
                data.bonusBlockJustUnlocked = _inventory.BonusKeyJustUnlocked();
                data.hasNextLevel = false;
                break;

            case LevelGoal.BigMama:
                data.unlockBarChallenge = true;
                data.hasNextLevel = false;
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        // Only the first unlocked Maya picture is kept; an empty list stores -1.
        data.mayaPictureUnlocked = _levelInfo.mayaPicturesUnlocked.Count > 0 ? _levelInfo.mayaPicturesUnlocked[0] : -1;
        data.robotPictureUnlocked = _levelInfo.robotPictureUnlocked;
        // Copied to an array so later changes to the level info's list do not reach this screen.
        data.achievementsUnlocked = _levelInfo.achievementsUnlocked.ToArray();
    }

    /// <summary>
    /// Destroys the whole root object of the screen and clears the manager's reference to it.
    /// </summary>
    public void unload()
    {
        Destroy(transform.root.gameObject);
        Manager.levelEnd = null;
    }

    /// <summary>
    /// Registers this screen with the manager and hooks the three buttons and the main-menu entry
    /// event; OnDestroy unhooks only the main-menu event.
    /// </summary>
    protected void Awake()
    {
        Manager.levelEnd = this;
        buttonRetry.button.onClick += onButtonRetry;
        buttonMainMenu.button.onClick += onButtonMainMenu;
        buttonNext.button.onClick += onButtonNext;
        BtmMain.onEnterMainMenu += onEnterMainMenu;
    }

    protected void OnDestroy()
    {
        BtmMain.onEnterMainMenu -= onEnterMainMenu;
    }

    /// <summary>
    /// Also turns shaking on and starts it when enabling, and off when disabling. The shaking only
    /// runs while allowButtonsShakeSequence is true, and the button handlers clear it.
    /// </summary>
    void enableButtons(bool _enabled)
    {
        buttonRetry.enabled = _enabled;
        buttonMainMenu.enabled = _enabled;
        buttonNext.enabled = _enabled;
        
        // Community
        communityRoot.SetActive(false);

        allowButtonsShakeSequence = _enabled;
        startShakeButtons();
    }

    protected void Start()
    {
        StartCoroutine(playLevelEndSequence());
    }

    #endregion

    #region BUTTONS_SHAKE_SEQUENCE

    /// <summary>
    /// Gate read by startShakeButtons; cleared by every button handler so a press cannot restart
    /// the pings.
    /// </summary>
    bool allowButtonsShakeSequence { get; set; }
    /// <summary>
    /// Started by name so stopShakeButtons can stop it by name, since Unity's string StopCoroutine
    /// only stops coroutines started with a string.
    /// </summary>
    void startShakeButtons()
    {
        if (!allowButtonsShakeSequence)
            return;
        if (playingButtonsShakeSequence)
            return;

        playingButtonsShakeSequence = true;
        StartCoroutine("shakeButtonsCoroutine");
    }
    /// <summary>
    /// Clears the flag as well, because StopAllCoroutines elsewhere does not reset it and a stale
    /// true would block a later start.
    /// </summary>
    void stopShakeButtons()
    {
        if (!playingButtonsShakeSequence)
            return;
        StopCoroutine("shakeButtonsCoroutine");
        playingButtonsShakeSequence = false;
    }
    /// <summary>
    /// Loops until stopped: after a random pause it pings main menu, next and retry in that order,
    /// pingTimeBetweenButtons apart.
    /// </summary>
    public IEnumerator shakeButtonsCoroutine()
    {
        while (true)
        {
            yield return waitForSeconds(UnityEngine.Random.Range(pingButtonsSequenceFreqency.x, pingButtonsSequenceFreqency.y));
            for (int i = 0; i < 3; ++i)
            {
                // 0=buttonMainMenu | 1=buttonNext | 2=buttonRetry
                SimpleScreenButton button = getbutton(i);
                button.button.animPing.play(false, false);
                yield return waitForSeconds(pingTimeBetweenButtons);
            }
        }
    }
    /// <summary>
    /// Any index other than 0, 1 or 2 falls back to buttonNext.
    /// </summary>
    private SimpleScreenButton getbutton(int _index)
    {
        // 0=buttonMainMenu | 1=buttonNext | 2=buttonRetry
        switch (_index)
        {
            case 0:
                return buttonMainMenu;
            case 1:
                return buttonNext;
            case 2:
                return buttonRetry;
        }
        return buttonNext;
    }

    #endregion

    #region END_LEVEL_SEQUENCE
    /// <summary>
    /// Main reveal sequence. It sets title and music, hides goal-specific objects, closes the
    /// panels, shows the page, plays the goal's reward animations in order, then the completion
    /// animations, the buttons and finally the popups.
    /// </summary>
    IEnumerator playLevelEndSequence()
    {
        if (BtmMain.Instance)
        {
            levelTitle.text = BtmMain.Instance.GetLevelTitle();
        }

        playBackgroundMusic();

        // Buttons stay disabled until every reward animation has played.
        enableButtons(false);
        initProgress();

        // Each goal hides its own list of objects; MemoryBlocks and BigMama share the normal list.
        switch (data.levelGoal)
        {
            case LevelGoal.None:
                foreach (GameObject go in noGoalLevelDisabledObjects)
                {
                    go.SetActive(false);
                }
                break;

            case LevelGoal.MemoryBlocks:
            case LevelGoal.BigMama:
                foreach (GameObject go in normalLevelDisabledObjects)
                {
                    go.SetActive(false);
                }
                break;

            case LevelGoal.BonusKey:
                foreach (GameObject go in bonusLevelDisabledObjects)
                {
                    go.SetActive(false);
                }
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        // Resets both animations to their first frame so nothing flashes in its end state before
        // the panels close.
        animHideAll.goToStart();
        animShowPage.goToStart();

        yield return animClosePanels.playAndWait();
        yield return animShowPage.playAndWait();
        
        switch (data.levelGoal)
        {
            case LevelGoal.None:
                break;

            case LevelGoal.MemoryBlocks:
                {
                    // Counts only blocks held so far, so feedback strength rises with each held
                    // block: holding blocks 1 and 3 plays levels 0 and 1, and a missing block 2
                    // plays the missing feedback in between.
                    int rewardLevel = 0;
                    if (data.unlockMemoryBlock1)
                    {
                        feedbackMemoryBlock = feedbackMemoryBlockLevels[rewardLevel];
                        rewardLevel++;
                        AnimationGroupWithDelay anim = data.memoryBlock1JustUnlocked ? animMemoryBlock1 : animMemoryBlock1AlreadyFound;
                        yield return anim.playAndWait();

                        // Only a freshly found block flies to the progress icon; one found earlier
                        // just plays its already-found animation.
                        if (data.memoryBlock1JustUnlocked)
                        {
                            yield return moveBlock(0);
                        }
                    }
                    else
                    {
                        feedbackMemoryBlock = feedbackMemoryBlockMissing;
                        yield return animMemoryBlock1Missing.playAndWait();
                    }

                    if (data.unlockMemoryBlock2)
                    {
                        feedbackMemoryBlock = feedbackMemoryBlockLevels[rewardLevel];
                        rewardLevel++;
                        AnimationGroupWithDelay anim = data.memoryBlock2JustUnlocked ? animMemoryBlock2 : animMemoryBlock2AlreadyFound;
                        yield return anim.playAndWait();

                        if (data.memoryBlock2JustUnlocked)
                        {
                            yield return moveBlock(1);
                        }
                    }
                    else
                    {
                        feedbackMemoryBlock = feedbackMemoryBlockMissing;
                        yield return animMemoryBlock2Missing.playAndWait();
                    }

                    if (data.unlockMemoryBlock3)
                    {
                        // Block 3 uses the current count without incrementing it, as nothing
                        // follows that needs a higher level.
                        feedbackMemoryBlock = feedbackMemoryBlockLevels[rewardLevel];
                        AnimationGroupWithDelay anim = data.memoryBlock3JustUnlocked ? animMemoryBlock3 : animMemoryBlock3AlreadyFound;
                        yield return anim.playAndWait();

                        if (data.memoryBlock3JustUnlocked)
                        {
                            yield return moveBlock(2);
                        }
                    }
                    else
                    {
                        feedbackMemoryBlock = feedbackMemoryBlockMissing;
                        yield return animMemoryBlock3Missing.playAndWait();
                    }

                    // The bar animation plays only when all three blocks are held, after the last
                    // block's animation.
                    if (data.unlockMemoryBar)
                    {
                        yield return animMemoryBar.playAndWait();
                    }
                }
                break;

            case LevelGoal.BonusKey:
                if (data.unlockBonusBlock)
                {
                    feedbackMemoryBlock = feedbackBonusBlock;
                    AnimationGroupWithDelay anim = data.bonusBlockJustUnlocked ? animBonusBlock : animBonusBlockAlreadyFound;
                    yield return anim.playAndWait();

                    if (data.bonusBlockJustUnlocked)
                    {
                        yield return moveKey();
                    }
                }
                else
                {
                    feedbackMemoryBlock = feedbackBonusBlockMissing;
                    yield return animBonusBlockMissing.playAndWait();
                }
                break;

            // Plays the three eye animations one after another with rising feedback, then after
            // 0.1 s restarts the last two without waiting and waits on the first with the all-eyes
            // feedback, so all three run together.
            case LevelGoal.BigMama:
                feedbackMemoryBlock = feedbackBigMamaEyesLevels[0];
                yield return animBigMama1.playAndWait();
                feedbackMemoryBlock = feedbackBigMamaEyesLevels[1];
                yield return animBigMama2.playAndWait();
                feedbackMemoryBlock = feedbackBigMamaEyesLevels[2];
                yield return animBigMama3.playAndWait();
                yield return waitForSeconds(0.1f);
                feedbackMemoryBlock = feedbackBigMamaAllEyes;
                // Interrupts animBigMama3 so it restarts from the beginning rather than continuing
                // where it stopped.
                animBigMama3.stop(StopMode.Interrupt);
                animBigMama3.play(false);
                animBigMama2.play(false);
                yield return animBigMama1.playAndWait();
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        yield return animLevelComplete.playAndWait();

        // Set for None and BigMama goals, for MemoryBlocks with all blocks, and for BonusKey with
        // the key.
        if (data.unlockBarChallenge)
        {
            yield return animBarChallengeComplete.playAndWait();
        }

        if (animShowButtonsWaitDelay > 0)
        {
            yield return new WaitForSeconds(animShowButtonsWaitDelay);
        }
        // Enabling the buttons also starts the ping loop.
        enableButtons(true);
        yield return animShowButtons.playAndWait();

        // Started as its own coroutine so this sequence ends while popups are still queued.
        StartCoroutine(picturesUnlockedNotificationCoroutine());
    }

    /// <summary>
    /// Lowers the progress counters by one per freshly unlocked item so the menu first shows the
    /// old total; each flight's callback raises it again, bringing it back to the real count as the
    /// item lands. Example: two new blocks give -2, then +1 as each block arrives.
    /// </summary>
    private void initProgress()
    {
        if (data.isNormalLevel)
        {
            if (data.memoryBlock1JustUnlocked)
            {
                progressMenu.memoryBlockCountOffset--;
            }
            if (data.memoryBlock2JustUnlocked)
            {
                progressMenu.memoryBlockCountOffset--;
            }
            if (data.memoryBlock3JustUnlocked)
            {
                progressMenu.memoryBlockCountOffset--;
            }
        }

        if (data.isBonusLevel && data.bonusBlockJustUnlocked)
        {
            progressMenu.bonusKeyCountOffset--;
        }

        // The flying copies stay hidden until a flight turns them on.
        foreach (MenuSprite sprite in movingMemoryBlock)
        {
            sprite.gameObject.SetActive(false);
        }
        movingBlockKey.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts the key's flight from the bonus block to the key icon and returns a wait shorter than
    /// the flight, per moveToIconWaitFactor.
    /// </summary>
    private YieldInstruction moveKey()
    {
        MenuSprite movingItem = movingBlockKey;
        GameObject from = blockKey.gameObject;
        GameObject to = progressKeyBlockIcon;
        StartCoroutine(moveFromToCoroutine(movingItem, from, to, moveToIconTime, () =>
        {
            progressMenu.bonusKeyCountOffset++;
        }
        ));
        // The caller yields this, so the sequence resumes before the flight ends and the counter
        // update can land during the next animation.
        return new WaitForSeconds(moveToIconTime * moveToIconWaitFactor);
    }

    /// <summary>
    /// Same flight as moveKey, but for the memory block at _index (0 to 2) toward the memory block
    /// icon.
    /// </summary>
    private YieldInstruction moveBlock(int _index)
    {
        MenuSprite movingItem = movingMemoryBlock[_index];
        GameObject from = memoryBlocks[_index].gameObject;
        GameObject to = progressMemoryBlockIcon;
        StartCoroutine(moveFromToCoroutine(movingItem, from, to, moveToIconTime, () =>
        {
            progressMenu.memoryBlockCountOffset++;
        }
        ));
        return new WaitForSeconds(moveToIconTime * moveToIconWaitFactor);
    }


    /// <summary>
    /// Each frame, normalised time t goes from 0 to 1 and is mapped through the three curves for
    /// position, scale and alpha. The item is hidden and _moveDone runs once the flight completes.
    /// </summary>
    private IEnumerator moveFromToCoroutine(MenuSprite _movingItem, GameObject _from, GameObject _to, float _time, Action _moveDone)
    {
        float timeElapsed = 0;

        _movingItem.gameObject.SetActive(true);
        bool loop = true;

        Vector3 from = _from.transform.position;
        Vector3 to = _to.transform.position;

        Transform item = _movingItem.transform;

        Vector3 fromScale = _from.transform.localScale;
        // The item ends at 20% of the source object's scale when the scale curve reaches 1.
        Vector3 toScale = fromScale * 0.2f;

        while (loop)
        {
            // The overshooting frame is clamped to _time so the last frame draws exactly at t = 1
            // before the loop exits.
            if (timeElapsed > _time)
            {
                timeElapsed = _time;
                loop = false;
            }

            float t = timeElapsed / _time;
            float tPos = moveToIconPosition.Evaluate(t);

            Vector3 pos = Vector3.Lerp(from, to, tPos);
            // Keeps the moving item's own depth instead of taking the source or target's z.
            pos.z = _movingItem.transform.position.z;
            item.position = pos;

            float tScale = moveToIconScaleFactor.Evaluate(t);
            Vector3 scale = Vector3.Lerp(fromScale, toScale, tScale);
            item.localScale = scale;

            float tAlpha = moveToIconFade.Evaluate(t);
            _movingItem.color.a = tAlpha;

            // Time is advanced after drawing, so the first frame draws at t = 0.
            timeElapsed += Time.deltaTime;

            yield return null;
        }

        // Done
        _movingItem.gameObject.SetActive(false);
        // The callback is optional; moveKey and moveBlock use it to raise the progress counter.
        if (_moveDone != null)
        {
            _moveDone();
        }
    }

    /// <summary>
    /// False when no BtmMain instance exists.
    /// </summary>
    bool ingameMenuVisible 
    {
        get 
        {
            if(BtmMain.Instance)
            {
                return BtmMain.Instance.ingameMenuScene.loaded;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Shows the robot picture, the Maya picture, then each unlocked achievement, waiting for each
    /// popup to close before the next. Achievements are skipped entirely when the manager has no
    /// popup.
    /// </summary>
    private IEnumerator picturesUnlockedNotificationCoroutine()
    {
        if (data.robotPictureUnlocked != -1)
        {
            robotPicturePopup.onUnlockPicture(data.robotPictureUnlocked);

            yield return StartCoroutine(waitForPopup(robotPicturePopup));
        }

        if (data.mayaPictureUnlocked != -1)
        {
            mayaPicturePopup.onUnlockPicture(data.mayaPictureUnlocked);

            yield return StartCoroutine(waitForPopup(mayaPicturePopup));
        }

        // Read at this point rather than cached.
        AchievementPopup achievementPopup = Manager.achievement.popup;
        if (achievementPopup)
        {
            foreach (int achievementIndex in data.achievementsUnlocked)
            {
                achievementPopup.onAchievementUnlocked(achievementIndex);
                yield return StartCoroutine(waitForPopup(achievementPopup));
            }
        }
    }

    /// <summary>
    /// Waits until the popup is hidden and the in-game menu is not loaded, then adds
    /// mayaPicturePopupDelay for every popup type.
    /// </summary>
    private IEnumerator waitForPopup(NotificationPopup _popup)
    {
        while (_popup.visible || ingameMenuVisible)
            yield return null;
        yield return waitForSeconds(mayaPicturePopupDelay);
    }

    /// <summary>
    /// Stops the shake, reveal and notification coroutines and hides all popups.
    /// </summary>
    private void forceClosePopups()
    {
        // Callers must invoke this before starting their own transition coroutine, or it would
        // stop that coroutine too.
        StopAllCoroutines();

        mayaPicturePopup.hide();
        robotPicturePopup.hide();

        AchievementPopup achievementPopup = Manager.achievement.popup;
        if (achievementPopup)
        {
            achievementPopup.hide();
        }
    }

    /// <summary>
    /// Chooses music by reward: the bonus key or three blocks give the full track, one or two
    /// blocks the matching track, none the base track. Example: blocks 1 and 3 held gives count 2
    /// and BackgroundMusicsItem2.
    /// </summary>
    private void playBackgroundMusic()
    {
        AudioNodes backgroundMusic = BackgroundMusicsItem0;

        if (data.unlockBonusBlock)
        {
            backgroundMusic = BackgroundMusicsItemAll;
        }
        else
        {
            int memoryBlockCount = 0;

            if (data.unlockMemoryBlock1)
            {
                memoryBlockCount++;
            }

            if (data.unlockMemoryBlock2)
            {
                memoryBlockCount++;
            }

            if (data.unlockMemoryBlock3)
            {
                memoryBlockCount++;
            }

            // Counts outside 1 to 3 keep BackgroundMusicsItem0.
            switch (memoryBlockCount)
            {
                case 0:
                    break;
                case 1:
                    backgroundMusic = BackgroundMusicsItem1;
                    break;
                case 2:
                    backgroundMusic = BackgroundMusicsItem2;
                    break;
                case 3:
                    backgroundMusic = BackgroundMusicsItemAll;
                    break;
            }
        }

        Manager.audio.MusicPlayer.PlayTrack(backgroundMusic, true);
    }

    #endregion

    #region BUTTONS

    /// <summary>
    /// Reloads the current level.
    /// </summary>
    private void onButtonRetry()
    {
        stopShakeButtons();
        allowButtonsShakeSequence = false;
        // Closes an open in-game menu before leaving.
        if (ingameMenuVisible)
        {
            BtmMain.Instance.toggleIngameMenu();
        }
        // Disabling the buttons here, with the shake flag already cleared, prevents the ping loop
        // from starting again.
        enableButtons(false);
        forceClosePopups();

        // Without BtmMain only the panels open.
        if (BtmMain.Instance)
        {
            StartCoroutine(onButtonRetryCoroutine());
        }
        else
        {
            // Debug
            animOpenPanels.play();
        }
    }

    /// <summary>
    /// Reloads the level first, then hides the page and opens the panels together, then fades in
    /// and shows the title before unloading this screen.
    /// </summary>
    private IEnumerator onButtonRetryCoroutine()
    {
        BtmMain.Instance.onStartStartSequence();

        BtmMain.Instance.ReloadLevel(BtmLevel.LevelMode.Play, false);

        // Hide screen play level end
        yield return waitForSimultaneous(new IEnumerator[] {
            animHidePage.playCoroutine(),
            animOpenPanels.playCoroutine() });

        // unloadLevelEndMenu comes last because it may destroy this object and end this coroutine.
        BtmMain.Instance.LevelFadeOut(false);
        BtmMain.Instance.LevelStartSequenceShowTitle();
        

        BtmMain.Instance.unloadLevelEndMenu();
        BtmMain.Instance.onEndStartSequence();
    }

    /// <summary>
    /// Any context other than the default returns to the community screen; the default context
    /// returns to the play screen.
    /// </summary>
    private void onButtonMainMenu()
    {
        stopShakeButtons();
        allowButtonsShakeSequence = false;
        if (data.levelContext != default(LevelContext))
        {
            goToMainMenuScreen(MainMenuScreen.Community);
        }
        else
        {
            goToMainMenuScreen(MainMenuScreen.Play);
        }
    }

    /// <summary>
    /// Shared exit path to the main menu; with no BtmMain instance it only disables buttons and
    /// closes popups.
    /// </summary>
    private void goToMainMenuScreen(MainMenuScreen _screen)
    {
        // hide ingame menu
        if (ingameMenuVisible)
        {
            BtmMain.Instance.toggleIngameMenu();
        }

        enableButtons(false);
        forceClosePopups();

        if (BtmMain.Instance)
        {
            StartCoroutine(onButtonMainMenuCoroutine(_screen));
        }
    }

    /// <summary>
    /// Preloading starts before the hide animation so loading overlaps it; activation waits for
    /// both.
    /// </summary>
    private IEnumerator onButtonMainMenuCoroutine(MainMenuScreen _screen)
    {
        Coroutine loading = BtmMain.Instance.preloadMainMenu(_screen, true);
        yield return animHidePage.playAndWait();
        yield return loading;
        BtmMain.Instance.activateMainMenu();
    }

    /// <summary>
    /// Triggered by BtmMain's main-menu event; unloads this screen.
    /// </summary>
    private void onEnterMainMenu()
    {
        BtmMain.Instance.unloadLevelEndMenu();
    }
    /// <summary>
    /// Behaviour depends on context: editor creation retries, community play and publishing
    /// validation go to the main menu, and normal play loads the next level or, without one, goes
    /// to the main menu.
    /// </summary>
    private void onButtonNext()
    {
        stopShakeButtons();
        allowButtonsShakeSequence = false;
        // Always close the ingame menu
        if (ingameMenuVisible)
        {
            // With the in-game menu open, this press only closes the menu and takes no other
            // action.
            BtmMain.Instance.toggleIngameMenu();
            return;
        }

        switch(data.levelContext)
        {
            case LevelContext.EditorCreate:
                onButtonRetry();
                break;
            case LevelContext.CommunityPlay:
                onButtonMainMenu();
                break;
            case LevelContext.EditorValidateForPublishing:
                onButtonMainMenu();
                break;
            default:
                if (!data.hasNextLevel)
                {
                    onButtonMainMenu();
                    return;
                }

                // Same ordering as the other exits: buttons off, then coroutines stopped, then the
                // transition started.
                enableButtons(false);
                forceClosePopups();

                if (BtmMain.Instance)
                {
                    StartCoroutine(onButtonNextCoroutine());
                }
                else
                {
                    // Debug
                    animOpenPanels.play();
                }
                break;
        }
    }

    /// <summary>
    /// Hides the page, requests the next level, waits for it to activate or for the frame cap, then
    /// opens the panels and unloads this screen.
    /// </summary>
    private IEnumerator onButtonNextCoroutine()
    {
        BtmMain.Instance.onStartStartSequence();

        // Hide end screen
        yield return animHidePage.playAndWait();
       
        // Wait for next level to be loaded
        BtmMain.Instance.LoadNextChapterLevel();
        // Reset on each call so a second load gets the full frame budget.
        loadingFrameDelayCount = 0;
        bool levelActivated = false;
        while (!levelActivated)
        {
            loadingFrameDelayCount += 1;
            // The cap ends the wait even if the level never activates, so the panels open anyway.
            if (loadingFrameDelayCount > maxLoadingFrameDelayCount)
                levelActivated = true;
            if (BtmMain.Instance.Level != null &&
                BtmMain.Instance.Level.Activated)
                levelActivated = true;
            // Skips the yield once done, so the panels start opening on the same frame the level
            // activates.
            if (!levelActivated)
                yield return null;
        }

        // Show screen play level end
        yield return animOpenPanels.playAndWait();

        BtmMain.Instance.LevelFadeOut(false);
        BtmMain.Instance.LevelStartSequenceShowTitle();

        BtmMain.Instance.unloadLevelEndMenu();
        
        BtmMain.Instance.onEndStartSequence();
    }

    #endregion
}
