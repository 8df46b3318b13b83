// Stand-in for Boomlagoon's JSON library (namespace Boomlagoon.JSON): JSONObject.Parse and the read side
// of JSONObject, JSONArray and JSONValue. Parsing is handed on to Newtonsoft.Json; the result is turned
// into these types. Parse answers null for text that is not a JSON object.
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
		private JSONValue(JSONValueType pType)
		{
			Type = pType;
		}

		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public double Number { get; private set; }
		public JSONObject Obj { get; private set; }
		public JSONArray Array { get; private set; }

		internal static JSONValue From(JToken pToken)
		{
			switch (pToken.Type)
			{
				case JTokenType.Object:
					return new JSONValue(JSONValueType.Object) { Obj = JSONObject.From((JObject)pToken) };
				case JTokenType.Array:
					return new JSONValue(JSONValueType.Array) { Array = JSONArray.From((JArray)pToken) };
				case JTokenType.Integer:
				case JTokenType.Float:
					return new JSONValue(JSONValueType.Number) { Number = (double)pToken };
				case JTokenType.Boolean:
					return new JSONValue(JSONValueType.Boolean);
				case JTokenType.String:
					return new JSONValue(JSONValueType.String) { Str = (string)pToken };
				default:
					return new JSONValue(JSONValueType.Null);
			}
		}
	}

	public class JSONArray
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

		internal static JSONArray From(JArray pArray)
		{
			JSONArray tArray = new JSONArray();
			foreach (JToken tToken in pArray)
			{
				tArray.mValues.Add(JSONValue.From(tToken));
			}
			return tArray;
		}
	}

	public class JSONObject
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

		/// <summary>The value under the key when it is of type pType, else null.</summary>
		private JSONValue GetValue(string pKey, JSONValueType pType)
		{
			JSONValue tValue;
			return mValues.TryGetValue(pKey, out tValue) && tValue.Type == pType ? tValue : null;
		}

		/// <summary>The string under the key, null when there is none or it is not a string.</summary>
		public string GetString(string pKey)
		{
			JSONValue tValue = GetValue(pKey, JSONValueType.String);
			return tValue == null ? null : tValue.Str;
		}

		/// <summary>The number under the key, NaN when there is none or it is not a number.</summary>
		public double GetNumber(string pKey)
		{
			JSONValue tValue = GetValue(pKey, JSONValueType.Number);
			return tValue == null ? double.NaN : tValue.Number;
		}

		/// <summary>The array under the key, null when there is none or it is not an array.</summary>
		public JSONArray GetArray(string pKey)
		{
			JSONValue tValue = GetValue(pKey, JSONValueType.Array);
			return tValue == null ? null : tValue.Array;
		}
	}
}
