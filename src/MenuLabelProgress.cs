/// <summary>
/// Shows the current profile's memory block, memory bar, bonus key and completion counts in
/// optional labels. It polls each frame and rewrites a label's text only when its value changes.
/// The two offsets are added to the block and key counts, which show just the offset when no
/// profile is loaded.
/// </summary>
public class MenuLabelProgress : BaseMonoBehaviour
{
	public UILabel memoryBlockCount;
	public UILabel memoryBarCount;
	public UILabel bonusKeyCount;
	public UILabel percentCount;
	public string labelFormat = "{0} x";
	public string labelFormatPercent = "{0}%";

	/// <summary>
	/// Starting at -1 makes the first Update write every label, unless a computed value is -1.
	/// </summary>
	private int lastMemoryBlock = -1;
	private int lastMemoryBar = -1;
	private int lastBonusKey = -1;
	private int lastCompletion = -1;



	public int memoryBlockCountOffset { get; set; }
	public int bonusKeyCountOffset { get; set; }



	protected void Update()
	{
		var memoryBlockCountValue = memoryBlockCountOffset;
		var memoryBarCountValue = 0;
		var bonusKeyCountValue = bonusKeyCountOffset;
		var completionValue = 0;

		if (BtmGameProfile.current != null)
		{
			memoryBlockCountValue += BtmGameProfile.current.memoryBlockCount;
			memoryBarCountValue += BtmGameProfile.current.memoryBarCount;
			bonusKeyCountValue += BtmGameProfile.current.bonusKeyCount;
			completionValue += BtmGameProfile.current.completionPercent;
		}

		// Unassigned labels are skipped.
		if (memoryBlockCount && memoryBlockCountValue != lastMemoryBlock)
		{
			lastMemoryBlock = memoryBlockCountValue;
			memoryBlockCount.text = labelFormat.format(memoryBlockCountValue);
		}

		if (memoryBarCount && memoryBarCountValue != lastMemoryBar)
		{
			lastMemoryBar = memoryBarCountValue;
			memoryBarCount.text = labelFormat.format(memoryBarCountValue);
		}

		if (bonusKeyCount && bonusKeyCountValue != lastBonusKey)
		{
			lastBonusKey = bonusKeyCountValue;
			bonusKeyCount.text = labelFormat.format(bonusKeyCountValue);
		}

		if (percentCount && completionValue != lastCompletion)
		{
			lastCompletion = completionValue;
			percentCount.text = labelFormatPercent.format(completionValue);
		}
	}
}
