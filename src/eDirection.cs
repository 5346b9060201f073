/// <summary>
/// Grid directions; the value indexes ActorBase.Neighbour (North is +y, East is +x).
/// </summary>
public enum eDirection
{
	North = 0,
	South = 1,
	West = 2,
	East = 3,
	Unknown = 4,
}
