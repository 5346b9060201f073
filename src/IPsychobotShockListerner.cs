/// <summary>
/// Told when the robot takes a shock (BtmLevel.NotifyPsychobotShockObservers).
/// </summary>
public interface IPsychobotShockListerner
{
	void OnShock(Psychobot _psychobot);
}
