/*
 * On Awake, stores itself as the static instance and loads the save with its chapter and
 * achievement tables.
 */
using UnityEngine;

public class MetaGameDebugData : BaseMonoBehaviour
{

public static MetaGameDebugData instance;

// External references:

public BtmLevelChapters chapters;
public AchievementTable achievements;
public BtmBlockPalette blockPalette;

void Awake()
{
	instance = this;
	BtmGameSave.load(chapters, achievements);
}

}
