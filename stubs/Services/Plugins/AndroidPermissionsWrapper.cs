// Stand-in for the publisher's Android runtime-permissions wrapper: asks the device for permissions and
// reports the player's answer. The stand-in device grants nothing by itself: CheckSelfPermission is false
// until a request is answered yes. RequestPermissions opens the system dialog, which nobody answers on
// this stand-in device. An answer comes back as the Java side sends it: a message to the game's delegate
// proxy (its onRequestPermissionsResult), which hands it to this wrapper's non-public
// OnRequestPermissionsResult, which raises OnRequestPermissionsResultEvent.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class AndroidPermissionsWrapper
{
	private static AndroidPermissionsWrapper sInstance;

	static AndroidPermissionsWrapper()
	{
		// The engine stand-in's Player.Reset is a fresh app start.
		Player.Resetting += Reset;
	}

	private readonly HashSet<string> mGranted = new HashSet<string>();

	public event Action<string[], bool[]> OnRequestPermissionsResultEvent;

	public static AndroidPermissionsWrapper Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new AndroidPermissionsWrapper();
			}
			return sInstance;
		}
	}

	/// <summary>Stand-in only: forgets the wrapper (a fresh app start on a fresh device). Player.Reset calls it too.</summary>
	public static void Reset()
	{
		sInstance = null;
	}

	public bool CheckSelfPermission(string pPermission)
	{
		return mGranted.Contains(pPermission);
	}

	/// <summary>Opens the system's permission dialog for these permissions.</summary>
	public void RequestPermissions(string[] pPermissions)
	{
		Debug.Log("AndroidPermissionsWrapper: request " + string.Join(", ", pPermissions));
	}

	/// <summary>The message from the Java side: {"permissions":[...],"grantResults":[true|false,...]}.</summary>
	private void OnRequestPermissionsResult(string pMessage)
	{
		JObject tObj = JObject.Parse(pMessage);
		JArray tPermissionArray = (JArray)tObj["permissions"];
		JArray tResultArray = (JArray)tObj["grantResults"];
		string[] tPermissions = new string[tPermissionArray.Count];
		bool[] tGranted = new bool[tPermissionArray.Count];
		for (int i = 0; i < tPermissions.Length; ++i)
		{
			tPermissions[i] = (string)tPermissionArray[i];
			tGranted[i] = i < tResultArray.Count && (bool)tResultArray[i];
			if (tGranted[i])
			{
				mGranted.Add(tPermissions[i]);
			}
		}
		if (OnRequestPermissionsResultEvent != null) OnRequestPermissionsResultEvent(tPermissions, tGranted);
	}
}
