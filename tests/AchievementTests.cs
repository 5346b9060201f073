using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

// Achievements checked when a chapter level finishes, kept in the save and read back; then
// which chapter kinds they follow and how the save's list is matched to the table.
public class AchievementTests : GameTest
{
	// What the robot calls once the exit swallowed it, then the level end's Next button.
	void finishLevel(bool _next)
	{
		Main.LevelFinished();
		RunFrames(2);
		if (_next)
		{
			Main.LoadNextChapterLevel();
			RunFrames(5);
		}
	}

	[Fact]
	public void RepairingTheChapterCompletesItsRobotAndIsKept()
	{
		PlayChapterLevel(0);
		finishLevel(true);
		finishLevel(true);
		Assert.False(BtmGameSave.achievements.repairRobots[0].completed);
		finishLevel(false);
		Assert.True(BtmGameSave.achievements.repairRobots[0].completed);
		JArray saved = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(m_userData, "gameSave.json")))["achievements"];
		Assert.Contains(saved, _a => (string)_a["id"] == "repairRobot1" && (bool)_a["completed"]);

		RestartGame();
		Assert.True(BtmGameSave.achievements.repairRobots[0].completed);
		Assert.False(BtmGameSave.achievements.repairRobots[1].completed);
	}

	[Fact]
	public void BigMamaChaptersWakeTheirMamaAndDoNotCountAsRobots()
	{
		// A Big Mama chapter (one level) before a robot chapter of two levels.
		BtmLevelChapters table = m_assets.gameplayTable.m_defaultChapters;
		BakedLevel[] levels = table.Chapters[0].levelsBaked;
		table.Chapters = new BtmLevelChapter[]
		{
			new BtmLevelChapter { type = ChapterType.Game, id = "mama", levelsBaked = new[] { levels[2] }, levelLabelFormat = "B-{0}" },
			new BtmLevelChapter { type = ChapterType.Game, id = "robot", levelsBaked = new[] { levels[0], levels[1] }, levelLabelFormat = "1-{0}" },
		};
		StartGame();
		AchievementProfile achievements = BtmGameSave.achievements;

		Main.PlayLevel(0, 0);
		RunFrames(5);
		finishLevel(false);
		Assert.True(achievements.wakeAnyBigMama.completed);
		Assert.False(achievements.repairRobots[0].completed);

		Main.PlayLevel(1, 0);
		RunFrames(5);
		finishLevel(true);
		finishLevel(false);
		Assert.True(achievements.repairRobots[0].completed);
		Assert.False(achievements.repairRobots[1].completed);
	}

	[Fact]
	public void SavedAchievementsAreMatchedToTheTableById()
	{
		File.WriteAllText(Path.Combine(m_userData, "gameSave.json"), @"{ ""achievements"": [
			{ ""id"": ""collect8Keys"", ""completed"": false },
			{ ""id"": ""removed"", ""completed"": true },
			{ ""id"": ""collect1Key"", ""completed"": true } ] }");
		StartGame();

		AchievementProfile achievements = BtmGameSave.achievements;
		Assert.True(achievements.collect1Key.completed);
		Assert.Single(System.Array.FindAll(achievements.achievements, _a => _a.completed));
		Assert.Equal(m_assets.gameplayTable.achievements.achievements.Length, achievements.achievements.Length);
	}
}
