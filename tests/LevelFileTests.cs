/*
 * Checks that level data survives being written, loaded and read back. One test lays out one actor
 * per editor slot, changes each settable property through reflection, saves, reloads, and compares
 * properties and settings bytes. Another loads each chapter level from its file and from its baked
 * asset, and compares header fields and sorted content lines with the file. A third checks how
 * version 0 cells are placed. Each load is followed by one frame before actors are read, and files
 * go to m_userData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;
using Slot = BtmBlockPalette.PaletteSlot;
using L = BtmLayer.eBtmLayerType;

// Level files and their readers: the community file writer (BtmLevelFactory), the settings bytes of every actor
// class (Factory.Data.TypeFactory), and the chapter's BakedLevels read the same way.
public class LevelFileTests : GameTest
{
	/// <summary>
	/// 35 slots fill 5 rows of 7 in screensOf, two cells apart, so rows 0 to 8 and columns 0 to 12
	/// fit a 9 by 15 screen.
	/// </summary>
	const int kPerScreen = 35;

	// A large screen (15 by 9) per 35 slots, the slots two cells apart, each on the layer its actor lives on.
	static Factory.Data.Screen[] screensOf(int[] _slots)
	{
		List<Factory.Data.Screen> screens = new List<Factory.Data.Screen>();
		// One screen per started group of 35: 80 slots give screens 0, 1 and 2, the last holding
		// 10.
		for (int s = 0; s * kPerScreen < _slots.Length; ++s)
		{
			// Index i within the screen gives row i / 7 * 2 and column i % 7 * 2; i = 10 gives row
			// 2, column 6.
			Factory.Data.Item[] items = _slots.Skip(s * kPerScreen).Take(kPerScreen).Select((_id, _i) => Item((Slot)_id, _i / 7 * 2, _i % 7 * 2)).ToArray();
			screens.Add(new Factory.Data.Screen
			{
				li = 0, co = s,
				layers = new[] { L.BLT_Physics, L.BLT_Player, L.BLT_Foreground1 }.Select(_l => Layer(_l, items.Where(_i => ActorPrefabs.LayerOf(_i.id) == _l).ToArray())).ToArray(),
			});
		}
		return screens.ToArray();
	}

	ActorBase actorOf(int _index)
	{
		// Screens are 15 + 2 * 3 cells wide and their playable area starts after the void border of 3.
		int li = 3 + _index % kPerScreen / 7 * 2;
		// Index 45 is item 10 on screen 1: li = 3 + 1 * 2 = 5, co = 21 + 3 + 3 * 2 = 30.
		int co = _index / kPerScreen * 21 + 3 + _index % kPerScreen % 7 * 2;
		// The layer must be the one screensOf put the slot on, since items are filtered by
		// LayerOf.
		return Level.GetActorAt(ActorPrefabs.LayerOf((Slot)ActorPrefabs.EditorOrder[_index]), li, co);
	}

	static object otherValue(object _value)
	{
		// Only bool, int, float and enum properties get here, so anything else is taken as an
		// enum.
		if (_value is bool) return !(bool)_value;
		if (_value is int) return (int)_value + 1;
		if (_value is float) return (float)_value + 0.5f;
		Array values = Enum.GetValues(_value.GetType());
		// Enums step to the next declared value and wrap from the last to the first.
		return values.GetValue((Array.IndexOf(values, _value) + 1) % values.Length);
	}

	// The actor's settings: its public properties (flags, numbers, enums) that change its settings bytes, each set
	// to another value. An editor setting that changes but leaves the bytes as they were is reported.
	static Dictionary<string, object> changeSettings(ActorBase _actor, List<string> _faults)
	{
		Dictionary<string, object> settings = new Dictionary<string, object>();
		foreach (PropertyInfo property in _actor.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = property.PropertyType;
			if (property.GetSetMethod() == null || property.GetIndexParameters().Length > 0 || property.DeclaringType.Assembly != typeof(ActorBase).Assembly
				|| !(type == typeof(bool) || type == typeof(int) || type == typeof(float) || type.IsEnum))
				continue;
			// Taken anew for each property, so each change is compared against the bytes left by
			// earlier kept changes; null counts as no bytes.
			byte[] before = Factory.Data.TypeFactory.toBinary(_actor) ?? new byte[0];
			object value = property.GetValue(_actor);
			property.SetValue(_actor, otherValue(value));
			if (!before.SequenceEqual(Factory.Data.TypeFactory.toBinary(_actor) ?? new byte[0]))
				settings[property.Name] = property.GetValue(_actor);
			else
			{
				// A fault only if the value really changed and the property is an editor setting.
				if (!Equals(value, property.GetValue(_actor)) && property.IsDefined(typeof(BtmEditorDataAttribute), true))
					_faults.Add(_actor.GetType().Name + "." + property.Name + " is not written");
				// Unwritten properties are put back, so the bytes compared for the next property
				// stay the same.
				property.SetValue(_actor, value);
			}
		}
		return settings;
	}

	[Fact]
	public void EveryActorClassKeepsItsSettingsThroughTheLevelFile()
	{
		StartGame();
		Factory.Data.Level data = BtmLevelFactory.ReadFile(new FileInfo(LevelFile(0)));
		// Header fields come from level 0; the size is set so the 9 by 15 layout fits.
		data.screenw = 15;
		data.screenh = 9;
		data.screens = screensOf(ActorPrefabs.EditorOrder);
		FileInfo file = new FileInfo(Path.Combine(m_userData, "every actor.json"));
		BtmLevelFactory.WriteFile(data, file);
		Main.LoadLevel(file, BtmLevel.LevelMode.Edit, false, LevelContext.EditorCreate);
		RunFrames(1);

		List<string> faults = new List<string>();
		int count = ActorPrefabs.EditorOrder.Length;
		Dictionary<string, object>[] settings = new Dictionary<string, object>[count];
		byte[][] bytes = new byte[count][];
		for (int i = 0; i < count; ++i)
		{
			settings[i] = changeSettings(actorOf(i), faults);
			// The bytes after every change, expected again after the reload.
			bytes[i] = Factory.Data.TypeFactory.toBinary(actorOf(i));
		}
		// The reload on the next line reads the same file.
		BtmLevelFactory.SaveLevel(Level);
		Main.LoadLevel(file, BtmLevel.LevelMode.Edit, false, LevelContext.EditorCreate);
		RunFrames(1);

		for (int i = 0; i < count; ++i)
		{
			ActorBase actor = actorOf(i);
			string name = (Slot)ActorPrefabs.EditorOrder[i] + " (" + actor.GetType().Name + ")";
			foreach (KeyValuePair<string, object> setting in settings[i])
			{
				object read = actor.GetType().GetProperty(setting.Key).GetValue(actor);
				if (!Equals(setting.Value, read))
					faults.Add(name + "." + setting.Key + ": " + read + " instead of " + setting.Value);
			}
			if (!(bytes[i] ?? new byte[0]).SequenceEqual(Factory.Data.TypeFactory.toBinary(actor) ?? new byte[0]))
				faults.Add(name + ": other settings bytes");
		}
		Assert.Empty(faults);
		// At most one class may have no setting that changes its bytes.
		Assert.True(settings.Count(_s => _s.Count > 0) >= count - 1, "every class but the exit has settings");
	}

	// A level's content as sorted lines: screen, layer, slot, cell, and the settings when the first file has some.
	static string[] content(Factory.Data.Level _level, Factory.Data.Level _settingsFrom)
	{
		Func<Factory.Data.Level, IEnumerable<Tuple<string, byte[]>>> lines = _l => _l.screens.SelectMany(_s => _s.layers.SelectMany(_y => _y.items.Select(_i =>
			Tuple.Create(_s.li + "," + _s.co + " layer " + _y.type + " " + _i.id + " " + _i.li + "," + _i.co, _i.data))));
		// Settings are only compared for items that have data in _settingsFrom; others match on
		// place alone.
		HashSet<string> withSettings = new HashSet<string>(lines(_settingsFrom).Where(_t => _t.Item2 != null).Select(_t => _t.Item1));
		// Sorting makes the order of screens, layers and items irrelevant.
		return lines(_level).Select(_t => _t.Item1 + (withSettings.Contains(_t.Item1) ? " " + Convert.ToBase64String(_t.Item2) : "")).OrderBy(_t => _t).ToArray();
	}

	[Fact]
	public void ChapterLevelsReadFromFilesOrBakedLevelsAreWrittenBackTheSame()
	{
		StartGame();
		BtmLevelChapter chapter = Main.GameplayTable.m_defaultChapters.Chapters[0];
		for (int i = 0; i < chapter.levelsBaked.Length; ++i)
		{
			Factory.Data.Level original = BtmLevelFactory.ReadFile(new FileInfo(LevelFile(i)));
			FileInfo copy = new FileInfo(Path.Combine(m_userData, "copy.json"));
			// Saving works on a copy, so the chapter file read as the original stays unchanged.
			File.Copy(LevelFile(i), copy.FullName, true);
			FileInfo written = new FileInfo(Path.Combine(m_userData, "written.json"));

			Main.LoadLevel(copy, BtmLevel.LevelMode.Edit, false, LevelContext.EditorCreate);
			RunFrames(1);
			BtmLevelFactory.SaveLevel(Level, written);
			Factory.Data.Level fromFile = BtmLevelFactory.ReadFile(written);
			Main.LoadLevel(chapter.levelsBaked[i], BtmLevel.LevelMode.Edit);
			RunFrames(1);
			Factory.Data.Level fromBaked = BtmLevelFactory.CreateData(Level);

			foreach (Factory.Data.Level read in new[] { fromFile, fromBaked })
			{
				// Both arrays in one assert, so a mismatch shows all header fields together.
				Assert.Equal(new object[] { original.title, original.goal, original.screenw, original.screenh, original.voidw, original.voidh, original.inventorySize, original.groundSkin },
					new object[] { read.title, read.goal, read.screenw, read.screenh, read.voidw, read.voidh, read.inventorySize, read.groundSkin });
				Assert.Equal(content(original, original), content(read, original));
			}
		}
	}

	// Files before version 1 kept the void border in their cells.
	[Fact]
	public void VersionZeroFilesCountCellsFromTheScreenBorder()
	{
		StartGame();
		Factory.Data.Level data = BtmLevelFactory.ReadFile(new FileInfo(LevelFile(0)));
		data.version = 0;
		// One screen at the default position with a stone at cell 4, 5.
		data.screens = new[] { new Factory.Data.Screen { layers = new[] { Layer(L.BLT_Physics, Item(Slot.Stone, 4, 5)) } } };
		FileInfo file = new FileInfo(Path.Combine(m_userData, "old.json"));
		BtmLevelFactory.WriteFile(data, file);
		Main.LoadLevel(file, BtmLevel.LevelMode.Edit, false, LevelContext.EditorCreate);
		RunFrames(1);
		// At version 0 the cell is read as given, border included.
		Assert.Equal((int)Slot.Stone, Level.GetActorAt(L.BLT_Physics, 4, 5).ID);
		// Written back from the level, the 3 cell border is taken off: 4, 5 becomes 1, 2.
		Assert.Contains(BtmLevelFactory.CreateData(Level).screens[0].layers[0].items, _i => _i.id == Slot.Stone && _i.li == 1 && _i.co == 2);
	}
}
