/// <summary>
/// A level's state in the level lists of a chapter, from locked to its exit reached.
/// </summary>
public enum LevelState
{
	Locked,
	Unlocked,
	Played,
	ExitReached,
}
