// Stand-in for Boomlagoon's JSON library (namespace Boomlagoon.JSON): JSONObject.Parse and the read side
// of JSONObject, JSONArray and JSONValue. Parsing is handed on to Newtonsoft.Json; the result is turned
// into these types. Parse answers null for text that is not a JSON object.
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Boomlagoon.JSON
{
	public enum JSONValueType
	{
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null
	}

	public class JSONValue
	{
		public JSONValue(string pStr)
		{
			Type = JSONValueType.String;
			Str = pStr;
		}

		public JSONValue(double pNumber)
		{
			Type = JSONValueType.Number;
			Number = pNumber;
		}

		public JSONValue(JSONObject pObj)
		{
			Type = pObj == null ? JSONValueType.Null : JSONValueType.Object;
			Obj = pObj;
		}

		public JSONValue(JSONArray pArray)
		{
			Type = pArray == null ? JSONValueType.Null : JSONValueType.Array;
			Array = pArray;
		}

		public JSONValue(bool pBoolean)
		{
			Type = JSONValueType.Boolean;
			Boolean = pBoolean;
		}

		private JSONValue()
		{
			Type = JSONValueType.Null;
		}

		internal static JSONValue NullValue()
		{
			return new JSONValue();
		}

		public JSONValueType Type { get; private set; }
		public string Str { get; set; }
		public double Number { get; set; }
		public JSONObject Obj { get; set; }
		public JSONArray Array { get; set; }
		public bool Boolean { get; set; }

		internal static JSONValue From(JToken pToken)
		{
			switch (pToken.Type)
			{
				case JTokenType.Object:
					return new JSONValue(JSONObject.From((JObject)pToken));
				case JTokenType.Array:
					return new JSONValue(JSONArray.From((JArray)pToken));
				case JTokenType.Integer:
				case JTokenType.Float:
					return new JSONValue((double)pToken);
				case JTokenType.Boolean:
					return new JSONValue((bool)pToken);
				case JTokenType.String:
					return new JSONValue((string)pToken);
				default:
					return NullValue();
			}
		}
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		private readonly List<JSONValue> mValues = new List<JSONValue>();

		public int Length
		{
			get { return mValues.Count; }
		}

		public JSONValue this[int pIndex]
		{
			get { return mValues[pIndex]; }
		}

		public void Add(JSONValue pValue)
		{
			mValues.Add(pValue);
		}

		public IEnumerator<JSONValue> GetEnumerator()
		{
			return mValues.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		internal static JSONArray From(JArray pArray)
		{
			JSONArray tArray = new JSONArray();
			foreach (JToken tToken in pArray)
			{
				tArray.Add(JSONValue.From(tToken));
			}
			return tArray;
		}
	}

	public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
	{
		private readonly Dictionary<string, JSONValue> mValues = new Dictionary<string, JSONValue>();

		/// <summary>The object in pJson, or null when pJson is not a JSON object.</summary>
		public static JSONObject Parse(string pJson)
		{
			if (string.IsNullOrEmpty(pJson))
			{
				return null;
			}
			try
			{
				JObject tObj = JToken.Parse(pJson) as JObject;
				return tObj == null ? null : From(tObj);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		internal static JSONObject From(JObject pObj)
		{
			JSONObject tObject = new JSONObject();
			foreach (JProperty tProperty in pObj.Properties())
			{
				tObject.mValues[tProperty.Name] = JSONValue.From(tProperty.Value);
			}
			return tObject;
		}

		public bool ContainsKey(string pKey)
		{
			return mValues.ContainsKey(pKey);
		}

		/// <summary>The value under the key, null when there is none.</summary>
		public JSONValue GetValue(string pKey)
		{
			JSONValue tValue;
			return mValues.TryGetValue(pKey, out tValue) ? tValue : null;
		}

		public JSONValue this[string pKey]
		{
			get { return GetValue(pKey); }
		}

		/// <summary>The string under the key, null when there is none or it is not a string.</summary>
		public string GetString(string pKey)
		{
			JSONValue tValue = GetValue(pKey);
			return tValue != null && tValue.Type == JSONValueType.String ? tValue.Str : null;
		}

		/// <summary>The number under the key, NaN when there is none or it is not a number.</summary>
		public double GetNumber(string pKey)
		{
			JSONValue tValue = GetValue(pKey);
			return tValue != null && tValue.Type == JSONValueType.Number ? tValue.Number : double.NaN;
		}

		/// <summary>The object under the key, null when there is none or it is not an object.</summary>
		public JSONObject GetObject(string pKey)
		{
			JSONValue tValue = GetValue(pKey);
			return tValue != null && tValue.Type == JSONValueType.Object ? tValue.Obj : null;
		}

		/// <summary>The array under the key, null when there is none or it is not an array.</summary>
		public JSONArray GetArray(string pKey)
		{
			JSONValue tValue = GetValue(pKey);
			return tValue != null && tValue.Type == JSONValueType.Array ? tValue.Array : null;
		}

		/// <summary>The boolean under the key, false when there is none or it is not a boolean.</summary>
		public bool GetBoolean(string pKey)
		{
			JSONValue tValue = GetValue(pKey);
			return tValue != null && tValue.Type == JSONValueType.Boolean && tValue.Boolean;
		}

		public IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator()
		{
			return mValues.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
