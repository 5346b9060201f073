// Stand-in for ManagedSteam.BTM.OverlayDialogToUser (ManagedSteam wrapper of the Steam API): the overlay pages about another user.
namespace ManagedSteam.BTM
{
	public enum OverlayDialogToUser
	{
		SteamId,
		Chat,
		JoinTrade,
		Stats,
		Achievements,
		FriendAdd,
		FriendRemove,
		FriendRequestAccept,
		FriendRequestIgnore,
	}
}
