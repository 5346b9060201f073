using UnityEngine;
using Xunit;
using Slot = BtmBlockPalette.PaletteSlot;

// The rules the pieces rest on: blocks fall unless held, stuck blocks (their stick flags) move and
// hold as one group; the inventory's size limits the beam, and a block is only put back into a free cell.
public class BlockRulesTests : GameTest
{
	static readonly Factory.Data.Item[] none = new Factory.Data.Item[0];
	// Stick flags N, S, E, W.
	static readonly byte[] stickE = { 0, 0, 1, 0 }, stickW = { 0, 0, 0, 1 };

	[Fact]
	public void BlocksFallUnlessHeldAndStuckBlocksMoveAsOne()
	{
		PlayOnGround(4, 4, none,
			// A pair stuck together in the air.
			Item(Slot.Stone, 3, 1, stickE), Item(Slot.Stone, 3, 2),
			// A stone on another, one stuck to its side over nothing, and one beside that, not stuck.
			Item(Slot.Stone, 1, 4), Item(Slot.Stone, 2, 4), Item(Slot.Stone, 2, 5, stickW), Item(Slot.Stone, 2, 6),
			// A stone stuck to a static block in the air.
			Item(Slot.Ground, 3, 7), Item(Slot.Stone, 3, 8, stickW));
		BtmBlockBase left = (BtmBlockBase)ScreenActor(3, 1), right = (BtmBlockBase)ScreenActor(3, 2);
		Assert.Same(left.Group, right.Group);

		for (int i = 0; i < 120; ++i)
		{
			RunFrames(1);
			Assert.Equal(left.y, right.y);
		}
		Assert.Same(left, ScreenActor(1, 1));
		Assert.Same(right, ScreenActor(1, 2));
		Assert.True(left.Standing && right.Standing);

		Assert.Equal(eMaterial.Stone, ScreenActor(2, 5).Material);
		Assert.Null(ScreenActor(2, 6));
		Assert.Equal(eMaterial.Stone, ScreenActor(1, 6).Material);
		Assert.Equal(eMaterial.Stone, ScreenActor(3, 8).Material);
		Assert.True(((BtmBlockBase)ScreenActor(3, 8)).Group.StaticGroup);
	}

	[Fact]
	public void FullInventoryRefusesTheBeamAndDropsNeedAFreeCell()
	{
		PlayOnGround(1, 2, none, Item(Slot.Ground, 1, 1), Item(Slot.Stone, 1, 4), Item(Slot.Stone, 1, 5));
		Psychobot robot = Main.MainPlayer;
		// The level file's inventory size.
		Assert.Equal(1, robot.MaxItemInInventory);

		Press(KeyCode.Space);
		RunFrames(90);
		Assert.Equal(1, robot.Inventory.Count);
		Assert.True(robot.Inventory.IsFull());

		// Full: the next stone stays where it is.
		ActorBase next = ScreenActor(1, 5);
		Press(KeyCode.Space);
		RunFrames(90);
		Assert.Equal(1, robot.Inventory.Count);
		Assert.Same(next, ScreenActor(1, 5));

		// Blocked on the left, the robot only turns; the ground there refuses the drop.
		Press(KeyCode.LeftArrow);
		RunFrames(30);
		Assert.Equal(5, robot.GlobalCoID);
		Press(KeyCode.LeftControl);
		RunFrames(30);
		Assert.Equal(1, robot.Inventory.Count);

		// One cell right, facing the free cell: the stone goes back there.
		ActorBase taken = robot.Inventory.PeekLastActor();
		Press(KeyCode.RightArrow);
		RunFrames(30);
		Press(KeyCode.LeftControl);
		RunFrames(60);
		Assert.Equal(0, robot.Inventory.Count);
		Assert.Same(taken, ScreenActor(1, 4));
		Assert.True(((BtmBlockBase)taken).Standing);
	}
}
