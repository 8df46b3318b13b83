/*
 * Platform-specific settings and helpers, plus the splash-scene component that starts the game.
 * TallenorPlatformSpecialSettings answers device, language and path questions, loads resources
 * with a screen-size suffix, opens URLs and store pages, and runs the Android expansion-file
 * download. TallenorGlobalSplash fills its background texture, then on Google Play waits for
 * DownloadExpansion and quits if the file is still missing. Otherwise it may play a video and then
 * loads scene 1. The two share ExpansionDownloaderIsShown: the download sets and polls it, and the
 * splash clears it on resume, which ends the wait.
 */
using UnityEngine;
using System.Collections;
using RenreRia.GlobalCommon;

namespace RenreRia.GlobalCommon
{
    public class TallenorPlatformSpecialSettings
    {
        public static string UUID { get { return string.Empty; } }

        public static bool IsVideoSupported
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Strips the prefix from the OS string and parses only its first character, so "iPhone OS
        /// 5.1" gives 5. A non-digit first character leaves the major version at 0.
        /// </summary>
        public static bool IsIOS5
        {
            get
            {
                int vIphoneOSMajorVer = 0;
                string vIphoneOS = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
                int.TryParse(vIphoneOS.Substring(0, 1), out vIphoneOSMajorVer);
                return vIphoneOSMajorVer == 5;
            }
        }

        public static bool IsLowEndDevice
        {
            get
            {
                return IsLowResolutionDevice;
            }
        }

        public static bool IsHighEndDevice
        {
            get
            {
                return IsHighResolutionDevice;
            }
        }

        public static bool IsLowResolutionDevice
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// A screen taller than 1024 pixels counts as high resolution, and through IsHighEndDevice
        /// as high end.
        /// </summary>
        public static bool IsHighResolutionDevice
        {
            get
            {
                return Screen.height > 1024;
            }
        }

        public static bool CameraDeviceIsAvailable { get { return true; } }

        public static string LocalPathProtocalHeader { get { return "file://"; } }

        public static string EmbeddedPathProtocalHeader
        {
            get
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.WindowsEditor: 
					case RuntimePlatform.IPhonePlayer: 
					case RuntimePlatform.OSXEditor: 
					case RuntimePlatform.WP8Player: 
						return LocalPathProtocalHeader;
					default: 
						return string.Empty;
                }
            }
        }

        public static string AssetEmbeddedRootUrl
        {
            get
            {
                return (EmbeddedPathProtocalHeader + Application.streamingAssetsPath) + "/";
            }
        }

        public static string DefaultImageFormat
        {
            get
            {
                return "png";
            }
        }

        public static string LowEndDeviceAssetSuffix
        {
            get
            {
                return "_1x";
            }
        }

        public static string HightEndDeviceAssetSuffix
        {
            get
            {
                return "_4x";
            }
        }

        /// <summary>
        /// Low end is checked first. Since IsLowResolutionDevice returns false, the suffix is _4x
        /// on screens taller than 1024 pixels and empty otherwise.
        /// </summary>
        public static string DeviceAssetSuffix
        {
            get
            {
				if (IsLowEndDevice) {
					return LowEndDeviceAssetSuffix;
				} else if (IsHighEndDevice) {
					return HightEndDeviceAssetSuffix;
				} else {
					return string.Empty;
				}
            }
        }

        /// <summary>
        /// Tries the device-suffixed name first and falls back to the plain name. Example:
        /// "texture_fade_white" on a 1536-pixel-tall screen tries "texture_fade_white_4x" and, if
        /// that is absent, "texture_fade_white". Returns null when neither resource exists.
        /// </summary>
        public static T LoadResourceMatchDevice<T>(string pResName) where T : Object
        {
            T vRes = Resources.Load(pResName + DeviceAssetSuffix, typeof(T)) as T;
            if (vRes != null)
            {
                return vRes;
            }

            vRes = Resources.Load(pResName, typeof(T)) as T;
            return vRes;
        }
        public static TallenorPlatform Platform
        {
            get
            {
                return TallenorPlatform.GooglePlay;
            }
        }

        /// <summary>
        /// On Android the locale string comes from the RenreRiaAndroid plugin; zh_CN must match
        /// exactly, while ja, ko, zh_TW and zh_HK are prefix matches. Other platforms map Unity's
        /// system language, taking Chinese as Simplified. Anything unmatched, such as zh_SG or
        /// French, falls back to English.
        /// </summary>
        public static GameLanguage Language
        {
            get
            {
				RuntimePlatform vPlatform = Application.platform;
				if (vPlatform == RuntimePlatform.Android)
				{
					string vCurrLanguage = RenreRiaAndroid.GetCurrentLanguage();
					if (vCurrLanguage == "zh_CN")
					{
						return GameLanguage.ChineseSimplified;
					}
					else if (vCurrLanguage.StartsWith("ja"))
					{
						return GameLanguage.Japanese;
					}
					else if (vCurrLanguage.StartsWith("ko"))
					{
						return GameLanguage.Korean;
					}
					else if (vCurrLanguage.StartsWith("zh_TW") || vCurrLanguage.StartsWith("zh_HK"))
					{
						return GameLanguage.ChineseTraditional;
					}
				}
				else
				{
					switch (Application.systemLanguage)
					{
						case SystemLanguage.Chinese:
							return GameLanguage.ChineseSimplified;

						case SystemLanguage.Japanese:
							return GameLanguage.Japanese;

						case SystemLanguage.Korean:
							return GameLanguage.Korean;
					}
				}

				return GameLanguage.English;
            }
        }

        /// <summary>
        /// Returns false only for a null or empty package name, and true for any other value.
        /// </summary>
        public static bool IsAppInstalled(string pAppPackageName, string pAppUrlScheme)
        {
            if (string.IsNullOrEmpty(pAppPackageName))
            {
                return false;
            }

            return true;
        }

        public static bool CanOpenUrl(string pUrl)
        {
            if (string.IsNullOrEmpty(pUrl))
            {
                return false;
            }

			if (Application.platform == RuntimePlatform.Android)
			{
				return RenreRiaAndroid.CanOpenUrl(pUrl);
			}

            return pUrl.StartsWith("http://") || pUrl.StartsWith("https://");
        }

        /// <summary>
        /// On Android the page opens in the plugin's in-app web view, unless the caller forces the
        /// outside browser or the device is low end. Otherwise Application.OpenURL hands it to the
        /// system.
        /// </summary>
        public static void OpenUrl(string pUrl, bool pForceOutSide = false)
        {
			if ((!IsLowEndDevice && !pForceOutSide) && (Application.platform == RuntimePlatform.Android))
			{
				Prime31.EtceteraAndroid.showWebView(pUrl);
			}
			else
			{
				Application.OpenURL(pUrl);
				return;
			}
        }

        /// <summary>
        /// Set while the expansion downloader's screen is in front; the splash clears it when the app
        /// comes back.
        /// </summary>
        public static bool ExpansionDownloaderIsShown { get; set; }

        /// <summary>
        /// Yields until the expansion file is available, then reports through pEndAction whether it
        /// is. Non-Android platforms wait one frame and report true. On Android, the result stays
        /// false when the downloader says it is not on Android or gives no expansion path. If the
        /// main OBB is already present, the download is skipped; otherwise FetchOBB starts it and
        /// the loop polls every half second.
        /// </summary>
        public static IEnumerator DownloadExpansion(System.Action<bool> pEndAction)
        {
            bool result = false;

            if (Application.platform == RuntimePlatform.Android)
            {
                if (GooglePlayDownloader.RunningOnAndroid())
                {
                    GooglePlayDownloader.Init(GamePluginManager.AppPublicKey);
                    string expansionFilePath = GooglePlayDownloader.GetExpansionFilePath();
                    if (!string.IsNullOrEmpty(expansionFilePath))
                    {
                        if (string.IsNullOrEmpty(GooglePlayDownloader.GetMainOBBPath(expansionFilePath)))
                        {
                            ExpansionDownloaderIsShown = true;
                            GooglePlayDownloader.FetchOBB();

                            // The downloader's screen covers the app until the file is there or the
                            // download has failed or been cancelled; the app's return ends the wait.
                            while (ExpansionDownloaderIsShown && string.IsNullOrEmpty(GooglePlayDownloader.GetMainOBBPath(expansionFilePath)))
                            {
                                yield return new WaitForSeconds(0.5f);                                
                            }
                        }
                        // Checked again after the wait, because the wait also ends when the app
                        // resumes without the file; a cancelled download therefore reports false.
                        result = !string.IsNullOrEmpty(GooglePlayDownloader.GetMainOBBPath(expansionFilePath));
                    }
                }
            }
            else
            {
                yield return null;
                result = true;
            }

            // A null callback is allowed, in which case the result is dropped.
            if (pEndAction != null)
            {
                pEndAction(result);
            }
        }

        /// <summary>
        /// Web store page URL for the current platform, or empty when the needed id is missing. iOS
        /// needs a positive app id; Amazon and Google Play need a package name.
        /// </summary>
        private static string AppStoreUrl(string pAppPackageName, long pAppId = -1)
        {
            switch (Platform)
            {
                case TallenorPlatform.iOS:
                    return pAppId > 0 ? "https://itunes.apple.com/app/id" + pAppId + "?mt=8" : string.Empty;
                case TallenorPlatform.Amazon:
                    return string.IsNullOrEmpty(pAppPackageName) ? string.Empty : "http://www.amazon.com/gp/mas/dl/android?p=" + pAppPackageName;
                case TallenorPlatform.GooglePlay:
                    return string.IsNullOrEmpty(pAppPackageName) ? string.Empty : "https://play.google.com/store/apps/details?id=" + pAppPackageName;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Store-app URL scheme. Google Play has no case here, so, like unknown platforms, it gets
        /// an empty string.
        /// </summary>
        private static string AppStoreDeepUrl(string pAppPackageName, long pAppId = -1)
        {
            switch (Platform)
            {
                case TallenorPlatform.iOS:
                    return pAppId > 0 ? "itms-apps://itunes.apple.com/app/id" + pAppId + "?mt=8" : string.Empty;
                case TallenorPlatform.Amazon:
                    return string.IsNullOrEmpty(pAppPackageName) ? string.Empty : "amzn://apps/android?p=" + pAppPackageName;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Prefers the deep link, opened in the outside handler. An empty or unopenable deep link
        /// falls back to the web URL through OpenUrl, without forcing the outside browser.
        /// </summary>
        public static void ShowAppInStore(string pUrl, string pDeepUrl = null, long pAppId = -1)
        {
            if (CanOpenUrl(pDeepUrl))
            {
                OpenUrl(pDeepUrl, true);
            }
            else
            {
                OpenUrl(pUrl, false);
            }
        }

        /// <summary>
        /// Example: with Platform returning GooglePlay, the deep URL is empty and CanOpenUrl
        /// rejects it. The Play Store web page then opens through OpenUrl, which on Android uses
        /// the in-app web view.
        /// </summary>
        public static void ShowAppInStore(string pAppPackageName, long pAppId = -1)
        {
            ShowAppInStore(AppStoreUrl(pAppPackageName, pAppId), AppStoreDeepUrl(pAppPackageName, pAppId), pAppId);
        }

    }

}

public class TallenorGlobalSplash : MonoBehaviour
{
    private UITexture mBgUiTexture;

    public string bgResourceName = "texture_fade_white";
    public string videoPath = "videos/splash.mp4";

    /// <summary>
    /// InitUI runs before the splash coroutine, so the background is in place during the expansion
    /// wait.
    /// </summary>
    private void Start()
    {
        InitUI();

        StartCoroutine(ShowSplash());
    }

    private void OnDestroy()
    {
        CleanUI();
    }

    private void OnApplicationPause(bool pPaused)
    {
        if (!pPaused)
        {
            TallenorPlatformSpecialSettings.ExpansionDownloaderIsShown = false;
        }
    }

    /// <summary>
    /// Each step waits for the previous one. Yielding StartCoroutine resumes this coroutine only
    /// when DownloadExpansion finishes, and the lambda has copied its result into hasExpansion by
    /// then.
    /// </summary>
    private IEnumerator ShowSplash()
    {
        if (TallenorPlatformSpecialSettings.Platform == TallenorPlatform.GooglePlay)
        {
            bool hasExpansion = false;
            yield return StartCoroutine(TallenorPlatformSpecialSettings.DownloadExpansion((result) => { hasExpansion = result; }));
            if (!hasExpansion)
            {
                // Without the expansion file, the app quits instead of loading the next scene.
                Application.Quit();
                yield break;
            }
        }

        if (TallenorPlatformSpecialSettings.IsVideoSupported)
        {
            // Two end-of-frame waits come before the full-screen movie, which plays on a white
            // background and stops on input.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            if (!string.IsNullOrEmpty(videoPath))
            {
                Handheld.PlayFullScreenMovie(videoPath, Color.white, FullScreenMovieControlMode.CancelOnInput);
            }
        }

        // Loads the scene at build index 1 once the steps above are done.
        Application.LoadLevel(1);
    }

    /// <summary>
    /// Sizes the child UITexture to the full screen and crops its uvRect like
    /// NormalizeUITextureUVRect, but from pixel size alone. Example: a 1920x1080 screen gives 1.778
    /// and a 1024x1024 texture gives 1, so g = 0.5625 and uvRect is (0, 0.21875, 1, 0.5625). A
    /// missing widget or texture ends setup early.
    /// </summary>
    private void InitUI()
    {
        mBgUiTexture = GetComponentInChildren<UITexture>();
        if (mBgUiTexture == null)
        {
            return;
        }
        mBgUiTexture.width = Screen.width;
        mBgUiTexture.height = Screen.height;
        mBgUiTexture.transform.localScale = Vector3.one;

        var targetTexture = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture2D>(bgResourceName);
        if (targetTexture == null)
        {
            return;
        }
        mBgUiTexture.mainTexture = targetTexture;

        float wScale = Mathf.Abs((float)mBgUiTexture.width / mBgUiTexture.height);
        float tScale = (float)targetTexture.width / targetTexture.height;
        if (wScale > tScale)
        {
            var g = tScale / wScale;
            mBgUiTexture.uvRect = new Rect(0, (1 - g) / 2, 1, g);
        }
        else
        {
            var g = wScale / tScale;
            mBgUiTexture.uvRect = new Rect((1 - g) / 2, 0, g, 1);
        }
    }

    /// <summary>
    /// Detaches the texture before unloading it, so the widget holds no reference to the released
    /// asset.
    /// </summary>
    private void CleanUI()
    {
        if (mBgUiTexture == null)
        {
            return;
        }

        var tex = mBgUiTexture.mainTexture;
        mBgUiTexture.mainTexture = null;
        Resources.UnloadAsset(tex);
    }
}
