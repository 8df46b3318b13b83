// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): typed key/value preferences kept in a file under
// Application.persistentDataPath, written by Save (and, as the engine does, when the app quits), so a second
// start reads what the first saved; what was set and not saved is lost when the app is killed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		private const string kFileName = "playerprefs.txt";

		private static Dictionary<string, object> sValues;

		private static Dictionary<string, object> Values
		{
			get
			{
				if (sValues == null) Reload();
				return sValues;
			}
		}

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, kFileName); } }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? string.Empty); }

		public static bool HasKey(string key) { return key != null && Values.ContainsKey(key); }

		public static void Save() { Write(); }

		// Stand-in only: reads the file again, as a restart of the program would.
		public static void Reload()
		{
			sValues = new Dictionary<string, object>();
			string tPath = FilePath;
			if (!File.Exists(tPath)) return;
			foreach (string tLine in File.ReadAllLines(tPath, Encoding.UTF8))
			{
				string[] tParts = tLine.Split('\t');
				if (tParts.Length != 3) continue;
				string tKey = Unescape(tParts[1]);
				string tValue = Unescape(tParts[2]);
				switch (tParts[0])
				{
					case "i": sValues[tKey] = int.Parse(tValue, CultureInfo.InvariantCulture); break;
					case "s": sValues[tKey] = tValue; break;
				}
			}
		}

		private static T Get<T>(string pKey, T pDefault)
		{
			object tValue;
			if (pKey != null && Values.TryGetValue(pKey, out tValue) && tValue is T) return (T)tValue;
			return pDefault;
		}

		private static void Set(string pKey, object pValue)
		{
			if (pKey == null) throw new ArgumentNullException("key");
			Values[pKey] = pValue;
		}

		private static void Write()
		{
			StringBuilder tText = new StringBuilder();
			foreach (KeyValuePair<string, object> tEntry in Values)
			{
				string tKind, tValue;
				if (tEntry.Value is int) { tKind = "i"; tValue = ((int)tEntry.Value).ToString(CultureInfo.InvariantCulture); }
				else { tKind = "s"; tValue = (string)tEntry.Value; }
				tText.Append(tKind).Append('\t').Append(Escape(tEntry.Key)).Append('\t').Append(Escape(tValue)).Append('\n');
			}
			// The whole store is rewritten on each Save as UTF-8 text without a byte order mark,
			// one line per key holding the kind (i or s), the key and the value, split by tabs,
			// with backslash, tab and line breaks escaped so Reload can split them again; Unity on
			// Android keeps PlayerPrefs in the app's shared preferences instead.
			File.WriteAllText(FilePath, tText.ToString(), new UTF8Encoding(false));
		}

		private static string Escape(string pText)
		{
			return pText.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string pText)
		{
			StringBuilder tResult = new StringBuilder(pText.Length);
			for (int i = 0; i < pText.Length; i++)
			{
				char c = pText[i];
				if (c == '\\' && i + 1 < pText.Length)
				{
					char n = pText[++i];
					tResult.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else tResult.Append(c);
			}
			return tResult.ToString();
		}
	}
}
