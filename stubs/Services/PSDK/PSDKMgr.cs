// Stand-in for the publisher SDK's (TabTale PSDK) manager: Setup starts the SDK's services, creates the
// game's splash service with the service manager (as the SDK does) and, on later frames, reports the
// SDK started, the splash removed and the SDK ready through PsdkEventSystem. The service getters return
// null until Setup. Stand-in only: Reset, GetSplashService.
using System;
using System.Reflection;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
	public class PSDKMgr
	{
		private const string kSplashServiceTypeName = "TabTale.Plugins.PSDK.PsdkSplashService";

		private static PSDKMgr sInstance;

		static PSDKMgr()
		{
			// The engine stand-in's Player.Reset is a fresh app start.
			Player.Resetting += Reset;
		}

		private bool mIsSetup;
		private IPsdkSplash mSplash;
		private PsdkAppLifeCycleManager mAppLifeCycleManager;
		private PsdkAnalyticsService mAnalytics;
		private PsdkAppsFlyerService mAppsFlyer;
		private PsdkAudienceService mAudience;
		private PsdkBannersService mBanners;
		private PsdkConsentService mConsent;
		private PsdkLocationManagerService mLocationManager;
		private PsdkRewardedAdsService mRewardedAds;

		public static PSDKMgr Instance
		{
			get
			{
				if (sInstance == null)
				{
					sInstance = new PSDKMgr();
				}
				return sInstance;
			}
		}

		/// <summary>Stand-in only: forgets the SDK (a fresh app start); the next Instance is new. Player.Reset calls it too.</summary>
		public static void Reset()
		{
			sInstance = null;
		}

		/// <summary>
		/// Starts the SDK once (later calls only answer true). pConfigJson is the SDK configuration
		/// (ConfigJson of the service manager), pLanguage is not used by the stand-in.
		/// </summary>
		public bool Setup(string pConfigJson = null, string pLanguage = null)
		{
			if (mIsSetup)
			{
				return true;
			}
			mIsSetup = true;

			mAppLifeCycleManager = new PsdkAppLifeCycleManager();
			mAnalytics = new PsdkAnalyticsService();
			mAppsFlyer = new PsdkAppsFlyerService();
			mAudience = new PsdkAudienceService();
			mBanners = new PsdkBannersService();
			mConsent = new PsdkConsentService();
			mLocationManager = new PsdkLocationManagerService();
			mRewardedAds = new PsdkRewardedAdsService();

			mSplash = CreateSplashService(new AndroidPsdkServiceMgr(pConfigJson, mAppLifeCycleManager));
			if (mSplash != null)
			{
				try
				{
					mSplash.SetupSplash();
				}
				catch (Exception tEx)
				{
					Debug.LogException(tEx);
				}
			}

			Debug.Log("PSDKMgr: setup");

			ServiceFrames.Later(1, () =>
			{
				if (mSplash != null)
				{
					mSplash.psdkStartedEvent();
				}
				PsdkEventSystem.Instance.RaiseConfigurationLoaded();
				mRewardedAds.MakeReady();
			});
			ServiceFrames.Later(2, () =>
			{
				PsdkEventSystem.Instance.RaiseSplashRemoved();
				PsdkEventSystem.Instance.RaisePsdkReady();
			});
			return true;
		}

		/// <summary>
		/// The splash service is the game's own class; the SDK finds it among the loaded assemblies and
		/// constructs it with its service manager. Null when the game has none or it refuses the platform.
		/// </summary>
		private static IPsdkSplash CreateSplashService(IPsdkServiceManager pServiceMgr)
		{
			foreach (Assembly tAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type tType = tAssembly.GetType(kSplashServiceTypeName, false);
				if (tType == null || !typeof(IPsdkSplash).IsAssignableFrom(tType))
				{
					continue;
				}
				try
				{
					return (IPsdkSplash)Activator.CreateInstance(tType, new object[] { pServiceMgr });
				}
				catch (TargetInvocationException tEx)
				{
					Debug.LogException(tEx.InnerException ?? tEx);
					return null;
				}
			}
			return null;
		}

		public void AppIsReady()
		{
		}

		/// <summary>
		/// The back key goes to the SDK first: it closes an interstitial on screen and answers true,
		/// else answers false (not handled).
		/// </summary>
		public bool OnBackPressed()
		{
			return mLocationManager != null && mLocationManager.Close();
		}

		public IPsdkAnalytics GetAnalyticsService()
		{
			return mAnalytics;
		}

		public IPsdkAppLifeCycleManager GetAppLifecycleManager()
		{
			return mAppLifeCycleManager;
		}

		public IPsdkAppsFlyer GetAppsFlyerService()
		{
			return mAppsFlyer;
		}

		public IPsdkAudience GetAudience()
		{
			return mAudience;
		}

		public IPsdkBanners GetBannersService()
		{
			return mBanners;
		}

		public IPsdkConsent GetConsentService()
		{
			return mConsent;
		}

		public IPsdkLocationManagerService GetLocationManagerService()
		{
			return mLocationManager;
		}

		public IPsdkRewardedAds GetRewardedAdsService()
		{
			return mRewardedAds;
		}

		/// <summary>Stand-in only: the splash service the SDK created (null before Setup).</summary>
		public IPsdkSplash GetSplashService()
		{
			return mSplash;
		}
	}
}
