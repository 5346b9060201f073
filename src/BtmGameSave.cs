using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

/// <summary>
/// The game's save: the player profiles, the achievements (shared by all profiles) and the
/// progress in community levels, written as one JSON file in the user data folder through
/// GameSaveUtility and read back by load.
/// </summary>
public static class BtmGameSave
{
	private const string kSaveFileName = "gameSave.json";
	public const int profileCount = 3;

	private static readonly JsonSerializer s_serializer = JsonSerializer.Create(new JsonSerializerSettings
	{
		Converters = { new StringEnumConverter() },
		ObjectCreationHandling = ObjectCreationHandling.Replace,
	});

	private static BtmLevelChapters s_chapters;
	private static List<LevelSave> s_communityLevels = new List<LevelSave>();

	/// <summary>
	/// True once load has run.
	/// </summary>
	public static bool isInit { get; private set; }

	public static BtmGameProfile[] profiles { get; private set; }

	public static AchievementProfile achievements { get; private set; }

	/// <summary>
	/// The index of the profile loaded in this session, -1 before any.
	/// </summary>
	public static int lastProfile { get; private set; } = -1;

	//////////
	/// <summary>
	/// Reads the save file and builds the profiles for _chapters and the achievements for
	/// _achievements; a missing or unreadable file gives fresh ones. A profile loaded before stays
	/// loaded, from the data read.
	/// </summary>
	public static void load(BtmLevelChapters _chapters, AchievementTable _achievements)
	{
		s_chapters = _chapters;

		JObject root = null;
		string content = GameSaveUtility.readFile(kSaveFileName);
		if (!content.isNullOrEmpty())
		{
			try
			{
				root = JObject.Parse(content);
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.LogWarning("Save file {0} could not be read, starting a new save: {1}".format(kSaveFileName, e.Message));
			}
		}

		JArray savedProfiles = root != null ? root["profiles"] as JArray : null;
		profiles = new BtmGameProfile[profileCount];
		for (int i = 0; i < profileCount; i++)
		{
			BtmGameProfile profile = null;
			if (savedProfiles != null && i < savedProfiles.Count && savedProfiles[i].Type == JTokenType.Object)
				profile = read<BtmGameProfile>(savedProfiles[i]);

			profiles[i] = profile ?? new BtmGameProfile();
			profiles[i].init(_chapters);
		}

		achievements = new AchievementProfile(_achievements, root != null ? root["achievements"] as JArray : null, s_serializer);

		s_communityLevels = new List<LevelSave>();
		JArray savedLevels = root != null ? root["communityLevels"] as JArray : null;
		if (savedLevels != null)
		{
			foreach (JToken token in savedLevels)
			{
				LevelSave level = read<LevelSave>(token);
				if (level != null && level.id != null)
				{
					level.validate();
					s_communityLevels.Add(level);
				}
			}
		}

		isInit = true;

		if (lastProfile != -1)
			loadProfile(lastProfile);
	}

	//////////
	private static T read<T>(JToken _token) where T : class
	{
		try
		{
			return _token.ToObject<T>(s_serializer);
		}
		catch (JsonException e)
		{
			UnityEngine.Debug.LogWarning("Part of save file {0} could not be read: {1}".format(kSaveFileName, e.Message));
			return null;
		}
	}

	//////////
	/// <summary>
	/// Writes everything to the save file; does nothing before load.
	/// </summary>
	public static void save()
	{
		if (!isInit)
			return;

		JObject root = new JObject();
		root["profiles"] = JArray.FromObject(profiles, s_serializer);
		root["achievements"] = achievements.toJson(s_serializer);
		root["communityLevels"] = JArray.FromObject(s_communityLevels, s_serializer);

		GameSaveUtility.writeFile(kSaveFileName, root.ToString(Formatting.Indented));
	}

	//////////
	public static void loadProfile(int _iProfile)
	{
		lastProfile = _iProfile;
		profiles[_iProfile].makeCurrent();
	}

	//////////
	/// <summary>
	/// Empties a profile and writes the save; when it is the current profile the empty one becomes
	/// current.
	/// </summary>
	public static void clearProfile(int _iProfile)
	{
		BtmGameProfile profile = new BtmGameProfile();
		profile.init(s_chapters);
		profiles[_iProfile] = profile;

		if (_iProfile == lastProfile)
			profile.makeCurrent();

		save();
	}

	//////////
	public static void clearCurrentProfile()
	{
		if (lastProfile != -1)
			clearProfile(lastProfile);
	}

	#region community levels

	//////////
	/// <summary>
	/// The progress kept for a community level, or null when it was never played.
	/// </summary>
	public static LevelSave getCommunityLevel(string _id)
	{
		return s_communityLevels.Find(l => l.id == _id);
	}

	//////////
	private static LevelSave getOrAddCommunityLevel(string _id)
	{
		LevelSave level = getCommunityLevel(_id);
		if (level == null)
		{
			level = new LevelSave(_id);
			s_communityLevels.Add(level);
		}
		return level;
	}

	//////////
	public static void onCommunityLevelStarted(BtmLevel _level)
	{
		getOrAddCommunityLevel(_level.id).onStarted();
	}

	//////////
	/// <summary>
	/// Records the exit and, for a memory block level, the memory blocks held at the end.
	/// </summary>
	public static void onCommunityLevelFinished(BtmLevel _level, BtmAlimentaryStack _inventory)
	{
		getOrAddCommunityLevel(_level.id).onFinished(_inventory, _level.goal == LevelGoal.MemoryBlocks);
	}

	#endregion
}
