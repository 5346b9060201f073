// The start program: does Unity's part for the game's code and no more. It builds the assets (GameAssets),
// registers the game scene (GameScene) with the engine stand-in, loads it, then runs frames at 60 per second
// of game time, fed with input read from standard input, one step a line, and quits like Unity when the input
// ends (OnApplicationQuit, which saves).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	public const float FrameTime = 1f / 60f;

	const string kUsage =
		"usage: Example [--userdata DIR] [--chapter C --level L | --community FILE | --new FILE --title T]\n" +
		"steps on standard input, one a line:\n" +
		"  <KeyCode> [frames]                       hold a key that many frames (default 1), then release it\n" +
		"  mouse X Y [click|rightclick|down|up]     move the pointer (pixels, origin bottom left), press or release\n" +
		"  wait N                                   run N frames\n" +
		"  screen                                   print the text picture of the game camera's view\n" +
		"  next                                     what the level end screen's Next button does\n" +
		"  retry                                    what the in-game menu's retry does\n" +
		"  screenshot                               what the editor's screenshot button does";

	static Watcher s_watcher;

	//////////
	public static int Main(string[] _args)
	{
		string userData = null, community = null, newFile = null, title = null;
		int chapter = -1, level = 0;
		try
		{
			for (int i = 0; i < _args.Length; ++i)
			{
				string name = _args[i];
				if (name == "--help" || name == "-h")
				{
					Console.Out.WriteLine(kUsage);
					return 0;
				}
				if (i + 1 >= _args.Length)
					throw new ArgumentException("missing value after " + name);
				string value = _args[++i];
				switch (name)
				{
					case "--userdata": userData = value; break;
					case "--chapter": chapter = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "--level": level = int.Parse(value, CultureInfo.InvariantCulture); break;
					case "--community": community = value; break;
					case "--new": newFile = value; break;
					case "--title": title = value; break;
					default: throw new ArgumentException("unknown option " + name);
				}
			}
			if (newFile != null && title == null)
				throw new ArgumentException("--new needs --title");
		}
		catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
		{
			Console.Error.WriteLine(e.Message);
			Console.Error.WriteLine(kUsage);
			return 2;
		}

		if (userData != null)
			Application.persistentDataPath = Path.GetFullPath(userData);

		// Unity's part: the assets the scene points at, and the scenes registered by name. The launcher scene
		// holds only the game's own debug start (DebugLaunchLevelSkipMenu), which loads the game scene itself.
		GameAssets assets = GameAssets.Create(Path.Combine(AppContext.BaseDirectory, "data"));
		int launchChapter = chapter, launchLevel = level;
		EngineHost.RegisterScene(GameScene.LauncherSceneName, () => GameScene.CreateLauncher(launchChapter, launchLevel));
		EngineHost.RegisterScene(GameScene.SceneName, () => GameScene.Create(assets));

		s_watcher = new Watcher();
		if (chapter >= 0)
		{
			Application.LoadLevel(GameScene.LauncherSceneName);
		}
		else
		{
			Application.LoadLevel(GameScene.SceneName);
			// BtmMain starts on the first frame; then the level is opened as the community menu would.
			runFrames(1);
			try
			{
				// The player's pick on the title screen (a menu scene this start does not build): the last profile.
				BtmGameSave.loadProfile(BtmGameSave.lastProfile == -1 ? 0 : BtmGameSave.lastProfile);
				if (community != null)
					BtmMain.Instance.LoadLevel(new FileInfo(Path.GetFullPath(community)), BtmLevel.LevelMode.Play, false, LevelContext.CommunityPlay);
				else if (newFile != null)
					BtmMain.Instance.CreateNewLevel(BtmLevel.LevelType.Community, new FileInfo(Path.GetFullPath(newFile)), title);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		string line;
		int lineNumber = 0;
		while ((line = Console.In.ReadLine()) != null)
		{
			++lineNumber;
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			string error = step(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
			if (error != null)
				Console.Error.WriteLine("line " + lineNumber + ": " + error + " (" + line + ")");
		}

		// End of input: Unity quits, and OnApplicationQuit saves.
		EngineHost.Quit();
		Console.Out.WriteLine("[frame " + Time.frameCount + "] quit");
		return 0;
	}

	//////////
	// One step of input; returns an error text for a line it does not understand.
	static string step(string[] _words)
	{
		int count;
		string name = _words[0].ToLowerInvariant();
		// The menu buttons these steps stand for only exist while a level is loaded.
		if ((name == "next" || name == "retry" || name == "screenshot") && (!BtmMain.Instance || BtmMain.Instance.Level == null))
			return "no level loaded";
		switch (name)
		{
			case "wait":
				if (_words.Length != 2 || !int.TryParse(_words[1], out count) || count < 0)
					return "wait needs a frame count";
				runFrames(count);
				return null;

			case "screen":
				printScreen();
				return null;

			case "next":
				// What the level end screen's Next button (a menu scene this start does not build) asks of
				// BtmMain: the next level of the chapter, then, once it is active, the fade uncovers it and
				// the level end scene is unloaded.
				BtmMain.Instance.LoadNextChapterLevel();
				runFrames(3);
				if (BtmMain.Instance.Level != null)
				{
					BtmMain.Instance.LevelFadeOut(false);
					BtmMain.Instance.unloadLevelEndMenu();
				}
				return null;

			case "retry":
				// What the in-game menu's retry asks of BtmMain.
				BtmMain.Instance.retry();
				return null;

			case "screenshot":
				// What the editor's screenshot button (EditorButtonTakeScreenshot) does.
				Manager.screenshot.TakeLevelScreenshot();
				return null;

			case "mouse":
				return mouse(_words);
		}

		KeyCode key;
		if (!Enum.TryParse(_words[0], true, out key) || !Enum.IsDefined(typeof(KeyCode), key) || _words.Length > 2)
			return "unknown step";
		count = 1;
		if (_words.Length == 2 && (!int.TryParse(_words[1], out count) || count < 1))
			return "the frame count must be 1 or more";
		// Held that many frames, then released for one frame so that the release is seen.
		Input.SetKey(key, true);
		runFrames(count);
		Input.SetKey(key, false);
		runFrames(1);
		return null;
	}

	//////////
	static string mouse(string[] _words)
	{
		float x, y;
		if (_words.Length < 3 || _words.Length > 4
			|| !float.TryParse(_words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
			|| !float.TryParse(_words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			return "mouse needs X and Y";
		Input.SetMousePosition(new Vector3(x, y, 0f));
		string action = _words.Length == 4 ? _words[3].ToLowerInvariant() : "move";
		switch (action)
		{
			case "move":
				runFrames(1);
				return null;
			case "down":
				Input.SetMouseButton(0, true);
				runFrames(1);
				return null;
			case "up":
				Input.SetMouseButton(0, false);
				runFrames(1);
				return null;
			case "click":
			case "rightclick":
				int button = action == "click" ? 0 : 1;
				Input.SetMouseButton(button, true);
				runFrames(1);
				Input.SetMouseButton(button, false);
				runFrames(1);
				return null;
		}
		return "unknown mouse action";
	}

	//////////
	static void runFrames(int _count)
	{
		for (int i = 0; i < _count; ++i)
		{
			EngineHost.RunFrame(FrameTime);
			s_watcher.check();
		}
	}

	//////////
	static void printScreen()
	{
		BtmMain main = BtmMain.Instance;
		Camera camera = main != null && main.MainCamera != null ? main.MainCamera.m_MainCamera : null;
		if (camera == null)
		{
			Console.Out.WriteLine("[frame " + Time.frameCount + "] no game camera");
			return;
		}
		Console.Out.WriteLine("[frame " + Time.frameCount + "] screen");
		Console.Out.Write(camera.ScreenText(1f));
		Console.Out.Flush();
	}
}
