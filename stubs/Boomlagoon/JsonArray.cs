// Stand-in for Boomlagoon.Json.JSONArray (Boomlagoon JSON plug-in): an ordered list of JSON values; printing goes to Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Boomlagoon.Json
{
	public class JsonArray : IEnumerable<JsonValue>
	{
		private readonly List<JsonValue> m_values = new List<JsonValue>();

		public int Length
		{
			get { return m_values.Count; }
		}

		public JsonValue this[int index]
		{
			get { return m_values[index]; }
			set { m_values[index] = value; }
		}

		public void Add(JsonValue value)
		{
			m_values.Add(value);
		}

		/// <summary>
		/// An index out of range is ignored silently here; Boomlagoon also leaves the array as it
		/// is, but logs an error.
		/// </summary>
		public void Remove(int index)
		{
			if (index >= 0 && index < m_values.Count)
			{
				m_values.RemoveAt(index);
			}
		}

		public void Clear()
		{
			m_values.Clear();
		}

		public IEnumerator<JsonValue> GetEnumerator()
		{
			return m_values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_values.GetEnumerator();
		}

		public override string ToString()
		{
			return toToken().ToString(Formatting.None);
		}

		internal JArray toToken()
		{
			JArray array = new JArray();
			foreach (JsonValue value in m_values)
			{
				array.Add(value == null ? JValue.CreateNull() : value.toToken());
			}
			return array;
		}

		internal static JsonArray fromToken(JArray _array)
		{
			JsonArray result = new JsonArray();
			foreach (JToken item in _array)
			{
				result.Add(JsonValue.fromToken(item));
			}
			return result;
		}
	}
}
