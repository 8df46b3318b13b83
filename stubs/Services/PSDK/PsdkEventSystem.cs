// Stand-in for the publisher SDK's (TabTale PSDK) event system: the MonoBehaviour singleton whose events
// carry the SDK's answers to the game. The stand-in's services raise them (internal Raise* methods),
// on later frames, as the native SDK would.
using System;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
	/// <summary>
	/// A MonoBehaviour singleton: the existing T in the scene, else a new object carrying one, kept
	/// across level loads.
	/// </summary>
	public class PsdkSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T sInstance;

		public static T Instance
		{
			get
			{
				if (sInstance == null)
				{
					T[] tFound = FindObjectsOfType<T>();
					if (tFound != null && tFound.Length > 0)
					{
						sInstance = tFound[0];
					}
					else
					{
						GameObject tGo = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(tGo);
						sInstance = tGo.AddComponent<T>();
					}
				}
				return sInstance;
			}
		}
	}

	public class PsdkEventSystem : PsdkSingleton<PsdkEventSystem>
	{
		public event Action onPsdkReady;
		public event Action onSplashRemoved;
		public event Action onConfigurationLoadedEvent;
		public event Action<AppLifeCycleResumeState> onResumeEvent;
		public event Action<bool> OnBlockTouchesEvent;

		public event Action onRewardedAdIsReadyEvent;
		public event Action onRewardedAdIsNotReadyEvent;
		public event Action onRewardedAdWillShowEvent;
		public event Action<bool> onRewardedAdDidClosedWithResultEvent;

		/// <summary>Never raised by the stand-in: its locations are ready from Setup on.</summary>
		public event Action<string, long> onLocationLoadedEvent;
		public event Action<string, string> onLocationFailedEvent;
		public event Action<string, long> onShownEvent;
		public event Action<string, long> onClosedEvent;

		internal void RaisePsdkReady()
		{
			if (onPsdkReady != null) onPsdkReady();
		}

		internal void RaiseSplashRemoved()
		{
			if (onSplashRemoved != null) onSplashRemoved();
		}

		internal void RaiseConfigurationLoaded()
		{
			if (onConfigurationLoadedEvent != null) onConfigurationLoadedEvent();
		}

		internal void RaiseBlockTouches(bool pBlock)
		{
			if (OnBlockTouchesEvent != null) OnBlockTouchesEvent(pBlock);
		}

		internal void RaiseRewardedAdIsReady()
		{
			if (onRewardedAdIsReadyEvent != null) onRewardedAdIsReadyEvent();
		}

		internal void RaiseRewardedAdIsNotReady()
		{
			if (onRewardedAdIsNotReadyEvent != null) onRewardedAdIsNotReadyEvent();
		}

		internal void RaiseRewardedAdWillShow()
		{
			if (onRewardedAdWillShowEvent != null) onRewardedAdWillShowEvent();
		}

		internal void RaiseRewardedAdDidClosedWithResult(bool pShouldReward)
		{
			if (onRewardedAdDidClosedWithResultEvent != null) onRewardedAdDidClosedWithResultEvent(pShouldReward);
		}

		internal void RaiseLocationFailed(string pLocation, string pMessage)
		{
			if (onLocationFailedEvent != null) onLocationFailedEvent(pLocation, pMessage);
		}

		internal void RaiseShown(string pLocation, long pAttributes)
		{
			if (onShownEvent != null) onShownEvent(pLocation, pAttributes);
		}

		internal void RaiseClosed(string pLocation, long pAttributes)
		{
			if (onClosedEvent != null) onClosedEvent(pLocation, pAttributes);
		}
	}
}
