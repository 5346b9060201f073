// Prints a short line on standard output when the game's state changes after a frame: the loaded scene, the
// level BtmMain holds (loaded, its mode, its state) and the menu scenes the game asks for. It only reads state.
using System;
using UnityEngine;

public class Watcher
{
	string m_sceneName = string.Empty;
	BtmLevel m_level;
	BtmLevel.LevelState m_state;
	BtmLevel.LevelMode m_mode;
	bool m_mainMenu;
	bool m_levelEnd;
	bool m_ingameMenu;

	//////////
	public void check()
	{
		if (Application.loadedLevelName != m_sceneName)
		{
			m_sceneName = Application.loadedLevelName;
			print("scene '" + m_sceneName + "' loaded");
		}

		BtmMain main = BtmMain.Instance;
		if (!main)
		{
			return;
		}

		BtmLevel level = main.Level;
		if (level != m_level)
		{
			m_level = level;
			if (level == null)
			{
				print("level unloaded");
				return;
			}
			m_state = level.State;
			m_mode = level.Mode;
			print("level '" + level.id + "' \"" + level.title + "\" loaded, " + m_mode + " mode, " + m_state);
		}
		else if (level != null)
		{
			if (level.Mode != m_mode)
			{
				m_mode = level.Mode;
				print("level '" + level.id + "' in " + m_mode + " mode");
			}
			if (level.State != m_state)
			{
				m_state = level.State;
				print("level '" + level.id + "' " + m_state);
			}
		}

		sceneRequest(main.mainMenuScene, ref m_mainMenu);
		sceneRequest(main.levelEndScene, ref m_levelEnd);
		sceneRequest(main.ingameMenuScene, ref m_ingameMenu);
	}

	//////////
	void sceneRequest(LoadableScene _scene, ref bool _loaded)
	{
		bool loaded = _scene != null && _scene.loaded;
		if (loaded != _loaded)
		{
			_loaded = loaded;
			print("the game " + (loaded ? "loads" : "unloads") + " scene '" + _scene.name + "'");
		}
	}

	//////////
	static void print(string _text)
	{
		Console.Out.WriteLine("[frame " + Time.frameCount + "] " + _text);
		Console.Out.Flush();
	}
}
