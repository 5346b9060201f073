/// <summary>
/// Focus of a main menu screen. Unfocused is the default a screen starts with; only the two
/// focused states let its buttons take input.
/// </summary>
public enum MenuScreenState
{
	Unfocused,
	Transition,
	Focused,
	FocusedInstant,
}
