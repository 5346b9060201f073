using Boomlagoon.Json;

/// <summary>
/// One graphics quality preset, or the player's custom level. Kept in the user settings as JSON;
/// enums are written as their numbers.
/// </summary>
[System.Serializable]
public class QualityLevel
{
	public string name;
	public bool vSync;
	public Quality.TextureQuality textureQuality = Quality.TextureQuality.FullRes;
	public Quality.Antialiasing antialiasing = Quality.Antialiasing.AAx0;
	public bool anisotropicFiltering;
	public Quality.TextureDetails textureDetails = Quality.TextureDetails.High;
	public Quality.DisplayDetailsMask displayDetailsFlags = Quality.allDisplayDetailFlags;

	//////////
	public JsonObject toJson()
	{
		JsonObject json = new JsonObject();
		json.Add("name", name ?? string.Empty);
		json.Add("vSync", vSync);
		json.Add("textureQuality", (int)textureQuality);
		json.Add("antialiasing", (int)antialiasing);
		json.Add("anisotropicFiltering", anisotropicFiltering);
		json.Add("textureDetails", (int)textureDetails);
		json.Add("displayDetailsFlags", (int)displayDetailsFlags);
		return json;
	}

	//////////
	/// <summary>
	/// Keys missing from _json leave their field as it is.
	/// </summary>
	public void fromJson(JsonObject _json)
	{
		if (_json.ContainsKey("name"))
			name = _json.GetString("name");
		if (_json.ContainsKey("vSync"))
			vSync = _json.GetBoolean("vSync");
		if (_json.ContainsKey("textureQuality"))
			textureQuality = (Quality.TextureQuality)(int)_json.GetNumber("textureQuality");
		if (_json.ContainsKey("antialiasing"))
			antialiasing = (Quality.Antialiasing)(int)_json.GetNumber("antialiasing");
		if (_json.ContainsKey("anisotropicFiltering"))
			anisotropicFiltering = _json.GetBoolean("anisotropicFiltering");
		if (_json.ContainsKey("textureDetails"))
			textureDetails = (Quality.TextureDetails)(int)_json.GetNumber("textureDetails");
		if (_json.ContainsKey("displayDetailsFlags"))
			displayDetailsFlags = (Quality.DisplayDetailsMask)(int)_json.GetNumber("displayDetailsFlags");
	}
}
