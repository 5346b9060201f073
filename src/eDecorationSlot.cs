/// <summary>
/// Slots of the decoration palette (BtmBlockDecorationPalette).
/// </summary>
public enum eDecorationSlot
{
	GrabHint = 0,
}
