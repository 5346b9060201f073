/*
 * Levels are written from the chapter's first level file with a new goal and one screen by the
 * game's own writer, then loaded through BtmMain in a play, test, edit or publishing-check
 * context. The play tests read the result from the level state and the community saves; the check
 * tests build the community menu by hand and read its validation page's error label and the
 * level's mode.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Slot = BtmBlockPalette.PaletteSlot;
using L = BtmLayer.eBtmLayerType;

// A community level file played, finished and kept with the community saves. Then the publishing
// check, shown on the community menu's validation page.
public class CommunityLevelTests : GameTest
{
	// A ground row, and the slots given along the row above it (each on the layer its actor lives on).
	static Factory.Data.Layer[] level(params Slot[] _slots)
	{
		Factory.Data.Item[] ground = Enumerable.Range(0, 9).Select(_co => Item(Slot.Ground, 0, _co)).ToArray();
		// Slot i goes to column 1 + 2i, so slots stand a free cell apart: three slots give columns
		// 1, 3 and 5. Both layers build the same items and keep only those whose actor LayerOf
		// puts on that layer, so a slot of any other layer is dropped.
		return new Factory.Data.Layer[]
		{
			Layer(L.BLT_Physics, ground.Concat(_slots.Select((_s, _i) => Item(_s, 1, 1 + 2 * _i)).Where(_i => ActorPrefabs.LayerOf(_i.id) == L.BLT_Physics)).ToArray()),
			Layer(L.BLT_Player, _slots.Select((_s, _i) => Item(_s, 1, 1 + 2 * _i)).Where(_i => ActorPrefabs.LayerOf(_i.id) == L.BLT_Player).ToArray()),
		};
	}

	FileInfo writeLevel(string _name, LevelGoal _goal, params Slot[] _slots)
	{
		// The first chapter level is the template: its other fields carry over, and only the goal
		// and screens are replaced.
		Factory.Data.Level data = BtmLevelFactory.ReadFile(new FileInfo(LevelFile(0)));
		data.goal = _goal;
		data.screens = new Factory.Data.Screen[] { new Factory.Data.Screen { li = 0, co = 0, layers = level(_slots) } };
		// The file name without its extension is the name the community save records use, as the
		// lookups of "test level" and "edited" show.
		FileInfo file = new FileInfo(Path.Combine(m_userData, _name + ".json"));
		BtmLevelFactory.WriteFile(data, file);
		return file;
	}

	// The robot walks from its spawn to the exit two cells to its right.
	void walkToTheExit()
	{
		// Forty frames held and ninety more are enough to cover the two cells and let the exit
		// finish the level.
		Press(KeyCode.RightArrow, 40);
		RunFrames(90);
	}

	// The in-game community menu as its scene holds it: made inactive, its fields set, then woken.
	MenuPageCommunityValidation buildCommunityMenu()
	{
		GameObject root = new GameObject("community menu");
		// Kept inactive while components are added, so their Awake and OnEnable run only at
		// SetActive(true), after every field below is set.
		root.SetActive(false);
		root.AddComponent<UICamera>();
		CommunityMenu menu = root.AddComponent<CommunityMenu>();
		menu.isInMainMenu = false;
		menu.pagesRoot = child(root, "pages").transform;
		menu.background = child(root, "background");
		GameObject pageObject = child(menu.pagesRoot.gameObject, "validation");
		MenuPageCommunityValidation page = pageObject.AddComponent<MenuPageCommunityValidation>();
		page.labelErrors = child(pageObject, "errors").AddComponent<UILabel>();
		page.buttonOK = child(pageObject, "ok").AddComponent<UIButton>();
		menu.pageValidation = page;
		root.SetActive(true);
		return page;
	}

	static GameObject child(GameObject _parent, string _name)
	{
		GameObject gameObject = new GameObject(_name);
		gameObject.transform.parent = _parent.transform;
		return gameObject;
	}

	[Fact]
	public void CommunityLevelIsPlayedToItsExitAndSaved()
	{
		// Loading the file in CommunityPlay already records the level as Played, before any move.
		PlayLevel(LevelGoal.None, level(Slot.PlayerSpawn, Slot.Exit));
		Assert.Equal(BtmLevel.LevelState.Active, Level.State);
		Assert.Equal(LevelState.Played, BtmGameSave.getCommunityLevel("test level").state);

		walkToTheExit();

		Assert.Equal(BtmLevel.LevelState.Finished, Level.State);
		// As the next start reads the save file.
		BtmGameSave.load(Main.GameplayTable.m_defaultChapters, Main.GameplayTable.achievements);
		Assert.Equal(LevelState.ExitReached, BtmGameSave.getCommunityLevel("test level").state);
	}

	[Fact]
	public void ReplayKeepsTheExitAndEditorRunsAreNotSaved()
	{
		FileInfo file = PlayLevel(LevelGoal.None, level(Slot.PlayerSpawn, Slot.Exit));
		walkToTheExit();
		// Loading the finished level again keeps ExitReached rather than writing Played over it.
		Main.LoadLevel(file, BtmLevel.LevelMode.Play, false, LevelContext.CommunityPlay);
		RunFrames(5);
		Assert.Equal(LevelState.ExitReached, BtmGameSave.getCommunityLevel("test level").state);

		FileInfo edited = writeLevel("edited", LevelGoal.None, Slot.PlayerSpawn, Slot.Exit);
		// A test run from the editor in EditorCreate finishes the level but adds no community
		// record.
		Main.LoadLevel(edited, BtmLevel.LevelMode.Test, false, LevelContext.EditorCreate);
		RunFrames(5);
		walkToTheExit();
		Assert.Equal(BtmLevel.LevelState.Finished, Level.State);
		Assert.Null(BtmGameSave.getCommunityLevel("edited"));
	}

	[Fact]
	public void PublishingWithoutASpawnListsTheErrorThenGoesBackToEditing()
	{
		StartGame();
		MenuPageCommunityValidation page = buildCommunityMenu();
		FileInfo file = writeLevel("to publish", LevelGoal.None, Slot.Exit);

		// What the publish button of the level page does.
		Main.forceLoadLevel(file, BtmLevel.LevelMode.Play, LevelContext.EditorValidateForPublishing);
		RunFrames(10);

		// Without a spawn only this one message is shown.
		Assert.Equal("No start spawn point found! Please add one.", page.labelErrors.text);
		Assert.True(page.gameObject.activeInHierarchy);
		// A failed check puts the level back in edit mode and turns the context back to
		// EditorCreate.
		Assert.True(Level.IsInEditMode());
		Assert.Equal(LevelContext.EditorCreate, Level.Context);

		// Closing the page gives input back to the game, since its listener leaves the stack.
		Assert.True(UICamera.Click(page.buttonOK.gameObject));
		RunFrames(3);
		Assert.False(page.gameObject.activeInHierarchy);
		Assert.Equal(InputListenerType.Game, Manager.input.ListenerType);
		Assert.True(Level.IsInEditMode());
		// The editor still holds the file that was checked.
		Assert.Equal(file.FullName, Level.file.community.FullName);
	}

	// Publishing wants a spawn, an exit, what the goal names and nothing another goal names, and portals in
	// pairs; testing from the editor only wants the spawn.
	[Theory]
	[InlineData(LevelContext.EditorValidateForPublishing, LevelGoal.None, new[] { "No exit portal" }, new[] { Slot.PlayerSpawn })]
	[InlineData(LevelContext.EditorValidateForPublishing, LevelGoal.MemoryBlocks, new[] { "Memory Block no 2/3", "Memory Block no 3/3" }, new[] { Slot.PlayerSpawn, Slot.Exit, Slot.Memory1 })]
	[InlineData(LevelContext.EditorValidateForPublishing, LevelGoal.BonusKey, new[] { "NO Key Block" }, new[] { Slot.PlayerSpawn, Slot.Exit })]
	[InlineData(LevelContext.EditorValidateForPublishing, LevelGoal.BigMama, new[] { "NO Big Mama" }, new[] { Slot.PlayerSpawn, Slot.Exit })]
	[InlineData(LevelContext.EditorValidateForPublishing, LevelGoal.None, new[] { "Memory Blocks were found", "a Key Block was found" }, new[] { Slot.PlayerSpawn, Slot.Exit, Slot.Memory2, Slot.Key })]
	[InlineData(LevelContext.EditorValidateForPublishing, LevelGoal.None, new[] { "has no linked portal" }, new[] { Slot.PlayerSpawn, Slot.Exit, Slot.Portal })]
	[InlineData(LevelContext.EditorValidateForPublishing, LevelGoal.None, new string[0], new[] { Slot.PlayerSpawn, Slot.Exit, Slot.Portal, Slot.Portal })]
	[InlineData(LevelContext.EditorCreate, LevelGoal.BonusKey, new[] { "No start spawn point" }, new Slot[0])]
	public void IntegrityCheckListsWhatIsMissing(LevelContext _context, LevelGoal _goal, string[] _errors, Slot[] _slots)
	{
		StartGame();
		MenuPageCommunityValidation page = buildCommunityMenu();
		FileInfo file = writeLevel("checked", _goal, _slots);
		// This row tests from the editor with F5, which checks only the spawn; the other rows go
		// straight to the publishing check.
		if (_context == LevelContext.EditorCreate)
		{
			// F5 in the editor.
			Main.LoadLevel(file, BtmLevel.LevelMode.Edit, false, _context);
			RunFrames(2);
			Press(KeyCode.F5);
		}
		else
		{
			Main.forceLoadLevel(file, BtmLevel.LevelMode.Play, _context);
		}
		RunFrames(10);

		// Null text counts as no errors, and empty lines are dropped, so "A\n\nB\n" gives two
		// lines; the count must match exactly, so an extra error fails the row.
		string[] lines = page.labelErrors.text == null ? new string[0] : page.labelErrors.text.Split('\n').Where(_l => _l.Length > 0).ToArray();
		Assert.Equal(_errors.Length, lines.Length);
		foreach (string error in _errors)
		{
			Assert.Contains(lines, _l => _l.Contains(error));
		}
		// Any error sends the level back to edit mode; a clean check, as with two portals, leaves
		// it playing.
		Assert.Equal(_errors.Length > 0, Level.IsInEditMode());
	}
}
