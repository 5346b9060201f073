using System.IO;
using UnityEngine;
using Xunit;

// Save profiles loaded, cleared, and their completion; then the profile's unlock and
// completion rules and what a save file that is partly unreadable gives.
public class SaveProfileTests : GameTest
{
	static LevelSave[] chapterLevels()
	{
		return BtmGameProfile.current.getChapter(GameAssets.ChapterId).levels;
	}

	string saveText()
	{
		return File.ReadAllText(Path.Combine(m_userData, "gameSave.json"));
	}

	[Fact]
	public void FinishedLevelIsReadBackAfterARestartThenCleared()
	{
		PlayChapterLevel(0);
		// What the robot calls once the exit swallowed it.
		Main.LevelFinished();
		RunFrames(2);

		RestartGame();
		Assert.Equal(LevelState.ExitReached, chapterLevels()[0].state);
		Assert.Equal(LevelState.Unlocked, chapterLevels()[1].state);
		Assert.Equal(LevelState.Locked, chapterLevels()[2].state);
		Assert.Equal(MetaGame.completionLevelExit, BtmGameProfile.current.completion);

		// Another profile holds nothing of it; clearing it leaves the current one alone.
		BtmGameSave.loadProfile(1);
		Assert.Equal(LevelState.Locked, chapterLevels()[0].state);
		BtmGameSave.loadProfile(0);
		BtmGameSave.clearProfile(1);
		Assert.Equal(LevelState.ExitReached, chapterLevels()[0].state);

		BtmGameSave.clearCurrentProfile();
		Assert.Equal(LevelState.Locked, chapterLevels()[0].state);
		Assert.Equal(0f, BtmGameProfile.current.completion);
		Assert.DoesNotContain("ExitReached", saveText());

		RestartGame();
		Assert.Equal(LevelState.Locked, chapterLevels()[0].state);
	}

	static BtmLevelChapter chapter(string _id, ChapterType _type, int _levels, ChapterUnlockCondition _appear, int _appearCount, ChapterUnlockCondition _unlock, int _unlockCount)
	{
		BtmLevelChapter result = new BtmLevelChapter
		{
			id = _id, type = _type, appearCondition = _appear, appearItemCount = _appearCount,
			unlockCondition = _unlock, unlockItemCount = _unlockCount, levelsBaked = new BakedLevel[_levels],
		};
		for (int i = 0; i < _levels; ++i)
		{
			result.levelsBaked[i] = ScriptableObject.CreateInstance<BakedLevel>();
			result.levelsBaked[i].name = _id + "-" + i;
		}
		return result;
	}

	static BtmGameProfile profile(params BtmLevelChapter[] _chapters)
	{
		BtmLevelChapters table = ScriptableObject.CreateInstance<BtmLevelChapters>();
		table.Chapters = _chapters;
		table.mayaUnlocks = new int[] { 3 };
		table.musicTracksForGallery = new BtmLevelChapters.MusicTrack[0];
		BtmGameProfile result = new BtmGameProfile();
		result.init(table);
		return result;
	}

	static LevelInfo finish(BtmGameProfile _profile, int _chapter, int _level)
	{
		LevelInfo info = new LevelInfo(_chapter, _profile.chapters[_chapter], _level, _profile.chapters[_chapter].levels[_level]);
		_profile.onLevelFinished(info, new BtmAlimentaryStack(null), null);
		return info;
	}

	[Fact]
	public void ChaptersAndLevelsOpenByTheirConditions()
	{
		BtmGameProfile p = profile(
			chapter("a", ChapterType.Game, 6, ChapterUnlockCondition.None, 0, ChapterUnlockCondition.None, 0),
			chapter("b", ChapterType.Game, 6, ChapterUnlockCondition.MemoryBlockCount, 3, ChapterUnlockCondition.BonusKeyCount, 1),
			chapter("letter", ChapterType.Letter, 0, ChapterUnlockCondition.None, 0, ChapterUnlockCondition.IntroViewed, 0));
		ChapterSave a = p.chapters[0], b = p.chapters[1], letter = p.chapters[2];

		// A game chapter waits for the player to open it; the others for their conditions.
		Assert.Equal(new[] { ChapterState.Locked, ChapterState.Hidden, ChapterState.Locked }, new[] { a.state, b.state, letter.state });
		Assert.Equal(LevelState.Locked, a.levels[0].state);
		Assert.True(p.unlockIfConditionMet(a));
		Assert.Equal(LevelState.Unlocked, a.levels[0].state);
		Assert.False(p.unlockIfConditionMet(b));

		// Each exit opens the next level; the fifth repairs the chapter and unlocks its robot picture.
		for (int i = 0; i < 5; ++i)
		{
			Assert.Equal(LevelState.Locked, a.levels[i + 1].state);
			Assert.Equal(ChapterState.Unlocked, a.state);
			Assert.Equal(i == 4 ? 0 : -1, finish(p, 0, i).robotPictureUnlocked);
			Assert.Equal(i == 4 ? LevelState.Locked : LevelState.Unlocked, a.levels[i + 1].state);
		}
		Assert.Equal(ChapterState.Repaired, a.state);
		Assert.Equal(PictureState.Unlocked, p.robotPictures[0]);

		// Memory blocks: b appears at three; the bonus level opens once every normal level has all of its own.
		a.levels[0].memoryBlockUnlocks = new[] { true, true, false };
		p.checkUnlock(false);
		Assert.Equal(ChapterState.Hidden, b.state);
		a.levels[1].memoryBlockUnlocks[0] = true;
		p.checkUnlock(false);
		Assert.Equal(ChapterState.Locked, b.state);
		for (int i = 0; i < 4; ++i)
		{
			a.levels[i].complete();
		}
		a.refreshLevels();
		Assert.Equal(LevelState.Locked, a.levels[5].state);
		a.levels[4].complete();
		a.refreshLevels();
		Assert.Equal(LevelState.Unlocked, a.levels[5].state);

		// The bonus key opens b; having seen the intro opens the letter.
		a.bonusKeyFound = true;
		Assert.True(p.unlockIfConditionMet(b));
		Assert.Equal(ChapterState.Unlocked, b.state);
		Assert.Equal(LevelState.Unlocked, b.levels[0].state);
		p.introViewed = true;
		p.checkUnlock(false);
		Assert.Equal(ChapterState.Unlocked, letter.state);
	}

	[Fact]
	public void TheWholeGameMakesExactlyAHundredPercent()
	{
		BtmLevelChapter[] chapters = new BtmLevelChapter[MetaGame.officialChapterCount + MetaGame.bigMamaCount + 1];
		for (int i = 0; i < chapters.Length - 1; ++i)
		{
			chapters[i] = chapter("c" + i, ChapterType.Game, i < MetaGame.officialChapterCount ? MetaGame.levelsPerChapter : 1, ChapterUnlockCondition.None, 0, ChapterUnlockCondition.None, 0);
		}
		chapters[chapters.Length - 1] = chapter("epilogue", ChapterType.Letter, 0, ChapterUnlockCondition.None, 0, ChapterUnlockCondition.Completion100Percent, 0);
		BtmGameProfile p = profile(chapters);

		p.unlockAll_debug();
		Assert.Equal(1f, p.completion);
		Assert.Equal(100, p.completionPercent);
		Assert.True(p.unlockIfConditionMet(p.chapters[chapters.Length - 1]));

		// One bonus key less: 98.8 %, shown as 98, and the condition no longer met.
		p.chapters[0].bonusKeyFound = false;
		Assert.Equal(98, p.completionPercent);
		Assert.False(p.unlockIfConditionMet(p.chapters[chapters.Length - 1]));
	}

	[Fact]
	public void ASaveIsReadPartByPartAndMatchedById()
	{
		// Profile 0 is not an object, profile 2 has a state that does not exist; profile 1 lists its levels
		// out of order, one memory block flag short, with a level the chapter no longer has.
		File.WriteAllText(Path.Combine(m_userData, "gameSave.json"), @"{ ""profiles"": [ 5,
			{ ""chapters"": [ { ""id"": ""gone"" }, { ""id"": ""chapter1"", ""state"": ""Unlocked"", ""levels"": [
				{ ""id"": ""old"", ""state"": ""ExitReached"" },
				{ ""id"": ""level2"", ""state"": ""Played"" },
				{ ""id"": ""level1"", ""state"": ""ExitReached"", ""memoryBlockUnlocks"": [ true, false ] } ] } ] },
			{ ""chapters"": [ { ""id"": ""chapter1"", ""state"": ""Nowhere"" } ] } ] }");
		StartGame();

		Assert.Equal(LevelState.Locked, chapterLevels()[0].state);
		BtmGameSave.loadProfile(1);
		Assert.Equal(new[] { LevelState.ExitReached, LevelState.Played, LevelState.Locked }, System.Array.ConvertAll(chapterLevels(), l => l.state));
		Assert.Equal(new[] { true, false, false }, chapterLevels()[0].memoryBlockUnlocks);
		Assert.Equal(MetaGame.completionLevelExit + MetaGame.completionMemoryBlock, BtmGameProfile.current.completion, 6);
		BtmGameSave.loadProfile(2);
		Assert.Equal(ChapterState.Locked, BtmGameProfile.current.getChapter(GameAssets.ChapterId).state);

		// A file that is no JSON at all gives fresh profiles, and is written anew.
		File.WriteAllText(Path.Combine(m_userData, "gameSave.json"), "{ \"profiles\": [");
		RestartGame();
		Assert.Equal(LevelState.Locked, chapterLevels()[0].state);
		BtmGameSave.clearProfile(2);
		Assert.Equal(BtmGameSave.profileCount, ((Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.Linq.JObject.Parse(saveText())["profiles"]).Count);
	}
}
