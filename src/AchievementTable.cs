/*
 * ScriptableObject holding one AchievementData per achievement as a named inspector field, plus a
 * flat achievements array built from those fields. OnEnable lists the fields in a fixed order
 * through initList, then removes joinTheSteamGroup from the array while the field itself keeps its
 * value. Position-based lookups depend on this order, such as AchievementManager pairing
 * table.achievements[i] with the save's achievements[i].
 */
using UnityEngine;

public class AchievementTable : BaseScriptableObject {
    /// <summary>
    /// Not stored in the asset; OnEnable rebuilds it each time the object is enabled.
    /// </summary>
    [System.NonSerialized]  // parsed from fields below
    public AchievementData[] achievements;

    // main game
    public AchievementData collect1MemoryBar;               // collect 1 memory bar
    public AchievementData collect1Key;                     // collect 1 key
    public AchievementData wakeAnyBigMama;                  // wake any bigMama
    public AchievementData collect8Keys;                    // collect all the keys
    public AchievementData unlockAllFaceblocks;             // unlock all the faceblocks
    public AchievementData unlockAllMayaPictures;           // get all the maya pictures
    public AchievementData collect120MemoryBlocks;          // collect 100 % of MB
    public AchievementData collect40MemoryBars;             // collect all memory bars
    public AchievementData completion100Percent;            // collect 100 % of completion
    /// <summary>
    /// Eight robot-repair entries; AchievementManager reaches the matching save entry through
    /// repairRobots and a chapter-to-robot index.
    /// </summary>
    public AchievementData repairRobot1;
    public AchievementData repairRobot2;
    public AchievementData repairRobot3;
    public AchievementData repairRobot4;
    public AchievementData repairRobot5;
    public AchievementData repairRobot6;
    public AchievementData repairRobot7;
    public AchievementData repairRobot8;

    public AchievementData useRewind25Times;               // use rewind 25 times
    public AchievementData unlockAllMusicTracks;            // unlock all music tracks
    public AchievementData watchTheCredits;                 // watch the credits

    public AchievementData joinTheSteamGroup;               // [STEAM ACHIEVEMENT ONLY]

    // bonus levels - Where item Achievements
    public AchievementData constraintInventoryLevel1_2;
    public AchievementData constraintInventoryLevel1_4;
    public AchievementData constraintInventoryLevel3_3;
    public AchievementData constraintInventoryLevel4_1;
    public AchievementData constraintDontKillLastSlimeLevel5_4;
    public AchievementData constraintDontUseRewindLevel6_4;
    public AchievementData constraintDontKillSlimesLevel6_5;
    public AchievementData constraintKillBigMamarinaLevelB_2;
    public AchievementData constraintInventoryLevel4_2;

    //------------------------------------------------------------------------//
    // Initialization                                                         //
    //------------------------------------------------------------------------//

    private void initList() {
        // The order here sets each achievement's index, so inserting or moving an entry shifts
        // every later index.
        achievements = new[] {
                collect1MemoryBar,
                collect1Key,
                wakeAnyBigMama,
                collect8Keys,
                unlockAllFaceblocks,
                unlockAllMayaPictures,
                collect120MemoryBlocks,
                collect40MemoryBars,
                completion100Percent,
                repairRobot1,
                repairRobot2,
                repairRobot3,
                repairRobot4,
                repairRobot5,
                repairRobot6,
                repairRobot7,
                repairRobot8,
                useRewind25Times,
                unlockAllMusicTracks,
                watchTheCredits,
                joinTheSteamGroup,
                constraintInventoryLevel1_2,
                constraintInventoryLevel1_4,
                constraintInventoryLevel3_3,
                constraintInventoryLevel4_1,
                constraintDontKillLastSlimeLevel5_4,
                constraintDontUseRewindLevel6_4,
                constraintDontKillSlimesLevel6_5,
                constraintKillBigMamarinaLevelB_2,
                constraintInventoryLevel4_2
        };
    }

    override protected void OnEnable() {
        base.OnEnable();

        initList();
        // Runs after initList so the array exists. Dropping joinTheSteamGroup moves every later
        // entry down one; for example, constraintInventoryLevel1_2 goes from index 21 to 20.
        System.ArrayExtensions.remove(ref achievements, joinTheSteamGroup);
    }
}
