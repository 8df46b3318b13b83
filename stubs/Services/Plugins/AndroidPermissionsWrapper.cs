// Stand-in for the publisher's Android runtime-permissions wrapper: asks the device for permissions and
// reports the player's answer. The stand-in device grants nothing by itself: CheckSelfPermission is false
// until a request is answered yes. RequestPermissions opens the system dialog; the host answers it
// (stand-in only: AnswerDialog). The answer comes back as the Java side sends it: a message to the game's
// delegate proxy (its onRequestPermissionsResult), handed to the Java wrapper when this wrapper is made,
// which hands it to this wrapper's non-public OnRequestPermissionsResult, which raises
// OnRequestPermissionsResultEvent.
using System;
using System.Collections.Generic;
using System.Linq;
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
	private readonly AndroidJavaProxy mDelegate;
	private string[] mAsked;

	private AndroidPermissionsWrapper()
	{
		// The game's delegate proxy, as the plug-in makes it for its Java wrapper.
		Type tDelegateType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("AndroidPermissionsWrapperDelegate")).First(t => t != null);
		mDelegate = (AndroidJavaProxy)Activator.CreateInstance(tDelegateType, true);
	}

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
		mAsked = pPermissions;
	}

	/// <summary>Stand-in only: the player answers the open dialog, granting or refusing all it asks.</summary>
	public static void AnswerDialog(bool pGranted)
	{
		AndroidPermissionsWrapper tWrapper = Instance;
		if (tWrapper.mAsked == null)
		{
			return;
		}
		JObject tMessage = new JObject(new JProperty("permissions", new JArray(tWrapper.mAsked)), new JProperty("grantResults", new JArray(tWrapper.mAsked.Select(p => pGranted))));
		tWrapper.mAsked = null;
		tWrapper.mDelegate.Invoke("onRequestPermissionsResult", new object[] { tMessage.ToString() });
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
