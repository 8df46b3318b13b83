/*
 * Singleton MonoBehaviour that connects the game to the PSDK services for rewarded videos,
 * interstitial and app-shelf locations, banners and analytics. InitAdReward must run first: it
 * subscribes the handlers to PsdkEventSystem, sets up PSDKMgr and caches the service interfaces.
 * PlayRewardVideo starts a video through Show, then polls the flags that the close-with-result
 * event sets and passes the reward decision to its callback. Location callbacks record whether the
 * session-start and more-apps locations loaded and show the session-start interstitial when it
 * arrives. On close they mark the end of the interstitial or re-enable input on the UI cameras.
 */
using UnityEngine;
using System.Collections;
using System;
using RenreRia.EmbeddedAdvertising;
using System.Collections.Generic;
using TabTale.Plugins.PSDK;


public class TallenorAdRewardController : MonoBehaviour{
	/// <summary>
	/// Location names passed to the location manager and matched in the load, fail and close
	/// callbacks.
	/// </summary>
	public const string kSessionStartKey = "sessionStart";
    public const string kInterstitialKey = "sceneTransitions";
    public const string kMoreAppsKey = "moreApps";

    private bool _bannerAdsShown=false;   

    /// <summary>
    /// Set by OnLocationLoaded and OnLocationFailed for the more-apps and session-start locations
    /// respectively.
    /// </summary>
    public bool IsAppShelfLocationSucceed = false;
    public bool IsSessionStartLocationSucceed = false;

    /// <summary>
    /// Set true when the scene-transition interstitial closes or fails to load; this class only
    /// ever sets it to true.
    /// </summary>
    public bool mInterstitialEnd = false;


    private static TallenorAdRewardController mTallenorAdRewardController=null;
    public bool BannerAdsShown
    {
        get { return _bannerAdsShown; }
    }

    /// <summary>
    /// Lazily creates a new GameObject carrying this component when no instance is stored yet; the
    /// static field is assigned only here.
    /// </summary>
    public static TallenorAdRewardController SharedController
    {
        get {
            if (mTallenorAdRewardController == null)
            {
                GameObject controller = new GameObject("TallenorAdRewardController");
                mTallenorAdRewardController = controller.AddComponent<TallenorAdRewardController>();
            }
            return mTallenorAdRewardController;
        }
    }

	private IPsdkRewardedAds _rewardedAdsService;
	private IPsdkLocationManagerService _locationManager;
	private bool _locationViewVisible=false;
	private IPsdkAnalytics analyticsService = null;
	private IPsdkAppsFlyer appFlyerService=null;


    private GameMainController mGameMainController;
    /// <summary>
    /// Handshake flags for one rewarded video: ResetAdsStatus clears them before ShowAd, the
    /// close-with-result event sets them, and PlayRewardVideo waits on them.
    /// </summary>
    private bool mIsAdsClosed = false;
    private bool mResultNotified = false;
    private bool mShouldReward = false;
    /// <summary>
    /// Guards PlayRewardVideo against overlapping runs.
    /// </summary>
    private bool mIsAdPlaying = false;

	/// <summary>
	/// Passed as the parameter set when ending a timed event that has no parameters.
	/// </summary>
	Dictionary<string, string> empty = new Dictionary<string, string>();

	#region public

	/// <summary>
	/// Returns at once without calling the callback while a video is already playing. Otherwise it
	/// mutes music for the video, restores the previous setting when the ad closes, then waits for
	/// the reward result and passes it on; if no ad is ready the callback gets false.
	/// </summary>
	public IEnumerator PlayRewardVideo(Action<bool> pEndAction)
	{
		if(mIsAdPlaying){
			yield break;
		}   

		bool result = false;


		if(IsAdReady())
        {
            mIsAdPlaying = true;

            // The current music state is saved so the player's own setting is restored afterwards,
            // whether it was on or off.
            bool isMusicOn = mGameMainController.MusicIsOn;
            if (isMusicOn)
            {
                mGameMainController.MusicIsOn = false;
            }

            Show();

            // Show sets both flags itself when ShowAd refuses, so these waits also end in that
            // case, with a false result.
            while(!mIsAdsClosed)
            {
                yield return new WaitForEndOfFrame();
            }

            mGameMainController.MusicIsOn = isMusicOn;

            while (!mResultNotified)
            {
                yield return new WaitForEndOfFrame();
            }
            mIsAdPlaying = false;

            // Example: the player watches to the end, the event passes true, mShouldReward becomes
            // true and the callback receives true; a skipped video gives false.
            result = mShouldReward;
		}
		
		if(pEndAction != null)
		{
			pEndAction(result);
		}
	}

	/// <summary>
	/// Returns false until InitAdReward has cached the rewarded-ads service.
	/// </summary>
	public bool IsAdReady()
	{
		if (_rewardedAdsService == null){
			Debug.Log("Null -- appShelf");

			return false;
		}
		return _rewardedAdsService.IsAdReady();
	}

	public bool IsAdPlaying()
	{
		if (_rewardedAdsService == null){
			Debug.Log("Null -- RewardedAds");

			return false;
		}
		return _rewardedAdsService.IsAdPlaying();
	}

    public void InitAdReward()
    {
        // Only the stored singleton survives; any other instance destroys itself before
        // subscribing anything.
        if (SharedController != null && SharedController != this)
        {
            Destroy(this);
            return;
        }

        DontDestroyOnLoad(this);
        ResetAdsStatus();
        mGameMainController = GameMainController.SharedController;
        PsdkEventSystem.Instance.onPsdkReady += OnPsdkReady;
		PsdkEventSystem.Instance.onResumeEvent += onPsdkResumeEvent;
		PsdkEventSystem.Instance.onRewardedAdWillShowEvent += adWillShow;
        PsdkEventSystem.Instance.onRewardedAdIsNotReadyEvent += adIsNotReady;
        PsdkEventSystem.Instance.onRewardedAdIsReadyEvent += adIsReady;
		PsdkEventSystem.Instance.onRewardedAdDidClosedWithResultEvent += OnRewardedVideoClosedWithResult;
		PsdkEventSystem.Instance.onLocationLoadedEvent += OnLocationLoaded;
		PsdkEventSystem.Instance.onLocationFailedEvent += OnLocationFailed;
		PsdkEventSystem.Instance.onShownEvent += OnShown;
		PsdkEventSystem.Instance.onClosedEvent += OnClosed;
		PsdkEventSystem.Instance.onConfigurationLoadedEvent += OnConfigurationLoaded;

		// Setup PSDK
		if (PSDKMgr.Instance.Setup(null, null)) {

			_rewardedAdsService = PSDKMgr.Instance.GetRewardedAdsService();
			_locationManager = PSDKMgr.Instance.GetLocationManagerService();
			appFlyerService = PSDKMgr.Instance.GetAppsFlyerService();
			analyticsService = PSDKMgr.Instance.GetAnalyticsService();
			// Without analytics the method stops here, leaving the lifecycle manager unconfigured,
			// though the other services are already cached.
			if (analyticsService == null){
				Debug.LogError( "PSDK Analytics was not initialized, please check psdk json configuration !");
				return;
			}


			IPsdkAppLifeCycleManager appMgr = PSDKMgr.Instance.GetAppLifecycleManager();
			if(appMgr!=null)
			{
				appMgr.SetConfigParams (300,3600,10);
			}


		}
    }
    //------------------------- Custom Events --------------------

	public IPsdkAppsFlyer AppFlyerService{
		get { return appFlyerService; }
	}


    /// <summary>
    /// Runs when the PSDK reports ready: it refreshes the analytics service and tries the
    /// session-start interstitial. InterstitialShow skips that when ads are removed or the location
    /// is not ready yet, and OnLocationLoaded retries it once that location loads.
    /// </summary>
    void OnPsdkReady()
    {
		analyticsService = PSDKMgr.Instance.GetAnalyticsService();
		if (analyticsService == null){
			Debug.LogError( "PSDK Analytics was not initialized, please check psdk json configuration !");
			return;
		}
        InterstitialShow(kSessionStartKey);
    }

	/// <summary>
	/// The analytics wrappers do nothing while analyticsService is null; the third LogEvent
	/// argument marks a timed event, which the matching End method completes by name.
	/// </summary>
	public void ActivitiesNumberCountNotWithPara(string pEvent)
	{
		Debug.Log("TallenorAdRewardController -> ActivitiesNumberCountNotWithPara");
		analyticsService?.LogEvent(pEvent, null, false);
	}

	public void ActivitiesTimeCountNotWithPara(string pEvent)
	{
		Debug.Log("TallenorAdRewardController -> ActivitiesTimeCountNotWithPara");
		analyticsService?.LogEvent(pEvent, null, true);
	}

	public void EndActivitiesTimeCountNotWithPara(string pEvent)
	{
		Debug.Log("TallenorAdRewardController -> EndActivitiesTimeCountNotWithPara");
		analyticsService?.EndLogEvent(pEvent, empty);
	}

	public void ActivitiesNumberCount(string pEvent, Dictionary<string, string> pPara)
    {
        Debug.Log("TallenorAdRewardController -> ActivitiesNumberCountWithPara");
		analyticsService?.LogEvent(pEvent, pPara, false);
    }

    public void ActivitiesTimeCount(string pEvent, Dictionary<string, string> pPara)
    {
        Debug.Log("TallenorAdRewardController -> ActivitiesTimeCountWithPara");
		analyticsService?.LogEvent(pEvent, pPara, true);
    }

	public void EndActivitiesTimeCount(string pEvent, Dictionary<string, string> pPara){
		Debug.Log("TallenorAdRewardController -> EndActivitiesTimeCountWithPara");
		analyticsService?.EndLogEvent(pEvent, pPara);
	}


	/// <summary>
	/// Logs a plain event, starts a timed event, waits two seconds, then ends the timed event with
	/// its own parameter set.
	/// </summary>
	IEnumerator analyticsEventsTestCoro(IPsdkAnalytics analyticsService){
		
		analyticsService.LogEvent ( "firstNoneTimedEvent", new Dictionary<string,string> {{"firstParam","firstValue"},
			{"secondParam","secondValue"}
		}, false );
		analyticsService.LogEvent( "timedEvent", new Dictionary<string,string> {{"waiting","2 seconds"},
			{"secondParam","secondValue"}
		}, true ); //isTimed marks that this event lasts longer than the "onSessionEnded" and will require completion event
		yield return new WaitForSeconds(2);
		analyticsService.EndLogEvent ( "timedEvent", new Dictionary<string,string> {{"waited","2 seconds"},
			{"secondParam","secondValue"}
		});
	}

    #endregion
	#region Video

	/// <summary>
	/// Raises the rewarded video closed with result event.
	/// shouldReward - true if the player finished the full video, false otherwise
	/// </summary>
	/// <param name="shouldReward">If set to <c>true</c> should reward.</param>
	public void OnRewardedVideoClosedWithResult(bool shouldReward)
	{
        Debug.Log("ContinuePanel.OnRewardedVideoClosedWithResult "+shouldReward);

        // Setting the closed and notified flags together releases both waits in PlayRewardVideo;
        // the reward flag decides the result it reports.
        mIsAdsClosed = true;

        Debug.Log("DemoRewardedAds::adDidClose !");
        if (shouldReward)
        {
            mResultNotified = true;
            mShouldReward = true;
            Debug.Log("DemoRewardedAds::adShouldReward !");

        }
        else
        {
            mResultNotified = true;
            mShouldReward = false;
            Debug.Log("DemoRewardedAds::adShouldNotReward !");
        }
	}
	#region private

	/// <summary>
	/// Re-fetches the service if it is missing and shows the ad only when it is ready. The flags
	/// are cleared just before ShowAd, so values left over from an earlier video cannot end the new
	/// wait early.
	/// </summary>
	private void Show()
	{
		if (_rewardedAdsService == null){
			_rewardedAdsService = PSDKMgr.Instance.GetRewardedAdsService();
		}

        if (_rewardedAdsService == null)
        {
            Debug.Log("Null --- rewardedAds service");
            return;
        }

		Debug.Log ("1) Is Rewarded Ad playing before show : " + _rewardedAdsService.IsAdPlaying());
		if(_rewardedAdsService.IsAdReady())
		{
			Debug.Log("Show Rewarded Ad" );
            ResetAdsStatus();
            if(!_rewardedAdsService.ShowAd())
            {
                // A refused show marks the video closed and notified with no reward, so
                // PlayRewardVideo stops waiting and reports false.
                mIsAdsClosed = true;
                mResultNotified = true;
                return;
            }
			Debug.Log ("2) Is Rewarded Ad playing after show : " + _rewardedAdsService.IsAdPlaying());
		}
		else
		{
			Debug.Log("RewardedAd  not ready !!");
			return;
		}
	}

	private void adIsReady()
	{
		Debug.Log("DemoRewardedAds::adIsReady !");
	}
	
	private void adIsNotReady()
	{
		Debug.Log("DemoRewardedAds::adIsNotReady !");
	}

	private void adWillShow()
	{
		Debug.Log("DemoRewardedAds::adWillShow !");
	}

	private void adDidClose()
	{
        // Marks only the close; the reward flags are set separately by adShouldReward or
        // adShouldNotReward.
        mIsAdsClosed = true;

        Debug.Log("DemoRewardedAds::adDidClose !");
	}

	private void adShouldReward(){

        mResultNotified = true;
        mShouldReward = true;

        Debug.Log("DemoRewardedAds::adShouldReward !");
	}

	private void adShouldNotReward(){

        mResultNotified = true;
        mShouldReward = false;
        Debug.Log("DemoRewardedAds::adShouldNotReward !");
	}

    /// <summary>
    /// Called at init and before each ShowAd so a new video starts with closed, notified and reward
    /// all false.
    /// </summary>
    private void ResetAdsStatus()
    {
        mResultNotified = false;
        mIsAdsClosed = false;
        mShouldReward = false;
    }
	#endregion private

	#endregion Video


    //------------------------- CROSS PROMOTION INTERSTITIAL --------------------
    public void AppShelfShow(string location = kMoreAppsKey)
    {
		// The location is reported on every call, but shown only when ready, and banners are
		// hidden only when something is shown.
		IPsdkLocationManagerService mng = PSDKMgr.Instance.GetLocationManagerService ();
		if (mng == null) {
			return;
		}
		mng.ReportLocation (location);
		if (mng.IsLocationReady(location) ) {
			mng.Show (location);
			Debug.Log ("Showing App Shelf for location: " + location);
			HideBannerAds ();

		}
    }


    public void HideBannerAds()
    {
        IPsdkBanners mng = PSDKMgr.Instance.GetBannersService();
        // Hides banners only when this class recorded them as shown and the service reports them
        // active.
        if (_bannerAdsShown && mng != null && mng.IsActive())
        {
            PSDKMgr.Instance.GetBannersService().Hide();
            _bannerAdsShown = false;
        }
    }

    /// <summary>
    /// Returns true only when the location was ready and shown; removed ads, a missing location
    /// manager or an unready location all return false. Example: with ads removed, the
    /// session-start call from OnPsdkReady returns false before the location is even reported.
    /// </summary>
    public bool InterstitialShow(string location = kInterstitialKey)
    {
        if (GameData.SharedData.AdsIsRemoved)
        {
            return false;
        }

		if (_locationManager == null) {
			_locationManager = PSDKMgr.Instance.GetLocationManagerService ();
		}

		if (_locationManager == null) {
			Debug.LogError ("location manager ----- null");
			return false;
		}

		_locationManager.ReportLocation (location);
		if (_locationManager.IsLocationReady(location)) {
			_locationManager.Show (location);
			Debug.Log ("Showing Interstitial for location: " + location);
			HideBannerAds ();
			return true;
		}

        return false;
    }

	public void Show(string location)
	{
		// Unlike InterstitialShow, this shows the location without checking readiness or the
		// removed-ads setting.
		if (_locationManager == null) {
			_locationManager = PSDKMgr.Instance.GetLocationManagerService ();
		}
		
		_locationManager.Show(location);
	}


    public void Close()
    {
		

    }

	public bool AppShelfLocationIsReady(string location = kMoreAppsKey)
	{
		// Uses only the manager cached by InitAdReward or an earlier show call, so it returns
		// false before either has run.
		if (_locationManager == null){
			Debug.LogError("Null -- appShelf");

			return false;
		}
		Debug.Log("AppShelf::IsLocationReady:" + location);
		return _locationManager.IsLocationReady(location);


    }
    //------------------------- Location Delegate ----------------

    public void OnLocationLoaded(string location, long attributes)
    {
        Debug.Log("AppShelf : UnityLocationMgrDelegate::OnLocationLoaded " + location);
		Debug.LogError("LocationLoaded=" + location);

        // A session-start location that loads late is shown as soon as it arrives, which covers
        // the case where OnPsdkReady found it not ready.
        if (location == kSessionStartKey)
        {
			Debug.LogError("SessionStartLoaded=" );

            IsSessionStartLocationSucceed = true;
            InterstitialShow(kSessionStartKey);
        }

        if (location == kMoreAppsKey)
        {
            IsAppShelfLocationSucceed = true;
        }

    }

    public void OnLocationFailed(string location, string message)
    {
        Debug.Log("AppShelf : UnityLocationMgrDelegate::OnLocationFailed " + location + ", msg:" + message);        

        if(location==kSessionStartKey)
        {
            IsSessionStartLocationSucceed = false;
        }

        if (location == kMoreAppsKey)
        {
            IsAppShelfLocationSucceed = false;
        }

        // A failed scene-transition load also sets mInterstitialEnd, so the flag turns true
        // whether that interstitial closed or never loaded.
        if( location == kInterstitialKey )
        {
            mInterstitialEnd = true;
        }
    }

    public void OnShown(string location, long attributes)
    {
        _locationViewVisible = true;
        Debug.Log("AppShelf : UnityLocationMgrDelegate::OnShown " + location);
    }

    public void OnClosed(string location, long attributes)
    {
        _locationViewVisible = false;
        Debug.Log("AppShelf : UnityLocationMgrDelegate::OnClosed " + location);
        if (location == kInterstitialKey)
        {
            mInterstitialEnd = true;
            // Stores in shared game data the game time 60 seconds after this close.
            GameData.SharedData.mInterstitialsFinishedTime = Time.time + 60f;
        }

        if (location == kSessionStartKey)
        {
            // After the session-start location closes, touch and mouse input is switched on for
            // every UICamera in the scene.
            UICamera[] allUICameras = FindObjectsOfType<UICamera>();
            foreach (var uiCamera in allUICameras)
            {
                uiCamera.useTouch = true;
                uiCamera.useMouse = true;
            }
        }
    }

    public void OnConfigurationLoaded()
    {
        Debug.Log("AppShelf : UnityLocationMgrDelegate::OnConfigurationLoaded ");
    }

    private bool _showSessionStartCoroInProgress = false;
    private List<Action> _finishDelegates = new List<Action>();
    /// <summary>
    /// While a run is in progress, this queues the given delegate and ends. Otherwise it waits one
    /// end-of-frame, invokes the queued delegates in order, clears the list and resets the flag.
    /// </summary>
    private IEnumerator showSessionStartCoro(Action finishDelegate)
    {
        if (_showSessionStartCoroInProgress)
        {
            if (finishDelegate != null)
            {
                _finishDelegates.Add(finishDelegate);
            }
            yield break;
        }

        yield return new WaitForEndOfFrame();

        foreach (var fdel in _finishDelegates)
        {
            fdel();
        }
        _finishDelegates.Clear();
        _showSessionStartCoroInProgress = false;
        
	
	}

#region PSDK events
	/// <summary>
	/// Raises the appLifeCycle resume event.
	/// </summary>
	/// <param name="resumeState">The state the app resumed in.</param>
	private void onPsdkResumeEvent(AppLifeCycleResumeState resumeState)
	{
		Debug.Log ("PSDK resumed with state: " + resumeState);
		// Every resume tells PSDKMgr the app is ready; the new-session and restart states only add
		// log lines, plus one more when ads are not removed.
		PSDKMgr.Instance.AppIsReady ();
        Debug.LogWarning("PSDK resumed with state1: " + resumeState);

		if (resumeState == AppLifeCycleResumeState.ALCRS_NEW_SESSION ||
            resumeState == AppLifeCycleResumeState.ALCRS_RESTART_APP)
		{
            Debug.LogWarning("PSDK resumed with state2: " + resumeState);
            if (GameData.SharedData.AdsIsRemoved==false)
            {
                Debug.LogWarning("PSDK resumed with state3: " + resumeState);
            }
		}
	}

#endregion PSDK events


}
