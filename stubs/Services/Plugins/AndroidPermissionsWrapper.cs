// Stand-in for the publisher's Android runtime-permissions wrapper: asks the device for permissions and
// reports the player's answer. The stand-in device grants nothing by itself: CheckSelfPermission is false
// until a request is answered yes. RequestPermissions is recorded and leaves the system dialog open; the
// host answers it (AnswerPermissionRequest, stand-in only). The answer comes back as the Java side sends
// it: a message to the game's delegate proxy (its onRequestPermissionsResult), which hands it to this
// wrapper's non-public OnRequestPermissionsResult, which raises OnRequestPermissionsResultEvent.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class AndroidPermissionsWrapper
{
	private const string kDelegateTypeName = "AndroidPermissionsWrapperDelegate";
	private const string kDelegateMethodName = "onRequestPermissionsResult";

	private static AndroidPermissionsWrapper sInstance;

	static AndroidPermissionsWrapper()
	{
		// The engine stand-in's Player.Reset is a fresh app start.
		Player.Resetting += Reset;
	}

	private readonly HashSet<string> mGranted = new HashSet<string>();
	private string[] mPending;
	private object mDelegate;

	/// <summary>Stand-in only: the permissions of each request, in order.</summary>
	public readonly List<string[]> RequestedPermissions = new List<string[]>();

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

	/// <summary>Opens the system's permission dialog for these permissions; the host answers it.</summary>
	public void RequestPermissions(string[] pPermissions)
	{
		mPending = (string[])pPermissions.Clone();
		RequestedPermissions.Add(mPending);
		if (mDelegate == null)
		{
			mDelegate = CreateDelegate();
		}
		Debug.Log("AndroidPermissionsWrapper: request " + string.Join(", ", mPending));
	}

	/// <summary>
	/// Stand-in only: the player answers the open permission dialog, granting or denying every
	/// permission in it. False when no dialog is open.
	/// </summary>
	public bool AnswerPermissionRequest(bool pGranted)
	{
		if (mPending == null)
		{
			return false;
		}
		string[] tPermissions = mPending;
		mPending = null;

		JArray tResults = new JArray();
		foreach (string tPermission in tPermissions)
		{
			tResults.Add(pGranted);
		}
		string tMessage = new JObject(new JProperty("permissions", new JArray(tPermissions)), new JProperty("grantResults", tResults)).ToString(Newtonsoft.Json.Formatting.None);

		MethodInfo tMethod = mDelegate == null ? null : mDelegate.GetType().GetMethod(kDelegateMethodName, new Type[] { typeof(string) });
		if (tMethod != null)
		{
			tMethod.Invoke(mDelegate, new object[] { tMessage });
		}
		else
		{
			OnRequestPermissionsResult(tMessage);
		}
		return true;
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

	/// <summary>The game's delegate proxy (an AndroidJavaProxy the Java side answers through), if it has one.</summary>
	private static object CreateDelegate()
	{
		foreach (Assembly tAssembly in AppDomain.CurrentDomain.GetAssemblies())
		{
			Type tType = tAssembly.GetType(kDelegateTypeName, false);
			if (tType != null && typeof(AndroidJavaProxy).IsAssignableFrom(tType))
			{
				return Activator.CreateInstance(tType, true);
			}
		}
		return null;
	}
}
