/// <summary>
/// Gamepad buttons, named after the Xbox controller. GamepadMappings binds each to a KeyCode.
/// </summary>
public enum XboxInput
{
	ButtonA,
	ButtonB,
	ButtonX,
	ButtonY,
	ButtonLB,
	ButtonRB,
	ButtonBack,
	ButtonStart,
}
