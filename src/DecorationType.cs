/// <summary>
/// Named entries of the decoration palette.
/// </summary>
public static class DecorationType
{
	public const eDecorationSlot GrabHintCode = eDecorationSlot.GrabHint;
}
