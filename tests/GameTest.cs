using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Base of the tests that run the game: the example's assets and game scene (as the start builds
/// them), loaded into a fresh engine, with the input steps the start feeds.
/// </summary>
public abstract class GameTest : EngineTest
{
	protected static readonly string DataFolder = findDataFolder();

	protected GameAssets m_assets;

	protected GameTest()
	{
		startProgram();
	}

	// What a new run of the program starts with: the game's static events empty, no profile picked,
	// the save folder not yet resolved, the assets built and the scenes registered.
	void startProgram()
	{
		foreach (Type type in typeof(BtmMain).Assembly.GetTypes())
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && !field.IsLiteral && !type.ContainsGenericParameters)
				{
					field.SetValue(null, null);
				}
			}
		}
		BtmMain.debugSkipMainMenu = false;
		typeof(BtmGameSave).GetProperty("lastProfile").SetValue(null, -1);
		typeof(GameSaveUtility).GetField("_productFolder", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		m_assets = GameAssets.Create(DataFolder);
		EngineHost.RegisterScene(GameScene.LauncherSceneName, () => GameScene.CreateLauncher(0, m_launchLevel));
		EngineHost.RegisterScene(GameScene.SceneName, () => GameScene.Create(m_assets));
	}

	int m_launchLevel;

	protected BtmMain Main { get { return BtmMain.Instance; } }
	protected BtmLevel Level { get { return BtmMain.Instance.Level; } }

	/// <summary>
	/// Loads the game scene and runs its first frame, as the start does.
	/// </summary>
	protected void StartGame()
	{
		Application.LoadLevel(GameScene.SceneName);
		RunFrames(1);
		// The player's pick on the title screen.
		BtmGameSave.loadProfile(0);
	}

	/// <summary>
	/// Plays a level of the chapter through the game's debug start and waits until it is active.
	/// </summary>
	protected void PlayChapterLevel(int _level)
	{
		m_launchLevel = _level;
		Application.LoadLevel(GameScene.LauncherSceneName);
		RunFrames(30);
	}

	protected void Press(KeyCode _key, int _frames = 1)
	{
		Input.SetKey(_key, true);
		RunFrames(_frames);
		Input.SetKey(_key, false);
		RunFrames(1);
	}

	/// <summary>
	/// Clicks at the centre of a level cell (global line and column), through the game camera.
	/// </summary>
	protected void ClickCell(int _li, int _co, int _button = 0)
	{
		Vector3 screen = Main.MainCamera.m_MainCamera.WorldToScreenPoint(new Vector3(_co + 0.5f, _li + 0.5f, 0f));
		Input.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
		RunFrames(1);
		Input.SetMouseButton(_button, true);
		RunFrames(1);
		Input.SetMouseButton(_button, false);
		RunFrames(2);
	}

	protected string ScreenText()
	{
		return Main.MainCamera.m_MainCamera.ScreenText(1f);
	}

	/// <summary>
	/// Writes a one-screen community level (9 by 5 cells, items on the physics layer unless a
	/// layer is given) with the game's own level writer, and plays it as a community level.
	/// </summary>
	protected FileInfo PlayLevel(LevelGoal _goal, params Factory.Data.Item[] _items)
	{
		return PlayLevel(_goal, new Factory.Data.Layer[] { Layer(BtmLayer.eBtmLayerType.BLT_Physics, _items) });
	}

	protected FileInfo PlayLevel(LevelGoal _goal, Factory.Data.Layer[] _layers)
	{
		Factory.Data.Level data = BtmLevelFactory.ReadFile(new FileInfo(LevelFile(0)));
		data.goal = _goal;
		data.screens = new Factory.Data.Screen[] { new Factory.Data.Screen { li = 0, co = 0, layers = _layers } };
		FileInfo file = new FileInfo(Path.Combine(m_userData, "test level.json"));
		BtmLevelFactory.WriteFile(data, file);
		if (Main == null)
		{
			StartGame();
		}
		Main.LoadLevel(file, BtmLevel.LevelMode.Play, false, LevelContext.CommunityPlay);
		RunFrames(5);
		return file;
	}

	protected static Factory.Data.Layer Layer(BtmLayer.eBtmLayerType _type, params Factory.Data.Item[] _items)
	{
		return new Factory.Data.Layer { type = (int)_type, items = _items };
	}

	protected static Factory.Data.Item Item(BtmBlockPalette.PaletteSlot _slot, int _li, int _co, byte[] _data = null)
	{
		return new Factory.Data.Item { id = _slot, li = _li, co = _co, data = _data };
	}

	protected static string LevelFile(int _level)
	{
		return Path.Combine(DataFolder, GameAssets.ChapterId, "level" + (_level + 1) + ".json");
	}

	static string findDataFolder()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			string data = Path.Combine(dir.FullName, "data");
			if (Directory.Exists(Path.Combine(data, GameAssets.ChapterId)))
			{
				return data;
			}
		}
		throw new DirectoryNotFoundException("data/" + GameAssets.ChapterId);
	}

	/// <summary>
	/// Plays a one-screen level with a row of ground at the bottom (li 0), the robot's spawn at
	/// (_li, _co), _players on the players' layer (slimes, exit) and _blocks on the physics layer.
	/// </summary>
	protected void PlayOnGround(int _li, int _co, Factory.Data.Item[] _players, params Factory.Data.Item[] _blocks)
	{
		System.Collections.Generic.List<Factory.Data.Item> physics = new System.Collections.Generic.List<Factory.Data.Item>(_blocks);
		for (int co = 0; co < 9; ++co)
		{
			physics.Add(Item(BtmBlockPalette.PaletteSlot.Ground, 0, co));
		}
		System.Collections.Generic.List<Factory.Data.Item> players = new System.Collections.Generic.List<Factory.Data.Item>(_players);
		players.Add(Item(BtmBlockPalette.PaletteSlot.PlayerSpawn, _li, _co));
		PlayLevel(LevelGoal.MemoryBlocks, new Factory.Data.Layer[]
		{
			Layer(BtmLayer.eBtmLayerType.BLT_Physics, physics.ToArray()),
			Layer(BtmLayer.eBtmLayerType.BLT_Player, players.ToArray()),
		});
	}

	/// <summary>
	/// The actor on a cell of the screen PlayLevel writes (its cells lie 3 cells in, past the void border).
	/// </summary>
	protected ActorBase ScreenActor(int _li, int _co, BtmLayer.eBtmLayerType _layer = BtmLayer.eBtmLayerType.BLT_Physics)
	{
		return Level.GetActorAt(_layer, _li + 3, _co + 3);
	}

	/// <summary>
	/// Starts the program again in the same user folder (without quitting first): the engine and the
	/// game's static state start over, the files written stay, and the game scene is loaded with
	/// profile 0 picked.
	/// </summary>
	protected void RestartGame()
	{
		EngineHost.Reset();
		startProgram();
		StartGame();
	}
}
