/// <summary>
/// How the player is driving the game: Touch is the pointer (mouse or touch), Classic is keys or a
/// gamepad. BtmInputManager switches it to the device used last.
/// </summary>
public enum ControlScheme
{
	Touch,
	Classic,
}
