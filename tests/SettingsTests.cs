using UnityEngine;
using Xunit;

// User settings (JSON in PlayerPrefs) and quality levels applied and kept across restarts; then
// how a settings text that is broken or short is read.
public class SettingsTests : GameTest
{
	[Fact]
	public void VolumesAndQualityLevelsAreAppliedAndKept()
	{
		StartGame();
		AudioPrefs.musicVolume = 0.25f;
		AudioPrefs.fxVolume = -1f;
		AudioPrefs.mute = true;
		Manager.quality.applyAndSave(0);
		Assert.Equal(0, QualitySettings.GetQualityLevel());

		// The next run starts with the engine's own quality level.
		QualitySettings.SetQualityLevel(5);
		RestartGame();
		Assert.Equal(0.25f, AudioPrefs.musicVolume);
		Assert.Equal(0f, AudioPrefs.fxVolume);
		Assert.True(AudioPrefs.mute);
		Assert.Equal(0, Manager.quality.currentLevel);
		Assert.Equal(0, QualitySettings.GetQualityLevel());

		// A custom level: its texture details decide the other options.
		QualityLevel custom = new QualityLevel { vSync = true, antialiasing = Quality.Antialiasing.AAx8, textureDetails = Quality.TextureDetails.Low };
		Manager.quality.applyAndSave(custom);
		Assert.Equal((int)Quality.TextureQuality.HalfRes, QualitySettings.masterTextureLimit);
		Assert.Equal(0, QualitySettings.antiAliasing);
		Assert.Equal(0, QualitySettings.vSyncCount);

		QualitySettings.masterTextureLimit = 0;
		QualitySettings.antiAliasing = 8;
		RestartGame();
		Assert.Equal(Manager.quality.customQualityIndex, Manager.quality.currentLevel);
		Assert.Equal(Quality.TextureDetails.Low, Manager.quality.qualityLevels[Manager.quality.customQualityIndex].textureDetails);
		Assert.Equal((int)Quality.TextureQuality.HalfRes, QualitySettings.masterTextureLimit);
		Assert.Equal(0, QualitySettings.antiAliasing);
		Assert.Equal(0.25f, AudioPrefs.musicVolume);
	}

	// The default quality level of the game scene is High (2).
	[Theory]
	[InlineData("{\"musicVolume\": 0.5, \"mute\": ", 1f, false, 2)]
	[InlineData("{\"musicVolume\": 0.5}", 0.5f, false, 2)]
	[InlineData("{\"mute\": true, \"graphics\": {\"name\": \"Ultra\", \"textureDetails\": 3}}", 1f, true, 2)]
	public void BrokenTextFallsBackToDefaultsAndMissingKeysKeepThem(string _text, float _music, bool _mute, int _quality)
	{
		PlayerPrefs.SetString("userSettings.dat", _text);
		StartGame();

		Assert.Equal(_music, AudioPrefs.musicVolume);
		Assert.Equal(1f, AudioPrefs.fxVolume);
		Assert.Equal(_mute, AudioPrefs.mute);
		Assert.Equal(_quality, Manager.quality.currentLevel);
		Assert.Equal(_quality, QualitySettings.GetQualityLevel());
	}
}
