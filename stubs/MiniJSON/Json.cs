// Stand-in for MiniJSON.Json (MiniJSON plug-in): JSON text to and from plain objects, handed on to Newtonsoft.Json.
// Deserialize gives Dictionary<string, object>, List<object>, long, double, string, bool or null.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		// Null for null text or text that is not JSON, as MiniJSON does.
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			JToken token;
			try
			{
				// Date-like strings stay strings.
				using (JsonTextReader reader = new JsonTextReader(new System.IO.StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					token = JToken.ReadFrom(reader);
				}
			}
			catch (JsonReaderException)
			{
				return null;
			}
			return toPlain(token);
		}

		public static string Serialize(object obj)
		{
			return JsonConvert.SerializeObject(obj, Formatting.None);
		}

		private static object toPlain(JToken _token)
		{
			switch (_token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)_token).Properties())
					{
						dict[property.Name] = toPlain(property.Value);
					}
					return dict;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)_token)
					{
						list.Add(toPlain(item));
					}
					return list;
				case JTokenType.Integer:
					// Integers beyond long come as BigInteger; MiniJSON reads those as double.
					object integer = ((JValue)_token).Value;
					return integer is long ? integer : (object)System.Convert.ToDouble(integer);
				case JTokenType.Float:
					return _token.Value<double>();
				case JTokenType.Boolean:
					return _token.Value<bool>();
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return _token.ToString();
			}
		}
	}
}
