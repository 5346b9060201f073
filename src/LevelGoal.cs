/// <summary>
/// What a level asks of the player before its exit counts. The first four follow the order of the
/// editor's goal popup (MenuPageCommunityEditLevel). Chapter levels name two of them otherwise
/// (LevelInfo.computeGoal): a plain chapter level's Exit is the memory blocks goal, and a Big Mama
/// chapter's Secret is the Big Mama goal, which is how the level end screen reads them.
/// </summary>
public enum LevelGoal
{
	None = 0,
	MemoryBlocks = 1,
	BonusKey = 2,
	BigMama = 3,
	Exit = MemoryBlocks,
	Secret = BigMama,
}
