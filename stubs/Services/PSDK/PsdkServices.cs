// Stand-in for the publisher SDK's (TabTale PSDK) services: plain implementations that record what the
// game asks of them and answer through PsdkEventSystem on later frames. No ad network, analytics back end
// or consent dialog is behind them. Members marked "stand-in only" are for the host (tests, example).
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
	/// <summary>One analytics call, as recorded by PsdkAnalyticsService (stand-in only).</summary>
	public class PsdkAnalyticsRecord
	{
		public string Name;
		/// <summary>LogEvent's timed flag; false for EndLogEvent.</summary>
		public bool Timed;
		/// <summary>True for EndLogEvent (the end of a timed event).</summary>
		public bool Ended;
	}

	public class PsdkAnalyticsService : IPsdkAnalytics
	{
		/// <summary>Stand-in only: every LogEvent and EndLogEvent call, in order.</summary>
		public readonly List<PsdkAnalyticsRecord> Events = new List<PsdkAnalyticsRecord>();

		public void LogEvent(string pEventName, IDictionary<string, string> pParams, bool pTimed)
		{
			Events.Add(new PsdkAnalyticsRecord { Name = pEventName, Timed = pTimed });
		}

		public void EndLogEvent(string pEventName, IDictionary<string, string> pParams)
		{
			Events.Add(new PsdkAnalyticsRecord { Name = pEventName, Ended = true });
		}
	}

	public class PsdkAppsFlyerService : IPsdkAppsFlyer
	{
		/// <summary>Stand-in only: each reported purchase as (price, currency), in order.</summary>
		public readonly List<KeyValuePair<string, string>> Purchases = new List<KeyValuePair<string, string>>();

		public void ReportPurchase(string pPrice, string pCurrency)
		{
			Purchases.Add(new KeyValuePair<string, string>(pPrice, pCurrency));
		}
	}

	public class PsdkAudienceService : IPsdkAudience
	{
		/// <summary>Stand-in only: the last birth year given, null until one is.</summary>
		public int? BirthYear;

		public void SetBirthYear(int pBirthYear)
		{
			BirthYear = pBirthYear;
		}
	}

	/// <summary>No banner is ever up: the stand-in shows none.</summary>
	public class PsdkBannersService : IPsdkBanners
	{
		public bool IsActive()
		{
			return false;
		}

		public void Hide()
		{
		}
	}

	public class PsdkConsentService : IPsdkConsent
	{
		/// <summary>Stand-in only: the answer of ShouldShowPrivacyPolicyOption (true by default).</summary>
		public bool ShouldShowPrivacyPolicy = true;

		public bool ShouldShowPrivacyPolicyOption()
		{
			return ShouldShowPrivacyPolicy;
		}

		/// <summary>
		/// The SDK's privacy dialog opens and closes again: touches are blocked on the next frame and
		/// released on the frame after.
		/// </summary>
		public void ShowPrivacySettings()
		{
			ServiceFrames.Later(1, () => PsdkEventSystem.Instance.RaiseBlockTouches(true));
			ServiceFrames.Later(2, () => PsdkEventSystem.Instance.RaiseBlockTouches(false));
		}
	}

	public class PsdkLocationManagerService : IPsdkLocationManagerService
	{
		/// <summary>Stand-in only: each location that was shown, in order.</summary>
		public readonly List<string> ShownLocations = new List<string>();

		private string mShowing;
		private int mShowId;

		/// <summary>Stand-in only: the location on screen now, null when none is.</summary>
		public string Showing
		{
			get { return mShowing; }
		}

		/// <summary>Every location is ready while no location is on screen.</summary>
		public bool IsLocationReady(string pLocation)
		{
			return mShowing == null;
		}

		public void ReportLocation(string pLocation)
		{
		}

		/// <summary>
		/// Shows the location: shown is raised on the next frame and closed on the frame after. A
		/// location that is not ready fails on the next frame instead.
		/// </summary>
		public void Show(string pLocation)
		{
			if (!IsLocationReady(pLocation))
			{
				ServiceFrames.Later(1, () => PsdkEventSystem.Instance.RaiseLocationFailed(pLocation, "location is not ready"));
				return;
			}

			mShowing = pLocation;
			int tShowId = ++mShowId;
			ShownLocations.Add(pLocation);
			ServiceFrames.Later(1, () =>
			{
				if (mShowId == tShowId && mShowing != null)
				{
					PsdkEventSystem.Instance.RaiseShown(pLocation, 0);
				}
			});
			ServiceFrames.Later(2, () =>
			{
				if (mShowId == tShowId)
				{
					Close();
				}
			});
		}

		/// <summary>Closes the location on screen, if any; true when one was closed.</summary>
		internal bool Close()
		{
			if (mShowing == null)
			{
				return false;
			}
			string tLocation = mShowing;
			mShowing = null;
			PsdkEventSystem.Instance.RaiseClosed(tLocation, 0);
			return true;
		}
	}

	public class PsdkRewardedAdsService : IPsdkRewardedAds
	{
		/// <summary>
		/// Stand-in only: the result the next ad closes with: true when the player watches it to the
		/// end (the default), false when the player skips it.
		/// </summary>
		public bool WatchToEnd = true;
		/// <summary>Stand-in only: how many ads were shown.</summary>
		public int ShowCount;
		/// <summary>Stand-in only: true when the SDK refuses to show a ready ad.</summary>
		public bool ShowFails;

		private bool mReady;
		private bool mPlaying;

		internal void MakeReady()
		{
			mReady = true;
			PsdkEventSystem.Instance.RaiseRewardedAdIsReady();
		}

		public bool IsAdReady()
		{
			return mReady && !mPlaying;
		}

		public bool IsAdPlaying()
		{
			return mPlaying;
		}

		/// <summary>
		/// Plays an ad: will-show (and not-ready, the ad being used) is raised on the next frame; on the
		/// frame after, the ad closes with WatchToEnd as its result and the next ad is ready.
		/// </summary>
		public bool ShowAd()
		{
			if (!IsAdReady() || ShowFails)
			{
				return false;
			}

			mPlaying = true;
			ShowCount++;
			bool tResult = WatchToEnd;
			ServiceFrames.Later(1, () =>
			{
				PsdkEventSystem.Instance.RaiseRewardedAdWillShow();
				PsdkEventSystem.Instance.RaiseRewardedAdIsNotReady();
			});
			ServiceFrames.Later(2, () =>
			{
				mPlaying = false;
				PsdkEventSystem.Instance.RaiseRewardedAdDidClosedWithResult(tResult);
				PsdkEventSystem.Instance.RaiseRewardedAdIsReady();
			});
			return true;
		}
	}

	public class PsdkAppLifeCycleManager : IPsdkAppLifeCycleManager
	{
		public IPsdkAppLifeCycleManager GetImplementation()
		{
			return this;
		}

		public void SetConfigParams(int pSessionTimeSeconds, int pRestartTimeSeconds, int pResumeDelaySeconds)
		{
		}
	}

	/// <summary>
	/// The editor's life-cycle manager, told by the editor splash when it is done. The stand-in device is
	/// Android, so the SDK does not create it; it is here for the editor splash that casts to it.
	/// </summary>
	public class UnityEditorPsdkAppLifeCycleManager : PsdkAppLifeCycleManager
	{
		public void SplashIsDone()
		{
			PsdkEventSystem.Instance.RaiseSplashRemoved();
		}
	}

	/// <summary>The Android service manager: holds the SDK's Java class and the configuration.</summary>
	public class AndroidPsdkServiceMgr : IPsdkServiceManager
	{
		private readonly string mConfigJson;
		private readonly IPsdkAppLifeCycleManager mAppLifeCycleManager;
		private readonly AndroidJavaObject mJavaClass;

		public AndroidPsdkServiceMgr(string pConfigJson, IPsdkAppLifeCycleManager pAppLifeCycleManager)
		{
			mConfigJson = pConfigJson ?? "{}";
			mAppLifeCycleManager = pAppLifeCycleManager;
			mJavaClass = new AndroidJavaClass("com.tabtale.publishingsdk.unity.PsdkServiceManager");
		}

		/// <summary>The SDK's Java class (the engine stand-in's Java object, which records calls).</summary>
		public AndroidJavaObject JavaClass
		{
			get { return mJavaClass; }
		}

		public string ConfigJson
		{
			get { return mConfigJson; }
		}

		public IPsdkAppLifeCycleManager GetAppLifecycleManager()
		{
			return mAppLifeCycleManager;
		}

		public IPsdkServiceManager GetImplementation()
		{
			return this;
		}
	}
}
