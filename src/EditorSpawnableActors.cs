/// <summary>
/// Actor ids (palette slots) the editor spawns as ghosts of a placed actor.
/// </summary>
public static class EditorSpawnableActors
{
	public const int SwitchGhost = (int)BtmBlockPalette.PaletteSlot.GhostSwitch;
	public const int LinkCrystalGhost = (int)BtmBlockPalette.PaletteSlot.ElectricAntenna;
}
