// The block palette's prefabs: one per palette slot, carrying the actor class the slot stands for, its
// material and what the class expects beside it (a renderer, sprites, meshes, the prefabs it copies). The art
// is blank; each prefab is named "<letter> <slot>", and the letter is what the text picture shows for it.
using System;
using System.Collections.Generic;
using UnityEngine;
using Slot = BtmBlockPalette.PaletteSlot;

/// <summary>
/// Builds every palette prefab in code: CreateAll walks each slot number and hands defined ones to
/// create, which picks a builder, and the builders stack on one another (actor, then block, then
/// switchBlock, electric, oriented and so on), each adding its fields after the one beneath has
/// run. The trail item and beam impact are built once and shared by every prefab that needs them.
/// GameAssets uses LayerOf for its editor layer palette, and it places the three public decoration
/// prefabs at decoration slots 0, 8 and 9.
/// </summary>
public static class ActorPrefabs
{
	// The slots the editor offers, in palette page order.
	public static readonly int[] EditorOrder = slots(
		Slot.Ground, Slot.Stone, Slot.Sand, Slot.Wood, Slot.Iron, Slot.Ice, Slot.Glass, Slot.Cloud, Slot.Obsidian, Slot.Fence,
		Slot.PlayerSpawn, Slot.Exit, Slot.Memory1, Slot.Memory2, Slot.Memory3, Slot.Key, Slot.Slime, Slot.SlimeBlock,
		Slot.ManualSwitch, Slot.ProximitySwitch, Slot.GhostSwitch, Slot.DoorBase, Slot.DoorItem, Slot.Battery, Slot.ElectricAntenna,
		Slot.Fan, Slot.Magnet, Slot.LaserBase, Slot.LaserMirror, Slot.LaserBeamReceiver, Slot.GenericReceiver, Slot.Canon,
		Slot.Pipe, Slot.PipeEntrance, Slot.Portal, Slot.PortalSlime, Slot.PortalPsychobot, Slot.ManualBreak, Slot.TNT,
		Slot.InventoryCleaner, Slot.SlimeRecycler, Slot.BlockCollector, Slot.Paint, Slot.Trigger, Slot.Shield, Slot.BigMama,
		Slot.SlimeMama, Slot.Decorator1x1Spawner, Slot.VoidMecanic, Slot.VoidSlime, Slot.VoidWater, Slot.VoidGlitch);

	/// <summary>
	/// Built by the trailItem getter on first use. From then on the magnet, canon, inventory
	/// cleaner, slime recycler, fan and psychobot prefabs all point at this one object.
	/// </summary>
	static CircleTrailItem s_trailItem;
	/// <summary>
	/// Built by the beamImpact getter on first use; only the fan prefab takes it.
	/// </summary>
	static BeamImpact s_beamImpact;

	//////////
	// The layer an actor of the slot lives on (what the editor puts it on, and where the level files keep it).
	public static BtmLayer.eBtmLayerType LayerOf(Slot _slot)
	{
		// Only the slots listed here get a layer of their own. For example Slot.Portal gives
		// BLT_Player, while Slot.Fan matches no case and falls through to BLT_Physics.
		switch (_slot)
		{
			case Slot.Psychobot:
			case Slot.PlayerSpawn:
			case Slot.Slime:
			case Slot.SlimeMama:
			case Slot.Exit:
			case Slot.Portal:
			case Slot.PortalSlime:
			case Slot.PortalPsychobot:
				return BtmLayer.eBtmLayerType.BLT_Player;
			case Slot.BackgroundSpawn:
				return BtmLayer.eBtmLayerType.BLT_Background1;
			case Slot.Decorator1x1Spawner:
				return BtmLayer.eBtmLayerType.BLT_Foreground1;
		}
		// The default for every other slot, which includes all terrain blocks and devices.
		return BtmLayer.eBtmLayerType.BLT_Physics;
	}

	//////////
	// The palette: an entry at every slot value, the gaps in the numbering included (empty there).
	public static BtmBlockPalette.Block[] CreateAll()
	{
		// Indexed by slot value, so blocks[(int)Slot.Stone] is the Stone entry; the length comes
		// from NumSlots, not from the count of Slot members.
		BtmBlockPalette.Block[] blocks = new BtmBlockPalette.Block[BtmBlockPalette.NumSlots];
		for (int i = 0; i < blocks.Length; ++i)
		{
			// A Block is made for every index, gaps included, so callers never meet a null entry;
			// a gap just has no prefab.
			blocks[i] = new BtmBlockPalette.Block();
			// Enum.IsDefined checks the int against Slot's declared values. A value that is
			// declared but has no case in create throws there, and the exception leaves CreateAll.
			if (Enum.IsDefined(typeof(Slot), i))
			{
				// A prefab knows the slot it stands for (the editor places copies of it by that id).
				blocks[i].prefab = create((Slot)i);
				blocks[i].prefab.ID = i;
				// This is true only when the prefab's class derives from BtmBlockBase, as every
				// result of block<T> does.
				blocks[i].showInFaceblock = blocks[i].prefab is BtmBlockBase;
			}
		}
		return blocks;
	}

	//////////
	static ActorBase create(Slot _slot)
	{
		// The last argument of block<T> is the always-static flag. Ground, Fence and the devices
		// pass true; Stone, Sand, Wood and the other falling materials pass false.
		switch (_slot)
		{
			case Slot.DebugGround: return block<BtmBlockBase>("% DebugGround", eMaterial.Ground, true);
			case Slot.Ground: return block<BtmBlockBase>("# Ground", eMaterial.Ground, true);
			case Slot.Stone: return block<BtmBlockBase>("o Stone", eMaterial.Stone, false);
			case Slot.Sand: return block<BtmBlockBase>("s Sand", eMaterial.Sand, false);
			case Slot.Wood: return block<BtmBlockBase>("w Wood", eMaterial.Wood, false);
			case Slot.Iron: return block<BtmBlockBase>("n Iron", eMaterial.Iron, false);
			case Slot.Ice: return block<BtmBlockBase>("i Ice", eMaterial.Ice, false);
			case Slot.Glass: return block<BtmBlockBase>("g Glass", eMaterial.Glass, false);
			case Slot.Cloud: return block<BtmBlockBase>("c Cloud", eMaterial.Cloud, false);
			case Slot.Obsidian: return block<BtmBlockBase>("b Obsidian", eMaterial.Obsidian, false);
			case Slot.Fence: return block<BtmBlockBase>("h Fence", eMaterial.Fence, true);
			case Slot.TNT: return block<BtmBlockBase>("t TNT", eMaterial.TNT, false);
			case Slot.Shield: return block<BtmBlockBase>("H Shield", eMaterial.Device, true);
			case Slot.SlimeBlock: return block<BtmBlockSlime>("z SlimeBlock", eMaterial.Slime, false);
			case Slot.Memory1:
			case Slot.Memory2:
			// The three memory slots share one builder; the name comes from the enum member, so
			// Memory2 becomes "M Memory2".
			case Slot.Memory3: return block<BtmBlockMemory>("M " + _slot, eMaterial.Memory, false);
			case Slot.Key: return block<BtmBlockKey>("K Key", eMaterial.Key, false);
			case Slot.Paint: return block<BtmBlockPaint>("a Paint", eMaterial.Device, true);
			case Slot.ManualBreak: return block<BtmBlockManualBreak>("x ManualBreak", eMaterial.Stone, true);
			case Slot.Trigger: return block<BtmBlockTrigger>("? Trigger", eMaterial.None, true);
			case Slot.DoorItem: return block<BtmBlockDoorItem>("| DoorItem", eMaterial.Device, true);
			case Slot.LaserMirror: return block<BtmBlockLaserMirror>("/ LaserMirror", eMaterial.Mirror, false);
			case Slot.Pipe: return pipe();
			case Slot.PipeEntrance: return block<BtmBlockPipeEntrance>("q PipeEntrance", eMaterial.Pipe, true);
			// A 2 by 2 split block, which split gives the Device material and leaves non-static.
			case Slot.BigMama: return split<BtmBlockBigMama>("& BigMama", 2, 2);

			// The plain Void slot gets the VoidMecanic material, the same as Slot.VoidMecanic, and
			// differs only in its name.
			case Slot.Void: return voidBlock("~ Void", eMaterial.VoidMecanic);
			case Slot.VoidGlitch: return voidBlock("~ VoidGlitch", eMaterial.VoidGlitch);
			case Slot.VoidMecanic: return voidBlock("~ VoidMecanic", eMaterial.VoidMecanic);
			case Slot.VoidSlime: return voidBlock("~ VoidSlime", eMaterial.VoidSlime);
			case Slot.VoidWater: return voidBlock("~ VoidWater", eMaterial.VoidWater);

			case Slot.ManualSwitch: return switchBlock<BtmBlockManualSwitch>("W ManualSwitch");
			case Slot.ProximitySwitch: return proximitySwitch();
			case Slot.GhostSwitch: return switchBlock<BtmBlockGhostSwitch>("G GhostSwitch");
			// Both receivers use the letter 'r', so their child sprites carry the same names; only
			// the received element tells them apart.
			case Slot.GenericReceiver: return receiver("r GenericReceiver", eElement.Neutral);
			case Slot.LaserBeamReceiver: return receiver("r LaserBeamReceiver", eElement.LaserBeam);
			case Slot.DoorBase: return observer<BtmBlockDoorBase>("D DoorBase", eMaterial.Device);

			case Slot.Battery: return battery();
			case Slot.ElectricAntenna: return electric<BtmBlockElectricAntenna>("A ElectricAntenna");
			case Slot.LaserBase: return oriented<BtmBlockLaserBase>("L LaserBase");
			case Slot.Fan: return fan();
			case Slot.Magnet:
				// The magnet goes through oriented, so it is an electric Device block with link
				// and activation sprites, plus the shared trail item.
				BtmBlockMagnet magnet = oriented<BtmBlockMagnet>("N Magnet");
				magnet.TrailItemPrefab = trailItem;
				return magnet;
			case Slot.Canon:
				BtmBlockCanon canon = block<BtmBlockCanon>("C Canon", eMaterial.Device, true);
				canon.TrailItemPrefab = trailItem;
				return canon;
			case Slot.InventoryCleaner:
				BtmBlockInventoryCleaner cleaner = block<BtmBlockInventoryCleaner>("I InventoryCleaner", eMaterial.Device, true);
				cleaner.TrailItemPrefab = trailItem;
				return cleaner;
			case Slot.SlimeRecycler:
				BtmBlockSlimeRecycler recycler = block<BtmBlockSlimeRecycler>("Y SlimeRecycler", eMaterial.Device, true);
				recycler.TrailItemPrefab = trailItem;
				return recycler;
			case Slot.BlockCollector: return block<BtmBlockCollector>("U BlockCollector", eMaterial.Device, true);

			case Slot.Psychobot: return psychobot();
			case Slot.Slime: return slime("S Slime");
			case Slot.SlimeMama: return slime("S SlimeMama");
			case Slot.PlayerSpawn: return actor<PlayerSpawn>("@ PlayerSpawn", eMaterial.None);
			case Slot.Exit: return actor<PortalExit>("E Exit", eMaterial.None);
			case Slot.Portal: return portal("O Portal", Portal.ePortalFilter.All);
			case Slot.PortalSlime: return portal("O PortalSlime", Portal.ePortalFilter.Slime);
			case Slot.PortalPsychobot: return portal("O PortalPsychobot", Portal.ePortalFilter.Psychobot);
			case Slot.BackgroundSpawn: return backgroundSpawner();
			case Slot.Decorator1x1Spawner: return decorator();
		}
		// Reached only for a slot value with no case above.
		throw new ArgumentOutOfRangeException("_slot", _slot, "no prefab for this palette slot");
	}

	#region actors

	//////////
	// The actor class on its prefab object, with its material and a renderer showing a blank unit square.
	static T actor<T>(string _name, eMaterial _material) where T : ActorBase
	{
		// The prefab object and its renderer material are both named after _name, the "<letter>
		// <slot>" string.
		GameObject gameObject = PlaceholderArt.prefab(_name);
		gameObject.AddComponent<MeshRenderer>().sharedMaterial = PlaceholderArt.material(_name);
		// The actor component is added only after the renderer, so the renderer is already on the
		// object when the component is attached.
		T actor = gameObject.AddComponent<T>();
		// The material goes in by field name through Serialized.set, not through a public member.
		Serialized.set(actor, "m_material", _material);
		return actor;
	}

	//////////
	// A block; a static one never falls nor is taken by the beam, whatever its material.
	static T block<T>(string _name, eMaterial _material, bool _bAlwaysStatic) where T : BtmBlockBase
	{
		// The always-static flag goes in the same way as the material, after actor<T> has built
		// the object.
		T block = actor<T>(_name, _material);
		Serialized.set(block, "m_bAlwaysStatic", _bAlwaysStatic);
		return block;
	}

	//////////
	static T split<T>(string _name, int _wide, int _high) where T : BtmBlockSplit
	{
		// Split blocks always get Device and are never static; the cell counts give their
		// footprint in cells, 2 wide and 2 high for BigMama.
		T block = block<T>(_name, eMaterial.Device, false);
		Serialized.set(block, "m_cellsWide", _wide);
		Serialized.set(block, "m_cellsHigh", _high);
		return block;
	}

	//////////
	// The void ground builds its shape (a single cell, or the merged border of a screen) into its mesh
	// filters from the playground palette's meshes. Only its own cell is drawn in the text picture.
	static BtmBlockVoid voidBlock(string _name, eMaterial _material)
	{
		// Void ground is always static whatever its material.
		BtmBlockVoid block = block<BtmBlockVoid>(_name, _material, true);
		block.palette = PlaygroundMeshes.palette;
		// Both mesh filters sit on their own children at the block's origin and start empty; the
		// block fills them from the palette.
		block.meshFilter = PlaceholderArt.child(block.gameObject, "mesh", Vector3.zero).AddComponent<MeshFilter>();
		block.meshFilterFront = PlaceholderArt.child(block.gameObject, "mesh front", Vector3.zero).AddComponent<MeshFilter>();
		return block;
	}

	//////////
	static BtmBlockPipe pipe()
	{
		// Pipes are always static with the Pipe material. Each arm child sits on the midpoint of a
		// cell edge, half a unit from the centre: N at y +0.5, W at x -0.5, and so on.
		BtmBlockPipe pipe = block<BtmBlockPipe>("p Pipe", eMaterial.Pipe, true);
		pipe.m_armN = PlaceholderArt.child(pipe.gameObject, "arm N", new Vector3(0f, 0.5f, 0f)).transform;
		pipe.m_armS = PlaceholderArt.child(pipe.gameObject, "arm S", new Vector3(0f, -0.5f, 0f)).transform;
		pipe.m_armW = PlaceholderArt.child(pipe.gameObject, "arm W", new Vector3(-0.5f, 0f, 0f)).transform;
		pipe.m_armE = PlaceholderArt.child(pipe.gameObject, "arm E", new Vector3(0.5f, 0f, 0f)).transform;
		return pipe;
	}

	//////////
	// A switch: its centre sprite plays "On"/"Off", its icon shows the switch id the observers share.
	static T switchBlock<T>(string _name) where T : BtmBlockSwitch
	{
		// Every switch, proximity switch and receiver is always static with the Device material.
		T block = block<T>(_name, eMaterial.Device, true);
		// The first character of the name becomes the prefix for child names, e.g. "W
		// ManualSwitch" gives "W centre" and "W switch icon". This needs a non-empty name, and
		// every caller passes a literal.
		string letter = _name.Substring(0, 1);
		block.m_spriteIconCenter = PlaceholderArt.sprite<tk2dAnimatedSprite>(block.gameObject, letter + " centre", Vector3.zero);
		block.m_switchIcon = switchIcon(block.gameObject, letter);
		return block;
	}

	// A proximity switch senses what rests on its top side.
	static BtmBlockProximitySwitch proximitySwitch()
	{
		// The sensed sides go in as a Bool4 where only b0 is set.
		BtmBlockProximitySwitch block = switchBlock<BtmBlockProximitySwitch>("P ProximitySwitch");
		Bool4 sides = new Bool4();
		sides.b0 = true;
		Serialized.set(block, "m_activableDirs", sides);
		return block;
	}

	static BtmBlockReceiver receiver(string _name, eElement _element)
	{
		// Receivers are built as switches, so they also carry the centre sprite and the switch
		// icon; only the received element is added here.
		BtmBlockReceiver block = switchBlock<BtmBlockReceiver>(_name);
		Serialized.set(block, "m_receivedElement", _element);
		return block;
	}

	//////////
	static SwitchIcon switchIcon(GameObject _parent, string _letter)
	{
		// The icon gets its own child object, and its sprite is placed under that child rather
		// than on the block.
		GameObject gameObject = PlaceholderArt.child(_parent, _letter + " switch icon", Vector3.zero);
		SwitchIcon icon = gameObject.AddComponent<SwitchIcon>();
		icon.Icon = PlaceholderArt.sprite<tk2dAnimatedSprite>(gameObject, _letter + " icon", Vector3.zero);
		return icon;
	}

	//////////
	// A block that follows switches of its id: its state sprite and the anchor their link feedback ends at.
	static T observer<T>(string _name, eMaterial _material) where T : BlockSwitchObserver
	{
		// Observers are always static. Both the state sprite and the link anchor sit at the
		// block's centre; DoorBase is the only caller.
		T block = block<T>(_name, _material, true);
		string letter = _name.Substring(0, 1);
		block.m_stateSpriteOrNil = PlaceholderArt.sprite<tk2dAnimatedSprite>(block.gameObject, letter + " state", Vector3.zero);
		block.m_linkAnchorOrNil = PlaceholderArt.child(block.gameObject, "link anchor", Vector3.zero).transform;
		return block;
	}

	//////////
	// An electric block: one link sprite per side, shown toward a connected neighbour.
	static T electric<T>(string _name) where T : BtmBlockElectric
	{
		// Electric blocks take the Electric material and are not static. The four link sprites are
		// named after the letter and side, e.g. "A link N", and all sit at the origin.
		T block = block<T>(_name, eMaterial.Electric, false);
		string letter = _name.Substring(0, 1);
		block.m_linkN = PlaceholderArt.sprite<tk2dAnimatedSprite>(block.gameObject, letter + " link N", Vector3.zero);
		block.m_linkS = PlaceholderArt.sprite<tk2dAnimatedSprite>(block.gameObject, letter + " link S", Vector3.zero);
		block.m_linkW = PlaceholderArt.sprite<tk2dAnimatedSprite>(block.gameObject, letter + " link W", Vector3.zero);
		block.m_linkE = PlaceholderArt.sprite<tk2dAnimatedSprite>(block.gameObject, letter + " link E", Vector3.zero);
		return block;
	}

	static BtmBlockBattery battery()
	{
		// The battery keeps electric's Electric material and non-static flag. Its four anchors sit
		// on the edge midpoints and the fifth at the centre, beside a single LED sprite.
		BtmBlockBattery battery = electric<BtmBlockBattery>("B Battery");
		GameObject gameObject = battery.gameObject;
		battery.m_anchorN = PlaceholderArt.child(gameObject, "anchor N", new Vector3(0f, 0.5f, 0f)).transform;
		battery.m_anchorS = PlaceholderArt.child(gameObject, "anchor S", new Vector3(0f, -0.5f, 0f)).transform;
		battery.m_anchorW = PlaceholderArt.child(gameObject, "anchor W", new Vector3(-0.5f, 0f, 0f)).transform;
		battery.m_anchorE = PlaceholderArt.child(gameObject, "anchor E", new Vector3(0.5f, 0f, 0f)).transform;
		battery.m_anchorCenter = PlaceholderArt.child(gameObject, "anchor centre", Vector3.zero).transform;
		battery.m_ledC = PlaceholderArt.sprite<tk2dAnimatedSprite>(gameObject, "B led", Vector3.zero);
		return battery;
	}

	//////////
	// An oriented device (laser, fan, magnet) and its activation sprite.
	static T oriented<T>(string _name) where T : OrientedBlockWithSwitchElectricBase
	{
		// Built as an electric block first. The material and static flag below must come after
		// this call, because electric runs block<T>, which sets both and would overwrite earlier
		// values.
		T block = electric<T>(_name);
		// The result is Device and always static, unlike the Electric, non-static battery and
		// antenna.
		Serialized.set(block, "m_material", eMaterial.Device);
		Serialized.set(block, "m_bAlwaysStatic", true);
		block.m_activationSpriteOrNil = PlaceholderArt.sprite<tk2dAnimatedSprite>(block.gameObject, _name.Substring(0, 1) + " activation", Vector3.zero);
		return block;
	}

	static BtmBlockFan fan()
	{
		// The only prefab that takes both shared visuals: the trail item for its wind and the beam
		// impact for the end of its beam.
		BtmBlockFan fan = oriented<BtmBlockFan>("F Fan");
		fan.WindTrailItemPrefab = trailItem;
		fan.BeamImpactEndPrefab = beamImpact;
		return fan;
	}

	//////////
	static Portal portal(string _name, Portal.ePortalFilter _filter)
	{
		// The three portal slots differ only in name and filter (All, Slime or Psychobot); all
		// have no material.
		Portal portal = actor<Portal>(_name, eMaterial.None);
		portal.Filter = _filter;
		return portal;
	}

	//////////
	// The robot: its beam's circles and its four-sided shield.
	static Psychobot psychobot()
	{
		// The robot's circle trail is the same shared item the devices use.
		Psychobot robot = actor<Psychobot>("R Psychobot", eMaterial.None);
		robot.CircleTrailPrefab = trailItem;

		// The shield is a separate prefab, not a child of the robot; the robot only holds a
		// reference to it.
		GameObject shieldObject = PlaceholderArt.prefab("R shield");
		PsychobotShield shield = shieldObject.AddComponent<PsychobotShield>();
		// The loop runs over the Items array the shield component already holds, and names each
		// item after the eDir value of its index.
		for (int i = 0; i < shield.Items.Length; ++i)
		{
			GameObject itemObject = PlaceholderArt.child(shieldObject, "R shield " + (ActorBase.eDir)i, Vector3.zero);
			PsychobotShieldItem item = itemObject.AddComponent<PsychobotShieldItem>();
			item.visual = PlaceholderArt.sprite<tk2dSprite>(itemObject, "R shield visual", Vector3.zero);
			PsychobotShieldAnimationPlayer anim = itemObject.AddComponent<PsychobotShieldAnimationPlayer>();
			// All four nodes go on the item's object, so they share the one Animation that the
			// first animationNode call adds.
			anim.nodeAppear = animationNode(itemObject, "appear", 0.2f, WrapMode.Once);
			anim.nodeIdle = animationNode(itemObject, "idle", 1f, WrapMode.Loop);
			anim.nodeImpulse = animationNode(itemObject, "impulse", 0.3f, WrapMode.Once);
			anim.nodeDisappear = animationNode(itemObject, "disappear", 0.2f, WrapMode.Once);
			item.anim = anim;
			shield.Items[i] = item;
		}
		robot.ShieldPrefab = shield;
		return robot;
	}

	//////////
	// A slime: its visual root, its shadow and its animated model (texture changer and animation player).
	static Slime slime(string _name)
	{
		// Drawn by its visual object, which the actor shows and hides.
		GameObject gameObject = PlaceholderArt.prefab(_name);
		// Unlike actor<T>, the root gets no renderer; the renderer goes on a visual child that has
		// the same name as the prefab.
		Slime slime = gameObject.AddComponent<Slime>();
		Serialized.set(slime, "m_material", eMaterial.Slime);
		GameObject visual = PlaceholderArt.child(gameObject, _name, Vector3.zero);
		visual.AddComponent<MeshRenderer>().sharedMaterial = PlaceholderArt.material(_name);
		slime.Visual = visual.transform;
		// The same transform also goes into m_visualBase, so both fields point at the one child.
		Serialized.set(slime, "m_visualBase", slime.Visual);

		// The shadow and the model are separate prefabs, referenced by the slime rather than
		// placed under it.
		GameObject shadow = PlaceholderArt.prefab("S shadow");
		slime.DecalShadowPrefab = shadow.AddComponent<DecalShadow>();

		GameObject model = PlaceholderArt.prefab("S model");
		SlimeAnimationPlayer player = model.AddComponent<SlimeAnimationPlayer>();
		player.nodeWalkLeft = animationNode(model, "walk left", 1f, WrapMode.Loop);
		player.nodeWalkRight = animationNode(model, "walk right", 1f, WrapMode.Loop);
		player.nodeTurn = animationNode(model, "turn", 0.3f, WrapMode.Once);
		player.nodeFall = animationNode(model, "fall", 0.5f, WrapMode.Loop);
		player.nodeRise = animationNode(model, "rise", 0.3f, WrapMode.Once);
		// The texture changer drives the animation player built just above; all three element
		// textures are the same placeholder texture.
		SlimeTextureChanger changer = model.AddComponent<SlimeTextureChanger>();
		changer.AnimationPlayer = player;
		changer.m_neutralTexture = PlaceholderArt.texture;
		changer.m_fireTexture = PlaceholderArt.texture;
		changer.m_electricTexture = PlaceholderArt.texture;
		slime.AnimatedModelPrefab = model;
		return slime;
	}

	//////////
	// The screen background spawner draws nothing itself: it copies the background of the palette.
	static ScreenBackgroundSpawner backgroundSpawner()
	{
		GameObject gameObject = PlaceholderArt.prefab("BackgroundSpawn");
		// Not built through actor<T>: there is no renderer and no material, and the spawner is
		// marked as not deletable.
		ScreenBackgroundSpawner spawner = gameObject.AddComponent<ScreenBackgroundSpawner>();
		Serialized.set(spawner, "m_bCanBeDeleted", false);
		return spawner;
	}

	//////////
	static ForegroundDecoratorSpawner decorator()
	{
		// The spawner holds one decoration, a separate prefab with its own renderer.
		ForegroundDecoratorSpawner spawner = actor<ForegroundDecoratorSpawner>("; Decorator1x1Spawner", eMaterial.None);
		GameObject item = PlaceholderArt.prefab("; decoration");
		item.AddComponent<MeshRenderer>().sharedMaterial = PlaceholderArt.material("decoration");
		DecorationItem decoration = item.AddComponent<DecorationItem>();
		// Only the s, e and w rotation flags are set here; the north one keeps its default.
		decoration.sRotateAllowed = true;
		decoration.eRotateAllowed = true;
		decoration.wRotateAllowed = true;
		spawner.Items = new DecorationItem[] { decoration };
		return spawner;
	}

	#endregion

	#region shared visuals

	//////////
	// One circle of a beam or wind trail.
	static CircleTrailItem trailItem
	{
		get
		{
			// Unity's overloaded == also counts a destroyed object as null, so a destroyed prefab
			// would be built again on the next call.
			if (s_trailItem == null)
			{
				GameObject gameObject = PlaceholderArt.prefab("* trail");
				// The renderer and a tk2dSprite on the placeholder sprite collection are set up
				// before the trail component is added.
				gameObject.AddComponent<MeshRenderer>();
				tk2dSprite sprite = gameObject.AddComponent<tk2dSprite>();
				sprite.collection = PlaceholderArt.spriteCollection;
				s_trailItem = gameObject.AddComponent<CircleTrailItem>();
			}
			return s_trailItem;
		}
	}

	static BeamImpact beamImpact
	{
		get
		{
			// The same lazy build as trailItem, but with a BeamImpact component.
			if (s_beamImpact == null)
			{
				GameObject gameObject = PlaceholderArt.prefab("* impact");
				gameObject.AddComponent<MeshRenderer>();
				tk2dSprite sprite = gameObject.AddComponent<tk2dSprite>();
				sprite.collection = PlaceholderArt.spriteCollection;
				s_beamImpact = gameObject.AddComponent<BeamImpact>();
			}
			return s_beamImpact;
		}
	}

	//////////
	// A particle system and the renderer that draws its particles.
	static ParticleSystem particles(GameObject _parent, string _name)
	{
		// A child at the parent's origin whose renderer material is named after the particle
		// object.
		GameObject gameObject = PlaceholderArt.child(_parent, _name, Vector3.zero);
		gameObject.AddComponent<MeshRenderer>().sharedMaterial = PlaceholderArt.material(_name);
		return gameObject.AddComponent<ParticleSystem>();
	}

	//////////
	// A node playing a clip of the object's Animation (added on first use).
	static AnimationNode animationNode(GameObject _owner, string _clipName, float _length, WrapMode _wrapMode)
	{
		// Reusing the existing Animation keeps every clip of one owner on one component, e.g. the
		// five slime nodes all on the model.
		Animation animation = _owner.GetComponent<Animation>();
		if (animation == null)
		{
			animation = _owner.AddComponent<Animation>();
		}
		// The clip has no curves; only its name, length and wrap mode are set. Appear, turn and
		// impulse play once, while idle, walk and fall loop.
		AnimationClip clip = new AnimationClip();
		clip.name = _clipName;
		clip.length = _length;
		clip.wrapMode = _wrapMode;
		// The clip is registered under its own name, and the node keeps both the component and the
		// clip.
		animation.AddClip(clip, _clipName);
		AnimationNode node = new AnimationNode();
		node.animation = animation;
		node.clip = clip;
		return node;
	}

	#endregion

	#region decorations

	//////////
	// The beam's hint on the block it would take, and its refusal.
	public static GameObject GrabHintPrefab()
	{
		// Two children at the origin, one for the normal hint and one for the refused state.
		GameObject gameObject = PlaceholderArt.prefab("grab hint");
		GrabHint hint = gameObject.AddComponent<GrabHint>();
		hint.Visual = PlaceholderArt.child(gameObject, "hint", Vector3.zero);
		hint.ForbiddenVisual = PlaceholderArt.child(gameObject, "forbidden", Vector3.zero);
		return gameObject;
	}

	public static GameObject RejectCanonShieldPrefab()
	{
		GameObject gameObject = PlaceholderArt.prefab("reject canon shield");
		// Particles, shield sprite and link all sit at the prefab's origin.
		RejectCanonShield shield = gameObject.AddComponent<RejectCanonShield>();
		shield.ParticleEmitter = particles(gameObject, ") particles");
		shield.ShieldSprite = PlaceholderArt.sprite<tk2dSprite>(gameObject, ") shield", Vector3.zero);
		shield.TransformLink = PlaceholderArt.child(gameObject, "link", Vector3.zero).transform;
		return gameObject;
	}

	public static GameObject AttractShieldPrefab()
	{
		GameObject gameObject = PlaceholderArt.prefab("attract shield");
		AttractShield shield = gameObject.AddComponent<AttractShield>();
		shield.ShieldTransform = PlaceholderArt.child(gameObject, "shield", Vector3.zero).transform;
		// Both shield sprites go under the shield child, so moving ShieldTransform moves them,
		// while the link, particles and sphere stay on the root.
		shield.Shield = PlaceholderArt.sprite<tk2dSprite>(shield.ShieldTransform.gameObject, "* shield", Vector3.zero);
		shield.ShieldCanon = PlaceholderArt.sprite<tk2dSprite>(shield.ShieldTransform.gameObject, "* shield canon", Vector3.zero);
		shield.ShieldParticuleMaterial = PlaceholderArt.material("attract particles");
		shield.ShieldCanonParticuleMaterial = PlaceholderArt.material("attract canon particles");
		shield.TransformLink = PlaceholderArt.child(gameObject, "link", Vector3.zero).transform;
		shield.ParticleEmitter = particles(gameObject, "* particles");
		shield.Sphere = PlaceholderArt.child(gameObject, "sphere", Vector3.zero);
		return gameObject;
	}

	#endregion

	//////////
	static int[] slots(params Slot[] _slots)
	{
		// Converts the slots to their int values in argument order, keeping any duplicates; this
		// is why EditorOrder holds ints rather than Slot values.
		List<int> ids = new List<int>();
		foreach (Slot slot in _slots)
		{
			ids.Add((int)slot);
		}
		return ids.ToArray();
	}
}
