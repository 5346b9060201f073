// The scenes the start registers, built as Unity loads a scene: every object is made and its fields set while
// it is inactive, then the objects wake (Awake, OnEnable) in order. The game scene holds BtmMain with its
// shader tweaker, the game camera, the rewind and the managers the game registers in Manager. The launcher
// scene holds only the game's own debug start, DebugLaunchLevelSkipMenu.
using System.Collections.Generic;
using UnityEngine;

public static class GameScene
{
	public const string LauncherSceneName = "DebugLaunch";
	public const string SceneName = "Game";

	//////////
	public static void CreateLauncher(int _chapterIndex, int _levelIndex)
	{
		GameObject gameObject = new GameObject("debug launch");
		gameObject.SetActive(false);
		DebugLaunchLevelSkipMenu launcher = gameObject.AddComponent<DebugLaunchLevelSkipMenu>();
		launcher.gameScene = new LoadableScene();
		launcher.gameScene.name = SceneName;
		launcher.chapterIndex = _chapterIndex;
		launcher.levelIndex = _levelIndex;
		launcher.autoStart = true;
		gameObject.SetActive(true);
	}

	//////////
	public static void Create(GameAssets _assets)
	{
		List<GameObject> roots = new List<GameObject>();

		// Managers, first the user settings (the quality levels read them when they wake).
		GameObject managers = root("managers", roots);
		managers.AddComponent<UserSettingsManager>();
		QualitySettingsManager quality = managers.AddComponent<QualitySettingsManager>();
		quality.qualityLevels = new QualityLevel[]
		{
			qualityLevel("Low", Quality.TextureDetails.Low),
			qualityLevel("Medium", Quality.TextureDetails.Medium),
			qualityLevel("High", Quality.TextureDetails.High),
			qualityLevel("Custom", Quality.TextureDetails.High),
		};
		quality.defaultLevel = 2;
		managers.AddComponent<BtmInputManager>();
		managers.AddComponent<BtmInputProfile>();
		managers.AddComponent<BtmGamepadManager>();
		managers.AddComponent<AudioManager>();
		FeedbackManager feedback = managers.AddComponent<FeedbackManager>();
		feedback.blockBank = _assets.blockBank;
		feedback.guiBank = _assets.guiBank;
		feedback.psyBank = _assets.psyBank;
		feedback.HighlightGroupMaterial = _assets.highlightGroupMaterial;
		managers.AddComponent<ParticleManager>();
		managers.AddComponent<CameraEffectManager>();
		managers.AddComponent<UpdateManager>();
		managers.AddComponent<CustomManager>();
		managers.AddComponent<ScreenshotManager>();
		managers.AddComponent<AchievementManager>();
		managers.AddComponent<LeaderboardManager>();

		// The game camera; BtmCamera makes the cameras the scene leaves unset. The HUD camera is set here,
		// as the menu input and the in-game labels use it.
		GameObject cameraObject = root("game camera", roots);
		BtmCamera camera = cameraObject.AddComponent<BtmCamera>();
		GameObject hudCameraObject = new GameObject("hud camera");
		hudCameraObject.transform.parent = cameraObject.transform;
		hudCameraObject.transform.localPosition = new Vector3(0f, 0f, -BtmCamera.CameraDistance);
		hudCameraObject.layer = BtmCamera.HudLayer;
		Camera hudCamera = hudCameraObject.AddComponent<Camera>();
		hudCamera.orthographic = true;
		hudCamera.depth = 3f;
		hudCamera.clearFlags = CameraClearFlags.Depth;
		hudCamera.cullingMask = 1 << BtmCamera.HudLayer;
		camera.m_HudCamera = hudCamera;

		MenuManager menu = hudCameraObject.AddComponent<MenuManager>();
		menu.camera = hudCamera;
		IngameLabelManager labels = hudCameraObject.AddComponent<IngameLabelManager>();
		labels.GUICamera = hudCamera;
		labels.PrefabLabel = _assets.ingameLabelPrefab;

		GameObject debugText = new GameObject("debug text");
		debugText.transform.parent = hudCameraObject.transform;
		debugText.layer = BtmCamera.HudLayer;
		debugText.AddComponent<MeshRenderer>();
		TextMesh debugTextMesh = debugText.AddComponent<TextMesh>();

		GameObject title = new GameObject("level title");
		title.transform.parent = hudCameraObject.transform;
		title.layer = BtmCamera.HudLayer;
		UILabel titleLabel = title.AddComponent<UILabel>();

		GameObject rewindObject = root("rewind", roots);
		BtmRewind rewind = rewindObject.AddComponent<BtmRewind>();

		// BtmMain and, on the same object, the shader tweaker the background palette looks for there.
		GameObject mainObject = root("main", roots);
		ShaderTweaker tweaker = mainObject.AddComponent<ShaderTweaker>();
		tweaker.Slime = _assets.slimeMaterial;
		tweaker.Water = _assets.waterMaterial;
		tweaker.Glitch = _assets.glitchMaterial;
		BtmMain main = mainObject.AddComponent<BtmMain>();
		main.m_gameplayTable = _assets.gameplayTable;
		main.m_editorLayerPalette = _assets.editorLayerPalette;
		main.m_MainCamera = camera;
		main.m_Rewind = rewind;
		main.m_textMeshDebug = debugTextMesh;
		main.m_PrefabText = _assets.textPrefab;
		main.levelTitle = titleLabel;
		main.levelTitleFormat = "{0} {1}";
		main.levelTitleAnim = new AnimationGroup();
		Serialized.set(main.levelTitleAnim, "items", new AnimationNode[0]);
		main.versionInfo = new VersionInfo();
		main.versionInfo.versionNumber = "example";
		main.mainMenuScene = loadableScene("MainMenu");
		main.ingameMenuScene = loadableScene("IngameMenu");
		main.levelEndScene = loadableScene("LevelEnd");
		main.defaultMainMenuTab = GalleryTab.Options;
		main.defaultPauseTab = GalleryTab.Options;

		// The scene is loaded: every object wakes.
		foreach (GameObject gameObject in roots)
		{
			gameObject.SetActive(true);
		}
	}

	//////////
	static GameObject root(string _name, List<GameObject> _roots)
	{
		GameObject gameObject = new GameObject(_name);
		gameObject.SetActive(false);
		_roots.Add(gameObject);
		return gameObject;
	}

	static QualityLevel qualityLevel(string _name, Quality.TextureDetails _details)
	{
		QualityLevel level = new QualityLevel();
		level.name = _name;
		level.textureDetails = _details;
		return level;
	}

	static LoadableScene loadableScene(string _name)
	{
		LoadableScene scene = new LoadableScene();
		scene.name = _name;
		return scene;
	}
}
