using Boomlagoon.Json;

/// <summary>
/// The player's settings, kept by UserSettingsManager as one JSON text in PlayerPrefs.
/// </summary>
public class UserSettings
{
	/// <summary>
	/// The chosen graphics level; a fresh one matches no preset by name, so the quality manager
	/// falls back to its default level.
	/// </summary>
	public QualityLevel graphics = new QualityLevel();
	public bool disableGamepad;
	/// <summary>
	/// Volumes from 0 to 1 (see AudioPrefs).
	/// </summary>
	public float fxVolume = 1;
	public float musicVolume = 1;
	public bool mute;

	//////////
	public JsonObject toJson()
	{
		JsonObject json = new JsonObject();
		json.Add("graphics", graphics.toJson());
		json.Add("disableGamepad", disableGamepad);
		json.Add("fxVolume", fxVolume);
		json.Add("musicVolume", musicVolume);
		json.Add("mute", mute);
		return json;
	}

	//////////
	/// <summary>
	/// Keys missing from _json leave their setting at its default.
	/// </summary>
	public void fromJson(JsonObject _json)
	{
		JsonObject graphicsJson = _json.GetObject("graphics");
		if (graphicsJson != null)
		{
			graphics = new QualityLevel();
			graphics.fromJson(graphicsJson);
		}

		if (_json.ContainsKey("disableGamepad"))
			disableGamepad = _json.GetBoolean("disableGamepad");
		if (_json.ContainsKey("fxVolume"))
			fxVolume = (float)_json.GetNumber("fxVolume");
		if (_json.ContainsKey("musicVolume"))
			musicVolume = (float)_json.GetNumber("musicVolume");
		if (_json.ContainsKey("mute"))
			mute = _json.GetBoolean("mute");
	}
}
