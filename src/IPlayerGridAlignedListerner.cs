/// <summary>
/// Told each time a player reaches the centre of a cell (BtmLevel.NotifyPlayerGridAlign).
/// </summary>
public interface IPlayerGridAlignedListerner
{
	void OnPlayerGridAlign(Psychobot _psychobot, int _li, int _co);
}
