// Stand-in for NGUI's Localization: setting `language` loads the TextAsset Resources/<language>
// (lines "key = value"); Get returns the text of a key, or the key itself when there is none.
using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	public static bool localizationHasBeenSet = false;

	private static string mLanguage;
	private static Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static string language
	{
		get { return mLanguage ?? string.Empty; }
		set
		{
			if (string.IsNullOrEmpty(value)) return;
			TextAsset tAsset = Resources.Load(value) as TextAsset;
			if (tAsset == null)
			{
				Debug.LogWarning("Localization: no language file Resources/" + value);
				return;
			}
			mDictionary = Parse(tAsset.text);
			mLanguage = value;
		}
	}

	public static string Get(string key)
	{
		if (key == null) return null;
		string tValue;
		if (mDictionary.TryGetValue(key, out tValue)) return tValue;
		return key;
	}

	// "key = value" per line; blank lines and "//" comments are skipped; "\n" in a value is a line break.
	private static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> tDict = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(text)) return tDict;
		string[] tLines = text.Split('\n');
		foreach (string tRaw in tLines)
		{
			string tLine = tRaw.Trim();
			if (tLine.Length == 0 || tLine.StartsWith("//")) continue;
			int tEq = tLine.IndexOf('=');
			if (tEq <= 0) continue;
			string tKey = tLine.Substring(0, tEq).Trim();
			string tValue = tLine.Substring(tEq + 1).Trim().Replace("\\n", "\n");
			tDict[tKey] = tValue;
		}
		return tDict;
	}
}
