// Stand-in for GooglePlayDownloader (Google Play APK expansion file plug-in). Nothing here runs on Android:
// the expansion folder is Application.persistentDataPath, the main expansion file is a "main.*.obb" file
// in it, and a fetch only records the request.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	// Set by the host to run the game as on an Android device; off by default.
	public static bool runningOnAndroid;

	// How many times the game asked for the expansion files to be fetched.
	public static int fetchRequestCount { get; private set; }

	public static bool RunningOnAndroid()
	{
		return runningOnAndroid;
	}

	// Null when there is no expansion folder, as when external storage is not mounted.
	public static string GetExpansionFilePath()
	{
		string path = Application.persistentDataPath;
		return !string.IsNullOrEmpty(path) && Directory.Exists(path) ? path : null;
	}

	// Null until a main expansion file is in _expansionFilePath.
	public static string GetMainOBBPath(string _expansionFilePath)
	{
		if (_expansionFilePath == null || !Directory.Exists(_expansionFilePath))
		{
			return null;
		}
		string[] files = Directory.GetFiles(_expansionFilePath, "main.*.obb");
		if (files.Length == 0)
		{
			return null;
		}
		System.Array.Sort(files, System.StringComparer.Ordinal);
		return files[0];
	}

	public static void FetchOBB()
	{
		++fetchRequestCount;
	}
}
