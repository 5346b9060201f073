using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

/// <summary>
/// Reads a level into a BtmLevel, from a BakedLevel's data (game levels) or from a community level
/// file, and writes a BtmLevel back to its community file. The file is Factory.Data.Level as JSON:
/// the level header, then screens -> layers -> items (palette slot id, cell relative to the
/// playable area of the screen, settings bytes as base64 written by the class's reader).
/// </summary>
public static class BtmLevelFactory
{
	/// <summary>
	/// Items are stored relative to the playable area (see BtmLayer.Load), which is version 1.
	/// </summary>
	public const int FileVersion = 1;

	private static readonly JsonSerializerSettings s_jsonSettings = new JsonSerializerSettings
	{
		Formatting = Formatting.Indented,
		NullValueHandling = NullValueHandling.Ignore,
		Converters = new List<JsonConverter> { new StringEnumConverter() },
	};

	//////////
	public static void LoadLevel(BtmLevel _level, LevelFile _file)
	{
		Factory.Data.Level data;
		if (_file.package)
		{
			data = _file.package.data;
		}
		else if (_file.community != null)
		{
			data = ReadFile(_file.community);
		}
		else
		{
			throw new ArgumentException("LevelFile must have either a package or a community file set.", "_file");
		}

		if (data == null)
		{
			throw new InvalidDataException("No level data in " + _file.logName);
		}

		_level.file = _file;
		_level.Load(data);
	}

	//////////
	public static Factory.Data.Level ReadFile(FileInfo _file)
	{
		_file.Refresh();
		if (!_file.Exists)
		{
			throw new FileNotFoundException("Level file not found", _file.FullName);
		}
		return JsonConvert.DeserializeObject<Factory.Data.Level>(File.ReadAllText(_file.FullName), s_jsonSettings);
	}

	//////////
	public static void WriteFile(Factory.Data.Level _data, FileInfo _file)
	{
		if (_file.Directory != null && !_file.Directory.Exists)
		{
			_file.Directory.Create();
		}
		// Written beside and then moved over the old file, so a failed write never leaves half a level.
		string tmp = _file.FullName + ".tmp";
		File.WriteAllText(tmp, JsonConvert.SerializeObject(_data, s_jsonSettings));
		File.Move(tmp, _file.FullName, true);
		_file.Refresh();
	}

	//////////
	/// <summary>
	/// Writes the level to its community file; game package levels are never written.
	/// </summary>
	public static bool SaveLevel(BtmLevel _level)
	{
		if (_level == null || _level.Type != BtmLevel.LevelType.Community || _level.file.community == null)
		{
			return false;
		}
		SaveLevel(_level, _level.file.community);
		return true;
	}

	//////////
	public static void SaveLevel(BtmLevel _level, FileInfo _file)
	{
		WriteFile(CreateData(_level), _file);
	}

	//////////
	/// <summary>
	/// The level as stored data: its header, and every screen that is not an untouched editor
	/// screen with the actors its layers must save.
	/// </summary>
	public static Factory.Data.Level CreateData(BtmLevel _level)
	{
		Factory.Data.Level data = new Factory.Data.Level();
		data.workshopId = _level.workshopId;
		data.title = _level.title;
		data.description = _level.description;
		data.goal = _level.goal;
		data.customBackgroundMusicID = _level.CustomBackgroundMusicID;
		data.screenw = _level.ScreenWforSave;
		data.screenh = _level.ScreenHforSave;
		data.voidw = _level.ScreenVoidWidthForSave;
		data.voidh = _level.ScreenVoidHeightForSave;
		data.groundSkin = _level.GroundSkin;
		data.subGroundSkin = _level.SubSkinID;
		BtmLevelScreen current = _level.CurrentScreen;
		data.editScrLi = current != null ? current.ID.y : -1;
		data.editScrCo = current != null ? current.ID.x : -1;
		data.inventorySize = _level.InventoryMaxSizeInGame;
		data.movePar = _level.MovePar;
		data.version = FileVersion;

		List<Factory.Data.Screen> screens = new List<Factory.Data.Screen>();
		for (int li = 0; li < 100; ++li)
		{
			for (int co = 0; co < 100; ++co)
			{
				BtmLevelScreen screen = _level.GetScreenAt(li, co);
				if (screen != null)
				{
					Factory.Data.Screen screenData = _createScreenData(_level, screen);
					if (screenData != null)
					{
						screens.Add(screenData);
					}
				}
			}
		}
		data.screens = screens.ToArray();
		return data;
	}

	//////////
	private static Factory.Data.Screen _createScreenData(BtmLevel _level, BtmLevelScreen _screen)
	{
		List<Factory.Data.Layer> layers = new List<Factory.Data.Layer>(BtmLayer.NumLayer);
		for (int type = 0; type < BtmLayer.NumLayer; ++type)
		{
			BtmLayer layer = _screen.GetLayer((BtmLayer.eBtmLayerType)type);
			if (layer == null || !layer.RequireSave)
			{
				continue;
			}

			Factory.Data.Item[] items = _createItems(_level, layer);
			if (items.Length > 0)
			{
				layers.Add(new Factory.Data.Layer { type = type, items = items });
			}
		}

		// A screen the editor only walked through, and left empty, is not kept.
		if (_screen.EditorEmpty && layers.Count == 0)
		{
			return null;
		}

		return new Factory.Data.Screen { li = _screen.ID.y, co = _screen.ID.x, layers = layers.ToArray() };
	}

	//////////
	private static Factory.Data.Item[] _createItems(BtmLevel _level, BtmLayer _layer)
	{
		List<Factory.Data.Item> items = new List<Factory.Data.Item>();
		// An actor covering several cells is met once per cell.
		HashSet<ActorBase> done = new HashSet<ActorBase>();
		foreach (ActorBase actor in _layer.Grid)
		{
			if (actor == null || !done.Add(actor) || !actor.RequireSave || !actor.CanBeSaved())
			{
				continue;
			}

			BtmCellID cell = new BtmCellID(actor.GlobalCoID, actor.GlobalLiID);
			BtmGridUtil.GlobalCellIDtoLocalCellID(_level, ref cell);

			Factory.Data.Item item = new Factory.Data.Item();
			item.id = (BtmBlockPalette.PaletteSlot)actor.ID;
			item.li = cell.y - _level.ScreenVoidHeight;
			item.co = cell.x - _level.ScreenVoidWidth;
			item.data = Factory.Data.TypeFactory.toBinary(actor);
			items.Add(item);
		}
		return items.ToArray();
	}
}
