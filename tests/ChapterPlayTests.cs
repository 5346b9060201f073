using System.IO;
using UnityEngine;
using Xunit;

// A chapter level played with the keyboard, finished, recorded, and the chapter's flow after it.
public class ChapterPlayTests : GameTest
{
	// The first level of the chapter: pull a stone, put it back, pull the next, take the memory block, exit.
	void playFirstLevel()
	{
		Press(KeyCode.RightArrow, 18);
		RunFrames(10);
		Press(KeyCode.Space);
		RunFrames(60);
		Press(KeyCode.LeftArrow, 6);
		RunFrames(10);
		Press(KeyCode.LeftControl);
		RunFrames(40);
		Press(KeyCode.RightArrow, 6);
		RunFrames(10);
		Press(KeyCode.Space);
		RunFrames(60);
		Press(KeyCode.RightArrow, 18);
		RunFrames(10);
		Press(KeyCode.UpArrow, 18);
		RunFrames(10);
		Press(KeyCode.Space);
		RunFrames(60);
		Press(KeyCode.DownArrow, 18);
		RunFrames(10);
		Press(KeyCode.RightArrow, 18);
		RunFrames(90);
	}

	[Fact]
	public void FirstLevelIsPlayedToItsExitAndRecorded()
	{
		PlayChapterLevel(0);
		Assert.Equal(BtmLevel.LevelState.Active, Level.State);
		Vector3 start = Main.MainPlayer.transform.position;

		Press(KeyCode.RightArrow, 6);
		RunFrames(10);
		Assert.True(Main.MainPlayer.transform.position.x > start.x);

		playFirstLevel();

		Assert.Equal(BtmLevel.LevelState.Finished, Level.State);
		EngineHost.Quit();
		string save = File.ReadAllText(Path.Combine(m_userData, "gameSave.json"));
		Assert.Contains("ExitReached", save);
		Assert.Equal(LevelState.ExitReached, BtmGameProfile.current.getChapter(GameAssets.ChapterId).levels[0].state);
	}

	[Fact]
	public void NextLevelLoadsThenTheLastGoesBackToTheMainMenu()
	{
		PlayChapterLevel(1);
		string second = Level.title;

		// What the level end screen's Next button calls.
		Main.LoadNextChapterLevel();
		RunFrames(5);
		Assert.NotEqual(second, Level.title);
		Assert.Equal(BtmLevel.LevelState.Active, Level.State);

		Main.LoadNextChapterLevel();
		RunFrames(5);
		Assert.Null(Main.Level);
		Assert.Equal(MainMenuScreen.Play, MainMenu.startScreen);
	}
}
