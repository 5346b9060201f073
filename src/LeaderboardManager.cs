/*
 * Registers itself as Manager.leaderboard on Awake and subscribes to BtmMain's level-finished
 * event, whose handler has an empty body.
 */
using UnityEngine;

public class LeaderboardManager : BaseMonoBehaviour {
    protected void Awake() {
        init();
    }

    private void init() {
        Manager.leaderboard = this;
        BtmMain.onLevelFinished += onLevelFinished;
    }

    private void onLevelFinished(LevelInfo _levelInfo, BtmAlimentaryStack _inventory, BtmLevel _level) {

    }
}
