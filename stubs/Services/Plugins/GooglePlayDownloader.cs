// Stand-in for the Google Play expansion-file (OBB) downloader plug-in. GetExpansionFilePath gives the
// expansion folder (under Application.persistentDataPath) and GetMainOBBPath finds the main expansion file
// there if it is on disk; the installed app's file is put in place by the host (stand-in only:
// InstallMainExpansionFile). FetchOBB, which would download it from Google Play, is only logged: there is
// no network.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	private const string kMainObbFileName = "main.1.app.obb";

	/// <summary>Stand-in only: the licence public key given to Init, null before.</summary>
	public static string PublicKey;

	static GooglePlayDownloader()
	{
		// The engine stand-in's Player.Reset is a fresh app start.
		Player.Resetting += Reset;
	}

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static void Init(string pPublicKey)
	{
		PublicKey = pPublicKey;
		Debug.Log("GooglePlayDownloader: Init");
	}

	/// <summary>The expansion folder.</summary>
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Path.Combine(Application.persistentDataPath, "Android"), "obb");
	}

	/// <summary>Stand-in only: the installed app's main expansion file is put in the expansion folder.</summary>
	public static void InstallMainExpansionFile()
	{
		Directory.CreateDirectory(GetExpansionFilePath());
		File.WriteAllBytes(Path.Combine(GetExpansionFilePath(), kMainObbFileName), new byte[0]);
	}

	/// <summary>The main expansion file in the folder, null when it is not there.</summary>
	public static string GetMainOBBPath(string pExpansionFilePath)
	{
		if (string.IsNullOrEmpty(pExpansionFilePath))
		{
			return null;
		}
		string tMainObb = Path.Combine(pExpansionFilePath, kMainObbFileName);
		Debug.Log("GooglePlayDownloader: main expansion file " + (File.Exists(tMainObb) ? "present" : "missing"));
		return File.Exists(tMainObb) ? tMainObb : null;
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: FetchOBB (no network on this device)");
	}

	/// <summary>Stand-in only: forgets the key. Player.Reset calls it too.</summary>
	public static void Reset()
	{
		PublicKey = null;
	}
}
