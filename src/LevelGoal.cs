/// <summary>
/// What a level asks of the player before its exit counts. The first four follow the order of the
/// editor's goal popup (MenuPageCommunityEditLevel); Exit and Secret are the goals of chapter levels.
/// </summary>
public enum LevelGoal
{
	None = 0,
	MemoryBlocks = 1,
	BonusKey = 2,
	BigMama = 3,
	Exit = 4,
	Secret = 5,
}
