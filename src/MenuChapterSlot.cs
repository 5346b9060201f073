/*
 * Holds one carousel position. The slot keeps a chapter index and the robot object built for that
 * chapter's saved state. Setting the index rebuilds the robot, and Update rebuilds it again when
 * the saved state changes. takeRobot lets the list move robots between neighbouring slots without
 * rebuilding them. A click is routed by chapter type: it can try to unlock a locked game chapter
 * with a short sequence during which input is blocked, play a cinematic, or open a letter.
 */
using System.Collections;
using UnityEngine;

public class MenuChapterSlot : BaseMonoBehaviour {
    private const float maxScale = 1;
    private const float minScale = .8f;
    /// <summary>
    /// Unfocused slots are drawn at 80% scale and tinted to a grey of 145/255.
    /// </summary>
    private const float grayLevel = 145.0f / 255.0f;
    static readonly Color maxColor = new Color(1, 1, 1, 1);
    static readonly Color minColor = new Color(grayLevel, grayLevel, grayLevel, 1);

    public MenuChapter hiddenRobotPrefab;
    public MenuChapter boxRobotPrefab;
    public MenuChapter lockedBoxRobotPrefab;
    public MenuChapter defaultBrokenRobotPrefab;
    public MenuChapter defaultSolvedRobotPrefab;

    public float unlockSequenceDuration = 2f;

    private MasterColor masterColor;
    /// <summary>
    /// Starting at int.MinValue means the first assignment of any index passes the setter's
    /// equality check and builds a robot.
    /// </summary>
    private int _chapterIndex = int.MinValue;
    /// <summary>
    /// This records the chapter state the current robot was built for, and Update compares it with
    /// the saved state.
    /// </summary>
    private ChapterState chapterState = (ChapterState) (-1);
    private MenuChapter robot;


    protected void Update() {
        if (robot == null)
            return;

        var chapter = getChapter();
        if (chapter == null)
            return;

        // A change of saved state, such as an unlock from elsewhere, replaces the robot with the
        // prefab for the new state.
        if (chapter.state != chapterState) {
            destroyRobot();
            setupRobot(chapter);
        }
    }

    /// <summary>
    /// The factor runs from 0 to 1. Example: 0.3 gives scale 0.86 and a colour 30% of the way from
    /// grey to white. The colour component is looked up lazily, and it is skipped if absent.
    /// </summary>
    public void magnify(float _factor) {
        if (!masterColor)
            masterColor = GetComponent<MasterColor>();
        float _scale = Mathf.Lerp(minScale, maxScale, _factor);
        transform.localScale = new Vector3(_scale, _scale, 1);
        if (masterColor)
            masterColor.color = Color.Lerp(minColor, maxColor, _factor);
    }

    /// <summary>
    /// The receiving slot takes over the other slot's robot, state and the given index. It destroys
    /// its own robot first, and the source slot is left with none.
    /// </summary>
    public void takeRobot(MenuChapterSlot _fromSlot, int _iChapter) {
        _chapterIndex = _iChapter;
        chapterState = _fromSlot.chapterState;
        if (robot != null)
            Destroy(robot.gameObject);
        robot = _fromSlot.robot;
        _fromSlot.robot = null;
        if (robot) {
            robot.transform.setParent(transform);
            robot.transform.setLocalIdentity();
        }
    }

    public void onClick() {
        var chapter = getChapter();
        if (chapter == null)
            return;

        switch (chapter.gameChapter.type) {
        case ChapterType.Game:
            onClickGameChapter(chapter);
            break;
        case ChapterType.Cinematic:
            onClickCinematic(chapter);
            break;
        case ChapterType.Letter:
            onClickLetter(chapter);
            break;
        default:
            throw new System.ArgumentOutOfRangeException();
        }
    }

    private void onClickGameChapter(ChapterSave _chapter) {
        if (_chapter.state != ChapterState.Locked)
            return;

        // The state is set to Unlocked before the sequence starts, so setupRobot builds the
        // broken-robot prefab and Update then sees no state mismatch.
        if (BtmGameProfile.current.unlockIfConditionMet(_chapter)) {
            _chapter.state = ChapterState.Unlocked;
            StartCoroutine(playUnlockSequence(_chapter));
        }
    }

    private IEnumerator playUnlockSequence(ChapterSave _chapter) {
        // Menu input stays off for unlockSequenceDuration seconds, 2 by default. The old robot
        // handles its own end and is forgotten here rather than destroyed.
        MenuManager.allowInput = false;
        robot.unlockAndDie();
        robot = null;
        setupRobot(_chapter);
        robot.fadeInAfterUnlock();
        yield return waitForSeconds(unlockSequenceDuration);
        MenuManager.allowInput = true;
    }

    private void onClickCinematic(ChapterSave _chapter) {
        if (_chapter.state == ChapterState.Hidden)
            return;

        Manager.mainMenu.screenPlay.playCinematic(_chapter.gameChapter.cinematicScene);
    }

    private void onClickLetter(ChapterSave _chapter) {
        if (_chapter.state == ChapterState.Hidden)
            return;

        // The slot's chapter index is mapped to an index among letter chapters. The robot is
        // passed along with it.
        int _letterIndex = BtmGameProfile.current.getLetterChapterIndex(chapterIndex);
        Manager.mainMenu.screenPlay.showLetter(_letterIndex, robot);
    }

    public int chapterIndex {
        get {
            return _chapterIndex;
        }
        set {
            if (_chapterIndex == value)
                return;
            _chapterIndex = value;
            setupRobot();
        }
    }

    /// <summary>
    /// An index outside the profile's chapter array, such as the negative ones at the start of the
    /// carousel, gives null.
    /// </summary>
    private ChapterSave getChapter() {
        ChapterSave[] chapters = BtmGameProfile.current.chapters;
        if (chapterIndex < 0 || chapterIndex >= chapters.Length)
            return null;
        return chapters[chapterIndex];
    }

    private void destroyRobot() {
        if (robot) {
            Destroy(robot.gameObject);
            robot = null;
        }
    }

    private void setupRobot() {
        destroyRobot();
        var chapter = getChapter();
        if (chapter != null)
            setupRobot(chapter);
    }

    private void setupRobot(ChapterSave _chapter) {
        chapterState = _chapter.state;
        MenuChapter prefab;
        // A hidden chapter uses the hidden prefab whatever its type.
        if (chapterState == ChapterState.Hidden)
            prefab = hiddenRobotPrefab;
        else {
            switch (_chapter.gameChapter.type) {
            case ChapterType.Game:
                switch (chapterState) {
                case ChapterState.Locked:
                    // A locked game chapter uses the locked box when the chapter reports
                    // isBigMamaChapter, and the plain box otherwise.
                    prefab = _chapter.isBigMamaChapter ? lockedBoxRobotPrefab : boxRobotPrefab;
                    break;
                case ChapterState.Unlocked:
                    // The chapter's own robot prefab is used if it has one, and the slot's default
                    // otherwise.
                    prefab = _chapter.gameChapter.brokenRobotPrefab ?? defaultBrokenRobotPrefab;
                    break;
                case ChapterState.Repaired:
                    prefab = _chapter.gameChapter.solvedRobotPrefab ?? defaultSolvedRobotPrefab;
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
                }
                break;
            case ChapterType.Cinematic:
            case ChapterType.Letter:
                // Cinematic and letter chapters use their timeline prefab in every state except
                // hidden.
                prefab = _chapter.gameChapter.timelinePrefab;
                break;
            default:
                throw new System.ArgumentOutOfRangeException();
            }
        }
        // The new robot is parented to the slot with an identity local transform, then set up with
        // the chapter.
        robot = Instantiate(prefab);
        robot.transform.setParent(transform);
        robot.transform.setLocalIdentity();
        robot.setup(_chapter);
    }
}
