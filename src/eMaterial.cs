/// <summary>
/// What a block is made of; BtmMaterialPalette holds the rules of each (falls, sticks, flies, can be
/// collected...) at the material's value.
/// </summary>
public enum eMaterial
{
	None = 0,
	Ground,
	Stone,
	Wood,
	Iron,
	Ice,
	Sand,
	Glass,
	Cloud,
	Obsidian,
	Fence,
	Pipe,
	Mirror,
	Peter,
	Slime,
	Electric,
	Device,
	TNT,
	Memory,
	Key,
	VoidGlitch,
	VoidMecanic,
	VoidSlime,
	VoidWater,
}
