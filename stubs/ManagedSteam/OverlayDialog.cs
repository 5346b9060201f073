// Stand-in for ManagedSteam.BTM.OverlayDialog (ManagedSteam wrapper of the Steam API): the pages the Steam overlay can open.
namespace ManagedSteam.BTM
{
	public enum OverlayDialog
	{
		Friends,
		Community,
		Players,
		Settings,
		OfficialGameGroup,
		Stats,
		Achievements,
	}
}
