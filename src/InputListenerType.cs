/// <summary>
/// Who holds the top of BtmInputManager's listener stack. Game is reported when the stack is empty.
/// </summary>
public enum InputListenerType
{
	Game,
	Button,
	Menu,
}
