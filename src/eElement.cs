/// <summary>
/// What an actor passes on by contact: nothing, fire, electricity, a laser, wind, or a TNT blast.
/// </summary>
public enum eElement
{
	Neutral = 0,
	Fire,
	HighVoltageBeam,
	LaserBeam,
	Air,
	TNTBlow,
}
