/// <summary>
/// Input ids read through BtmInputManager.isInputDown, isInputJustDown and isInputJustUp.
/// </summary>
public enum In
{
	/// <summary>Pointer press on a menu: the left mouse button.</summary>
	menuClick,
}
