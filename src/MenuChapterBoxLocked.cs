/*
 * Locked chapter box that first runs the base idle setup. It then passes the chapter's unlock
 * condition, required item count, unlock label and icon objects to MenuChapterHidden.setup.
 */
using UnityEngine;

public class MenuChapterBoxLocked : MenuChapterBox
{
	public GameObject unlockRoot;
	public UILabel unlockLabel;
	
	public GameObject memoryBlockIcon;
	public GameObject bonusKeyIcon;
	public GameObject percentIcon;

	public override void setup(ChapterSave _chapter)
	{
		base.setup(_chapter);
		MenuChapterHidden.setup(_chapter.gameChapter.unlockCondition, _chapter.gameChapter.unlockItemCount, this.unlockRoot, this.unlockLabel, this.memoryBlockIcon, this.bonusKeyIcon, this.percentIcon);
	}
}
