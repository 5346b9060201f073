/*
 * Reads and writes save files by name inside one product folder. The folder is resolved once and
 * cached. A saved-games folder from querySavedGamesFolder gets the product name appended; when
 * none is found, Unity's persistent data path is used directly. Reading a missing file returns an
 * empty string or null instead of throwing, and writes first create the folder path.
 */
using System;
using System.IO;
using UnityEngine;

public static class GameSaveUtility {
	public const string productName = "Tetrobot and Co";

	static string _productFolder;
	public static string productFolder
	{
		get
		{
			// A null field means the folder is not resolved yet; the resolved path is reused by
			// every later call.
			if(_productFolder == null)
			{
				_productFolder = querySavedGamesFolder();

				if(_productFolder.isNullOrEmpty()) _productFolder = Application.persistentDataPath;
				else _productFolder = Path.Combine(_productFolder, productName);
			}
	
			return _productFolder;
		}
	}

	public static string getFilePath(string _fileName) {
		return Path.Combine(productFolder, _fileName);
	}

	public static string readFile(string _fileName) {
		string path = getFilePath(_fileName);

		// A missing file reads as an empty string, not null, so callers cannot tell it apart from
		// an empty file.
		return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
	}

	public static void writeFile(string _fileName, string _content) {
		string path = getFilePath(_fileName);

		path.createDirectory();
		File.WriteAllText(path, _content);
	}

	public static void deleteFile(string _fileName) {
		string path = getFilePath(_fileName);

		if (File.Exists(path)) File.Delete(path);
	}

	public static byte[] readFileBytes(string _fileName) {
		string path = getFilePath(_fileName);

		// Unlike readFile, a missing file returns null here.
		return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }

    public static void writeFileBytes(string _fileName, byte[] _content) {
		string path = getFilePath(_fileName);

        path.createDirectory();
        File.WriteAllBytes(path, _content);
    }

	public static string querySavedGamesFolder() {
		// Returning null makes productFolder fall back to the persistent data path.
		return null;
	}

	public static bool isAtLeastWindowsVersion(int major, int minor) {
		var ver = System.Environment.OSVersion.Version;
		// Compares major first and then minor. For example, asking for 6.1 is true on 10.0 by
		// major alone and false on 6.0.
		return (ver.Major > major || (ver.Major == major && ver.Minor >= minor));
	}
}
