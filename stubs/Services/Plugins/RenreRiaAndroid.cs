// Stand-in for the game's native Android bridge (its Java side: device language, app start-up, URL
// check, Facebook and Weibo sharing). Nothing native is behind it: each call is logged, the device's
// language is a stand-in-only setting, and a share never ends (the share events are never raised).
using System;
using UnityEngine;

public static class RenreRiaAndroid
{
	public static event Action shareContentSucceeded;
	public static event Action shareContentCancelled;
	public static event Action<string> shareContentFailed;

	/// <summary>Stand-in only: the device's language as Android names it (default "en_US").</summary>
	public static string CurrentLanguage = "en_US";

	static RenreRiaAndroid()
	{
		// The engine stand-in's Player.Reset is a fresh app start.
		Player.Resetting += Reset;
	}

	private static void Log(string pCall)
	{
		Debug.Log("RenreRiaAndroid: " + pCall);
	}

	public static void InitApp()
	{
		Log("InitApp()");
	}

	public static string GetCurrentLanguage()
	{
		Log("GetCurrentLanguage()");
		return CurrentLanguage;
	}

	/// <summary>
	/// Whether an app on the device opens the URL: the browser opens http and https; no app is
	/// installed for any other scheme.
	/// </summary>
	public static bool CanOpenUrl(string pUrl)
	{
		Log("CanOpenUrl(" + pUrl + ")");
		return !string.IsNullOrEmpty(pUrl)
			&& (pUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || pUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
	}

	public static void ShareContentByFacebook(string pImagePath, string pContent)
	{
		Log("ShareContentByFacebook(" + pImagePath + ", " + pContent + ")");
	}

	public static void ShareContentBySinaWeibo(string pImagePath, string pContent)
	{
		Log("ShareContentBySinaWeibo(" + pImagePath + ", " + pContent + ")");
	}

	/// <summary>Stand-in only: clears the event subscribers and sets the language back to "en_US". Player.Reset calls it too.</summary>
	public static void Reset()
	{
		CurrentLanguage = "en_US";
		shareContentSucceeded = null;
		shareContentCancelled = null;
		shareContentFailed = null;
	}
}
