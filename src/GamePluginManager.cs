/*
 * Acts as the one persistent Unity object through which the game reaches native and store
 * services: localization choice, the Unibill in-app store, Android sharing, alerts and pickers via
 * Etcetera, the activity indicator overlay and store and web links. ShareManager creates it on
 * first access and fills app settings. Init must run once after that to set language, start
 * billing and set up ads and sharing. Most user-facing flows are coroutines that reset the shared
 * mProcessResult to None, start a native call, then poll each frame until an event handler sets a
 * result. Outside Android they usually wait one second and fake success instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Prime31;
using Unibill;
using RenreRia.EmbeddedAdvertising;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;

public class GamePluginManager : MonoBehaviour 
{
	/// <summary>
	/// Outcome of the current asynchronous flow. None means still pending, and every polling loop
	/// waits only while the value is None.
	/// </summary>
	private enum ProcessResult
	{
		None,
		ProcessSucceed,
		ProcessFailed,
		ProcessCancelled,
	}
	
    #region	NSObject_2_0_String_Key
	/// <summary>
	/// Exposed unchanged through the static AppPublicKey property. Nothing in this class reads it.
	/// </summary>
	private static string mAppPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
    #endregion
    
    #region private member fields
    private GameLanguage mLanguage;
    
    private string mAppBundleIdentifier;
    private string mAppLinkUrl;
    private string mAppContestLinkUrl;
    private string mAppMoreGamesLinkUrl;
    private string mAppLikeFacebookAppUrl;
    private string mAppLikeFacebookWebUrl;
    private string[] mAppStoreProductBundleIdentifiers;
    
    private string mFlurryApiKey;
    private string mAppsFlyerApiKey;
    private bool mIsIAPSupported;
    private bool mIsAmazonAppStore;
    
    /// <summary>
    /// Rolling counter for picked-image file names. PhotoAlbumPickImage keeps it in the range 0 to
    /// 19.
    /// </summary>
    private int mLastAlbumImageId;
    
    /// <summary>
    /// Set only by the ShareManager getter. Awake checks it to reject any further instance.
    /// </summary>
    private static GamePluginManager mSharedManager;
    /// <summary>
    /// Makes Init run its body once per process, even if it is called again.
    /// </summary>
    private static bool mInitialized;
    
    /// <summary>
    /// Shared by every flow here. Each flow resets it to None and then polls it, so two flows
    /// running together would read each other's results.
    /// </summary>
    private ProcessResult mProcessResult;
	private string mProcessResultInfo;
	
	/// <summary>
	/// Holds the path from the album chooser event until PhotoAlbumPickImage reads it after the
	/// wait.
	/// </summary>
	private string mPickedImagePath;
	
	/// <summary>
	/// AlertViewShow spins while this is true, and either alert event handler clears it.
	/// </summary>
	private bool mAlertViewIsShowing;
	/// <summary>
	/// Holds the title of the pressed alert button, or null after a cancel. AlertViewShow compares
	/// it with the first button title.
	/// </summary>
	private string mAlertViewClickedButtonTitle;
	
	/// <summary>
	/// Store items matched to product records by StoreKitUpdateProductInfos.
	/// StoreKitUpdateProductItemDatas reads them later, so the list must be built first.
	/// </summary>
	private List<PurchasableItem> mUnibillStoreKitPurchaseItems;
	
	/// <summary>
	/// While true, OnGUI draws the dimming mask and the text on every frame.
	/// </summary>
	private bool mIndicatorIsShowing;
    private Rect mIndicatorMaskArea = new Rect(0, 0, 0, 0);
	public Texture2D indicatorMaskTexture;
	public string indicatorText = string.Empty;
	private GUIStyle mIndicatorTextGuiStyle;
	/// <summary>
	/// Font size for the indicator text. Start scales it with the screen height.
	/// </summary>
	private int mIndicatorTextSize = 16;
	private Rect mIndicatorTextArea = new Rect(0, 0, 0, 0);
	
	/// <summary>
	/// Name of the first front-facing camera found in InitAppSettings. It stays null if there is
	/// none.
	/// </summary>
	private string mForeWebCamDeviceName;
	private string mBackWebCamDeviceName;
	
	/// <summary>
	/// The item of the purchase now in flight. The purchase event handlers ignore events while it
	/// is null, and StoreKitPurchaseProduct clears it at the end.
	/// </summary>
	private PurchasableItem mCurrentPurchaseItem;
	
	/// <summary>
	/// Becomes true once restored purchases have been applied on the data side.
	/// </summary>
	private bool mIsRestoreSucceed;
    #endregion
    
    #region Monobehaviour Methods
    /// <summary>
    /// Destroys any later copy once the shared manager exists, so only the getter-created object
    /// survives.
    /// </summary>
    void Awake()
    {
        if (mSharedManager != null)
        {
            Destroy(gameObject);
            return;
        }
        
        // Keeps the manager, and the ad controllers parented under it in Init, alive across scene
        // loads.
        DontDestroyOnLoad(this);
        
        //-> File Path in Mac and iOS
        Debug.Log("Application.streamingAssetsPath: " + Application.streamingAssetsPath);
    }
    
    /// <summary>
    /// Loads the mask texture and sizes the indicator from the screen. It also sets up
    /// text-to-speech and the dark alert theme when the OS major version is 4 or higher.
    /// </summary>
    void Start()
	{
		
		indicatorMaskTexture = Resources.Load(TallenorGlobalDefs.ResourceName_TextureWhite, typeof(Texture2D)) as Texture2D;
		mIndicatorMaskArea.Set(0, 0, Screen.width, Screen.height);
		
		// Integer division gives one step per 640 pixels of screen height. For 1280 this gives 2
		// and then a font of 32. For 480 it gives 0, which is clamped to 1 and gives 16.
		mIndicatorTextSize = Screen.height / 640;
		if (mIndicatorTextSize < 1)
		{
			mIndicatorTextSize = 1;
		}
		mIndicatorTextSize *= 16;
		// The text box starts one font size below the screen middle and is two font sizes tall.
		// For a height of 1280 this gives y 672 and height 64.
		mIndicatorTextArea.Set(0, Screen.height / 2 + mIndicatorTextSize, Screen.width, mIndicatorTextSize * 2);
		
		Debug.LogWarning("SystemInfo.operatingSystem is:" + SystemInfo.operatingSystem);
		int tMajorNum = 0;
		// For "Android OS 5.0.1 / API-21", the prefix is removed, the rest is split on dots and
		// spaces, and the first piece "5" parses to 5. If parsing fails, TryParse leaves 0 and the
		// setup below is skipped.
		string tOsVersion = SystemInfo.operatingSystem.Replace("Android OS ", string.Empty);
		int.TryParse(tOsVersion.Split('.', ' ')[0], out tMajorNum);
		if (tMajorNum >= 4)
		{
			//-> TTS
			EtceteraAndroid.initTTS();
			EtceteraAndroid.setAlertDialogTheme(EtceteraAndroid.AlertDialogTheme.Dark);
		}
	}
	
	void OnApplicationPause(bool paused)
	{
	}
	
	/// <summary>
	/// Unity calls this for GUI events. The mask and text appear only between
	/// StartActivityIndicator and StopActivityIndicator.
	/// </summary>
	void OnGUI()
	{
		//-> Indicator Mask
		if (mIndicatorIsShowing)
		{
			if (indicatorMaskTexture != null)
			{
				// Tints the white texture to black at 50% alpha, which dims the whole screen
				// behind the indicator.
				GUI.color = new Color(0.0f, 0.0f, 0.0f, 0.5f);
				GUI.DrawTexture(mIndicatorMaskArea, indicatorMaskTexture);
				
				// Restores the color so later GUI drawing in the frame is not tinted.
				GUI.color = Color.white;
			}
			
			if ( !string.IsNullOrEmpty(indicatorText))
			{
				// The style is rebuilt on each GUI call from the current skin label, centered and
				// set to the scaled font size.
				mIndicatorTextGuiStyle = new GUIStyle(GUI.skin.label);
				mIndicatorTextGuiStyle.alignment = TextAnchor.MiddleCenter;
				mIndicatorTextGuiStyle.fontSize = mIndicatorTextSize;
				GUI.Label(mIndicatorTextArea, indicatorText, mIndicatorTextGuiStyle);
			}
		}
	}
    #endregion
    
    #region Pulbic Properties
    /// <summary>
    /// Lazily creates a new GameObject with this component and fills its app settings. Init is
    /// separate and must still be called once to start the services.
    /// </summary>
    public static GamePluginManager ShareManager
    {
		get
        {
			if(mSharedManager == null)
            {
				GameObject go = new GameObject("Main Plugin Manager");
				mSharedManager = go.AddComponent<GamePluginManager>();
				// Must come before Init, because Init reads mAppLinkUrl when it sets up sharing.
				mSharedManager.InitAppSettings();
			}
			return mSharedManager;
		}
	}
	
	public GameLanguage Language
    {
		get
        {
			return mLanguage;
		}
	}
	
	public bool IsParentalGateEnabled
    {
	    get
        {
		    return false;
	    }
	}
	
	/// <summary>
	/// True exactly when a more-games URL was set in InitAppSettings.
	/// </summary>
	public bool IsMoreGameEnabled
    {
	    get
        {
		    return !string.IsNullOrEmpty(mAppMoreGamesLinkUrl);
	    }
	}
	
	public bool IsPromotionEnabled
    {
	    get
        {
		    return true;
	    }
	}
	
	/// <summary>
	/// Tells WebViewShowMoreGames how to open the store link. It follows the store choice in
	/// InitAppSettings.
	/// </summary>
	public bool IsAppStoreUrlLinkForceOutSide
    {
		get
        {
			return mIsAmazonAppStore;
		}
	}
	
	public bool IsGFWCustomized
    {
	    get
        {
		    return false;
	    }
	}
	
	public bool IsSocialAvailable
    {
	    get
        {
		    return true;
	    }
	}
	
	/// <summary>
	/// GetKeyUp is true only in the frame the Escape (Android back) key is released, so this must
	/// be polled every frame.
	/// </summary>
	public bool BackKeyIsTouched
    {
	    get
        {
		    return Input.GetKeyUp(KeyCode.Escape);
	    }
	}
	
	/// <summary>
	/// False only for device models containing "Amazon KF" but not "KFJW". Every other device
	/// reports true.
	/// </summary>
	public bool FrontFacingCameraIsReversed
    {
		get
        {
			if (SystemInfo.deviceModel.Contains("Amazon KF") && !SystemInfo.deviceModel.Contains("KFJW"))
			{
				return false;
			}
			else
			{
				return true;
			}
		}
	}
	
	/// <summary>
	/// True only for device models containing "Amazon KF".
	/// </summary>
	public bool BackFacingCameraIsReversed
    {
	    get
        {
			if (SystemInfo.deviceModel.Contains("Amazon KF"))
			{
				return true;
			}
			else
			{
				return false;
			}
	    }
	}
	
	public bool ShouldCleanAssetsAfterSceneExited
    {
	    get
        {
		    return true;
	    }
	}
	
	/// <summary>
	/// High-resolution devices get half size. So do low-end devices that are not low resolution.
	/// All others keep full size.
	/// </summary>
	public float ScreenshotScaleRatio
    {
		get
		{
			if (TallenorPlatformSpecialSettings.IsHighResolutionDevice)
			{
				return 0.5f;
			}
			else if (TallenorPlatformSpecialSettings.IsLowEndDevice && !TallenorPlatformSpecialSettings.IsLowResolutionDevice)
			{
				return 0.5f;
			}
			else
			{
				return 1.0f;
			}
		}
	}
	
	/// <summary>
	/// Casts the product id to an index into the six identifiers built in InitAppSettings. For
	/// example, 4 gives the bundle id plus ".all_items". Values below 0 or above 5 give null.
	/// </summary>
	public string StoreProductBundleIdentifier(GameStoreProductId pProductId)
	{
		int tProductIdInt = (int)pProductId;
		if (tProductIdInt >= 0 && tProductIdInt < mAppStoreProductBundleIdentifiers.Length)
		{
			return mAppStoreProductBundleIdentifiers[(int)pProductId];
		}
		else
		{
			return null;
		}
	}
	
	public string AppLink
	{
	    get
        {
		    // Joins the localized app name, " : " and the store URL. It needs InitLanguage to have
		    // set the language first.
		    return Localization.Get("txt_app_display_name") + " : " + mAppLinkUrl;
	    }
	}
	
	public string AppHyperlink
	{
		get
        {
			// Builds an HTML anchor whose visible text is the localized app name in parentheses.
			return "<a href=\"" + mAppLinkUrl + "\">" + "(" + Localization.Get("txt_app_display_name") + ")" + "</a>";
		}
	}
	
	public string appLinkUrl
	{
		get
		{
			return mAppLinkUrl;
		}
	}
    
    public static string AppPublicKey
    {
        get
        {
            return mAppPublicKey;
        }
    }
    
    public string ForeWebCamDeviceName
    {
		get
		{
			return mForeWebCamDeviceName;
		}
	}
	
	public string BackWebCamDeviceName
    {
		get
		{
			return mBackWebCamDeviceName;
		}
	}
    #endregion
    
	#region Global Public Methods
    /// <summary>
    /// Starts services in order: language first, because later Localization lookups depend on it,
    /// then billing, ads and sharing. It clears the product-info flag at the end so prices get
    /// fetched again.
    /// </summary>
    public void Init()
    {
        if(mInitialized)
            return;
        mInitialized = true;
        
        InitPluginInstances();
        InitLanguage();
        
        InitUnibillData();

		TallenorAdController.InitAd("http://studio.example/unity_more_apps/index.json");
		// Parenting each ad controller under this object keeps it alive with the manager.
		TallenorAdController.SharedController.transform.parent = transform;
        
		TallenorAppShelfIconController.InitAd("http://studio.example/unity_more_apps/index.json");
		TallenorAppShelfIconController.SharedController.transform.parent = transform;
		
		RenreRiaAndroid.InitApp();
		// Passes the app link without its scheme. For the Google Play URL this gives
		// "play.google.com/store/apps/details?id=...". A null link would throw here, so
		// InitAppSettings must have run.
		TTUSingleton<ShareManager>.Instance.Init(mAppLinkUrl.Substring(mAppLinkUrl.IndexOf("://") + 3));
		
		StoreProductInfoIsUpdated = false;
    }
    
    public void Clean()
    {
	}
	
	public bool IsRestoreSucceed {
	    get {
	        return mIsRestoreSucceed;
	    }
	}
    
    /// <summary>
    /// Stops and deactivates this GameObject if the inventory resource is missing. Otherwise it
    /// subscribes the handlers before Initialise, so no billing event fires before they are
    /// attached.
    /// </summary>
    private void InitUnibillData()
    {
        if (Resources.Load("unibillInventory.json") == null)
        {
            Debug.LogError("You must define your purchasable inventory within the inventory editor!");
            // Deactivating the object also stops OnGUI and any coroutines on it.
            gameObject.SetActive(false);
            return;
        }
            
        //-> subscribe to the events that interest us
        Unibiller.onBillerReady += onBillerReady;
        Unibiller.onTransactionsRestored += onTransactionsRestored;

        Unibiller.onPurchaseFailed += onFailed;
        Unibiller.onPurchaseCancelled += onCancelled;
        Unibiller.onPurchaseCompleteEvent += onPurchased;
        Unibiller.onPurchaseDeferred += onDeferred;
            
        //-> begin the unibiller initialisation process
        Unibiller.Initialise();
    }
    
    /// <summary>
    /// Marks in-app purchases supported only when the biller reports SUCCESS. On Android it then
    /// asks for past transactions right away.
    /// </summary>
    void onBillerReady(UnibillState state)
    {
        if (state == UnibillState.SUCCESS)
        {
            mIsIAPSupported = true;
        }
        
        if (mIsIAPSupported && Application.platform == RuntimePlatform.Android)
        {
            Unibiller.restoreTransactions();
        }
    }
    
    /// <summary>
    /// Only a successful restore leads to reapplying owned items. A failed restore is just logged.
    /// </summary>
    void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
        if (success)
        {
            StartCoroutine(updateRestoreData());
        }
    }
    
    /// <summary>
    /// Waits frame by frame until the basic dress data is ready, so purchases are applied to loaded
    /// data. On Android it then marks every item with a purchase count above zero as bought and
    /// refreshes the price labels.
    /// </summary>
    IEnumerator updateRestoreData()
    {
        while(!TallenorDressController.SharedController.AllBasicDressPrepareIsReady)
        {
            yield return new WaitForEndOfFrame();
        }
        
        mIsRestoreSucceed = true;
        if (Application.platform == RuntimePlatform.Android)
        {
            PurchasableItem[] tAllItems = Unibiller.AllPurchasableItems;
            for (int i = 0; i < tAllItems.Length; ++i)
            {
                if (Unibiller.GetPurchaseCount(tAllItems[i]) > 0)
                {
                    GameData.SharedData.PurchaseStoreProduct(tAllItems[i].LocalId);
                }
            }
            
            GameMainController.SharedController.UpdateStoreProductItemPriceLabels();
        }
    }
    
    /// <summary>
    /// Runs for every completed purchase, including restored ones. It logs and reports analytics,
    /// but sets the flow result only when the event matches the item StoreKitPurchaseProduct is
    /// waiting on.
    /// </summary>
    void onPurchased(PurchaseEvent e)
    {
        Debug.Log("Receipt: " + e.Receipt);
        Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));
        
        Dictionary<string, string> tIAPPurchaseEventParaDic = new Dictionary<string, string>();
        tIAPPurchaseEventParaDic.Add("target", e.PurchasedItem.Id);
        TallenorAdRewardController.SharedController.ActivitiesNumberCount("IAP_confirmed", tIAPPurchaseEventParaDic);
        
        string tCurrencySymbol = e.PurchasedItem.localizedPriceString;
        
        // A purchase with no item in flight still gets reported above, but it does not touch
        // mProcessResult.
        if (mCurrentPurchaseItem == null)
        {
            Debug.LogWarning("GamePluginManager -> mCurrentPurchaseItem null !");
            return;
        }
        
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
        {
            // A mismatched item leaves the result at None, so StoreKitPurchaseProduct keeps
            // waiting.
            if (mCurrentPurchaseItem.LocalId == e.PurchasedItem.LocalId) 
            {
                Debug.LogWarning("GamePluginManager -> unibill onPurchased complete !");
                mProcessResult = ProcessResult.ProcessSucceed;
                
        		//-> AppFlyer Report
        		if(TallenorAdRewardController.SharedController.AppFlyerService != null)
        		{
        			// Takes the first run of digits with an optional decimal part. For example,
        			// "$1.99" gives "1.99", and "€ 2,49" gives "2", because a comma is not
        			// matched.
        			string tPricePrefix = Regex.Match(e.PurchasedItem.localizedPriceString, @"[0-9]+(\.[0-9]+)?").Value;
        			Debug.Log("unibill - appFlyer - " + tPricePrefix + " " + mCurrentPurchaseItem.isoCurrencySymbol);
        			
					TallenorAdRewardController.SharedController.AppFlyerService.ReportPurchase(tPricePrefix, mCurrentPurchaseItem.isoCurrencySymbol);
				}
			}
        }
    }
    
    /// <summary>
    /// The cancel analytics event is always sent. The flow result changes only while a purchase is
    /// in flight.
    /// </summary>
    void onCancelled(PurchasableItem item)
    {
		TallenorAdRewardController.SharedController.ActivitiesNumberCountNotWithPara("IAP_cancelled");
		
		if (mCurrentPurchaseItem == null)
		{
			Debug.LogWarning("GamePluginManager -> unibill onCancelled null !!");
			return;
		}
		
		mProcessResult = ProcessResult.ProcessCancelled;
		Debug.LogWarning("GamePluginManager -> unibill onCancelled cancelled !!");
	}
	
	void onDeferred(PurchasableItem item)
    {

	}
	
	/// <summary>
	/// Sets the flow result to failed only while a purchase is in flight, so unrelated failures
	/// cannot end a wait.
	/// </summary>
	void onFailed(PurchaseFailedEvent item)
    {
		
		if (mCurrentPurchaseItem == null)
		{
			Debug.LogWarning("GamePluginManager -> unibill onFailed null !!");
			return;
		}
		
		mProcessResult = ProcessResult.ProcessFailed;
		Debug.LogWarning("GamePluginManager -> unibill onFailed failed !!");
	}
	
    /// <summary>
    /// Fills store, link and product settings, and records the first front-facing and back-facing
    /// camera names. Called once from the ShareManager getter.
    /// </summary>
    private void InitAppSettings()
    {
        // The Amazon flag is fixed to false here, so the Google Play branches below are the ones
        // taken.
        mIsAmazonAppStore = false;
        mIsIAPSupported = false;
        if (mIsAmazonAppStore)
        {
            mAppBundleIdentifier = "com.examplestudio.iceprincessamazon";
            mAppLinkUrl = "amzn://apps/android?p=" + mAppBundleIdentifier;
        }
        else
        {
            mAppBundleIdentifier = "com.examplestudio.iceprincess_googleplay";
            mAppLinkUrl = "https://play.google.com/store/apps/details?id=" + mAppBundleIdentifier;
        }
		mAppContestLinkUrl = "http://studio.example/fashionkids/Wedding/Featured.html";
        
        // The order must match the GameStoreProductId values, because StoreProductBundleIdentifier
        // indexes this array by that cast.
        mAppStoreProductBundleIdentifiers = new string[]
        {
            mAppBundleIdentifier + ".full_version",
            mAppBundleIdentifier + ".spa",
            mAppBundleIdentifier + ".photo_studio",
            mAppBundleIdentifier + ".ballroom",
            mAppBundleIdentifier + ".all_items",
            mAppBundleIdentifier + ".remove_ads"
        };
        
        if (mIsAmazonAppStore)
        {
            mAppMoreGamesLinkUrl = "amzn://apps/android?s=examplestudio&showAll=1";
        }
        else
        {
            mAppMoreGamesLinkUrl = "https://play.google.com/store/apps/developer?id=Example+Studio";
        }
		
        mLastAlbumImageId = 0;

        mAppLikeFacebookAppUrl = "fb://profile/000000000000000";
        mAppLikeFacebookWebUrl = "https://www.facebook.com/examplestudio";
        
        // Keeps only the first front-facing and the first back-facing device. Either name stays
        // null if no such camera exists.
        foreach (WebCamDevice tWebCamDevice in WebCamTexture.devices)
        {
            if (mForeWebCamDeviceName == null && tWebCamDevice.isFrontFacing)
            {
                mForeWebCamDeviceName = tWebCamDevice.name;
            }
            else if (mBackWebCamDeviceName == null && !tWebCamDevice.isFrontFacing)
            {
                mBackWebCamDeviceName = tWebCamDevice.name;
            }
        }
    }

    private void InitPluginInstances()
    {
	}
    
    /// <summary>
    /// Picks a GameLanguage from the device and then sets the Localization key to match. Any
    /// language not recognized falls back to English.
    /// </summary>
    private void InitLanguage()
    {
        //-> Default
		mLanguage = GameLanguage.English;
		
		string tCurrentLanguage;
		switch (Application.platform)
		{
		    case RuntimePlatform.Android:
		        // The Android locale string is tested in order. Exact "zh_CN" means Simplified
		        // Chinese, a "ja" or "ko" prefix means Japanese or Korean, and a "zh_TW" or
		        // "zh_HK" prefix means Traditional Chinese.
		        tCurrentLanguage = RenreRiaAndroid.GetCurrentLanguage();
				if (tCurrentLanguage == "zh_CN")
				{
					mLanguage = GameLanguage.ChineseSimplified;
				}
				else if (tCurrentLanguage.StartsWith("ja"))
				{
					mLanguage = GameLanguage.Japanese;
				}
				else if (tCurrentLanguage.StartsWith("ko"))
				{
					mLanguage = GameLanguage.Korean;
				}
				else if (tCurrentLanguage.StartsWith("zh_TW") || tCurrentLanguage.StartsWith("zh_HK"))
				{
					mLanguage = GameLanguage.ChineseTraditional;
				}
				else if (tCurrentLanguage == "ru")
				{
					// Russian matches only the exact string "ru", so "ru_RU" ends as English.
					// Locales such as "zh_SG" also stay English.
					mLanguage = GameLanguage.Russia;
				}
				break;
				
		    default:
			    // Off Android, only the coarse system language is used, and Chinese always maps to
			    // Simplified.
			    switch (Application.systemLanguage)
				{
					case SystemLanguage.Chinese:
						mLanguage = GameLanguage.ChineseSimplified;
						break;
					case SystemLanguage.Japanese:
						mLanguage = GameLanguage.Japanese;
						break;
					case SystemLanguage.Korean:
						mLanguage = GameLanguage.Korean;
						break;
					case SystemLanguage.Russian:
						mLanguage = GameLanguage.Russia;
						break;
					default:
						break;
				}
			    break;
		}
        // Set before the language is assigned below.
        Localization.localizationHasBeenSet = true;
		switch (mLanguage)
		{
			case GameLanguage.ChineseSimplified:
				Localization.language = "language_zh_hans";
				break;
			case GameLanguage.Japanese:
				Localization.language = "language_ja";
				break;
			case GameLanguage.Korean:
				Localization.language = "language_ko";
				break;
			case GameLanguage.ChineseTraditional:
				Localization.language = "language_zh_hant";
				break;
			case GameLanguage.Russia:
				Localization.language = "language_ru";
				break;
			default:
				Localization.language = "language_en";
				break;
		}
	}
	
	/// <summary>
	/// Turns on the overlay and text drawn by OnGUI, and also starts the native Handheld spinner.
	/// Pair it with StopActivityIndicator.
	/// </summary>
	public void StartActivityIndicator(string pIndicatorText)
    {
		mIndicatorIsShowing = true;
		indicatorText = pIndicatorText;
		
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator();
	}
	
	/// <summary>
	/// Clears the overlay state and text, and stops the native spinner.
	/// </summary>
	public void StopActivityIndicator()
    {
		mIndicatorIsShowing = false;
		indicatorText = string.Empty;
		
		Handheld.StopActivityIndicator();
	}
	
	/// <summary>
	/// Shows the indicator and subscribes the three share handlers before the native call, so no
	/// result is missed. It waits for a result, unsubscribes, hides the indicator, then shows an
	/// alert matching the outcome. pTitle is not passed on.
	/// </summary>
	public IEnumerator ShareContentBySinaWeibo(string pImagePath, string pTitle, string pContent)
    {
        StartActivityIndicator(Localization.Get("txt_loading_info_processing"));
        mProcessResult = ProcessResult.None;
		mProcessResultInfo = string.Empty;
		
		RenreRiaAndroid.shareContentSucceeded += ShareContentSucceed;
		RenreRiaAndroid.shareContentCancelled += ShareContentCancelled;
		RenreRiaAndroid.shareContentFailed += ShareContentFailed;
	    RenreRiaAndroid.ShareContentBySinaWeibo(pImagePath, pContent);
		
		if (Application.platform == RuntimePlatform.Android)
        {
			// Polls once per frame. Only ShareContentSucceed, ShareContentCancelled,
			// ShareContentFailed or ShareContentCancelledByUser can end this loop.
			while (mProcessResult == ProcessResult.None)
			{
				yield return new WaitForEndOfFrame();
			}
		}
        else
        {
            // Off Android there is no share callback, so success is faked after one second.
            yield return new WaitForSeconds(1.0f);
            ShareContentSucceed();
        }
		
		// Unsubscribing before the alert keeps later native callbacks from changing the result
		// being reported.
		RenreRiaAndroid.shareContentSucceeded -= ShareContentSucceed;
		RenreRiaAndroid.shareContentCancelled -= ShareContentCancelled;
		RenreRiaAndroid.shareContentFailed -= ShareContentFailed;
        
        StopActivityIndicator();
		
		switch (mProcessResult)
		{
			case ProcessResult.ProcessSucceed:
				yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                          Localization.Get("txt_prompt_info_share_sinaweibo_succeed"), 
				                                          Localization.Get("txt_prompt_button_ok")));
				break;
			case ProcessResult.ProcessFailed:
				yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                          Localization.Get("txt_prompt_info_share_sinaweibo_failed") + "\n" + mProcessResultInfo,
				                                          Localization.Get("txt_prompt_button_ok")));
				break;
			case ProcessResult.ProcessCancelled:
				yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                          Localization.Get("txt_prompt_info_share_sinaweibo_cancelled"),
				                                          Localization.Get("txt_prompt_button_ok")));
				break;
		}
    }
    
    /// <summary>
    /// Same flow as ShareContentByFacebook's Sina Weibo counterpart, with the Facebook share call
    /// and Facebook alert texts. pTitle is not passed on.
    /// </summary>
    public IEnumerator ShareContentByFacebook(string pImagePath, string pTitle, string pContent)
    {
        StartActivityIndicator(Localization.Get("txt_loading_info_processing"));
        mProcessResult = ProcessResult.None;
		mProcessResultInfo = string.Empty;
		
		RenreRiaAndroid.shareContentSucceeded += ShareContentSucceed;
		RenreRiaAndroid.shareContentCancelled += ShareContentCancelled;
		RenreRiaAndroid.shareContentFailed += ShareContentFailed;
	    RenreRiaAndroid.ShareContentByFacebook(pImagePath, pContent);
		
		if (Application.platform == RuntimePlatform.Android)
        {
			while (mProcessResult == ProcessResult.None)
			{
				yield return new WaitForEndOfFrame();
			}
		}
        else
        {
            yield return new WaitForSeconds(1.0f);
            ShareContentSucceed();
        }
		
		RenreRiaAndroid.shareContentSucceeded -= ShareContentSucceed;
		RenreRiaAndroid.shareContentCancelled -= ShareContentCancelled;
		RenreRiaAndroid.shareContentFailed -= ShareContentFailed;
        
        StopActivityIndicator();
		
		switch (mProcessResult)
		{
			case ProcessResult.ProcessSucceed:
				yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                          Localization.Get("txt_prompt_info_share_facebook_succeed"),
				                                          Localization.Get("txt_prompt_button_ok")));
				break;
			case ProcessResult.ProcessFailed:
				yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                          Localization.Get("txt_prompt_info_share_facebook_failed") + "\n" + mProcessResultInfo,
				                                          Localization.Get("txt_prompt_button_ok")));
				break;
			case ProcessResult.ProcessCancelled:
				yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                          Localization.Get("txt_prompt_info_share_facebook_cancelled"),
				                                          Localization.Get("txt_prompt_button_ok")));
				break;
		}
    }
    
    /// <summary>
    /// Opens the email composer with the optional recipient, subject, body, HTML flag and
    /// attachment path. The result is read right after the call, and no mail event handler is
    /// subscribed here.
    /// </summary>
    public IEnumerator ShareContentByMail(string pImagePath, string pTitle, string pContent, bool pIsHTML, string pToAddress = null)
    {
        StartActivityIndicator(Localization.Get("txt_loading_info_processing"));
        mProcessResult = ProcessResult.None;
		mProcessResultInfo = string.Empty;
        
        EtceteraAndroid.showEmailComposer(pToAddress, pTitle, pContent, pIsHTML, pImagePath);
        
        StopActivityIndicator();
		
		// An alert is shown only if mProcessResult already holds a result other than None at this
		// point.
		switch (mProcessResult)
		{
			case ProcessResult.ProcessSucceed:
				yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                          Localization.Get("txt_prompt_info_share_mail_succeed"),
				                                          Localization.Get("txt_prompt_button_ok")));
				break;
			case ProcessResult.ProcessFailed:
				yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                          Localization.Get("txt_prompt_info_share_mail_failed") + "\n" + mProcessResultInfo,
				                                          Localization.Get("txt_prompt_button_ok")));
				break;
			case ProcessResult.ProcessCancelled:
				yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                          Localization.Get("txt_prompt_info_share_mail_cancelled"),
				                                          Localization.Get("txt_prompt_button_ok")));
				break;
		}
    }
    
    /// <summary>
    /// The share handlers only record the outcome. The waiting share coroutine reacts to it in the
    /// next frame.
    /// </summary>
    void ShareContentSucceed()
	{
        Debug.Log("GamePluginManager->ShareContentSucceed.");
		mProcessResult = ProcessResult.ProcessSucceed;
	}
	
	void ShareContentCancelled()
	{
        Debug.Log("GamePluginManager->ShareContentCancelled.");
		mProcessResult = ProcessResult.ProcessCancelled;
	}
	
	/// <summary>
	/// Keeps the error text so the failure alert can append it after a newline.
	/// </summary>
	void ShareContentFailed(string pError)
	{
        Debug.Log("GamePluginManager->ShareContentFailed: " + pError);
		
		mProcessResult = ProcessResult.ProcessFailed;
		mProcessResultInfo = pError;
	}
	
	/// <summary>
	/// Lets outside code end a pending share wait as a cancel.
	/// </summary>
	public void ShareContentCancelledByUser()
	{
		ShareContentCancelled();
	}
	
	/// <summary>
	/// Resets the result, waits one frame, then marks the gate as passed. pEndAction therefore
	/// receives true whenever it is given.
	/// </summary>
	public IEnumerator ShowParentalGate(Action<bool> pEndAction)
	{
		mProcessResult = ProcessResult.None;
		mProcessResultInfo = string.Empty;
		
		yield return null;
		
		ParentalGateVerifyFinished(true);
		
		if (pEndAction != null)
		{
			pEndAction(mProcessResult == ProcessResult.ProcessSucceed);
		}
	}
	
	/// <summary>
	/// Maps the verification flag to succeed or failed in the shared result.
	/// </summary>
	void ParentalGateVerifyFinished(bool pIsVerified)
	{
        Debug.Log("GamePluginManager->ParentalGateClosed: " + pIsVerified);
        
        mProcessResult = pIsVerified ? ProcessResult.ProcessSucceed : ProcessResult.ProcessFailed;
	}
	
	/// <summary>
	/// Opens the privacy policy in an in-app web view on Android, and with the system URL handler
	/// elsewhere.
	/// </summary>
	public void ShowForParents()
    {
        string tPrivacyPoliciesURL = "http://studio.example/PrivacyPolicy.html";
		if (Application.platform == RuntimePlatform.Android)
		{
			EtceteraAndroid.showWebView(tPrivacyPoliciesURL);
		}
		else
		{
			Application.OpenURL(tPrivacyPoliciesURL);
		}
	}
	
	public void ShowMoreApps(bool pShow)
    {
		
	}
	
	/// <summary>
	/// Saves the image synchronously under its file name without extension. After one frame it
	/// shows a toast with the outcome. mProcessResultInfo is reset to empty here, so the failure
	/// message ends with a bare newline.
	/// </summary>
	public IEnumerator PhotoAlbumSaveImage(string pImagePath)
    {
		mProcessResult = ProcessResult.None;
		mProcessResultInfo = string.Empty;
		
		bool tIsSaved = EtceteraAndroid.saveImageToGallery(pImagePath, Path.GetFileNameWithoutExtension(pImagePath));
		
		//-> Wait a Frame
        yield return null;
        
        mProcessResult = tIsSaved ? ProcessResult.ProcessSucceed : ProcessResult.ProcessFailed;
		
		string tMessage = string.Empty;
		
		if (mProcessResult == ProcessResult.ProcessSucceed)
		{
			tMessage = Localization.Get("txt_prompt_info_share_photo_album_succeed");
		}
		else
		{
			tMessage = Localization.Get("txt_prompt_info_share_photo_album_failed") + "\n" + mProcessResultInfo;
		}
		
		// pDuration is not used by ShowPromptMessage. The toast uses its long duration.
		ShowPromptMessage(tMessage, 1.5f);
	}
    
    /// <summary>
    /// Opens the album chooser and waits for an outcome. It passes the picked file to the callback
    /// as texture data prefixed with the local path protocol, or passes null on cancel or failure.
    /// </summary>
    public IEnumerator PhotoAlbumPickImage(Vector2 pPosition, Action<TallenorTextureRefData> pPhotoAlbumImagePicked)
    {
        mProcessResult = ProcessResult.None;
		mProcessResultInfo = string.Empty;
		mPickedImagePath = null;
		
        EtceteraAndroidManager.albumChooserSucceededEvent += PhotoAlbumChooserSucceededEvent;
        EtceteraAndroidManager.albumChooserCancelledEvent += PhotoAlbumChooserCancelledEvent;
        
        // Cycles 1, 2, ..., 19, 0, so at most 20 distinct picked-file names are reused.
        mLastAlbumImageId = (mLastAlbumImageId + 1) % 20; //-> Prevent Memory Issues Caused By Native Albums
        // The name is the screenshot file name without extension plus the counter. For example, a
        // screenshot "shot.png" with counter 7 gives "shot7".
        string pictureName = Path.GetFileNameWithoutExtension(GameMainController.SharedController.ScreenshotPath) + mLastAlbumImageId;
        
        EtceteraAndroid.promptForPictureFromAlbum(pictureName);

		// On Android, either chooser event ends the wait. Elsewhere, success is simulated with a
		// file inside the project.
		if (Application.platform == RuntimePlatform.Android)
        {
			while (mProcessResult == ProcessResult.None)
			{
				yield return new WaitForEndOfFrame();
			}
		}
        else
        {
            yield return new WaitForSeconds(1.0f);
            // Cuts dataPath after its last slash and appends a path under Assets. For example,
            // "/proj/Assets" gives "/proj/Assets/Game/UIs/dress_bg.png".
            string path = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf("/") + 1);
            PhotoAlbumChooserSucceededEvent(path + "Assets/Game/UIs/dress_bg.png");
        }
        
        EtceteraAndroidManager.albumChooserSucceededEvent -= PhotoAlbumChooserSucceededEvent;
        EtceteraAndroidManager.albumChooserCancelledEvent -= PhotoAlbumChooserCancelledEvent;
        
		// Stays null unless the chooser returned a non-empty path.
		TallenorTextureRefData tTextureData = null;
        if (mProcessResult == ProcessResult.ProcessSucceed)
        {
            tTextureData = new TallenorTextureRefData(TallenorPlatformSpecialSettings.LocalPathProtocalHeader + mPickedImagePath, -1);
        }
        
        if (pPhotoAlbumImagePicked != null)
        {
            pPhotoAlbumImagePicked(tTextureData);
        }
    }
    
    void PhotoAlbumChooserCancelledEvent()
	{
        Debug.Log("GamePluginManager->PhotoAlbumChooserCancelledEvent");
		
		mProcessResult = ProcessResult.ProcessCancelled;
	}
	
	/// <summary>
	/// An empty or null path counts as failure. Any other path counts as success.
	/// </summary>
	void PhotoAlbumChooserSucceededEvent(string pImagePath)
	{
        Debug.Log("GamePluginManager->PhotoAlbumChooserSucceededEvent: " + pImagePath);
		
		mPickedImagePath = pImagePath;
		
		mProcessResult = string.IsNullOrEmpty(mPickedImagePath) ? ProcessResult.ProcessFailed : ProcessResult.ProcessSucceed;
	}
    
    /// <summary>
    /// Shows a native alert with one or two buttons and waits until a button or cancel event
    /// arrives. It then tells pActionOtherButtonClicked whether the pressed button was anything
    /// other than the first one. A cancel also counts as true.
    /// </summary>
    public IEnumerator AlertViewShow(string pTitle, string pContent, string pButtonTitle, string pOtherButtonTitle = null, Action<bool> pActionOtherButtonClicked = null)
    {
        Debug.Log("GamePluginManager->AlertViewShow: " + pTitle + ", " + pContent + ", " + pButtonTitle + ", " + pOtherButtonTitle);
        
        // Subscribes before showing the alert, so an immediate click cannot be missed.
        EtceteraAndroidManager.alertButtonClickedEvent += AlertViewButtonClicked;
        EtceteraAndroidManager.alertCancelledEvent += AlertViewCancelled;
        
        // Set before the native call because the click handler clears it.
        mAlertViewIsShowing = true;
        if (string.IsNullOrEmpty(pOtherButtonTitle))
        {
            EtceteraAndroid.showAlert(pTitle, pContent, pButtonTitle);
        }
        else
        {
            EtceteraAndroid.showAlert(pTitle, pContent, pButtonTitle, pOtherButtonTitle);
        }

		if (Application.platform == RuntimePlatform.Android)
        {
			while (mAlertViewIsShowing)
			{
				yield return new WaitForEndOfFrame();
			}
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
            // Off Android a click is simulated: the only button, or a 50/50 random choice between
            // the two.
            AlertViewButtonClicked(string.IsNullOrEmpty(pOtherButtonTitle) ? pButtonTitle : UnityEngine.Random.value < 0.5f ? pButtonTitle : pOtherButtonTitle);
        }
        
        EtceteraAndroidManager.alertButtonClickedEvent -= AlertViewButtonClicked;
        EtceteraAndroidManager.alertCancelledEvent -= AlertViewCancelled;
        
        if (pActionOtherButtonClicked != null)
        {
            // Comparison is by title text, so two buttons with the same title would both count as
            // the first one.
            pActionOtherButtonClicked(mAlertViewClickedButtonTitle != pButtonTitle);
        }
    }
    
    /// <summary>
    /// Records which button was pressed and releases the wait loop in AlertViewShow.
    /// </summary>
    void AlertViewButtonClicked(string pButtonTitle)
	{
        Debug.Log(Time.frameCount + "GamePluginManager->AlertViewButtonClicked: " + pButtonTitle);
        
        mAlertViewClickedButtonTitle = pButtonTitle;
		
		mAlertViewIsShowing = false;
	}
	
    /// <summary>
    /// A null title makes AlertViewShow report the dismissal as "other button".
    /// </summary>
    void AlertViewCancelled()
	{
        Debug.Log(Time.frameCount + "GamePluginManager->AlertViewCancelled. ");
        
        mAlertViewClickedButtonTitle = null;
		mAlertViewIsShowing = false;
	}
	
	/// <summary>
	/// Shows a long Android toast. The duration argument is not used.
	/// </summary>
	public void ShowPromptMessage(string pMsg, float pDuration)
	{
		EtceteraAndroid.showToast(pMsg, true);
	}
	
	/// <summary>
	/// True only after onBillerReady has received SUCCESS.
	/// </summary>
	public bool StoreKitIsSupported
    {
		get
        {
			return mIsIAPSupported;
		}
	}
	
	public bool StoreKitShouldShowPrompt
    {
		get
        {
			return true;
		}
	}
	
	/// <summary>
	/// Cleared in Init. Set by StoreKitUpdateProductItemDatas once enough product records have
	/// prices.
	/// </summary>
	public bool StoreProductInfoIsUpdated { get; set; }
    
    /// <summary>
    /// Matches each game product record to the Unibill item with the same id, copies the localized
    /// price in, and keeps the matched items. It then refreshes the labels, waits a frame and
    /// finalizes prices through StoreKitUpdateProductItemDatas.
    /// </summary>
    public IEnumerator StoreKitUpdateProductInfos()
    {
		StartActivityIndicator(Localization.Get("txt_loading_info_product_info_updating"));
		mProcessResult = ProcessResult.None;
		mProcessResultInfo = string.Empty;
		
		List<TallenorStoreProductItemData> productDatas = GameData.SharedData.StoreProductDatas;
		
		// A fresh list on each call, so repeated updates do not pile up duplicates.
		mUnibillStoreKitPurchaseItems = new List<PurchasableItem>();
		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
			for (int i = 0; i < productDatas.Count; ++i)
			{
				var tProductData = productDatas[i];
				var tAllPurchasableItems = Unibiller.AllPurchasableItems;
				for (int k = 0; k < tAllPurchasableItems.Length; ++k)
				{
					// The first item whose LocalId equals the record's BundleId wins. Records with
					// no match keep their old price and add nothing to the list.
					if (tAllPurchasableItems[k].LocalId == tProductData.BundleId)
					{
						mUnibillStoreKitPurchaseItems.Add(tAllPurchasableItems[k]);
						
						tProductData.Price = tAllPurchasableItems[k].localizedPriceString;
						
						break;
					}
				}
			}
		}
        else
        {
            // Off mobile, after one second every record gets the price "0.99".
            yield return new WaitForSeconds(1.0f);
            
            for (int i = 0; i < productDatas.Count; ++i)
			{
				var tProductData = productDatas[i];
				tProductData.Price = "0.99";
			}
        }
		
		// The result is set to succeed unconditionally here, so the check below always passes.
		mProcessResult = ProcessResult.ProcessSucceed;
        
        GameMainController.SharedController.UpdateStoreProductItemPriceLabels();
		
		yield return new WaitForEndOfFrame();
		
		if (mProcessResult == ProcessResult.ProcessSucceed)
        {
			StoreKitUpdateProductItemDatas();
		}
		
		StopActivityIndicator();
	}
	
	/// <summary>
	/// Finds the store item for the given id and buys it unless it is already owned. It waits for
	/// the purchase handlers, records the purchase and analytics on success, shows an outcome alert
	/// and then clears the item in flight.
	/// </summary>
	public IEnumerator StoreKitPurchaseProduct(string pProductBundleIdentifier)
    {
		var allPurchasableItems = Unibiller.AllPurchasableItems;
        StartActivityIndicator(Localization.Get("txt_loading_info_processing"));
        mProcessResult = ProcessResult.None;
		mProcessResultInfo = string.Empty;
		
		//-> Report IAP Target Analytics
		Dictionary<string, string> eventDic = new Dictionary<string, string>();
		eventDic.Add("target", pProductBundleIdentifier);
		// The initiated event is sent before any lookup, so it counts attempts for unknown ids
		// too.
		TallenorAdRewardController.SharedController.ActivitiesNumberCount("IAP_initiated", eventDic);
		
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
			// Only sets mCurrentPurchaseItem when an item matches. It is cleared at the end of
			// every run, so it is null here unless a match was found.
			foreach (var pItem in allPurchasableItems)
			{
				if (pItem.LocalId == pProductBundleIdentifier)
				{
					mCurrentPurchaseItem = pItem;
					break;
				}
			}
			if (mCurrentPurchaseItem != null)
			{
				// An item already bought at least once counts as success without contacting the
				// store.
				if (Unibiller.GetPurchaseCount(mCurrentPurchaseItem) < 1)
				{
					Unibiller.initiatePurchase(mCurrentPurchaseItem, string.Empty);
				}
				else
				{
					mProcessResult = ProcessResult.ProcessSucceed;
				}
			}
			else
			{
				// An unknown id fails at once, so the wait loop below is skipped.
				mProcessResult = ProcessResult.ProcessFailed;
			}

			// onPurchased, onCancelled or onFailed end this loop. A deferred purchase sets
			// nothing, so the wait continues.
			while (mProcessResult == ProcessResult.None)
			{
				yield return new WaitForEndOfFrame();
			}
		}
        else
        {
            // Off mobile, the purchase is simulated as successful after one second.
            yield return new WaitForSeconds(1.0f);
            mProcessResult = ProcessResult.ProcessSucceed;
        }
		
		StopActivityIndicator();
		
		if (mProcessResult == ProcessResult.ProcessSucceed)
        {
			
			//-> Analytics
			GameSceneId pSceneId = GameMainController.SharedController.CurSceneId;
			// Scene analytics are sent only when the current scene has a registered name.
			if(GameData.SharedData.mSceneName.ContainsKey(pSceneId))
			{
				string pCurSceneName = GameData.SharedData.mSceneName[pSceneId];
				
				Dictionary<string, string> pPurchaseSucceedEvent = new Dictionary<string, string>();
				pPurchaseSucceedEvent.Add("Scene_Name", pCurSceneName);
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("On_Purchase", pPurchaseSucceedEvent);
			}
			
			
			// Applies the purchase to game data. This also runs for items that were already owned.
			GameData.SharedData.PurchaseStoreProduct(pProductBundleIdentifier);
		}
		
		if (StoreKitShouldShowPrompt)
        {
			switch (mProcessResult)
			{
				case ProcessResult.ProcessSucceed:
					yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
					                                          Localization.Get("txt_prompt_info_store_purchase_succeed"),
					                                          Localization.Get("txt_prompt_button_ok")));
					break;
				case ProcessResult.ProcessFailed:
					yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"),
					                                          Localization.Get("txt_prompt_info_store_purchase_failed"),
					                                          Localization.Get("txt_prompt_button_ok")));
					break;
				case ProcessResult.ProcessCancelled:
					yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
					                                          Localization.Get("txt_prompt_info_store_purchase_cancelled"), 
					                                          Localization.Get("txt_prompt_button_ok")));
					break;
			}
		}
		
		// Cleared after the alert, so purchase events that arrive later no longer change
		// mProcessResult.
		mCurrentPurchaseItem = null;
	}
	
	public bool StoreKitCanRestore
    {
		get
        {
			return false;
		}
	}
	
	/// <summary>
	/// Exits right away while StoreKitCanRestore is false.
	/// </summary>
	public IEnumerator StoreKitRestore()
    {
		if (!StoreKitCanRestore)
		{
			yield break;
		}
		
        StartActivityIndicator(Localization.Get("txt_loading_info_processing"));
        mProcessResult = ProcessResult.None;
		mProcessResultInfo = string.Empty;
		
		StopActivityIndicator();
		
		switch (mProcessResult)
		{
			case ProcessResult.ProcessSucceed:
				StoreKitRestoreSavedTransactions();
				yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                          Localization.Get("txt_prompt_info_store_restore_succeed"), 
				                                          Localization.Get("txt_prompt_button_ok")));
				break;
			case ProcessResult.ProcessFailed:
				yield return StartCoroutine(AlertViewShow(Localization.Get("txt_prompt_title_info"), 
				                                          Localization.Get("txt_prompt_info_store_restore_failed") + "\n" + mProcessResultInfo,
				                                          Localization.Get("txt_prompt_button_ok")));
				break;
		}
	}
	
	/// <summary>
	/// Copies localized prices from the matched store items into the product records and clears
	/// their currency symbols, counting the updates. The updated flag is set when the count reaches
	/// the number of records.
	/// </summary>
	private void StoreKitUpdateProductItemDatas()
    {
		int tUpdatedProductItemDataCount = 0;
		var productDatas = GameData.SharedData.StoreProductDatas;
		// Requires mUnibillStoreKitPurchaseItems to have been built by StoreKitUpdateProductInfos.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
			foreach (var bItem in mUnibillStoreKitPurchaseItems)
			{
				foreach (var productItem in productDatas)
				{
					if (productItem.BundleId == bItem.LocalId)
					{
						productItem.Price = bItem.localizedPriceString;
						// The localized price string already contains the currency, so the
						// separate symbol is blanked.
						productItem.CurrencySymbol = string.Empty;
						++tUpdatedProductItemDataCount;
						
						Debug.Log(productItem.BundleId + " - " + productItem.CurrencySymbol + productItem.Price);
						
						break;
					}
				}
			}
		}
        else
        {
            // Off mobile the count is raised once, so the flag below is set only if there is at
            // most one product record.
            ++tUpdatedProductItemDataCount;
        }
		
		// With 6 records, all 6 must have matched for the flag to be set. Unmatched records leave
		// it false.
		if (tUpdatedProductItemDataCount >= productDatas.Count)
        {
			StoreProductInfoIsUpdated = true;
		}
	}
	
	private void StoreKitRestoreSavedTransactions()
    {
	}
	
	/// <summary>
	/// Opens the app-scheme URL when the platform can handle it. Otherwise it opens the web URL.
	/// </summary>
	public void WebViewShowAppUrl(string pAppUrl, string pWebUrl)
    {
		if (TallenorPlatformSpecialSettings.CanOpenUrl(pAppUrl))
        {
			TallenorPlatformSpecialSettings.OpenUrl(pAppUrl, true);
		}
        else
        {
			TallenorPlatformSpecialSettings.OpenUrl(pWebUrl, false);
		}
	}
	
	public void WebViewShowContest()
	{
		TallenorPlatformSpecialSettings.OpenUrl(mAppContestLinkUrl, false);
	}
	
	public void WebViewShowFacebook()
    {
		WebViewShowAppUrl(mAppLikeFacebookAppUrl, mAppLikeFacebookWebUrl);
	}
	
	public void WebViewShowMoreGames()
    {
		// The second argument follows the Amazon store flag, the same choice reported by
		// IsAppStoreUrlLinkForceOutSide.
		TallenorPlatformSpecialSettings.OpenUrl(mAppMoreGamesLinkUrl, IsAppStoreUrlLinkForceOutSide);
	}
	
	public void InitLocalNotifications(bool pCancelAllOldOnes)
    {
		
	}
	
	public void CleanLocalNotifications()
    {
		
	}
	
	public bool MapSceneAllowGesture
    {
	    get
        {
			//-> Currently Doesn't Support Pinching or Rotating Gesture In Map Scene
		    return false;
	    }
	}
	#endregion
}
