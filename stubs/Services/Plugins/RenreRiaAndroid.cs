// Stand-in for the game's native Android bridge (its Java side: device language, app start-up, URL
// check, Facebook and Weibo sharing). Nothing native is behind it: each call is recorded (stand-in only
// Calls), the device's language is a stand-in-only setting, and a share waits until the host ends it
// with ShareSucceeded, ShareCancelled or ShareFailed (stand-in only), which raise the share events.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class RenreRiaAndroid
{
	public static event Action shareContentSucceeded;
	public static event Action shareContentCancelled;
	public static event Action<string> shareContentFailed;

	/// <summary>Stand-in only: the device's language as Android names it (default "en_US").</summary>
	public static string CurrentLanguage = "en_US";

	/// <summary>Stand-in only: every call, as "Method(arg, ...)", in order.</summary>
	public static readonly List<string> Calls = new List<string>();

	static RenreRiaAndroid()
	{
		// The engine stand-in's Player.Reset is a fresh app start.
		Player.Resetting += Reset;
	}

	private static void Record(string pCall)
	{
		Calls.Add(pCall);
		Debug.Log("RenreRiaAndroid: " + pCall);
	}

	public static void InitApp()
	{
		Record("InitApp()");
	}

	public static string GetCurrentLanguage()
	{
		Record("GetCurrentLanguage()");
		return CurrentLanguage;
	}

	/// <summary>
	/// Whether an app on the device opens the URL: the browser opens http and https; no app is
	/// installed for any other scheme.
	/// </summary>
	public static bool CanOpenUrl(string pUrl)
	{
		Record("CanOpenUrl(" + pUrl + ")");
		return !string.IsNullOrEmpty(pUrl)
			&& (pUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || pUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase));
	}

	public static void ShareContentByFacebook(string pImagePath, string pContent)
	{
		Record("ShareContentByFacebook(" + pImagePath + ", " + pContent + ")");
	}

	public static void ShareContentBySinaWeibo(string pImagePath, string pContent)
	{
		Record("ShareContentBySinaWeibo(" + pImagePath + ", " + pContent + ")");
	}

	/// <summary>Stand-in only: the open share succeeded; raises shareContentSucceeded.</summary>
	public static void ShareSucceeded()
	{
		if (shareContentSucceeded != null) shareContentSucceeded();
	}

	/// <summary>Stand-in only: the player cancelled the open share; raises shareContentCancelled.</summary>
	public static void ShareCancelled()
	{
		if (shareContentCancelled != null) shareContentCancelled();
	}

	/// <summary>Stand-in only: the open share failed; raises shareContentFailed with pError.</summary>
	public static void ShareFailed(string pError)
	{
		if (shareContentFailed != null) shareContentFailed(pError);
	}

	/// <summary>Stand-in only: clears Calls and the event subscribers and sets the language back to "en_US". Player.Reset calls it too.</summary>
	public static void Reset()
	{
		Calls.Clear();
		CurrentLanguage = "en_US";
		shareContentSucceeded = null;
		shareContentCancelled = null;
		shareContentFailed = null;
	}
}
