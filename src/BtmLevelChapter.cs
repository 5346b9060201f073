using System;

#region ChapterUnlockConditionExtensions class

/// <summary>
/// Ext methods
/// </summary>
public static class ChapterUnlockConditionExtensions
{
    /// <summary>
    /// Determines whether this condition requires an associated item count (memory or key)
    /// </summary>
    public static bool usesItemCount(this ChapterUnlockCondition _this)
    {
        // Only these two conditions read the count field; every other condition ignores it.
        switch (_this)
        {
            case ChapterUnlockCondition.MemoryBlockCount: return true;
            case ChapterUnlockCondition.BonusKeyCount: return true;
        }
        return false;
    }
}

#endregion

/// <summary>
/// Describes a chapter of the game
/// </summary>
[System.Serializable]
public class BtmLevelChapter
{
    public ChapterType type;

    /// <value>Property <c>id</c> is a unique identifier.</value>
    public string id;

    public string title;

    public ChapterUnlockCondition appearCondition;
    /// <summary>
    /// Shown only when appearCondition uses a count.
    /// </summary>
    [DependsOn("appearsWithItemCount")]
    public int appearItemCount;

    public ChapterUnlockCondition unlockCondition;
    [DependsOn("unlocksWithItemCount")]
    public int unlockItemCount;


    [VisibleOn("isGame", false)]
    public BakedLevel[] levelsBaked;
    [VisibleOn("isGame", false)]

    public MusicTracklist Tracklist;

    [VisibleOn("isGame", false)]
    public MenuChapter brokenRobotPrefab;
    [VisibleOn("isGame", false)]
    public MenuChapter solvedRobotPrefab;

    [VisibleOnNot("isGame")]
    public MenuChapter timelinePrefab;

    [VisibleOn("isCinematic", false)]
    public LoadableScene cinematicScene;

    /// <value>Property <c>isGame</c> is true when it's a level.</value>
    public bool isGame
    {
        get { return type == ChapterType.Game; }
    }

    /// <summary>
    /// A game chapter with exactly six levels counts as a key chapter; any other count does not.
    /// </summary>
    public bool isGameWithKey
    {
        get { return isGame && levelsBaked.Length == 6; }
    }

    /// <value>Property <c>isCinematic</c> is true when it's a cinematic.</value>
    public bool isCinematic
    {
        get { return type == ChapterType.Cinematic; }
    }

    /// <value>Property <c>isLetter</c> is true when it's a letter.</value>
    public bool isLetter
    {
        get { return type == ChapterType.Letter; }
    }

    /// <summary>
    /// Gets the level at the supplied index
    /// </summary>
    public BakedLevel getLevel(int _index)
    {
        return _index >= 0 && _index < levelsBaked.Length ? levelsBaked[_index] : null;
    }

    /// <summary>
    /// Gets the level title at the supplied index
    /// </summary>
    public string getLevelTitle(int _index)
    {
        return levelsBaked[_index].data.title;
    }

    [VisibleOn("isGame", false)]
    public string levelLabelFormat = "1-{0}";

    /// <summary>
    /// Gets the level label format
    /// </summary>
    public string getLevelLabelFormatName(int _index)
    {
        return levelLabelFormat.format(_index + 1);
    }

    /// <summary>
    /// Finds the index of a level in this chapter. Returns -1 if not found
    /// </summary>
    public int findLevelIndex(BtmLevel _level)
    {
        // Chapters are matched by the baked package, not by the level object.
        return levelsBaked.IndexOf(_level.file.package);
    }

    #region System.Object implementation

    public override string ToString()
    {
        return "{0} : {1} ({2} | {3})".format(id, title, toString(appearCondition, appearItemCount), toString(unlockCondition, unlockItemCount));
    }

    /// <summary>
    /// Short labels for debugging, such as "12b", "3k" or "100%". Any new condition must be added
    /// here or this throws.
    /// </summary>
    private static string toString(ChapterUnlockCondition _condition, int _itemCount)
    {
        switch (_condition)
        {
            case ChapterUnlockCondition.None:
                return "-";
            case ChapterUnlockCondition.MemoryBlockCount:
                return _itemCount + "b";
            case ChapterUnlockCondition.BonusKeyCount:
                return _itemCount + "k";
            case ChapterUnlockCondition.Completion100Percent:
                return "100%";
            case ChapterUnlockCondition.IntroViewed:
                return "intro";
            default:
                throw new ArgumentOutOfRangeException("_condition");
        }
    }

    private bool appearsWithItemCount
    {
        get { return appearCondition.usesItemCount(); }
    }

    private bool unlocksWithItemCount
    {
        get { return unlockCondition.usesItemCount(); }
    }

    #endregion
}
