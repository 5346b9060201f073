/*
 * Shows the completion percentage of the save profile at profileIndex on the disk's label, polling
 * each frame once the save system is initialised. lastCompletionPercent starts at -1, so the first
 * polled frame always writes the label. Later frames rewrite it only when the percentage changes.
 */
using UnityEngine;

public class MenuScreenTitleDisk : BaseMonoBehaviour {
    public Color color;
    public int profileIndex;
    public string progressLabelFormat = "{0}%";
    public UILabel progressLabel;
    public SimpleScreenButton buttonSelect;
    public SimpleScreenButton buttonDelete;
    public AnimationGroup animShow;
    public AnimationGroup animSelect;
    public AnimationGroup animDeleting;
    public AnimationGroupWithDelay animDelete;

    private int lastCompletionPercent = -1;

    protected void Update() {
        if (!BtmGameSave.isInit)
            return;

        var profile = BtmGameSave.profiles[profileIndex];
        if (profile.completionPercent != lastCompletionPercent) {
            lastCompletionPercent = profile.completionPercent;
            progressLabel.text = progressLabelFormat.format(profile.completionPercent);
        }
    }
}
