/*
 * Shows how a hidden chapter gets unlocked: the static setup picks one icon and fills the label
 * from the chapter's appear condition and required count, or hides the whole unlock display when
 * no count applies. The instance override first runs the base setup, then passes its own
 * serialized objects. Because the static method takes its widgets as arguments, other code can
 * drive it with different objects.
 */
using System;
using UnityEngine;

public class MenuChapterHidden : MenuChapter {
    private const string itemLabelFormat = "x {1}";
    private const string percentLabelFormat = "{1}%";
    public GameObject unlockRoot;
    public UILabel unlockLabel;
    public GameObject memoryBlockIcon;
    public GameObject bonusKeyIcon;
    public GameObject percentIcon;

    public override void setup(ChapterSave _chapter) {
        base.setup(_chapter);
        setup(_chapter.gameChapter.appearCondition, _chapter.gameChapter.appearItemCount, unlockRoot, unlockLabel, memoryBlockIcon, bonusKeyIcon, percentIcon);
    }

    /// <summary>
    /// With composite formatting, {1} takes the second argument, so a count condition needing 5
    /// items reads "x 5" and the completion case always reads "100%". Each counted case leaves
    /// exactly one of the three icons active, and an unknown condition throws.
    /// </summary>
    public static void setup(ChapterUnlockCondition _condition, int _itemCount, GameObject _unlockRoot, UILabel _unlockLabel, GameObject _memoryBlockIcon, GameObject _bonusKeyIcon, GameObject _percentIcon) {
        switch (_condition) {
        case ChapterUnlockCondition.None:
        case ChapterUnlockCondition.IntroViewed:
            _unlockRoot.SetActive(false);
            break;
        case ChapterUnlockCondition.MemoryBlockCount:
            _unlockLabel.text = itemLabelFormat.format(BtmGameProfile.current.memoryBlockCount, _itemCount);
            _memoryBlockIcon.SetActive(true);
            _bonusKeyIcon.SetActive(false);
            _percentIcon.SetActive(false);
            break;
        case ChapterUnlockCondition.BonusKeyCount:
            _unlockLabel.text = itemLabelFormat.format(BtmGameProfile.current.bonusKeyCount, _itemCount);
            _memoryBlockIcon.SetActive(false);
            _bonusKeyIcon.SetActive(true);
            _percentIcon.SetActive(false);
            break;
        case ChapterUnlockCondition.Completion100Percent:
            _unlockLabel.text = percentLabelFormat.format(BtmGameProfile.current.completionPercent, 100);
            _memoryBlockIcon.SetActive(false);
            _bonusKeyIcon.SetActive(false);
            _percentIcon.SetActive(true);
            break;
        default:
            throw new ArgumentOutOfRangeException();
        }
    }
}
