using System.IO;
using UnityEngine;
using Xunit;

// The screenshot of a community level, written as JPEG beside the level file; then the
// flash that delays it, the overlay cameras it hides, and a shot kept when asked to.
public class ScreenshotTests : GameTest
{
	FileInfo m_level;

	// The game names the JPEG shot after the level file (ScreenshotManager.getScreenshotPath).
	string shotPath { get { return Path.ChangeExtension(m_level.FullName, "jpg"); } }

	void editNewLevel()
	{
		StartGame();
		m_level = new FileInfo(Path.Combine(m_userData, "shot level.json"));
		Main.CreateNewLevel(BtmLevel.LevelType.Community, m_level, "Shot");
		RunFrames(3);
	}

	// The height in the JPEG's start-of-frame segment.
	static int jpegHeight(byte[] _jpeg)
	{
		for (int i = 2; i + 8 < _jpeg.Length; i += 2 + ((_jpeg[i + 2] << 8) | _jpeg[i + 3]))
		{
			Assert.Equal(0xFF, _jpeg[i]);
			if (_jpeg[i + 1] == 0xC0 || _jpeg[i + 1] == 0xC2)
			{
				return (_jpeg[i + 5] << 8) | _jpeg[i + 6];
			}
		}
		return -1;
	}

	[Fact]
	public void EditorScreenshotIsWrittenAsJpegBesideTheLevel()
	{
		editNewLevel();
		// What the editor's screenshot button calls.
		Manager.screenshot.TakeLevelScreenshot();
		RunFrames(1);

		byte[] shot = File.ReadAllBytes(shotPath);
		Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { shot[0], shot[1] });
		// A 720 lines screen is scaled down to the 480 lines kept.
		Assert.Equal(480, jpegHeight(shot));
	}

	[Fact]
	public void FlashDelaysTheShotOverlaysComeBackAndAnExistingShotIsKept()
	{
		editNewLevel();
		Camera hud = Main.MainCamera.m_HudCamera;
		Assert.True(hud.enabled);

		Manager.screenshot.TakeLevelScreenshot(false);
		RunFrames(1);
		Assert.False(File.Exists(shotPath));
		RunFrames(5);
		Assert.Equal(0xD8, File.ReadAllBytes(shotPath)[1]);
		Assert.True(hud.enabled);

		File.WriteAllText(shotPath, "kept");
		Manager.screenshot.TakeLevelScreenshot(true, true);
		RunFrames(2);
		Assert.Equal("kept", File.ReadAllText(shotPath));
	}
}
