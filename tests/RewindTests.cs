using UnityEngine;
using Xunit;
using Slot = BtmBlockPalette.PaletteSlot;

// The robot's rewind key goes back to the state before its last action (a keyframe); retry
// reloads the level as it was loaded. Also the rules it rests on: each rewind goes back one keyframe,
// and the blocks' groups hold again after a rewind.
public class RewindTests : GameTest
{
	ActorBase m_stuck, m_near, m_top;

	// The robot on the right; to its left a stone with another on top (both on a support), and beside
	// them a stone stuck to a stone that stands on a support, itself over nothing.
	void play()
	{
		PlayOnGround(2, 8, new Factory.Data.Item[0],
			Item(Slot.Stone, 1, 4), Item(Slot.Stone, 2, 4), Item(Slot.Stone, 2, 5, new byte[] { 0, 0, 0, 1 }),
			Item(Slot.Stone, 1, 6), Item(Slot.Stone, 2, 6), Item(Slot.Stone, 3, 6));
		m_stuck = ScreenActor(2, 5);
		m_near = ScreenActor(2, 6);
		m_top = ScreenActor(3, 6);
	}

	int robotCo { get { return Main.MainPlayer.GlobalCoID - 3; } }

	void grab()
	{
		Press(KeyCode.Space);
		RunFrames(120);
	}

	void rewind()
	{
		Press(KeyCode.R);
		RunFrames(30);
	}

	void assertAsLoaded()
	{
		Assert.Equal(0, Main.MainPlayer.Inventory.Count);
		Assert.Same(m_near, ScreenActor(2, 6));
		Assert.Same(m_top, ScreenActor(3, 6));
		Assert.Same(m_stuck, ScreenActor(2, 5));
	}

	[Fact]
	public void RewindKeyUndoesTheLastAction()
	{
		play();
		// The beam takes the near stone; the one on top falls into its cell.
		grab();
		Assert.Same(m_near, Main.MainPlayer.Inventory.PeekLastActor());
		Assert.Same(m_top, ScreenActor(2, 6));

		rewind();
		assertAsLoaded();
		Assert.True(((BtmBlockBase)m_top).Standing);

		// The level goes on from there, its groups whole again: the stuck stone still holds.
		grab();
		Assert.Same(m_near, Main.MainPlayer.Inventory.PeekLastActor());
		Assert.Same(m_top, ScreenActor(2, 6));
		Assert.Same(m_stuck, ScreenActor(2, 5));
	}

	[Fact]
	public void EachRewindGoesBackOneKeyframe()
	{
		play();
		Press(KeyCode.LeftArrow);
		RunFrames(30);
		grab();
		Assert.Equal(7, robotCo);
		Assert.Equal(1, Main.MainPlayer.Inventory.Count);

		rewind();
		Assert.Equal(7, robotCo);
		assertAsLoaded();

		rewind();
		Assert.Equal(8, robotCo);

		// No keyframe is left: a third rewind changes nothing.
		rewind();
		Assert.Equal(8, robotCo);
		assertAsLoaded();
	}

	[Fact]
	public void RetryReloadsTheLevelAsLoaded()
	{
		play();
		BtmLevel played = Level;
		Press(KeyCode.LeftArrow);
		RunFrames(30);
		grab();

		// What the in-game menu's retry calls.
		Main.retry();
		RunFrames(10);
		Assert.NotSame(played, Level);
		Assert.Equal(BtmLevel.LevelState.Active, Level.State);
		Assert.Equal(8, robotCo);
		Assert.Equal(0, Main.MainPlayer.Inventory.Count);
		Assert.Equal(eMaterial.Stone, ScreenActor(3, 6).Material);

		// The old keyframes went with the old level.
		rewind();
		Assert.Equal(8, robotCo);
	}
}
