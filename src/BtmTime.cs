using UnityEngine;

/// <summary>
/// Game time that can stand still while the player moves.
/// </summary>
public static class BtmTime
{
    //////////
    /// <summary>
    /// Time.deltaTime, or 0 while the main player moves between two cells when the gameplay
    /// table's StopTimeWhenMoving is set, so timed devices keep their phase during a move.
    /// </summary>
    public static float frozenDeltaTime
    {
        get
        {
            BtmMain main = BtmMain.Instance;
            if (main != null && main.GameplayTable != null && main.GameplayTable.StopTimeWhenMoving)
            {
                Psychobot player = main.MainPlayer;
                if (player != null && player.IsMoving())
                {
                    return 0f;
                }
            }
            return Time.deltaTime;
        }
    }
}
