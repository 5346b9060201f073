/// <summary>
/// Slots of the decoration palette (BtmBlockDecorationPalette, sized by the number of names here).
/// The stored palette holds the two shields at 8 and 9 (read by RejectCanonShieldManager), so the
/// slots before them are kept, free, to give them those numbers.
/// </summary>
public enum eDecorationSlot
{
	GrabHint = 0,
	Free1,
	Free2,
	Free3,
	Free4,
	Free5,
	Free6,
	Free7,
	RejectCanonShield = 8,
	AttractShield = 9,
}
