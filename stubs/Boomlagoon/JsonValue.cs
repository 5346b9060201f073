// Stand-in for Boomlagoon.Json.JSONValue (Boomlagoon JSON plug-in): one JSON value of any kind; reading and printing go to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Boomlagoon.Json
{
	public class JsonValue
	{
		public JsonValueType Type { get; private set; }
		public string Str { get; set; }
		public double Number { get; set; }
		public JsonObject Obj { get; set; }
		public JsonArray Array { get; set; }
		public bool Boolean { get; set; }

		public JsonValue(JsonValueType type)
		{
			Type = type;
		}

		public JsonValue(string str)
		{
			Type = JsonValueType.String;
			Str = str;
		}

		public JsonValue(double number)
		{
			Type = JsonValueType.Number;
			Number = number;
		}

		public JsonValue(JsonObject obj)
		{
			Type = obj == null ? JsonValueType.Null : JsonValueType.Object;
			Obj = obj;
		}

		public JsonValue(JsonArray array)
		{
			Type = array == null ? JsonValueType.Null : JsonValueType.Array;
			Array = array;
		}

		public JsonValue(bool boolean)
		{
			Type = JsonValueType.Boolean;
			Boolean = boolean;
		}

		public static implicit operator JsonValue(string str)
		{
			return new JsonValue(str);
		}

		public static implicit operator JsonValue(double number)
		{
			return new JsonValue(number);
		}

		public static implicit operator JsonValue(JsonObject obj)
		{
			return new JsonValue(obj);
		}

		public static implicit operator JsonValue(JsonArray array)
		{
			return new JsonValue(array);
		}

		public static implicit operator JsonValue(bool boolean)
		{
			return new JsonValue(boolean);
		}

		public override string ToString()
		{
			return toToken().ToString(Formatting.None);
		}

		internal JToken toToken()
		{
			switch (Type)
			{
				case JsonValueType.String:
					return Str == null ? JValue.CreateNull() : new JValue(Str);
				case JsonValueType.Number:
					// Whole numbers print without a fraction, as 3 rather than 3.0.
					if (Number == System.Math.Floor(Number) && System.Math.Abs(Number) < 9.0e15)
					{
						return new JValue((long)Number);
					}
					return new JValue(Number);
				case JsonValueType.Object:
					return Obj.toToken();
				case JsonValueType.Array:
					return Array.toToken();
				case JsonValueType.Boolean:
					return new JValue(Boolean);
				default:
					return JValue.CreateNull();
			}
		}

		internal static JsonValue fromToken(JToken _token)
		{
			switch (_token.Type)
			{
				case JTokenType.Object:
					return new JsonValue(JsonObject.fromToken((JObject)_token));
				case JTokenType.Array:
					return new JsonValue(JsonArray.fromToken((JArray)_token));
				case JTokenType.Integer:
				case JTokenType.Float:
					return new JsonValue(System.Convert.ToDouble(((JValue)_token).Value, System.Globalization.CultureInfo.InvariantCulture));
				case JTokenType.Boolean:
					return new JsonValue((bool)_token);
				case JTokenType.Null:
				case JTokenType.Undefined:
					return new JsonValue(JsonValueType.Null);
				default:
					return new JsonValue((string)_token);
			}
		}
	}
}
