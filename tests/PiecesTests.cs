using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Slot = BtmBlockPalette.PaletteSlot;

// The level's pieces, each in a one-screen community level played through the game's own code.
// (RejectArrows does not run here: nothing in the game creates it, BtmMain.TempRejectArrows stays unset.)
public class PiecesTests : GameTest
{
	static readonly Factory.Data.Item[] none = new Factory.Data.Item[0];

	// Settings bytes as the readers take them: ints, bools and floats in order.
	static byte[] bytes(params object[] _values)
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		foreach (object value in _values)
		{
			if (value is int) writer.Write((int)value);
			else if (value is bool) writer.Write((bool)value);
			else writer.Write((float)value);
		}
		return stream.ToArray();
	}

	// A device facing a direction: orientation, switch id, tick channel, starts on, no connectors or sticks.
	static byte[] device(eDirection _dir, bool _bOn, params object[] _more)
	{
		List<object> values = new List<object> { (int)_dir, 0, 0, _bOn, false, false, false, false, false, false, false, false };
		values.AddRange(_more);
		return bytes(values.ToArray());
	}

	static T active<T>() where T : Object
	{
		T[] found = Object.FindObjectsOfType<T>();
		return found.Length > 0 ? found[0] : null;
	}

	[Fact]
	public void SlimeFallsThenWalksAndTurnsAtBlocks()
	{
		PlayOnGround(1, 8, new[] { Item(Slot.Slime, 3, 4), Item(Slot.Slime, 2, 6) }, Item(Slot.Stone, 1, 2), Item(Slot.Stone, 1, 6));
		Slime slime = (Slime)ScreenActor(3, 4, BtmLayer.eBtmLayerType.BLT_Player);
		Slime rider = (Slime)ScreenActor(2, 6, BtmLayer.eBtmLayerType.BLT_Player);

		HashSet<int> walked = new HashSet<int>();
		for (int i = 0; i < 500; ++i)
		{
			RunFrames(1);
			if (slime.GlobalLiID - 3 == 1)
			{
				walked.Add(slime.GlobalCoID - 3);
			}
		}
		Assert.True(slime.isAlive);
		Assert.Equal(1, slime.GlobalLiID - 3);
		// It went both ways between the two stones, never into them.
		Assert.Equal(new HashSet<int> { 3, 4, 5 }, walked);

		// The robot pulls the stone the other slime walks on: that slime falls to the floor.
		Press(KeyCode.LeftArrow);
		RunFrames(20);
		while (rider.MoveState != Character.eMoveState.Walking)
		{
			RunFrames(1);
		}
		Press(KeyCode.Space);
		RunFrames(150);
		Assert.Equal(1, Main.MainPlayer.Inventory.Count);
		Assert.Equal(1, rider.GlobalLiID - 3);
	}

	[Fact]
	public void SwitchOpensTheDoorsOfItsIdOnly()
	{
		byte[] square = bytes((int)BtmBlockSwitch.SwitchIconID.Square, (int)eDirection.North, false, false, false, false);
		byte[] moon = bytes((int)BtmBlockSwitch.SwitchIconID.Moon, (int)eDirection.North, false, false, false, false);
		PlayOnGround(4, 8, none,
			Item(Slot.ManualSwitch, 1, 7, bytes((int)BtmBlockSwitch.SwitchIconID.Square, false, false, false, false, false, false, false, false)),
			Item(Slot.DoorBase, 1, 4, square), Item(Slot.DoorItem, 2, 4), Item(Slot.DoorItem, 3, 4),
			Item(Slot.DoorBase, 1, 2, moon), Item(Slot.DoorItem, 2, 2));
		Assert.IsType<BtmBlockDoorItem>(ScreenActor(3, 4));

		// The player clicks the switch (global cell 4, 10): the door of its id gives way, the other stays.
		ClickCell(4, 10);
		RunFrames(10);
		Assert.Null(ScreenActor(2, 4));
		Assert.Null(ScreenActor(3, 4));
		Assert.IsType<BtmBlockDoorItem>(ScreenActor(2, 2));

		ClickCell(4, 10);
		RunFrames(10);
		Assert.IsType<BtmBlockDoorItem>(ScreenActor(2, 4));
		Assert.IsType<BtmBlockDoorItem>(ScreenActor(3, 4));
	}

	[Fact]
	public void BatteryPowersTheElectricDevicesLinkedToIt()
	{
		// Fans wired on their west side: one beside the battery's east connector, one away from it.
		byte[] wiredFan = bytes((int)eDirection.East, 0, 0, true, false, false, true, false, false, false, false, false);
		PlayOnGround(1, 1, none, Item(Slot.Battery, 1, 3, bytes(true, false, 0f, false, false, false, true, false, false, false, false)),
			Item(Slot.Fan, 1, 4, wiredFan), Item(Slot.Fan, 1, 7, wiredFan));
		RunFrames(5);
		BtmBlockFan linked = (BtmBlockFan)ScreenActor(1, 4), away = (BtmBlockFan)ScreenActor(1, 7);
		Assert.Equal(BtmBlockElectric.eElectricState.Charged, linked.ElectricState);
		Assert.Equal(BtmBlockBase.eBlockState.BS_Electrified, linked.State);
		Assert.True(linked.Activated && linked.WindArea.Visible);
		Assert.Equal(BtmBlockElectric.eElectricState.Uncharged, away.ElectricState);
		Assert.False(away.Activated);

		// The robot takes the battery away: the fan stops.
		Press(KeyCode.Space);
		RunFrames(90);
		Assert.Equal(1, Main.MainPlayer.Inventory.Count);
		Assert.Equal(BtmBlockElectric.eElectricState.Uncharged, linked.ElectricState);
		Assert.False(linked.Activated || linked.WindArea.Visible);
	}

	[Fact]
	public void VoidBlocksStopTheRobotBeamAndBlocksAndGlitchDestroysShots()
	{
		PlayOnGround(1, 1, none, Item(Slot.VoidMecanic, 1, 2), Item(Slot.Stone, 2, 2), Item(Slot.Stone, 1, 3),
			Item(Slot.Canon, 1, 4, device(eDirection.East, true, (int)Canon.eMode.Auto)), Item(Slot.Stone, 1, 5), Item(Slot.VoidGlitch, 1, 7));
		ActorBase shot = ScreenActor(1, 5);
		Press(KeyCode.RightArrow, 30);
		RunFrames(10);
		Assert.Equal(4, Main.MainPlayer.GlobalCoID);

		// The beam does not reach past the void; the stone on it stays.
		Press(KeyCode.Space);
		RunFrames(90);
		Assert.Equal(0, Main.MainPlayer.Inventory.Count);
		Assert.Equal(eMaterial.Stone, ScreenActor(1, 3).Material);
		Assert.Equal(eMaterial.Stone, ScreenActor(2, 2).Material);

		// The canon's shot breaks on the glitch void.
		RunFrames(120);
		Assert.False(shot.isAlive);
		Assert.Null(ScreenActor(1, 6));
		Assert.IsType<BtmBlockVoid>(ScreenActor(1, 7));
	}

	[Fact]
	public void FanWindPushesCloudsAlongWhileTheFanWorks()
	{
		PlayOnGround(4, 8, none,
			Item(Slot.Fan, 2, 1, device(eDirection.East, true)), Item(Slot.Cloud, 2, 3),
			Item(Slot.Fan, 3, 1, device(eDirection.East, false)), Item(Slot.Cloud, 3, 3));
		ActorBase blown = ScreenActor(2, 3), still = ScreenActor(3, 3);
		Assert.True(((BtmBlockFan)ScreenActor(2, 1)).WindArea.Visible);

		RunFrames(300);
		// Pushed cell by cell up to the screen's border.
		Assert.Same(blown, ScreenActor(2, 8));
		Assert.Same(still, ScreenActor(3, 3));
	}

	[Fact]
	public void CanonShootsTheBlockInFrontUnderItsShield()
	{
		PlayOnGround(4, 8, none, Item(Slot.Canon, 1, 1, device(eDirection.East, true, (int)Canon.eMode.Auto)), Item(Slot.Stone, 1, 2), Item(Slot.Stone, 2, 2));
		ActorBase stone = ScreenActor(1, 2);
		ActorBase second = ScreenActor(2, 2);

		RunFrames(40);
		Assert.Equal(BtmBlockBase.eBlockState.BS_MagnetGroupFlying, ((BtmBlockBase)stone).State);
		Assert.Same(stone, active<RejectCanonShield>().FollowingActor);

		// It flies to the border. The stone that stood on it has fallen in front of the canon and
		// flies next, under a shield of its own while the first one fades out.
		RunFrames(160);
		Assert.Same(stone, ScreenActor(1, 8));
		Assert.Equal(BtmBlockBase.eBlockState.BS_MagnetGroupFlying, ((BtmBlockBase)second).State);
		Assert.Contains(second, System.Array.ConvertAll(Object.FindObjectsOfType<RejectCanonShield>(), _s => _s.FollowingActor));

		// The shields go once their particles are gone.
		RunFrames(600);
		Assert.Same(second, ScreenActor(1, 7));
		Assert.Null(active<RejectCanonShield>());
	}

	[Fact]
	public void BeamPullsABlockUnderAnAttractShield()
	{
		PlayOnGround(1, 1, none, Item(Slot.Stone, 1, 4));
		ActorBase stone = ScreenActor(1, 4);
		Press(KeyCode.Space);
		RunFrames(10);
		Assert.Same(stone, active<AttractShield>().ActorToFollow);

		RunFrames(90);
		Assert.Same(stone, Main.MainPlayer.Inventory.PeekLastActor());
		Assert.Null(ScreenActor(1, 4));
		Assert.Null(active<AttractShield>());
	}

	[Fact]
	public void MemoryBlockAndKeyTakeNoRoomAndCountAtTheExit()
	{
		PlayOnGround(1, 1, new[] { Item(Slot.Exit, 1, 7) }, Item(Slot.Memory2, 1, 3), Item(Slot.Key, 1, 5));
		BtmAlimentaryStack inventory = Main.MainPlayer.Inventory;
		Assert.False(Level.AllCollectableInInventory());

		// The inventory holds one block, yet both go in.
		Press(KeyCode.Space);
		RunFrames(90);
		Press(KeyCode.Space);
		RunFrames(90);
		Assert.Equal(0, inventory.Count);
		Assert.True(inventory.GetMemoryBlock(1));
		Assert.False(inventory.GetMemoryBlock(0));
		Assert.True(inventory.HasBonusKey());
		Assert.True(Level.AllCollectableInInventory());

		Press(KeyCode.RightArrow, 90);
		RunFrames(90);
		Assert.Equal(BtmLevel.LevelState.Finished, Level.State);
		LevelSave save = BtmGameSave.getCommunityLevel(Level.id);
		Assert.Equal(new bool[] { false, true, false }, save.memoryBlockUnlocks);
	}
}
