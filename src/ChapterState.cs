/// <summary>
/// A chapter's progress in a profile. The order is the order of progress: a chapter is hidden until
/// its appear condition is met, shows as a locked box until its unlock condition is met and it is
/// clicked, and is repaired once every level before its bonus level has reached its exit.
/// </summary>
public enum ChapterState
{
	Hidden,
	Locked,
	Unlocked,
	Repaired,
}
