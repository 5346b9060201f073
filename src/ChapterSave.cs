using Newtonsoft.Json;

/// <summary>
/// What a profile knows of one chapter of the chapter table: its state, its levels' saves (in the
/// order of the chapter's levels), its bonus key and its Big Mama.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class ChapterSave
{
	[JsonProperty] public string id;
	[JsonProperty] public ChapterState state = ChapterState.Hidden;
	[JsonProperty] public bool bonusKeyFound;
	[JsonProperty] public bool bigMamaBeaten;
	/// <summary>
	/// Set by the level list once it has played the bonus level's unlock animation.
	/// </summary>
	[JsonProperty] public bool bonusLevelUnlockAnimViewed;
	[JsonProperty] public LevelSave[] levels = new LevelSave[0];

	/// <summary>
	/// The chapter of the table this save belongs to; set by init, not saved.
	/// </summary>
	public BtmLevelChapter gameChapter { get; private set; }

	//////////
	/// <summary>
	/// Joins this save to its chapter: takes its id and lines the level saves up with the chapter's
	/// levels, matching saved levels by id and adding fresh ones for levels not saved yet.
	/// </summary>
	public void init(BtmLevelChapter _chapter)
	{
		gameChapter = _chapter;
		id = _chapter.id;

		BakedLevel[] baked = _chapter.levelsBaked ?? new BakedLevel[0];
		LevelSave[] saved = levels ?? new LevelSave[0];
		bool[] used = new bool[saved.Length];
		LevelSave[] result = new LevelSave[baked.Length];

		for (int i = 0; i < baked.Length; i++)
		{
			string levelId = baked[i] != null ? baked[i].name : null;
			for (int j = 0; j < saved.Length; j++)
			{
				if (!used[j] && saved[j] != null && saved[j].id == levelId)
				{
					used[j] = true;
					result[i] = saved[j];
					break;
				}
			}

			if (result[i] == null)
				result[i] = new LevelSave(levelId);
			result[i].validate();
		}

		levels = result;
		refreshLevels();
	}

	//////////
	/// <summary>
	/// A Big Mama chapter is a game chapter of a single level.
	/// </summary>
	public bool isBigMamaChapter
	{
		get { return gameChapter.isGame && levels.Length == 1; }
	}

	//////////
	public bool hasBonusLevel
	{
		get { return gameChapter.isGameWithKey; }
	}

	//////////
	public bool isBonusLevel(int _levelIndex)
	{
		return hasBonusLevel && _levelIndex == MetaGame.bonusLevelIndex;
	}

	//////////
	public bool isBonusLevelUnlocked
	{
		get { return hasBonusLevel && !levels[MetaGame.bonusLevelIndex].isLocked; }
	}

	//////////
	/// <summary>
	/// Memory blocks found in the chapter's levels.
	/// </summary>
	public int memoryBlockCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < levels.Length; i++)
				count += levels[i].memoryBlockCount;
			return count;
		}
	}

	//////////
	public int memoryBarCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < levels.Length; i++)
			{
				if (levels[i].memoryBarUnlock)
					count++;
			}
			return count;
		}
	}

	//////////
	/// <summary>
	/// True once every level but the bonus level has reached its exit.
	/// </summary>
	public bool allNormalLevelsExitReached
	{
		get
		{
			for (int i = 0; i < levels.Length; i++)
			{
				if (!isBonusLevel(i) && !levels[i].exitReached)
					return false;
			}
			return levels.Length > 0;
		}
	}

	//////////
	/// <summary>
	/// This chapter's share of the profile's completion, from MetaGame's shares: each exit, memory
	/// block and memory bar, the bonus key and the Big Mama.
	/// </summary>
	public double completionShare
	{
		get
		{
			if (!gameChapter.isGame)
				return 0;

			double share = 0;
			for (int i = 0; i < levels.Length; i++)
			{
				LevelSave level = levels[i];
				if (level.exitReached)
					share += MetaGame.completionLevelExit;
				share += level.memoryBlockCount * (double)MetaGame.completionMemoryBlock;
				if (level.memoryBarUnlock)
					share += MetaGame.completionMemoryBar;
			}

			if (bonusKeyFound)
				share += MetaGame.completionBonusLevelKey;
			if (bigMamaBeaten)
				share += MetaGame.completionBigMama;

			return share;
		}
	}

	//////////
	public LevelSave getLevel(string _levelId)
	{
		for (int i = 0; i < levels.Length; i++)
		{
			if (levels[i].id == _levelId)
				return levels[i];
		}
		return null;
	}

	//////////
	/// <summary>
	/// A hidden or locked chapter becomes unlocked, and its first level with it.
	/// </summary>
	public void unlock()
	{
		if (state == ChapterState.Hidden || state == ChapterState.Locked)
			state = ChapterState.Unlocked;
		refreshLevels();
	}

	//////////
	/// <summary>
	/// Unlocks the levels the chapter's progress opens: the first level once the chapter is
	/// unlocked, each following level once the one before reached its exit, and the bonus level
	/// once all the memory blocks of the other levels are found. Nothing is locked again.
	/// </summary>
	public void refreshLevels()
	{
		bool chapterOpen = state == ChapterState.Unlocked || state == ChapterState.Repaired;
		bool allMemoryBlocks = true;
		LevelSave previous = null;

		for (int i = 0; i < levels.Length; i++)
		{
			if (isBonusLevel(i))
				continue;

			LevelSave level = levels[i];
			if (previous == null ? chapterOpen : previous.exitReached)
				level.unlock();

			if (!level.allMemoryBlocksFound)
				allMemoryBlocks = false;
			previous = level;
		}

		if (hasBonusLevel && allMemoryBlocks)
			levels[MetaGame.bonusLevelIndex].unlock();
	}
}
