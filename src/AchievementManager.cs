/*
 * Checks achievement conditions and sends unlock notices to the popup. Awake registers the
 * component as Manager.achievement and subscribes onLevelFinished to BtmMain's level-finished
 * event. While a finished game-package level is being checked, currentLevelInfo is set, so
 * onAchievementUnlocked calls made in that window queue the index on the level info instead of
 * showing the popup. The field is cleared when the checks end. The rewind and Big Mamarina checks
 * are separate public methods that take the level to test.
 */
using UnityEngine;

public class AchievementManager : BaseMonoBehaviour {
    public AchievementPopup popup;

    /// <summary>
    /// Non-null only between the start and end of onLevelFinished; it is what makes
    /// onAchievementUnlocked queue instead of showing the popup at once.
    /// </summary>
    private LevelInfo currentLevelInfo;

    // Use this for initialization
    protected void Awake() {
        init();
    }

    private void init() {
        Manager.achievement = this;
        BtmMain.onLevelFinished += onLevelFinished;
    }

    public void onAchievementUnlocked(AchievementSave _achievement, bool _alreadyCompleted) {
        var profile = BtmGameSave.achievements;
        // The popup and the queue both carry this position in the save's achievement list. A
        // result of -1, meaning the object is not in the list, suppresses the popup.
        var index = profile.achievements.IndexOf(_achievement);

        // process for popup only the ones not already completed
        if (!_alreadyCompleted && popup && (index != -1)) {
            // if we are currently in level, queue achievement
            if (currentLevelInfo != null) {
                currentLevelInfo.achievementsUnlocked.Add(index);
            } else { // else process it immediatly
                popup.onAchievementUnlocked(index);
            }
        }
    }

    private void onLevelFinished(LevelInfo _levelInfo, BtmAlimentaryStack _inventory, BtmLevel _level) {
		// Only game-package levels count; other level types skip every check and leave
		// currentLevelInfo unchanged.
		if (_level.Type != BtmLevel.LevelType.GamePackage)
			return;

        // Set before the checks below, so any onAchievementUnlocked call made while they run is
        // queued on this level info.
        currentLevelInfo = _levelInfo;

        var table = BtmMain.Instance.GameplayTable.achievements;
        var profile = BtmGameSave.achievements;
        var inventory = BtmMain.Instance.MainPlayer.Inventory;

        // collect 1 mb per level achievement
        bool collect1mb = true;
        // collect1mb stays true only if each of the level's memoryBlocksPerLevel blocks is in the
        // inventory. With 5 blocks, missing block 3 makes it false. It also gates the bonus-level
        // checks further down.
        for (int i = 0; i < MetaGame.memoryBlocksPerLevel; ++i) {
            if (!inventory.GetMemoryBlock(i))
                collect1mb = false;
        }
        if(collect1mb) {
            profile.collect1MemoryBar.achieve();
        }

        // unlock all MB
        var mbCount = BtmGameProfile.current.memoryBlockCount;
        if (mbCount >= MetaGame.maxMemoryBlockCount) {
            profile.collect120MemoryBlocks.achieve();
        }

        int memoryBarCount = BtmGameProfile.current.memoryBarCount;
        if (memoryBarCount >= MetaGame.maxMemoryBarCount) {
            profile.collect40MemoryBars.achieve();
        }

        // key count achievements
        int keyCount = BtmGameProfile.current.bonusKeyCount;
        if (keyCount >= 1) { 
            profile.collect1Key.achieve(); 
        }
        if (keyCount >= 8) {
            profile.collect8Keys.achieve();
        }

        // 100% Completion achievement
        float completion = BtmGameProfile.current.completion;
        if (completion >= 1.0f) {
            profile.completion100Percent.achieve();
        }

        // Wake a big mama achievement
        if (_levelInfo.chapterSave.isBigMamaChapter && _levelInfo.chapterSave.bigMamaBeaten) {
            profile.wakeAnyBigMama.achieve();
        }

        // unlock all faceblock achievement
        if (BtmGameProfile.current.allFaceblocksUnlocked) {
            profile.unlockAllFaceblocks.achieve();
        }

        // maya pictures achievement
        if (BtmGameProfile.current.allMayaPicturesUnlocked) {
            profile.unlockAllMayaPictures.achieve();
        }

        // music tracks achievement
        if (BtmGameProfile.current.allMusicTracksUnlocked) {
            profile.unlockAllMusicTracks.achieve();
        }

        if (!_levelInfo.chapterSave.isBigMamaChapter &&_levelInfo.chapterSave.state == ChapterState.Repaired) {
            // Big Mama chapters are excluded by the condition above. A repaired regular chapter is
            // mapped to its slot in repairRobots through the profile.
            int robotIndex = BtmGameProfile.current.getRobotChapterIndex(_levelInfo.chapterIndex);
            profile.repairRobots[robotIndex].achieve();
        }

        // bonus levels special achievements
        if(collect1mb) {
            // The loop is bounded by the save's achievement count but reads table.achievements[i],
            // so both arrays must list achievements in the same order. Entries that are not
            // Inventory constraints, or whose level is not the finished package, are skipped.
            for (int i = 0; i < profile.achievements.Length; i++) {
                var achievement = table.achievements[i];
                if (achievement.constraint != AchievementData.Constraint.Inventory)
                    continue;

                // Check the special achievements
                if(_level.file.package != achievement.levelConstraint)
                    continue;

                // Counts non-null inventory actors whose ID equals the configured palette slot.
                // For example, 3 matching actors meet an itemCount of 3 and unlock the entry.
                var itemCount = inventory.InventoryActors.count(actor => actor && actor.ID == (int)achievement.itemType);
                if(itemCount >= achievement.itemCount) {
                    profile.achievements[i].achieve();
                }
            }

            // Level 5-4 DontKillLastSlime
            if(_level.file.package == table.constraintDontKillLastSlimeLevel5_4.levelConstraint) {
                // Achieved if at least one living Slime is left on the player layer of the current
                // screen when the level ends; the loop stops at the first one found.
                var layer = _level.CurrentScreen.GetLayer(BtmLayer.eBtmLayerType.BLT_Player);
                foreach(var actor in layer.actorGridList) {
                    if(actor is Slime && actor.isAlive) {
                        profile.constraintDontKillLastSlimeLevel5_4.achieve();
                        break;
                    }
                }
                
            }

            // Level 6-4 Don't use rewind
            if(_level.file.package == table.constraintDontUseRewindLevel6_4.levelConstraint
                && _level.rewindUseCount == 0) {
                profile.constraintDontUseRewindLevel6_4.achieve();
            }


            // Level 6-5 Don't kill slimes
            if(_level.file.package == table.constraintDontKillSlimesLevel6_5.levelConstraint
                && _level.slimeKillCount == 0) {
                profile.constraintDontKillSlimesLevel6_5.achieve();
            }
        }
        // Cleared so unlocks arriving outside a level go straight to the popup.
        currentLevelInfo = null;
    }

    /// <summary>
    /// Reads the level's rewind counter; 25 or more uses in a game-package level grants
    /// useRewind25Times.
    /// </summary>
    public void checkUseRewind25Times(BtmLevel _level) {
		if (_level.Type != BtmLevel.LevelType.GamePackage)
			return;

        var profile = BtmGameSave.achievements;

        if (_level.rewindUseCount >= 25) {
            profile.useRewind25Times.achieve();
        }
    }

    /// <summary>
    /// Checks only that the level is a game package and that its package matches the table's B-2
    /// constraint, then grants the achievement; the caller decides when to call it.
    /// </summary>
    public void checkKillBigMamarinaAchievement(BtmLevel _level) {
		if (_level.Type != BtmLevel.LevelType.GamePackage)
			return;

        var table = BtmMain.Instance.GameplayTable.achievements;
        var profile = BtmGameSave.achievements;
        
        // Level B-2 Kill all Mamaras
        if(_level.file.package == table.constraintKillBigMamarinaLevelB_2.levelConstraint) {
            profile.constraintKillBigMamarinaLevelB_2.achieve();
        }

    }
}
