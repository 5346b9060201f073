using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Slot = BtmBlockPalette.PaletteSlot;
using L = BtmLayer.eBtmLayerType;

// The level editor of a community level, driven by the mouse and keys as a player does. A new level has
// one medium screen (11 by 7 playable cells behind a void border of 3): global cells li 3..9, co 3..13.
public class EditorTests : GameTest
{
	FileInfo m_file;

	void newLevel()
	{
		StartGame();
		m_file = new FileInfo(Path.Combine(m_userData, "new level.json"));
		Main.CreateNewLevel(BtmLevel.LevelType.Community, m_file, "My level");
		RunFrames(2);
	}

	// Holds the left button from one cell to another along a line, as a player paints.
	void drag(int _li, int _co0, int _co1)
	{
		for (int co = _co0; co <= _co1; ++co)
		{
			Vector3 screen = Main.MainCamera.m_MainCamera.WorldToScreenPoint(new Vector3(co + 0.5f, _li + 0.5f, 0f));
			Input.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
			Input.SetMouseButton(0, true);
			RunFrames(1);
		}
		Input.SetMouseButton(0, false);
		RunFrames(2);
	}

	// What the level file holds: the items of all its screens.
	Factory.Data.Item[] saved()
	{
		return BtmLevelFactory.ReadFile(m_file).screens.SelectMany(_s => _s.layers.SelectMany(_l => _l.items)).ToArray();
	}

	Slot? slotAt(L _layer, int _li, int _co)
	{
		ActorBase actor = Level.GetActorAt(_layer, _li, _co);
		return actor != null ? (Slot?)actor.ID : null;
	}

	// The blocks the scene holds on a cell, whether the level holds them or not.
	static int blocksOn(int _li, int _co)
	{
		return Object.FindObjectsOfType<BtmBlockBase>().Count(_a => _a.transform.position == new Vector3(_co + 0.5f, _li + 0.5f, _a.transform.position.z));
	}

	[Fact]
	public void PlacesAndDeletesWritesTheFileAndTogglesTestAndPlay()
	{
		newLevel();
		Assert.True(m_file.Exists);

		drag(3, 3, 13);             // a ground row, painted (the first actor of the first page)
		Press(KeyCode.Alpha2);      // stone
		ClickCell(4, 8);
		Press(KeyCode.E);           // second page: player spawn, exit
		Press(KeyCode.Alpha1);
		ClickCell(4, 4);
		Press(KeyCode.Alpha2);
		ClickCell(4, 12);
		ClickCell(3, 13, 1);        // right button: deleted

		Factory.Data.Item[] items = saved();
		Assert.Equal(10, items.Count(_i => _i.id == Slot.Ground && _i.li == 0));
		Assert.DoesNotContain(items, _i => _i.id == Slot.Ground && _i.co == 10);
		Assert.Contains(items, _i => _i.id == Slot.Stone && _i.li == 1 && _i.co == 5);
		Assert.Contains(items, _i => _i.id == Slot.PlayerSpawn && _i.li == 1 && _i.co == 1);
		Assert.Contains(items, _i => _i.id == Slot.Exit && _i.li == 1 && _i.co == 9);

		// Test: the robot starts on the spawn and pulls the stone into its inventory.
		Press(KeyCode.F5);
		RunFrames(5);
		Assert.Equal(BtmLevel.LevelMode.Test, Level.Mode);
		Assert.False(Level.IsInEditMode());
		Assert.Equal(BtmLevel.LevelState.Active, Level.State);
		Assert.Equal(4, Main.MainPlayer.GlobalLiID);
		Assert.Equal(4, Main.MainPlayer.GlobalCoID);
		Press(KeyCode.RightArrow, 18);
		RunFrames(10);
		Press(KeyCode.Space);
		RunFrames(60);
		Assert.Null(slotAt(L.BLT_Physics, 4, 8));

		// Back in edit mode the edited level is back, stone included.
		Press(KeyCode.Tab);
		RunFrames(5);
		Assert.True(Level.IsInEditMode());
		Assert.Equal(Slot.Stone, slotAt(L.BLT_Physics, 4, 8));
		Assert.Equal(Slot.PlayerSpawn, slotAt(L.BLT_Player, 4, 4));

		Press(KeyCode.F6);
		RunFrames(5);
		Assert.Equal(BtmLevel.LevelMode.Play, Level.Mode);
		Assert.Equal(BtmLevel.LevelState.Active, Level.State);
		Press(KeyCode.F6);
		RunFrames(5);
		Assert.True(Level.IsInEditMode());
	}

	[Fact]
	public void PickTweakMinimapAndBackgroundShift()
	{
		newLevel();
		Press(KeyCode.Q);           // pages wrap around: 0 -> 5 -> 4 -> 3
		Press(KeyCode.Q);
		Press(KeyCode.Q);
		Press(KeyCode.Alpha5);      // portal
		ClickCell(5, 4);

		// Tweak: the arrows change the portal's channel.
		Press(KeyCode.T);
		ClickCell(5, 4);
		Press(KeyCode.RightArrow);
		Press(KeyCode.RightArrow);
		Press(KeyCode.T);
		Assert.Equal(2, ((Portal)Level.GetActorAt(L.BLT_Player, 5, 4)).Channel);

		// Pick: the next portals are copies of the tweaked one.
		Press(KeyCode.P);
		ClickCell(5, 4);
		ClickCell(5, 8);
		Assert.Equal(2, ((Portal)Level.GetActorAt(L.BLT_Player, 5, 8)).Channel);

		// Minimap: a click beside the screen makes one there (screens are 17 cells wide with their border), a
		// click on it goes there.
		Press(KeyCode.M);
		Assert.True(Level.editor.MinimapVisible);
		ClickCell(6, 17 + 8);
		Assert.NotNull(Level.GetScreenAt(0, 1));
		ClickCell(6, 17 + 8);
		Assert.False(Level.editor.MinimapVisible);
		Assert.Equal(1, Level.CurrentScreen.ID.x);
		ClickCell(6, 17 + 6);
		Assert.Equal(2, ((Portal)Level.GetActorAt(L.BLT_Player, 6, 23)).Channel);

		// Background: the next sub-skin; the level is rebuilt from its file, which keeps it and the edits.
		Press(KeyCode.B);
		RunFrames(3);
		Assert.Equal(1, Level.SubSkinID);
		Factory.Data.Level data = BtmLevelFactory.ReadFile(m_file);
		Assert.Equal(1, data.subGroundSkin);
		Assert.Equal(2, data.screens.Length);
		Assert.Equal(3, saved().Count(_i => _i.id == Slot.Portal));
		Assert.Equal(2, ((Portal)Level.GetActorAt(L.BLT_Player, 6, 23)).Channel);
		Assert.Equal(1, Level.CurrentScreen.ID.x);
	}

	[Fact]
	public void OccupiedCellsAreRefusedOneSpawnIsKeptAndEmptyDeletesDoNothing()
	{
		newLevel();
		ClickCell(3, 3);
		ClickCell(3, 3);            // occupied: refused
		Assert.Equal(1, blocksOn(3, 3));
		Press(KeyCode.E);
		Press(KeyCode.Alpha1);
		ClickCell(3, 3);            // a spawn needs a free physics cell
		Assert.Null(slotAt(L.BLT_Player, 3, 3));
		ClickCell(4, 4);
		ClickCell(4, 6);            // a second spawn replaces the first
		Assert.Null(slotAt(L.BLT_Player, 4, 4));
		Assert.Equal(Slot.PlayerSpawn, slotAt(L.BLT_Player, 4, 6));
		Assert.Equal(1, Level.PlayerSpawnCount());

		ClickCell(5, 5, 1);         // nothing there
		ClickCell(2, 5, 1);         // the void border is not the level's content
		Assert.IsType<BtmBlockVoid>(Level.GetActorAt(L.BLT_Physics, 2, 5));

		Factory.Data.Item[] items = saved();
		Assert.Single(items, _i => _i.id == Slot.Ground);
		Assert.Single(items, _i => _i.id == Slot.PlayerSpawn);
		Assert.Equal(Slot.Ground, slotAt(L.BLT_Physics, 3, 3));
	}
}
