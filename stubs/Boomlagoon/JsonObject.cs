// Stand-in for Boomlagoon.Json.JSONObject (Boomlagoon JSON plug-in), spelled JsonObject as UserSettingsManager.cs calls it:
// named JSON values in the order they were added; parsing and printing go to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Boomlagoon.Json
{
	public class JsonObject : IEnumerable<KeyValuePair<string, JsonValue>>
	{
		private readonly List<string> m_keys = new List<string>();
		private readonly Dictionary<string, JsonValue> m_values = new Dictionary<string, JsonValue>();

		public JsonValue this[string key]
		{
			get { return GetValue(key); }
			set { Add(key, value); }
		}

		// A key added twice keeps its first place and takes the new value.
		public void Add(string key, JsonValue value)
		{
			if (!m_values.ContainsKey(key))
			{
				m_keys.Add(key);
			}
			m_values[key] = value;
		}

		public bool ContainsKey(string key)
		{
			return m_values.ContainsKey(key);
		}

		public void Remove(string key)
		{
			if (m_values.Remove(key))
			{
				m_keys.Remove(key);
			}
		}

		public void Clear()
		{
			m_keys.Clear();
			m_values.Clear();
		}

		public JsonValue GetValue(string key)
		{
			JsonValue value;
			return m_values.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>
		/// A missing key gives the same defaults here as in Boomlagoon (empty string, NaN, false,
		/// null), but without the error the plug-in logs. A value of another kind also gives the
		/// default here, whereas Boomlagoon hands back that value's field as it is.
		/// </summary>
		public string GetString(string key)
		{
			JsonValue value = GetValue(key);
			return value != null && value.Type == JsonValueType.String ? value.Str : string.Empty;
		}

		public double GetNumber(string key)
		{
			JsonValue value = GetValue(key);
			return value != null && value.Type == JsonValueType.Number ? value.Number : double.NaN;
		}

		public bool GetBoolean(string key)
		{
			JsonValue value = GetValue(key);
			return value != null && value.Type == JsonValueType.Boolean && value.Boolean;
		}

		public JsonObject GetObject(string key)
		{
			JsonValue value = GetValue(key);
			return value != null && value.Type == JsonValueType.Object ? value.Obj : null;
		}

		public IEnumerator<KeyValuePair<string, JsonValue>> GetEnumerator()
		{
			foreach (string key in m_keys)
			{
				yield return new KeyValuePair<string, JsonValue>(key, m_values[key]);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		// Null when the text is not a JSON object, as Boomlagoon's parser answers.
		public static JsonObject Parse(string jsonString)
		{
			if (string.IsNullOrEmpty(jsonString))
			{
				return null;
			}
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(jsonString)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					JToken token = JToken.ReadFrom(reader);
					return token.Type == JTokenType.Object ? fromToken((JObject)token) : null;
				}
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}

		public override string ToString()
		{
			return ToString(false);
		}

		public string ToString(bool pretty)
		{
			return toToken().ToString(pretty ? Formatting.Indented : Formatting.None);
		}

		internal JObject toToken()
		{
			JObject obj = new JObject();
			foreach (string key in m_keys)
			{
				JsonValue value = m_values[key];
				obj[key] = value == null ? JValue.CreateNull() : value.toToken();
			}
			return obj;
		}

		internal static JsonObject fromToken(JObject _obj)
		{
			JsonObject result = new JsonObject();
			foreach (JProperty property in _obj.Properties())
			{
				result.Add(property.Name, JsonValue.fromToken(property.Value));
			}
			return result;
		}
	}
}
