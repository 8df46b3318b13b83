// Stand-in for the MiniJSON-style Json reader shipped with the publisher SDK (TabTale PSDK). It hands the
// text to Newtonsoft.Json and returns plain objects as MiniJSON does: Dictionary<string, object> for an
// object, List<object> for an array, long or double for a number, string, bool, or null. Text that is not
// JSON gives null.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TabTale.Plugins.PSDK
{
	public static class Json
	{
		public static object Deserialize(string pJson)
		{
			if (pJson == null)
			{
				return null;
			}

			try
			{
				using (JsonTextReader tReader = new JsonTextReader(new StringReader(pJson)))
				{
					tReader.DateParseHandling = DateParseHandling.None;
					tReader.FloatParseHandling = FloatParseHandling.Double;
					JToken tToken = JToken.ReadFrom(tReader);
					if (tReader.Read())
					{
						// Text after the value: not one JSON value.
						return null;
					}
					return ToPlain(tToken);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object ToPlain(JToken pToken)
		{
			switch (pToken.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> tDic = new Dictionary<string, object>();
					foreach (JProperty tProperty in ((JObject)pToken).Properties())
					{
						tDic[tProperty.Name] = ToPlain(tProperty.Value);
					}
					return tDic;
				case JTokenType.Array:
					List<object> tList = new List<object>();
					foreach (JToken tItem in (JArray)pToken)
					{
						tList.Add(ToPlain(tItem));
					}
					return tList;
				case JTokenType.Integer:
					object tValue = ((JValue)pToken).Value;
					if (tValue is long)
					{
						return tValue;
					}
					// Beyond long: MiniJSON would give a double too.
					return double.Parse(pToken.ToString(Formatting.None), CultureInfo.InvariantCulture);
				case JTokenType.Float:
					return pToken.Value<double>();
				case JTokenType.Boolean:
					return pToken.Value<bool>();
				case JTokenType.String:
					return pToken.Value<string>();
				default:
					return null;
			}
		}
	}
}
