// The assets the game scene points at, built as Unity would load them (fields first, then Awake/OnEnable): the
// gameplay table with its field defaults as written and its palettes (blocks, materials, backgrounds,
// decorations, layers, tick settings), the chapters with their levels read from data/ by the game's own level
// reader, and the achievement table.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public class GameAssets
{
	public const string ChapterId = "chapter1";

	public BtmGameplayTable gameplayTable;
	public BtmLayerPalette editorLayerPalette;
	public Material slimeMaterial;
	public Material waterMaterial;
	public Material glitchMaterial;
	public Material highlightGroupMaterial;
	public FeedbackBank.Block blockBank;
	public FeedbackBank.Gui guiBank;
	public FeedbackBank.Psy psyBank;
	public UILabel ingameLabelPrefab;
	public TextMesh textPrefab;

	//////////
	public static GameAssets Create(string _dataFolder)
	{
		GameAssets assets = new GameAssets();
		assets.slimeMaterial = PlaceholderArt.material("slime");
		assets.waterMaterial = PlaceholderArt.material("water");
		assets.glitchMaterial = PlaceholderArt.material("glitch");
		assets.highlightGroupMaterial = PlaceholderArt.material("group highlight");
		assets.blockBank = asset<FeedbackBank.Block>("feedback block", null);
		assets.guiBank = asset<FeedbackBank.Gui>("feedback gui", null);
		assets.psyBank = asset<FeedbackBank.Psy>("feedback psy", null);

		GameObject label = PlaceholderArt.prefab("ingame label");
		assets.ingameLabelPrefab = label.AddComponent<UILabel>();
		GameObject text = PlaceholderArt.prefab("text");
		text.AddComponent<MeshRenderer>();
		assets.textPrefab = text.AddComponent<TextMesh>();

		assets.editorLayerPalette = createLayerPalette();
		BtmMaterialPalette materials = createMaterialPalette();
		BtmBlockPaletteIndexer indexer = asset<BtmBlockPaletteIndexer>("block palette indexer", _i =>
		{
			_i.indexer = ActorPrefabs.EditorOrder;
			_i.visibilityHelper = assets.editorLayerPalette;
		});
		BtmBlockPalette blocks = asset<BtmBlockPalette>("block palette", _p =>
		{
			Serialized.set(_p, "m_palette", ActorPrefabs.CreateAll());
			_p.m_materialPalette = materials;
			_p.m_indexer = indexer;
			_p.m_hudButtonBackground = PlaceholderArt.prefab("hud button background");
			_p.m_btmSpriteSharedMaterial = PlaceholderArt.material("btm sprite");
		});

		BackgroundPalette backgrounds = createBackgroundPalette();
		BtmBlockDecorationPalette decorations = createDecorationPalette();
		BtmTickManagerSettings ticks = asset<BtmTickManagerSettings>("tick manager settings", _t =>
		{
			// Four tick channels, numbered 1 to 4 by the devices that follow them.
			_t.channelInfos = new BtmTickManagerSettings.ChannelInfo[4];
			for (int i = 0; i < _t.channelInfos.Length; ++i)
			{
				_t.channelInfos[i] = new BtmTickManagerSettings.ChannelInfo();
				_t.channelInfos[i].tickTime = i + 1;
			}
		});
		BtmLevelChapters chapters = createChapters(_dataFolder);
		AchievementTable achievements = createAchievements();

		assets.gameplayTable = asset<BtmGameplayTable>("gameplay table", _t =>
		{
			_t.m_defaultBlockPalette = blocks;
			_t.m_defaultBackgroundPalette = backgrounds;
			_t.m_decorationPalette = decorations;
			_t.m_tickManagerSetting = ticks;
			_t.m_defaultChapters = chapters;
			_t.achievements = achievements;
			// The curves the table leaves unset: a trail fades in at its start and out at its end.
			AnimationCurve fade = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f), new Keyframe(0.8f, 1f), new Keyframe(1f, 0f));
			_t.PsyGrabBeamFadeCurve = fade;
			_t.WindFadeCurve = fade;
			_t.CanonFadeCurve = fade;
			_t.SlimeRecyclerFadeCurve = fade;
			_t.BlockCollectorFadeCurve = fade;
			_t.CleanerFadeCurve = fade;
			_t.BlockPeterRotationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			_t.BlockPeterPropagationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		});
		return assets;
	}

	//////////
	// An asset as Unity loads it: its fields are set, then it wakes (Awake, OnEnable).
	public static T asset<T>(string _name, Action<T> _fill) where T : ScriptableObject
	{
		T data = (T)Activator.CreateInstance(typeof(T), true);
		if (_fill != null)
		{
			_fill(data);
		}
		T loaded = UnityEngine.Object.Instantiate(data);
		loaded.name = _name;
		return loaded;
	}

	//////////
	// Each slot shows in the editor on the layer its actor lives on.
	static BtmLayerPalette createLayerPalette()
	{
		return asset<BtmLayerPalette>("editor layer palette", _p =>
		{
			_p.m_layersAttributes = new LayerAttributes[4];
			for (int layer = 0; layer < 4; ++layer)
			{
				_p.m_layersAttributes[layer] = new LayerAttributes();
				_p.m_layersAttributes[layer].m_layerVisibility = true;
			}
			foreach (int slot in ActorPrefabs.EditorOrder)
			{
				_p.m_layersAttributes[(int)ActorPrefabs.LayerOf((BtmBlockPalette.PaletteSlot)slot)].m_actorVisibility[slot] = true;
			}
		});
	}

	//////////
	// The rules of each material.
	static BtmMaterialPalette createMaterialPalette()
	{
		return asset<BtmMaterialPalette>("material palette", _p =>
		{
			_p.CheckSize();
			_p.CheckEmptySlot();
			foreach (eMaterial material in Enum.GetValues(typeof(eMaterial)))
			{
				BtmMaterialPaletteItem item = _p.GetItem(material);
				bool collectable = false;
				switch (material)
				{
					case eMaterial.Stone:
					case eMaterial.Iron:
					case eMaterial.Sand:
					case eMaterial.Glass:
					case eMaterial.Mirror:
					case eMaterial.Peter:
					case eMaterial.Electric:
					case eMaterial.TNT:
						item.CanFall = true;
						collectable = true;
						break;
					case eMaterial.Wood:
						item.CanFall = true;
						item.CanBurn = true;
						collectable = true;
						break;
					case eMaterial.Ice:
						item.CanFall = true;
						item.CanBeDestroyedBySlide = true;
						collectable = true;
						break;
					case eMaterial.Slime:
						item.CanFall = true;
						item.CanStickWithSameMaterial = true;
						item.CanStickWithOtherMaterial = true;
						collectable = true;
						break;
					case eMaterial.Cloud:
					case eMaterial.Memory:
					case eMaterial.Key:
						item.CanFly = true;
						collectable = true;
						break;
					case eMaterial.Obsidian:
						item.CanFall = true;
						break;
					case eMaterial.Fence:
						item.CanPlayerPassThrough = true;
						break;
				}
				item.CanBeCollected = collectable;
				item.CanBeBeamCollected = collectable;
				item.CanStickOtherMaterials = collectable && material != eMaterial.Slime;
				item.CanBeMagnetAttracted = material == eMaterial.Iron;
				item.DestroyedByTNT = collectable && material != eMaterial.Memory && material != eMaterial.Key;
				item.CanBeDestroyedByCanonSlide = material == eMaterial.Glass;
			}
		});
	}

	//////////
	// Three looks for the mechanical environment (the slime one borrows the third), one each for the others;
	// every look has one blank background.
	static BackgroundPalette createBackgroundPalette()
	{
		GameObject prefab = PlaceholderArt.prefab("screen background");
		ScreenBackground background = prefab.AddComponent<ScreenBackground>();
		background.referenceSize = LevelScreenSize.Medium;
		background.referenceBound = ScreenBackground.Bound.Outer;
		// Drawn far behind the level (the void ground goes back to z 20), over the whole screen; '.' is also what
		// the text picture shows for nothing.
		GameObject picture = PlaceholderArt.child(prefab, ".background", new Vector3(0f, 0f, 50f));
		Vector2 size = ScreenBackground.getOuterSize(LevelScreenSize.Medium);
		picture.transform.localScale = new Vector3(size.x, size.y, 1f);
		background.backgroundRenderer = picture.AddComponent<MeshRenderer>();
		background.backgroundRenderer.sharedMaterial = PlaceholderArt.material("background");

		return asset<BackgroundPalette>("background palette", _p =>
		{
			_p.mecanic = environment(background, "mecanic", 3);
			_p.slime = environment(background, "slime", 1);
			_p.water = environment(background, "water", 1);
		});
	}

	static BackgroundPalette.Environment environment(ScreenBackground _background, string _name, int _skinCount)
	{
		BackgroundPalette.Environment environment = new BackgroundPalette.Environment();
		environment.skins = new BackgroundPalette.Environment.Skin[_skinCount];
		for (int i = 0; i < _skinCount; ++i)
		{
			environment.skins[i] = new BackgroundPalette.Environment.Skin();
			environment.skins[i].name = _name + " " + (i + 1);
			environment.skins[i].backgrounds = new ScreenBackground[] { _background };
		}
		return environment;
	}

	//////////
	// Slot 0 the grab hint; slots 8 and 9 the canon reject shield and the attract shield (RejectCanonShieldManager).
	static BtmBlockDecorationPalette createDecorationPalette()
	{
		GameObject grabHint = ActorPrefabs.GrabHintPrefab();
		GameObject rejectShield = ActorPrefabs.RejectCanonShieldPrefab();
		GameObject attractShield = ActorPrefabs.AttractShieldPrefab();
		return asset<BtmBlockDecorationPalette>("decoration palette", _p =>
		{
			_p.CheckSize(10);
			_p.SetItem((int)DecorationType.GrabHintCode, grabHint);
			_p.SetItem(8, rejectShield);
			_p.SetItem(9, attractShield);
		});
	}

	//////////
	// One game chapter whose levels are the level files of data/<chapter id>/, in name order, read by the
	// game's own level reader into baked levels named after the files (the level ids).
	static BtmLevelChapters createChapters(string _dataFolder)
	{
		DirectoryInfo folder = new DirectoryInfo(Path.Combine(_dataFolder, ChapterId));
		FileInfo[] files = folder.Exists ? folder.GetFiles("*.json") : new FileInfo[0];
		Array.Sort(files, (_a, _b) => string.CompareOrdinal(_a.Name, _b.Name));
		BakedLevel[] levels = new BakedLevel[files.Length];
		for (int i = 0; i < files.Length; ++i)
		{
			Factory.Data.Level data = BtmLevelFactory.ReadFile(files[i]);
			levels[i] = asset<BakedLevel>(Path.GetFileNameWithoutExtension(files[i].Name), _b => _b.data = data);
		}
		if (levels.Length == 0)
		{
			Debug.LogWarning("No level files in " + folder.FullName);
		}

		BtmLevelChapter chapter = new BtmLevelChapter();
		chapter.type = ChapterType.Game;
		chapter.id = ChapterId;
		chapter.title = "Chapter 1";
		chapter.appearCondition = ChapterUnlockCondition.None;
		chapter.unlockCondition = ChapterUnlockCondition.None;
		chapter.levelsBaked = levels;
		chapter.levelLabelFormat = "1-{0}";

		// Two music tracks (silent clips); the default tracklist lets each level play the track it names.
		BtmLevelChapters.MusicTrack[] tracks = new BtmLevelChapters.MusicTrack[2];
		for (int i = 0; i < tracks.Length; ++i)
		{
			string name = "track " + (i + 1);
			tracks[i] = new BtmLevelChapters.MusicTrack();
			tracks[i].name = name;
			tracks[i].track = asset<AudioNodes>(name, _n =>
			{
				_n.type = AudioNodes.Type.Music;
				_n.loop = true;
				_n.clips = new AudioClip[] { AudioClip.Create(name, 44100 * 60, 2, 44100, false) };
			});
		}
		MusicTracklist tracklist = asset<MusicTracklist>("default tracklist", _l => _l.loops = new AudioNodesBase[] { tracks[0].track, tracks[1].track });

		return asset<BtmLevelChapters>("chapters", _c =>
		{
			_c.Chapters = new BtmLevelChapter[] { chapter };
			_c.DefaultTracklist = tracklist;
			// One gallery picture, unlocked by the chapter's three memory blocks.
			_c.mayaUnlocks = new int[] { 3 };
			_c.musicTracksForGallery = tracks;
		});
	}

	//////////
	// One entry for each achievement field of the table, named after it.
	static AchievementTable createAchievements()
	{
		return asset<AchievementTable>("achievements", _t =>
		{
			foreach (FieldInfo field in typeof(AchievementTable).GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (field.FieldType != typeof(AchievementData))
				{
					continue;
				}
				AchievementData data = new AchievementData();
				data.id = field.Name;
				data.androidId = field.Name;
				data.name = field.Name;
				data.description = field.Name;
				data.iconLocked = PlaceholderArt.texture;
				data.iconUnlocked = PlaceholderArt.texture;
				field.SetValue(_t, data);
			}
		});
	}
}
