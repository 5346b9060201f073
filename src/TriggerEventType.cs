/// <summary>
/// Discoveries a trigger block reports when the player reaches it (BtmBlockTrigger.onPlayerTrigger).
/// </summary>
public enum TriggerEventType
{
	DiscoverFence,
	DiscoverObsidian,
	DiscoverPeter,
	DiscoverCloud,
}
