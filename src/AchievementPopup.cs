/*
 * Shows a popup for a newly unlocked achievement. onAchievementUnlocked looks up the achievement's
 * table entry, sets the icon texture and name, and stores the index, so a click opens the
 * achievement gallery at that entry. The icon material is cached in Awake and destroyed on
 * teardown.
 */
using UnityEngine;

public class AchievementPopup:NotificationPopup {
	public PlaneXY	icon = null;
	public UILabel	label = null;

	int	achievementIndex;

	Material	material;

    //-----------------------------------------------------
    protected override void Awake()
    {
		base.Awake();

		material = icon.renderer.material;
    }

	protected override void OnDestroy() {
		base.OnDestroy();

		MaterialUtility.destroy(ref material);
	}

    public void onAchievementUnlocked(int _index) {
		AchievementTable table = BtmMain.Instance.GameplayTable.achievements;
		AchievementData data = table.achievements[_index];

		icon.renderer.material.mainTexture = data.iconUnlocked;
		label.text = data.name;

		achievementIndex = _index;

		showPopup();
    }

	protected override void onClicked() {
		BtmMain.Instance.loadIngameMenu(GalleryTab.Achievement, achievementIndex);
    }
}
