/*
 * Shows a blocking lock mask over a scene and runs the purchase flow that can unlock it. Start
 * launches ShowLockMask, which waits until no other screen popup is showing and claims the shared
 * ScreenPopupIsShowing flag. It then builds the mask from its prefab, wires its buttons and, after
 * a fade and a half-second pause, opens the mini store by itself. It waits until
 * mSceneLockMaskIsProcessing is cleared by the map button, the end of the countdown, a store
 * result or ProcessBackEvent. Finally it releases the flag, reports mClickedButtonId through
 * onSceneLockMaskProcessFinished and destroys its own object.
 */
using UnityEngine;
using System.Collections;
using System;
using RenreRia.GlobalCommon;

/// <summary>
/// Game scene lock mask.
/// </summary>
public class GameSceneLockMask : MonoBehaviour 
{
    public delegate void OnSceneLockMaskProcessFinished(GameButtonId pButtonId);
    /// <summary>
    /// Receives the button that ended the mask: Common_Map, Common_Store, or None when a purchase
    /// succeeded.
    /// </summary>
    public OnSceneLockMaskProcessFinished onSceneLockMaskProcessFinished;

    public GameObject lockMaskObjectPrefab;
    public string miniStoreObjectPrefabName = "common_mini_store";

    /// <summary>
    /// Kept true while the mask is up; clearing it is the only way out of the wait loop in
    /// ShowLockMask.
    /// </summary>
    private bool mSceneLockMaskIsProcessing;
    private GameMainController mMainController;
    private GameButtonId mClickedButtonId;
    private GameObject mLockMasktObj;

    private GameMiniStoreManager mMiniStoreManager;
    /// <summary>
    /// True from just before the automatic store opening until OnMiniStoreFinished. While it is
    /// set, mask clicks are ignored and the back event goes to the store.
    /// </summary>
    private bool mMiniStoreIsProcessing;

    private void Start()
    {
        mMainController = GameMainController.SharedController;
        mClickedButtonId = GameButtonId.None;
        mSceneLockMaskIsProcessing = false;
        mMiniStoreIsProcessing = false;
        StartCoroutine(ShowLockMask());
    }

    private void Update() { }

    public bool SceneLockMaskIsProcessing
    {
        get { return mSceneLockMaskIsProcessing; }
    }

    /// <summary>
    /// Read only after ShowLockMask has waited at least one frame, so it can be set right after
    /// this component is added. It decides whether the countdown shows and which store product is
    /// offered.
    /// </summary>
    public GameSceneId OwenerSceneId { private get; set; }

    private IEnumerator ShowLockMask()
    {
        yield return new WaitForEndOfFrame();
        // Polling the shared flag keeps one screen popup up at a time; setting it straight away
        // claims the slot for this mask.
        while (mMainController.ScreenPopupIsShowing)
        {
            yield return new WaitForEndOfFrame();
        }
        mMainController.ScreenPopupIsShowing = true;

        mSceneLockMaskIsProcessing = true;

        // A mask left from an earlier run is removed before a new one is built.
        if (mLockMasktObj != null)
        {
            Destroy(mLockMasktObj);   
        }
        mLockMasktObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, lockMaskObjectPrefab);

        GameUISpriteIDButton reaminingTimeIDButton = null;

        GameUISpriteIDButton[] buttons = mLockMasktObj.GetComponentsInChildren<GameUISpriteIDButton>();
        // The countdown button is remembered while every button gets both handlers, with its click
        // sound following the music setting.
        foreach (var button in buttons)
        {
            if (button.buttonId == GameButtonId.SceneLock_LeftTime)
            {
                reaminingTimeIDButton = button;
            }
            button.onWidgetClicked += OnSpriteButtonClicked;
            button.onWidgetPressed += OnSpriteButtonPressed;

            var buttonSound = button.GetComponent<UIPlaySound>();
            if (buttonSound != null)
            {
                buttonSound.enabled = mMainController.MusicIsOn;
            }
        }

        if (reaminingTimeIDButton != null)
        {
            // Only the Prince scene shows the countdown; other scenes hide that button.
            if (OwenerSceneId == GameSceneId.Prince)
            {
                reaminingTimeIDButton.gameObject.SetActive(true);
                var remainingTimeLabel = reaminingTimeIDButton.GetComponentInChildren<UILabel>();
                StartCoroutine(UpdateRemainingTimeLabel(remainingTimeLabel));
            }
            else
            {
                reaminingTimeIDButton.gameObject.SetActive(false);
            }
        }
        
        // Dims the screen to half-transparent black over 0.3 s; the same call with Color.clear
        // undoes it on exit.
        mMainController.ScreenFadeMask(new Color(0.0f, 0.0f, 0.0f, 0.5f), 0.3f);
        // Set before the pause so taps during that half second are ignored instead of opening a
        // second store.
        mMiniStoreIsProcessing = true;
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(UpdateProductInfosAndEnterStore());
        while (mSceneLockMaskIsProcessing)
        {
            yield return new WaitForEndOfFrame();
        }

        // Handlers are removed before the mask object is destroyed.
        foreach (var button in buttons)
        {
            button.onWidgetClicked -= OnSpriteButtonClicked;
            button.onWidgetPressed -= OnSpriteButtonPressed;
        }

        mMainController.ScreenFadeMask(Color.clear, 0.3f);
        mMainController.ScreenPopupIsShowing = false;
        Destroy(mLockMasktObj);

        if (onSceneLockMaskProcessFinished != null)
        {
            onSceneLockMaskProcessFinished(mClickedButtonId);
        }
        // Destroy takes effect at the end of the frame, so the reset below still runs.
        Destroy(gameObject);
        mClickedButtonId = GameButtonId.None;
    }

    private IEnumerator UpdateRemainingTimeLabel(UILabel pRemainingTimeLabel)
    {
        yield return new WaitForEndOfFrame();
        if (pRemainingTimeLabel == null)
        {
            yield break;
        }

        // Counts down to the next local midnight: at 22:30:15 the label reads 01:29:45. When the
        // time runs out the label is hidden and the mask ends as if the map button had been
        // tapped.
        var tomorrowZeroTime = DateTime.Today.AddDays(1.0);
        var remainingTime = tomorrowZeroTime - DateTime.Now;
        while (remainingTime.TotalSeconds > 0.0)
        {
            var timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            pRemainingTimeLabel.text = timeText;
            yield return new WaitForSeconds(1.0f);
            remainingTime = tomorrowZeroTime - DateTime.Now;
        }
        pRemainingTimeLabel.gameObject.SetActive(false);

        mClickedButtonId = GameButtonId.Common_Map;
        mSceneLockMaskIsProcessing = false;
    }

    private void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
        // Clicks do nothing while a store is open or the store flow is starting, or once the mask
        // has finished.
        if ((mMiniStoreManager != null) && (mMiniStoreManager.MiniStoreIsProcessing))
        {
            return;
        }

        if (mMiniStoreIsProcessing)
        {
            return;
        }

        if (!mSceneLockMaskIsProcessing)
        {
            return;
        }

        // The cast holds because handlers are attached only to GameUISpriteIDButton components.
        var spriteIDButton = (GameUISpriteIDButton)pItem;
        switch (spriteIDButton.buttonId)
        {
            // Go games
            case GameButtonId.Common_Map:
                mClickedButtonId = GameButtonId.Common_Map;
                mSceneLockMaskIsProcessing = false;
                break;

            // Buy this game
            case GameButtonId.SceneLock_UnLock:
            // Both the unlock button and the countdown button reopen the store flow.
            case GameButtonId.SceneLock_LeftTime:        
                StartCoroutine(UpdateProductInfosAndEnterStore());
                break;

            default:
                break;
        }
    }

    protected IEnumerator UpdateProductInfosAndEnterStore(Action pFailureAction = null)
    {
        mMiniStoreIsProcessing = true;

        var canEntered = false;
        var pluginManager = GamePluginManager.ShareManager;
        // With the parental gate disabled the user counts as verified. Otherwise the coroutine
        // waits for the gate and takes its answer from the callback.
        var isVerifyed = !pluginManager.IsParentalGateEnabled;
        if (!isVerifyed)
        {
            yield return StartCoroutine(pluginManager.ShowParentalGate((pIsverified) => { isVerifyed = pIsverified; }));
        }
        if (isVerifyed)
        {
            // Product infos are fetched only when the plugin manager reports they have not been
            // updated yet.
            if (!pluginManager.StoreProductInfoIsUpdated)
            {
                yield return StartCoroutine(pluginManager.StoreKitUpdateProductInfos());
            }
            canEntered = true;       
        }

        if (canEntered)
        {   
            // The mini store is built from the resource named in miniStoreObjectPrefabName, and
            // the scene id picks the single product it offers. The mask is hidden while the store
            // is shown.
            var miniStoreObject = Instantiate(Resources.Load(miniStoreObjectPrefabName)) as GameObject;
            if (miniStoreObject != null)
            {
                mMiniStoreManager = miniStoreObject.GetComponent<GameMiniStoreManager>();
                switch (OwenerSceneId)
                {
                    case GameSceneId.Spa:
                        mMiniStoreManager.singleStoreProductId = GameStoreProductId.SceneLimitation_Spa;
                        break;
                    case GameSceneId.Photo:
                        mMiniStoreManager.singleStoreProductId = GameStoreProductId.SceneLimitation_Photo;
                        break;
                    case GameSceneId.Prince:
                        mMiniStoreManager.singleStoreProductId = GameStoreProductId.SceneLimitation_Ballroom;
                        break;
                    default:
                        Debug.LogWarning("[SceneLock - MiniStore] Invalid Scene Id.");
                        break;
                }
                mMiniStoreManager.onMiniStoreFinished += OnMiniStoreFinished;       
                mLockMasktObj.SetActive(false);
            }
        }
        else
        {
            if (pFailureAction != null)
            {
                pFailureAction();
            }
        }

        yield return null;
    }

    /// <summary>
    /// Raises the sprite button pressed event.
    /// </summary>
    /// <param name="pItem">Pressed Image Button</param>
    private void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
        if (!mSceneLockMaskIsProcessing)
        {
            return;
        }

        // Press visuals follow the pointer only while the mask is active.
        pItem.Pressed = pIsDown;
    }

    public void OnMiniStoreFinished(GameMiniStoreManager.FinishedState pState)
    {
        // EnterStore ends the mask with Common_Store, and BuySuccessful ends it with no button id.
        // Closed and BuyFailed bring the mask back so the user can try again or leave.
        var reloadMask = true;
        switch (pState)
        {
            case GameMiniStoreManager.FinishedState.EnterStore:
                mClickedButtonId = GameButtonId.Common_Store;
                mSceneLockMaskIsProcessing = false;
                reloadMask = false;
                break;
            case GameMiniStoreManager.FinishedState.BuySuccessful:
                mSceneLockMaskIsProcessing = false;
                reloadMask = false;
                break;
            case GameMiniStoreManager.FinishedState.Closed:
            case GameMiniStoreManager.FinishedState.BuyFailed:
                break;
            default:
                break;
        }

        mLockMasktObj.SetActive(reloadMask);
        mMiniStoreIsProcessing = false;
    }

    public void ProcessBackEvent()
    {
        // While the store flow is active the back event goes to the store; otherwise it ends the
        // mask as the map button would.
        if (mMiniStoreIsProcessing) 
        { 
            if (mMiniStoreManager != null)
            {
                mMiniStoreManager.ProcessBackEvent();
            }
        }
        else
        {
            mClickedButtonId = GameButtonId.Common_Map;
            mSceneLockMaskIsProcessing = false;
        }
    }
}
