// Stand-in for Boomlagoon.Json.JSONValueType (Boomlagoon JSON plug-in), spelled JsonValueType as the game's callers spell the family.
namespace Boomlagoon.Json
{
	public enum JsonValueType
	{
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null,
	}
}
