/// <summary>
/// The screens of the main menu. Title to Community index MainMenu's screen array, so they keep
/// this order; Unknown is the unset start screen and indexes nothing.
/// </summary>
public enum MainMenuScreen
{
	Unknown = -1,
	Title = 0,
	Main,
	Play,
	Gallery,
	Community,
}
