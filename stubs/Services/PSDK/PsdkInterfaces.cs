// Stand-in for the publisher SDK's (TabTale PSDK) service interfaces and enums: the shapes that src calls
// and implements. The plain implementations are in PsdkServices.cs.
using System.Collections.Generic;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
	/// <summary>Marker of every SDK service.</summary>
	public interface IPsdkService
	{
	}

	/// <summary>A service with an object on the device's Java side.</summary>
	public interface IPsdkAndroidService
	{
		AndroidJavaObject GetUnityJavaObject();
	}

	public interface IPsdkServiceManager
	{
		/// <summary>The SDK configuration JSON given to Setup ("{}" when none was given).</summary>
		string ConfigJson { get; }
		IPsdkAppLifeCycleManager GetAppLifecycleManager();
		IPsdkServiceManager GetImplementation();
	}

	public interface IPsdkSplash : IPsdkService
	{
		bool SetupSplash();
		IPsdkSplash GetImplementation();
		void psdkStartedEvent();
	}

	public interface IPsdkAppLifeCycleManager : IPsdkService
	{
		IPsdkAppLifeCycleManager GetImplementation();
		void SetConfigParams(int pSessionTimeSeconds, int pRestartTimeSeconds, int pResumeDelaySeconds);
	}

	public interface IPsdkAnalytics : IPsdkService
	{
		void LogEvent(string pEventName, IDictionary<string, string> pParams, bool pTimed);
		void EndLogEvent(string pEventName, IDictionary<string, string> pParams);
	}

	public interface IPsdkAppsFlyer : IPsdkService
	{
		void ReportPurchase(string pPrice, string pCurrency);
	}

	public interface IPsdkAudience : IPsdkService
	{
		void SetBirthYear(int pBirthYear);
	}

	public interface IPsdkBanners : IPsdkService
	{
		bool IsActive();
		void Hide();
	}

	public interface IPsdkConsent : IPsdkService
	{
		bool ShouldShowPrivacyPolicyOption();
		void ShowPrivacySettings();
	}

	/// <summary>Interstitial "locations" (session start, scene transitions, more apps).</summary>
	public interface IPsdkLocationManagerService : IPsdkService
	{
		bool IsLocationReady(string pLocation);
		void ReportLocation(string pLocation);
		void Show(string pLocation);
	}

	public interface IPsdkRewardedAds : IPsdkService
	{
		bool IsAdReady();
		bool IsAdPlaying();
		bool ShowAd();
	}

	/// <summary>Why the app came back to the foreground.</summary>
	public enum AppLifeCycleResumeState
	{
		/// <summary>The app was away long enough to start a new session.</summary>
		ALCRS_NEW_SESSION,
		/// <summary>The app was away long enough to count as restarted.</summary>
		ALCRS_RESTART_APP
	}
}
