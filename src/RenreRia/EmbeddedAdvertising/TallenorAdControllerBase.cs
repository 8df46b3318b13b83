/*
 * Runs, once per controller type, a loop that fetches an ad index and then downloads and shows one
 * app image per wait period. InitAd creates the singleton object and starts the index download.
 * The index callback picks the main app, raises the stored update version and enters LoopDelay,
 * which Update counts down. Each finished wait starts the next image download, and its callback
 * hands the texture to the subclass's DisplayAdImage, frees the previous texture and waits again.
 * AdPaused, NeedDisplay and the presence of a main app decide whether the loop moves on.
 */
using UnityEngine;
using System;
using System.Collections;
using RenreRia.GlobalCommon;

namespace RenreRia.EmbeddedAdvertising
{
    /// <summary>
    /// The process the embedded ad controllers share: downloads the ad index, then in turn (or always
    /// the main app) each promoted app's image, and has the controller display it. Touching the ad
    /// opens the app's store page. T is the controller, which has its own singleton and statics.
    /// </summary>
    public abstract class TallenorAdControllerBase<T> : MonoBehaviour where T : TallenorAdControllerBase<T>
    {

        /// <summary>
        /// These keys are constants of the generic base, so every controller type T shares one
        /// stored update time and version, while SharedController and AdPaused are separate for
        /// each T.
        /// </summary>
        private const string mRecordUpdateTimeKey = "tallenor_ad_update_time";
        private const string mRecordUpdateVersionKey = "tallenor_ad_update_version";

        /// <summary>
        /// Non means idle: not started, or the index failed or had no apps; only from Non can
        /// StartDownloadIndexData begin. Update acts only in LoopDelay.
        /// </summary>
        private enum ProcessStatus
        {
		    Non,
		    DataDownload,
		    ImageDownload,
		    ImageDisplay,
		    LoopDelay,
	    }


        private TallenorAdDownloadManager mDownloadManager;
	    private ProcessStatus mStatus;

	    private bool mShouldDisplay;
	    private TallenorAdIndexData mIndexData;
	    private TallenorAdIndexAppData mMainAppData;
	    private int mCurrAppDataIndex;
	    private double mCurrLoopDelay;
	    private TallenorAdIndexAppData mCurrAppData;
	    private Texture2D mCurrImage;
	    private int mUpdateVersion;

	    /// <summary>
	    /// A second controller of the same T removes its own component and the first is kept.
	    /// InitAd's AddComponent runs this before InitAd assigns SharedController itself.
	    /// </summary>
	    void Awake()
	    {
		    if(SharedController != null && SharedController != this)
		    {
                Debug.LogWarning("sss");
			    Destroy(this);
			    return;
		    }
		    DontDestroyOnLoad(this);

		    SharedController = (T)this;
        }

        void Update()
        {
            switch(mStatus)
            {
                case ProcessStatus.LoopDelay:
                    {
                        if(AdPaused)
                        {
                            break;
                        }

                        // When a display appears, the delay drops to zero so the next image starts
                        // on this frame; while no display is wanted, the countdown stays frozen.
                        if(mShouldDisplay != NeedDisplay)
                        {
                            mShouldDisplay = !mShouldDisplay;
                            if(mShouldDisplay)
                            {
                                mCurrLoopDelay = 0;
                            }
                        }

                        if (!mShouldDisplay)
                        {
                            break;
                        }

                        if(mCurrLoopDelay > 0)
                        {
                            mCurrLoopDelay -= Time.deltaTime;
                        }
                        else
                        {
                            // StartDownloadNextImage can return without leaving LoopDelay
                            // (installed app, main app already picked); with the delay still at or
                            // below zero, it is called again on the next frame.
                            StartDownloadNextImage();
                        }
                    }
                break;
            }
        }

	    public static T SharedController
        {
	        get;
            private set;
        }

	    protected static void InitAd(string pUrl, string pControllerName)
	    {
            
            // Later calls reuse the controller and only try to start the process again, which is
            // ignored unless it is back in Non.
            if (SharedController == null)
		    {
			    GameObject controller = new GameObject(pControllerName);
                SharedController = controller.AddComponent<T>();
                SharedController.Init();
		    }
		    SharedController.StartDownloadIndexData(pUrl);
        }

	    public static bool AdPaused
        {
	        get;
            set;
        }

	    public static bool AdIsDisplaying
        {
            get
            {
                return SharedController != null && SharedController.mCurrImage != null;
            }
        }

        public static void TouchAd()
	    {
            if (AdIsDisplaying)
            {
                SharedController.ShowApp();
            }
	    }

        private void Init()
        {
            SharedController.mDownloadManager=new TallenorAdDownloadManager();
            mStatus = ProcessStatus.Non;
            mIndexData = null;
            mShouldDisplay = false;
            AdPaused = false;
        }

	    private void StartDownloadIndexData(string pUrl)
	    {
            if (mStatus != ProcessStatus.Non)
            {
			    Debug.LogWarning(this.GetType() + "->StartDownloadIndexData: ad process ALREADY started.");
                return;
            }

            mStatus = ProcessStatus.DataDownload;
            StartCoroutine(mDownloadManager.DownloadIndexData(pUrl, IndexDataDownloadFinished));
	    }

	    private void IndexDataDownloadFinished(TallenorAdIndexData pIndexData)
	    {
		    if(pIndexData == null)
		    {
			    Debug.LogWarning(GetType() + "->IndexDataDownloadFinished: index data download failed.");
                mStatus = ProcessStatus.Non;
                return;
		    }

		    if(pIndexData.AppDatas == null || pIndexData.AppDatas.Count <= 0)
		    {
			    Debug.LogWarning(GetType() + "->IndexDataDownloadFinished: can NOT get app datas.");
                mStatus = ProcessStatus.Non;
                return;
		    }

            mIndexData = pIndexData;
		    mMainAppData = null;
		    // If an app matches MainAppId, it is the only app shown; otherwise the apps take
		    // turns.
		    foreach(TallenorAdIndexAppData appData in mIndexData.AppDatas)
		    {
			    if(appData.Id == mIndexData.MainAppId)
				{
					mMainAppData = appData;
					break;
				}
		    }

            SetUpdateVersion();

		    mCurrAppDataIndex = -1;
		    mCurrAppData = null;
		    mCurrImage = null;

		    mCurrLoopDelay = 0;

            StartLoopDelay();
        }

	    /// <summary>
	    /// A first run stores version 0. Later, an index time that parses as later than the stored
	    /// one raises the version by one (stored 2 becomes 3). If either time fails to parse, any
	    /// change in the text raises it. A parsed time that is earlier or equal leaves both stored
	    /// values unchanged.
	    /// </summary>
	    private void SetUpdateVersion()
	    {
		    bool needSave = false;
		    if(PlayerPrefs.HasKey(mRecordUpdateTimeKey))
            {
			    string recordUpdateTime = PlayerPrefs.GetString(mRecordUpdateTimeKey);
                mUpdateVersion = PlayerPrefs.GetInt(mRecordUpdateVersionKey);

                DateTime recordDate;
                DateTime updateDate;
			    if (DateTime.TryParse(recordUpdateTime, out recordDate) &&
                    DateTime.TryParse(mIndexData.UpdateTime, out updateDate))
                {
				    if(updateDate > recordDate)
				    {
					    mUpdateVersion ++;
					    needSave = true;
				    }
			    }
                else if(mIndexData.UpdateTime != recordUpdateTime)
			    {
				    mUpdateVersion ++;
				    needSave = true;
			    }
		    }
            else
            {
			    mUpdateVersion = 0;
                needSave = true;
            }

		    if(needSave)
            {
                PlayerPrefs.SetString(mRecordUpdateTimeKey, mIndexData.UpdateTime);
                PlayerPrefs.SetInt(mRecordUpdateVersionKey, mUpdateVersion);
            }
	    }

	    private void StartDownloadNextImage()
        {
            // Once the main app has been picked, every later call returns here, so its image is
            // fetched at most once.
            if(mMainAppData!=null && mMainAppData==mCurrAppData){
                return;
            }
		    // With 3 apps the index runs 0, 1, 2, 0. When there is a main app the index still
		    // advances, but mMainAppData is used in its place.
		    mCurrAppDataIndex = (mCurrAppDataIndex+1)%mIndexData.AppDatas.Count;
		    mCurrAppData = mMainAppData??mIndexData.AppDatas[mCurrAppDataIndex];
		
		    if(mCurrAppData == null)
		    {
			    return;
		    }

		    // An installed app is skipped without a wait, and the next frame moves on to the
		    // following app.
		    if(TallenorPlatformSpecialSettings.IsAppInstalled(mCurrAppData.BundleId, mCurrAppData.UrlScheme))
		    {
			    return;
		    }

            mStatus = ProcessStatus.ImageDownload;
            StartCoroutine(mDownloadManager.DownloadImage(mCurrAppData.Icon, mUpdateVersion, ImageDonwloadFinished));
        }

	    private void ImageDonwloadFinished(Texture2D pTexture)
	    {
		    if(pTexture == null)
		    {
			    Debug.LogWarning(GetType() + "->IndexDataDownloadFinished: image download failed.");
			    StartLoopDelay();
                return;
		    }

            StartCoroutine(DisplayImage(pTexture));
        }

        protected abstract bool NeedDisplay
        {
            get;
        }

        protected abstract IEnumerator DisplayAdImage(Texture2D pNewImage);

	    private IEnumerator DisplayImage(Texture2D pTexture)
	    {
            mStatus = ProcessStatus.ImageDisplay;
            // The old image stays shown while the ad is paused, until DisplayAdImage has finished
            // with the new texture.
            while (AdPaused)
            {
                yield return new WaitForEndOfFrame();
            }

            yield return StartCoroutine(DisplayAdImage(pTexture));

            // The previous texture is destroyed only after the display has been given the new one.
            if(mCurrImage != null)
            {
                Destroy(mCurrImage);
            }
            mCurrImage = pTexture;

            StartLoopDelay();
	    }

	    private void StartLoopDelay()
        {
            mStatus = ProcessStatus.LoopDelay;
		    mCurrLoopDelay = mIndexData.LoopDelay;
        }

        private void ShowApp()
        {
			if(mCurrAppData == null)
			{
				return;
			}

            TallenorPlatformSpecialSettings.ShowAppInStore(mCurrAppData.PromotionUrl, mCurrAppData.PromotionUrlDeep, mCurrAppData.Id);

        }
    }
}
