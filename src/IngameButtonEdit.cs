/*
 * Ingame button that toggles the current level's editor from Play mode.
 */
using UnityEngine;

public class IngameButtonEdit:IngameButton {
    protected override void onButtonClicked()
    {
        BtmMain.Instance.Level.editor.ToggleEdit(BtmLevel.LevelMode.Play);
    }
}
