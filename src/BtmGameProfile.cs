using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// One player profile: the chapters and levels played (one ChapterSave per chapter of the chapter
/// table, in the table's order), the gallery's faceblocks, pictures and music tracks, and the
/// counts and completion worked out from them. BtmGameSave keeps the profiles and loads one as
/// current.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class BtmGameProfile
{
	/// <summary>
	/// The profile being played; null until BtmGameSave loads one.
	/// </summary>
	public static BtmGameProfile current { get; private set; }

	/// <summary>
	/// Raised each time a profile becomes current, and when the current profile is cleared.
	/// </summary>
	public static Action onProfileLoaded;

	[JsonProperty] public bool introViewed;
	/// <summary>
	/// The chapter the chapter list opens on.
	/// </summary>
	[JsonProperty] public int lastChapterPlayed = -1;
	[JsonProperty] public ChapterSave[] chapters = new ChapterSave[0];
	[JsonProperty] public Dictionary<BtmBlockPalette.PaletteSlot, FaceblockState> faceblocks = new Dictionary<BtmBlockPalette.PaletteSlot, FaceblockState>();
	/// <summary>
	/// One per entry of the table's mayaUnlocks.
	/// </summary>
	[JsonProperty] public PictureState[] mayaPictures = new PictureState[0];
	/// <summary>
	/// One per robot chapter (game chapter that is not a Big Mama chapter), in chapter order.
	/// </summary>
	[JsonProperty] public PictureState[] robotPictures = new PictureState[0];
	/// <summary>
	/// One per entry of the table's musicTracksForGallery.
	/// </summary>
	[JsonProperty] public MusicTrackState[] musicTracks = new MusicTrackState[0];

	private BtmLevelChapters m_table;

	//////////
	/// <summary>
	/// Joins the profile (fresh or read from the save) to the chapter table: chapter saves are
	/// matched to the table's chapters by id and missing ones added, the gallery lists are sized to
	/// the table, and chapters whose conditions are met appear.
	/// </summary>
	public void init(BtmLevelChapters _table)
	{
		m_table = _table;

		BtmLevelChapter[] tableChapters = _table.Chapters ?? new BtmLevelChapter[0];
		ChapterSave[] saved = chapters ?? new ChapterSave[0];
		bool[] used = new bool[saved.Length];
		ChapterSave[] result = new ChapterSave[tableChapters.Length];

		for (int i = 0; i < tableChapters.Length; i++)
		{
			for (int j = 0; j < saved.Length; j++)
			{
				if (!used[j] && saved[j] != null && saved[j].id == tableChapters[i].id)
				{
					used[j] = true;
					result[i] = saved[j];
					break;
				}
			}

			if (result[i] == null)
				result[i] = new ChapterSave();
			result[i].init(tableChapters[i]);
		}
		chapters = result;

		if (faceblocks == null)
			faceblocks = new Dictionary<BtmBlockPalette.PaletteSlot, FaceblockState>();
		foreach (int slot in BtmBlockPalette.SlotIds)
		{
			if (!faceblocks.ContainsKey((BtmBlockPalette.PaletteSlot)slot))
				faceblocks.Add((BtmBlockPalette.PaletteSlot)slot, FaceblockState.Locked);
		}

		mayaPictures = resize(mayaPictures, _table.mayaUnlocks != null ? _table.mayaUnlocks.Length : 0);
		robotPictures = resize(robotPictures, robotChapterCount);
		musicTracks = resize(musicTracks, _table.musicTracksForGallery != null ? _table.musicTracksForGallery.Length : 0);

		if (lastChapterPlayed < 0 || lastChapterPlayed >= chapters.Length)
			lastChapterPlayed = Math.Max(0, Array.FindIndex(chapters, c => c.gameChapter.isGame));

		checkUnlock(false);
	}

	//////////
	private static T[] resize<T>(T[] _array, int _length)
	{
		T[] result = new T[_length];
		if (_array != null)
			Array.Copy(_array, result, Math.Min(_array.Length, _length));
		return result;
	}

	//////////
	/// <summary>
	/// Makes this profile the current one and tells the listeners.
	/// </summary>
	public void makeCurrent()
	{
		current = this;
		if (onProfileLoaded != null)
			onProfileLoaded();
	}

	#region chapters and levels

	//////////
	public ChapterSave getChapter(string _chapterId)
	{
		return Array.Find(chapters, c => c.id == _chapterId);
	}

	//////////
	public LevelSave getLevel(string _chapterId, string _levelId)
	{
		ChapterSave chapter = getChapter(_chapterId);
		return chapter != null ? chapter.getLevel(_levelId) : null;
	}

	//////////
	public LevelInfo getLevelInfo(BtmLevelChapter _chapter, BtmLevel _level)
	{
		int chapterIndex = Array.IndexOf(m_table.Chapters, _chapter);
		ChapterSave chapter = chapters[chapterIndex];
		int levelIndex = _chapter.findLevelIndex(_level);
		return new LevelInfo(chapterIndex, chapter, levelIndex, chapter.levels[levelIndex]);
	}

	//////////
	/// <summary>
	/// A chapter level starting counts as played, and its chapter becomes the one the chapter list
	/// opens on.
	/// </summary>
	public void onLevelStarted(string _chapterId, string _levelId)
	{
		int chapterIndex = Array.FindIndex(chapters, c => c.id == _chapterId);
		ChapterSave chapter = chapters[chapterIndex];
		chapter.getLevel(_levelId).onStarted();
		lastChapterPlayed = chapterIndex;
	}

	//////////
	/// <summary>
	/// Records a finished chapter level: its exit, its memory blocks (normal levels), the bonus key
	/// (bonus level) or the Big Mama (Big Mama chapter). Then opens the levels this unlocks, repairs
	/// the chapter once all its levels but the bonus one reached their exit (unlocking its robot
	/// picture), unlocks the Maya pictures whose memory block count is reached, and lets chapters
	/// whose conditions are now met appear. Unlocked pictures are listed in _levelInfo for the level
	/// end screen.
	/// </summary>
	public void onLevelFinished(LevelInfo _levelInfo, BtmAlimentaryStack _inventory, BtmLevel _level)
	{
		ChapterSave chapter = _levelInfo.chapterSave;
		LevelSave level = _levelInfo.levelSave;
		bool bigMamaChapter = chapter.isBigMamaChapter;

		if (_levelInfo.isBonusLevel)
		{
			level.onFinished(_inventory, false);
			if (_inventory.HasBonusKey())
				chapter.bonusKeyFound = true;
		}
		else if (bigMamaChapter)
		{
			level.onFinished(_inventory, false);
			chapter.bigMamaBeaten = true;
		}
		else
		{
			level.onFinished(_inventory, true);
		}

		chapter.refreshLevels();

		if (chapter.state != ChapterState.Repaired && chapter.allNormalLevelsExitReached)
		{
			chapter.state = ChapterState.Repaired;

			if (!bigMamaChapter)
			{
				int robot = getRobotChapterIndex(_levelInfo.chapterIndex);
				if (robotPictures[robot] == PictureState.Locked)
				{
					robotPictures[robot] = PictureState.Unlocked;
					_levelInfo.robotPictureUnlocked = robot;
				}
			}
		}

		unlockMayaPictures(_levelInfo.mayaPicturesUnlocked);

		lastChapterPlayed = _levelInfo.chapterIndex;
		checkUnlock(false);
	}

	//////////
	private void unlockMayaPictures(List<int> _unlocked)
	{
		int memoryBlocks = memoryBlockCount;
		for (int i = 0; i < mayaPictures.Length; i++)
		{
			if (mayaPictures[i] == PictureState.Locked && memoryBlocks >= m_table.mayaUnlocks[i])
			{
				mayaPictures[i] = PictureState.Unlocked;
				_unlocked.Add(i);
			}
		}
	}

	//////////
	/// <summary>
	/// Robot chapters are the game chapters that are not Big Mama chapters; this gives the rank of
	/// the chapter at _chapterIndex among them.
	/// </summary>
	public int getRobotChapterIndex(int _chapterIndex)
	{
		int index = 0;
		for (int i = 0; i < _chapterIndex; i++)
		{
			if (isRobotChapter(chapters[i]))
				index++;
		}
		return index;
	}

	//////////
	public ChapterSave getRobotChapter(int _robotIndex)
	{
		int index = 0;
		for (int i = 0; i < chapters.Length; i++)
		{
			if (!isRobotChapter(chapters[i]))
				continue;
			if (index == _robotIndex)
				return chapters[i];
			index++;
		}
		throw new ArgumentOutOfRangeException("_robotIndex");
	}

	//////////
	/// <summary>
	/// The rank of the letter chapter at _chapterIndex among the letter chapters.
	/// </summary>
	public int getLetterChapterIndex(int _chapterIndex)
	{
		int index = 0;
		for (int i = 0; i < _chapterIndex; i++)
		{
			if (chapters[i].gameChapter.isLetter)
				index++;
		}
		return index;
	}

	//////////
	private static bool isRobotChapter(ChapterSave _chapter)
	{
		return _chapter.gameChapter.isGame && !_chapter.isBigMamaChapter;
	}

	//////////
	private int robotChapterCount
	{
		get { return Array.FindAll(chapters, isRobotChapter).Length; }
	}

	#endregion

	#region unlocking

	//////////
	private bool isConditionMet(ChapterUnlockCondition _condition, int _itemCount)
	{
		switch (_condition)
		{
			case ChapterUnlockCondition.None:
				return true;
			case ChapterUnlockCondition.MemoryBlockCount:
				return memoryBlockCount >= _itemCount;
			case ChapterUnlockCondition.BonusKeyCount:
				return bonusKeyCount >= _itemCount;
			case ChapterUnlockCondition.Completion100Percent:
				return completion >= 1.0f;
			case ChapterUnlockCondition.IntroViewed:
				return introViewed;
			default:
				throw new ArgumentOutOfRangeException("_condition");
		}
	}

	//////////
	/// <summary>
	/// Hidden chapters whose appear condition is met become locked; locked cinematic and letter
	/// chapters whose unlock condition is met become unlocked. Game chapters stay locked until the
	/// player opens them (unlockIfConditionMet). With _save the save is written after.
	/// </summary>
	public void checkUnlock(bool _save)
	{
		for (int i = 0; i < chapters.Length; i++)
		{
			ChapterSave chapter = chapters[i];
			BtmLevelChapter gameChapter = chapter.gameChapter;

			if (chapter.state == ChapterState.Hidden && isConditionMet(gameChapter.appearCondition, gameChapter.appearItemCount))
				chapter.state = ChapterState.Locked;

			if (!gameChapter.isGame && chapter.state == ChapterState.Locked && isConditionMet(gameChapter.unlockCondition, gameChapter.unlockItemCount))
				chapter.unlock();
		}

		if (_save)
			BtmGameSave.save();
	}

	//////////
	/// <summary>
	/// Unlocks _chapter (and its first level) when its unlock condition is met; returns whether it
	/// did.
	/// </summary>
	public bool unlockIfConditionMet(ChapterSave _chapter)
	{
		if (!isConditionMet(_chapter.gameChapter.unlockCondition, _chapter.gameChapter.unlockItemCount))
			return false;

		_chapter.unlock();
		return true;
	}

	//////////
	/// <summary>
	/// Marks a gallery track as heard when it is the track of one of the gallery's entries.
	/// </summary>
	public void unlockTrack(AudioNodesBase _track)
	{
		if ((object)_track == null)
			return;

		BtmLevelChapters.MusicTrack[] tracks = m_table.musicTracksForGallery;
		for (int i = 0; i < musicTracks.Length; i++)
		{
			if (tracks[i] != null && ReferenceEquals(tracks[i].track, _track) && musicTracks[i] == MusicTrackState.Locked)
				musicTracks[i] = MusicTrackState.Unlocked;
		}
	}

	//////////
	/// <summary>
	/// Cheat: opens every chapter and every level, without completing anything.
	/// </summary>
	public void unlockAll_cheat()
	{
		introViewed = true;
		for (int i = 0; i < chapters.Length; i++)
		{
			ChapterSave chapter = chapters[i];
			chapter.unlock();
			for (int j = 0; j < chapter.levels.Length; j++)
				chapter.levels[j].unlock();
		}

		BtmGameSave.save();
	}

	//////////
	/// <summary>
	/// Debug: completes everything: every level with its memory blocks, bonus keys, Big Mamas,
	/// every chapter repaired, and every faceblock, picture and track unlocked.
	/// </summary>
	public void unlockAll_debug()
	{
		introViewed = true;
		for (int i = 0; i < chapters.Length; i++)
		{
			ChapterSave chapter = chapters[i];
			chapter.unlock();
			if (!chapter.gameChapter.isGame)
				continue;

			for (int j = 0; j < chapter.levels.Length; j++)
			{
				if (chapter.isBonusLevel(j) || chapter.isBigMamaChapter)
					chapter.levels[j].state = LevelState.ExitReached;
				else
					chapter.levels[j].complete();
			}

			if (chapter.hasBonusLevel)
				chapter.bonusKeyFound = true;
			if (chapter.isBigMamaChapter)
				chapter.bigMamaBeaten = true;
			chapter.state = ChapterState.Repaired;
		}

		List<BtmBlockPalette.PaletteSlot> slots = new List<BtmBlockPalette.PaletteSlot>(faceblocks.Keys);
		foreach (BtmBlockPalette.PaletteSlot slot in slots)
		{
			if (faceblocks[slot] == FaceblockState.Locked)
				faceblocks[slot] = FaceblockState.Unlocked;
		}
		unlockAll(mayaPictures);
		unlockAll(robotPictures);
		for (int i = 0; i < musicTracks.Length; i++)
		{
			if (musicTracks[i] == MusicTrackState.Locked)
				musicTracks[i] = MusicTrackState.Unlocked;
		}

		checkUnlock(true);
	}

	//////////
	private static void unlockAll(PictureState[] _pictures)
	{
		for (int i = 0; i < _pictures.Length; i++)
		{
			if (_pictures[i] == PictureState.Locked)
				_pictures[i] = PictureState.Unlocked;
		}
	}

	#endregion

	#region counts and completion

	//////////
	public int memoryBlockCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < chapters.Length; i++)
				count += chapters[i].memoryBlockCount;
			return count;
		}
	}

	//////////
	public int memoryBarCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < chapters.Length; i++)
				count += chapters[i].memoryBarCount;
			return count;
		}
	}

	//////////
	public int bonusKeyCount
	{
		get { return Array.FindAll(chapters, c => c.bonusKeyFound).Length; }
	}

	//////////
	/// <summary>
	/// The sum of the chapters' shares, rounded to the 0.1% step the shares are made of, so that a
	/// complete profile gives exactly 1.
	/// </summary>
	private double completionSum
	{
		get
		{
			double sum = 0;
			for (int i = 0; i < chapters.Length; i++)
				sum += chapters[i].completionShare;
			return Math.Min(1.0, Math.Round(sum, 3));
		}
	}

	//////////
	/// <summary>
	/// From 0 to 1.
	/// </summary>
	public float completion
	{
		get { return (float)completionSum; }
	}

	//////////
	/// <summary>
	/// Whole percents, rounded down.
	/// </summary>
	public int completionPercent
	{
		get { return (int)Math.Floor(Math.Round(completionSum * 100.0, 1)); }
	}

	#endregion

	#region gallery

	//////////
	public bool allFaceblocksUnlocked
	{
		get { return allFaceblocks(FaceblockState.Unlocked); }
	}

	//////////
	/// <summary>
	/// True when no faceblock shown in the gallery waits to be viewed.
	/// </summary>
	public bool allFaceblocksViewed
	{
		get
		{
			foreach (BtmBlockPalette.PaletteSlot slot in galleryFaceblocks)
			{
				if (faceblocks[slot] == FaceblockState.Unlocked)
					return false;
			}
			return true;
		}
	}

	//////////
	private bool allFaceblocks(FaceblockState _minState)
	{
		foreach (BtmBlockPalette.PaletteSlot slot in galleryFaceblocks)
		{
			if (faceblocks[slot] < _minState)
				return false;
		}
		return true;
	}

	//////////
	/// <summary>
	/// The palette's blocks that the faceblock gallery shows.
	/// </summary>
	private IEnumerable<BtmBlockPalette.PaletteSlot> galleryFaceblocks
	{
		get
		{
			BtmBlockPalette.Block[] blocks = MetaGame.blockPalette.blocks;
			foreach (int slot in BtmBlockPalette.SlotIds)
			{
				if (slot < blocks.Length && blocks[slot] != null && blocks[slot].showInFaceblock)
					yield return (BtmBlockPalette.PaletteSlot)slot;
			}
		}
	}

	//////////
	public bool allMayaPicturesUnlocked
	{
		get { return Array.TrueForAll(mayaPictures, p => p != PictureState.Locked); }
	}

	//////////
	/// <summary>
	/// True when no unlocked Maya picture waits to be viewed.
	/// </summary>
	public bool allMayaPicturesViewed
	{
		get { return Array.TrueForAll(mayaPictures, p => p != PictureState.Unlocked); }
	}

	//////////
	/// <summary>
	/// True when no unlocked robot picture waits to be viewed.
	/// </summary>
	public bool allRobotPicturesViewed
	{
		get { return Array.TrueForAll(robotPictures, p => p != PictureState.Unlocked); }
	}

	//////////
	public bool allMusicTracksUnlocked
	{
		get { return Array.TrueForAll(musicTracks, t => t != MusicTrackState.Locked); }
	}

	#endregion
}
