/// <summary>
/// What a chapter waits for before it appears or unlocks; the two count conditions read the
/// chapter's item count (see ChapterUnlockConditionExtensions.usesItemCount).
/// Values are stored by number in the chapter assets, so new conditions go last.
/// </summary>
public enum ChapterUnlockCondition
{
	None,
	MemoryBlockCount,
	BonusKeyCount,
	Completion100Percent,
	IntroViewed,
}
