/*
 * Each test registers a launcher scene that adds the AndroidLauncher component and a game scene
 * that only sets a flag, loads the launcher and runs frames. The first turns the Android switch on
 * and counts downloader fetch requests around the expansion file's appearance; the second leaves
 * it off, as the base class sets it.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The Android launcher waits for the main expansion file, then loads the next scene.
public class AndroidLauncherTests : EngineTest
{
	[Fact]
	public void FetchesTheExpansionFileThenLoadsSceneOne()
	{
		bool gameLoaded = false;
		EngineHost.RegisterScene("launcher", () => new GameObject("launcher").AddComponent<AndroidLauncher>());
		EngineHost.RegisterScene("game", () => gameLoaded = true);
		GooglePlayDownloader.runningOnAndroid = true;
		// Read before loading, so the asserts compare differences whatever the counter held
		// already.
		int fetches = GooglePlayDownloader.fetchRequestCount;
		Application.LoadLevel("launcher");

		RunFrames(10);
		Assert.Equal(fetches + 1, GooglePlayDownloader.fetchRequestCount);
		Assert.False(gameLoaded);

		File.WriteAllText(Path.Combine(Application.persistentDataPath, "main.1.game.obb"), "obb");
		RunFrames(40);
		Assert.True(gameLoaded);
		// Still one request after the further 40 frames.
		Assert.Equal(1, GooglePlayDownloader.fetchRequestCount - fetches);
	}

	[Fact]
	public void DoesNothingOffAndroid()
	{
		bool gameLoaded = false;
		EngineHost.RegisterScene("launcher", () => new GameObject("launcher").AddComponent<AndroidLauncher>());
		EngineHost.RegisterScene("game", () => gameLoaded = true);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "main.1.game.obb"), "obb");
		Application.LoadLevel("launcher");

		RunFrames(5);
		Assert.False(gameLoaded);
	}
}
