/// <summary>
/// What a chapter of the chapter table holds: playable levels, a cinematic, or a letter.
/// Values are stored by number in the chapter assets, so new kinds go last.
/// </summary>
public enum ChapterType
{
	Game,
	Cinematic,
	Letter,
}
