/*
 * Describes the level being played: chapter and level indices with their saves, the goal, the
 * context, a workshop id, and the pictures and achievements it unlocked. The chapter constructor
 * derives the goal from the chapter. The context constructor sets both indices to -1 and takes the
 * goal as given.
 */
using System.Collections.Generic;

public class LevelInfo {
	
	public int			chapterIndex;
	public ChapterSave	chapterSave;
	
	public int			levelIndex;
	public LevelSave	levelSave;

	public LevelGoal	levelGoal;

	public LevelContext		levelContext;

	public ulong				workshopId;

	public List<int>	mayaPicturesUnlocked = new List<int>();
	public int			robotPictureUnlocked = -1;

	public List<int>	achievementsUnlocked = new List<int>();

	//-----------------------------------------------------
	public LevelInfo() {
	}

	public LevelInfo(int _chapterIndex, ChapterSave _chapterSave, int _levelIndex, LevelSave _levelSave) {
		chapterIndex = _chapterIndex;
		chapterSave = _chapterSave;

		levelIndex = _levelIndex;
		levelSave = _levelSave;

		computeGoal();

		levelContext = LevelContext.None;
	}

	public LevelInfo(LevelContext _context, LevelGoal _goal, ulong _workshopId) {
		chapterIndex = -1;
		levelIndex = -1;

		levelGoal = _goal;
		levelContext = _context;

		workshopId = _workshopId;
	}

	public void computeGoal() {
		// Big Mama chapters always give Secret. Otherwise index 5, the bonus index, gives
		// BonusKey, and indices 0 to 4 give Exit.
		levelGoal = chapterSave.isBigMamaChapter ? LevelGoal.Secret : levelIndex == MetaGame.bonusLevelIndex ? LevelGoal.BonusKey : LevelGoal.Exit;
	}

	public bool isBonusLevel {
		get { return levelGoal == LevelGoal.BonusKey; }
	}

	public bool nextIsBonusLevel {
		// True at index 4, the level just before the bonus level.
		get { return levelIndex == MetaGame.bonusLevelIndex - 1; }
	}

	public LevelInfo clone() {
		// Only the chapter data is copied. Unlock lists, workshop id and context start fresh, and
		// the goal is recomputed.
		return new LevelInfo(chapterIndex, chapterSave, levelIndex, levelSave);
	}
}
