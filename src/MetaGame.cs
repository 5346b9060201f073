/// <summary>
/// Holds the campaign's layout counts and the completion fraction each reward adds, plus shortcuts
/// to the gameplay table's chapters and block palette. The derived counts assume six levels per
/// chapter, the last of which is the bonus level.
/// </summary>
public static class MetaGame {

	public const int	levelsPerChapter = 6;
	public const int	memoryBlocksPerLevel = 3;
	public const float	completionLevelExit = 0.004f;
	public const float	completionMemoryBlock = 0.004f;
	public const float	completionMemoryBar = 0.004f;
	public const float	completionBonusLevelKey = 0.012f;
	public const float	completionBigMama = 0.020f;
	public const int	normalLevelsPerChapter = levelsPerChapter - 1;
	public const int	officialChapterCount = 8;
	public const int	bigMamaCount = 3;
	public const int	bonusLevelIndex = levelsPerChapter - 1;
	/// <summary>
	/// 8 chapters x 5 normal levels x 3 blocks = 120.
	/// </summary>
	public const int	maxMemoryBlockCount = officialChapterCount * normalLevelsPerChapter * memoryBlocksPerLevel;
	/// <summary>
	/// 8 x 5 = 40, one bar per normal level.
	/// </summary>
	public const int	maxMemoryBarCount = officialChapterCount * normalLevelsPerChapter;
	public const float	completionTotal = 1.0000001f;
	/// <summary>
	/// Normal chapter: 5 x (0.004 + 3 x 0.004 + 0.004), the bonus level's exit 0.004 and its key
	/// 0.012 = 0.116.
	/// </summary>
	public const float	completionChapterNormal = 0.11600001f;
	/// <summary>
	/// A normal chapter without the bonus level's exit and key: 0.116 - 0.004 - 0.012 = 0.100.
	/// </summary>
	public const float	completionChapterNoBonus = 0.10000001f;
	public const float	completionChapterBigMama = 0.024f;

	public static BtmLevelChapters table {
		get { return BtmMain.Instance.GameplayTable.m_defaultChapters; }
	}

	public static BtmBlockPalette blockPalette {
		get { return BtmMain.Instance.GameplayTable.m_defaultBlockPalette; }
	}
}
