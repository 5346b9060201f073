/*
 * Singleton owner of user settings, kept as JSON text under one PlayerPrefs key. Settings load in
 * Awake, save on quit or on request, and clear resets both memory and storage. Missing or empty
 * stored data leaves default UserSettings.
 */
using System;
using UnityEngine;

public class UserSettingsManager : BaseMonoBehaviour
{
	private const string kSaveFileName = "userSettings.dat";

	public UserSettings data { get; private set; }

	protected void Awake()
	{
		if (Manager.settings)
		{
			Destroy(gameObject);
			return;
		}

		Manager.settings = this;

		load();
	}

	protected void OnApplicationQuit()
	{
		save();
	}

	private void load()
	{
		data = new UserSettings();

		string content = readSave();

		if (string.IsNullOrEmpty(content))
			return;

		try
		{
			Boomlagoon.Json.JsonObject json = Boomlagoon.Json.JsonObject.Parse(content);
			data.fromJson(json);
		}
		catch (Exception)
		{
			// A parse error or failure in fromJson discards any partly read data and keeps
			// defaults.
			data = new UserSettings();
		}
	}

	public void save()
	{
		Boomlagoon.Json.JsonObject json = data.toJson();
		string content = json.ToString(true);

		writeSave(content);
	}

	public void clear()
	{
		data = new UserSettings();

		clearSave();
	}

	private static string readSave()
	{
		return PlayerPrefs.GetString(kSaveFileName);
	}

	private static void writeSave(string _content)
	{
		PlayerPrefs.SetString(kSaveFileName, _content);
	}

	private static void clearSave()
	{
		PlayerPrefs.DeleteKey(kSaveFileName);
	}
}
