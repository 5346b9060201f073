/*
 * Graphics quality enums and index tables shared by the options menus, plus a singleton manager
 * that restores the saved level from user settings in Awake and applies it to Unity's
 * QualitySettings. The last entry of qualityLevels is the custom level. Preset indices go to
 * QualitySettings.SetQualityLevel, while a custom QualityLevel is applied field by field. Each
 * save stores the level in Manager.settings and writes it, and load reads that in Awake, so
 * Manager.settings must be set first.
 */
using System;
using UnityEngine;

public static class Quality
{
	public enum Antialiasing
	{
		AAx0 = 0,
		AAx2 = 2,
		AAx4 = 4,
		AAx8 = 8
	}

	public enum TextureQuality
	{
		FullRes		 = 0,
		HalfRes		 = 1,
		QuarterRes	 = 2,
	}

	public enum TextureDetails
	{
		High	 = 0,
		Medium	 = 1,
		Low		 = 2,
		VeryLow	 = 3,
	}

	[Flags]
	public enum DisplayDetailsMask
	{
		/// <summary>
		/// Bit flags for display details; allDisplayDetailFlags combines all three (0x7).
		/// </summary>
		ScreenVignetting				= 0x4,
		Background						= 0x2,
		BackgroundAnimatedElements		= 0x1,
	}

	public static DisplayDetailsMask allDisplayDetailFlags = DisplayDetailsMask.ScreenVignetting | DisplayDetailsMask.Background
	                                                       | DisplayDetailsMask.BackgroundAnimatedElements;

	/// <summary>
	/// Control-index tables where index 0 is the lowest setting: texture values run from
	/// masterTextureLimit 2 to 0, matching TextureQualityNames.
	/// </summary>
	public static readonly int[] TextureQualityValues = new[] {2, 1, 0};
	public static readonly string[] TextureQualityNames = new[] {"Low", "Medium", "High"};

	public static readonly int[] AntialiasingValues = new[] {0, 2, 4, 8};
	public static readonly string[] AntialiasingNames = Enum.GetNames(typeof(Antialiasing));
}

public class QualitySettingsManager : BaseMonoBehaviour
{
	private const string customLevelName = "Custom";

	public QualityLevel[] qualityLevels;
	public int defaultLevel;

	public int customQualityIndex { get; private set; }
	public int currentLevel { get; private set; }

	protected void Awake()
	{
		// Only the first instance registers; any later copy destroys its own GameObject.
		if (Manager.quality)
		{
			Destroy(gameObject);
			return;
		}

		Manager.quality = this;

		// The custom level is always the last preset, so qualityLevels needs at least one entry.
		customQualityIndex = qualityLevels.Length - 1;

		load();
	}

	public void saveOnly(QualityLevel _customLevel)
	{
		_customLevel.name = customLevelName;

		save(_customLevel);
	}

	public void applyAndSave(QualityLevel _customLevel)
	{
		apply(_customLevel);
		currentLevel = customQualityIndex;

		// The fixed name is what lets load recognise the saved entry as custom.
		_customLevel.name = customLevelName;

		save(_customLevel);
	}

	public void applyAndSave(int _iLevel)
	{
		apply(_iLevel);
		currentLevel = _iLevel;

		save(qualityLevels[_iLevel]);
	}

	private static void apply(int _iLevel)
	{
		QualitySettings.SetQualityLevel(_iLevel);
	}

	private static void apply(QualityLevel _customLevel)
	{
		// TextureDetails overrides the other fields with a fixed bundle, replacing whatever vsync,
		// texture quality, antialiasing and anisotropy the caller set; vsync is off in every tier.
		switch (_customLevel.textureDetails)
		{
			case Quality.TextureDetails.High:
				_customLevel.vSync = false;
				_customLevel.textureQuality = Quality.TextureQuality.FullRes;
				_customLevel.antialiasing = Quality.Antialiasing.AAx8;
				_customLevel.anisotropicFiltering = true;

				break;

			case Quality.TextureDetails.Medium:
				_customLevel.vSync = false;
				_customLevel.textureQuality = Quality.TextureQuality.FullRes;
				_customLevel.antialiasing = Quality.Antialiasing.AAx0;
				_customLevel.anisotropicFiltering = true;

				break;

			case Quality.TextureDetails.Low:
				_customLevel.vSync = false;
				_customLevel.textureQuality = Quality.TextureQuality.HalfRes;
				_customLevel.antialiasing = Quality.Antialiasing.AAx0;
				_customLevel.anisotropicFiltering = false;

				break;

			case Quality.TextureDetails.VeryLow:
				_customLevel.vSync = false;
				_customLevel.textureQuality = Quality.TextureQuality.QuarterRes;
				_customLevel.antialiasing = Quality.Antialiasing.AAx0;
				_customLevel.anisotropicFiltering = false;

				break;
		}

		QualitySettings.vSyncCount = _customLevel.vSync ? 1 : 0;
		// masterTextureLimit skips that many top mipmap levels: 1 halves and 2 quarters texture
		// resolution.
		QualitySettings.masterTextureLimit = (int)_customLevel.textureQuality;
		QualitySettings.antiAliasing = (int)_customLevel.antialiasing;
		QualitySettings.anisotropicFiltering = _customLevel.anisotropicFiltering ? AnisotropicFiltering.ForceEnable : AnisotropicFiltering.Disable;
	}

	private void load()
	{
		QualityLevel readLevel = Manager.settings.data.graphics;
		// Matches the saved level by name; an unknown name falls back to defaultLevel and that
		// preset's data.
		currentLevel = qualityLevels.FindIndex(l => l.name == readLevel.name);
		if (currentLevel == -1)
		{
			currentLevel = defaultLevel;
			readLevel = qualityLevels[defaultLevel];
		}

		// Safe mode ignores the saved choice and forces Unity quality level 0, while currentLevel
		// keeps the saved index.
		if (CommandLineArguments.isSafeMode)	
		{
			QualitySettings.SetQualityLevel(0);
		}
		else if (readLevel.name == customLevelName)
		{
			apply(readLevel);
			// A saved custom level replaces the custom slot so the menus show its values.
			qualityLevels[customQualityIndex] = readLevel;
		}
		else
		{
			apply(currentLevel);
		}
	}

	private void save(QualityLevel _qualityLevel)
	{
		Manager.settings.data.graphics = _qualityLevel;
		Manager.settings.save();
	}
}
