using UnityEngine;

/// <summary>
/// A menu tab facilitating 3 pages of achievements.
/// </summary>
public class MenuTabAchievement : BaseMenuTab
{

// External references:

	public AchievementTable achievementTable;
	
// Global state:

	/// <summary>
	/// What slot ID to start on.
	/// This is used when the achievement popup is clicked.
	/// This static should be reset to its default 'disabled' value when should no longer be used.
	/// For this sake, OnDestroy() is not guaranteed to be called.
	/// </summary>
	public static int startAchievement;
	
public MenuTabAchievementSlot[] slots;

protected override void Awake()
{
	// For example 10 achievements across 4 slots give 3 pages, the last with 2 filled slots.
	pageCount = Mathf.CeilToInt( (float)achievementTable.achievements.Length / slots.Length);

	// -1 means no start achievement; otherwise the page holding it is chosen, e.g. achievement 5
	// with 4 slots opens page 1.
	if(startAchievement != -1)
		currentPage = startAchievement / slots.Length;

	base.Awake();
}

protected override void setPagesActive(int _iPage, bool _active)
{
	base.setPagesActive(_iPage, _active);

	AchievementTable table = achievementTable;
	AchievementProfile profile = BtmGameSave.achievements;

	int achievementCount = table.achievements.Length;
	int startAchievement = _iPage * slots.Length;

	for(int i = 0; i < slots.Length; i++)
	{
		MenuTabAchievementSlot slot = slots[i];
		// Profile achievements are read with the table's indices, so both arrays must be in the
		// same order.
		if(startAchievement + i < achievementCount)
			slot.setup(table.achievements[startAchievement + i], profile.achievements[startAchievement + i]);
		else
			slot.setup(null, null);
	}
}

}
