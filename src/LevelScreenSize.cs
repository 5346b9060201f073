/// <summary>
/// Playable screen sizes; the value indexes BtmLevel.screenSizes and ScreenBackground's sizes, so the
/// order stays Small, Medium, Large.
/// </summary>
public enum LevelScreenSize
{
	Small = 0,
	Medium = 1,
	Large = 2,
}
