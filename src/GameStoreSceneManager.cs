/*
 * Runs the store scene. InitUI collects the sprite, switch and product buttons under the UI root,
 * subscribes its handlers and binds product buttons to GameData's products by index; CleanUI
 * undoes the subscriptions. A purchase or restore runs through a single GameStoreProductPurchase
 * instantiated from a prefab. While that instance exists the status is StoreProcess, which blocks
 * UI touches and routes the back key to it. Its finish callback clears it, refreshes the labels
 * and returns the status to Play; PlayStart and PlayEnd switch between Play and None.
 */
using UnityEngine;
using System.Collections.Generic;

using RenreRia.GlobalCommon;

/// <summary>
/// Manager of the store scene (Resources prefab scene_manager_store).
/// </summary>
/// <remarks>
/// Its product buttons show GameData's store products in order, each with its price, or with the
/// product's obtained title once the product is bought. A product button buys its product through
/// GameStoreProductPurchase; Store_Preview_Buy (the same value as Store_RemoveAds) buys the remove-ads
/// product; Store_Restore restores purchases; Store_Close and the back key return to the scene the store
/// was entered from (GameMainController.EnterStoreFromScene).
/// </remarks>
[AddComponentMenu("Game/Global/Scene Manager - Store")]
public class GameStoreSceneManager : GameSceneManagerBase
{
    /// <summary>
    /// None blocks touches before PlayStart and after PlayEnd; Play allows them; StoreProcess lasts
    /// while a purchase object exists.
    /// </summary>
    private enum PlayStatus
    {
        None = 0,
        Play = 1,
        StoreProcess = 2,
    }

    /// <summary>
    /// Starts as None, so touches are refused until PlayStart runs.
    /// </summary>
    private PlayStatus mPlayStatus;

    /// <summary>
    /// The instantiated prefab must carry a GameStoreProductPurchase, or CreateStoreProductPurchase
    /// destroys it and does nothing.
    /// </summary>
    public GameObject storeProductPurchaseObjectPrefab;

    /// <summary>
    /// The three button arrays are filled in InitUI and set to null in CleanUI.
    /// </summary>
    private GameUISpriteIDButton[] mSpriteButtons;
    private GameUISwitchSpriteIDButton[] mSwitchButtons;
    private GameUIStoreProductSpriteButton[] mProductButtons;
    /// <summary>
    /// Non-null exactly while a purchase or restore is running; it keeps a second one from
    /// starting.
    /// </summary>
    private GameStoreProductPurchase mGameStoreProductPurchase = null;

    /// <summary>
    /// Shows on every product button its price, or the obtained title once the product is bought.
    /// </summary>
    public void UpdateStoreProductItemPriceLabels()
    {
        // Before InitUI or after CleanUI there are no buttons to update.
        if (mProductButtons == null)
        {
            return;
        }

        foreach (GameUIStoreProductSpriteButton tButton in mProductButtons)
        {
            TallenorStoreProductItemData tProductData = tButton.StoreProductData;
            if (tProductData == null)
            {
                continue;
            }

            // Uses the first UILabel found under the button; a button without one is skipped.
            UILabel tLabel = tButton.GetComponentInChildren<UILabel>();
            if (tLabel == null)
            {
                continue;
            }

            GameStoreProductItemData tGameProductData = tProductData as GameStoreProductItemData;
            // The obtained title needs all three: the game's product type, a non-empty title and
            // bought contents. Otherwise the label shows symbol and price, for example "$" and
            // 0.99 give "$0.99".
            if (tGameProductData != null && !string.IsNullOrEmpty(tGameProductData.obtainedTitle) && tProductData.IsContentsObtained)
            {
                tLabel.text = Localization.Get(tGameProductData.obtainedTitle);
            }
            else
            {
                tLabel.text = tProductData.CurrencySymbol + tProductData.Price;
            }
        }
    }

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();

        // Adds UI to whatever element types the base has already set.
        mOwnedSceneElementTypes |= SceneElementType.UI;
    }

    protected override void InitUI()
    {
        base.InitUI();

        // Without a UI root the arrays stay null, which the label update and the sound switch both
        // tolerate.
        if (mUiRootTrans == null)
        {
            return;
        }

        mSpriteButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton tButton in mSpriteButtons)
        {
            // Product buttons further down share this same pressed handler.
            tButton.onWidgetClicked += OnSpriteButtonClicked;
            tButton.onWidgetPressed += OnSpriteButtonPressed;
        }

        mSwitchButtons = mUiRootTrans.GetComponentsInChildren<GameUISwitchSpriteIDButton>();
        foreach (GameUISwitchSpriteIDButton tButton in mSwitchButtons)
        {
            tButton.onWidgetClicked += OnSwitchSpriteButtonClicked;
            tButton.onWidgetPressed += OnSwitchSpriteButtonPressed;
        }

        // the product buttons show the products in order; buttons beyond the products are hidden.
        List<TallenorStoreProductItemData> tProductDatas = GameData.SharedData.StoreProductDatas;
        // With 5 product buttons and 3 products, buttons 3 and 4 are hidden and get no handlers;
        // with more products than buttons, the extra products get no button.
        mProductButtons = mUiRootTrans.GetComponentsInChildren<GameUIStoreProductSpriteButton>();
        for (int i = 0; i < mProductButtons.Length; i++)
        {
            GameUIStoreProductSpriteButton tButton = mProductButtons[i];
            if (i >= tProductDatas.Count)
            {
                tButton.gameObject.SetActive(false);
                continue;
            }

            // Setting the product also gives the button the product's sprites.
            tButton.StoreProductData = tProductDatas[i];
            tButton.onWidgetClicked += OnStoreProductButtonClicked;
            tButton.onWidgetPressed += OnSpriteButtonPressed;
        }

        // Runs only after every visible button has its product.
        UpdateStoreProductItemPriceLabels();
    }

    protected override void CleanUI()
    {
        if (mUiRootTrans != null)
        {
            // Removing a handler that was never added does nothing, so hidden product buttons are
            // harmless here.
            foreach (GameUISpriteIDButton tButton in mSpriteButtons)
            {
                tButton.onWidgetClicked -= OnSpriteButtonClicked;
                tButton.onWidgetPressed -= OnSpriteButtonPressed;
            }

            foreach (GameUISwitchSpriteIDButton tButton in mSwitchButtons)
            {
                tButton.onWidgetClicked -= OnSwitchSpriteButtonClicked;
                tButton.onWidgetPressed -= OnSwitchSpriteButtonPressed;
            }

            foreach (GameUIStoreProductSpriteButton tButton in mProductButtons)
            {
                tButton.onWidgetClicked -= OnStoreProductButtonClicked;
                tButton.onWidgetPressed -= OnSpriteButtonPressed;
            }
        }
        mSpriteButtons = null;
        mSwitchButtons = null;
        mProductButtons = null;

        // The base cleanup runs only after this class has dropped its own handlers.
        base.CleanUI();
    }

    public override void SwitchSceneSound(bool pEnabled)
    {
        base.SwitchSceneSound(pEnabled);

        if (mSwitchButtons == null)
        {
            return;
        }

        foreach (GameUISwitchSpriteIDButton tButton in mSwitchButtons)
        {
            // Only music switches follow the sound state; other switches are left as they are.
            if (tButton.buttonId == GameButtonId.Common_Music)
            {
                tButton.IsOn = pEnabled;
            }
        }
    }

    protected override void PlayStart()
    {
        base.PlayStart();

        mPlayStatus = PlayStatus.Play;

        // Starts the store's background music as the scene begins playing.
        mGameMainController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.StoreScene), true);
    }

    protected override void PlayEnd()
    {
        // Set to None before the base ends play, so touches are refused from this point on.
        mPlayStatus = PlayStatus.None;

        base.PlayEnd();
    }

    protected override bool AllowUITouch
    {
        get
        {
            // Touches are refused while a purchase runs (StoreProcess) and outside play (None).
            if (mPlayStatus != PlayStatus.Play)
            {
                return false;
            }

            return base.AllowUITouch;
        }
    }

    public override bool ProcessBackEvent()
    {
        // Order matters: the base handles the back key first, then a running purchase takes it,
        // and only in Play does it leave the store.
        if (base.ProcessBackEvent())
        {
            return true;
        }

        if (mGameStoreProductPurchase != null)
        {
            // While a purchase runs, the back key always goes to it and is reported as handled.
            mGameStoreProductPurchase.ProcessBackEvent();
            return true;
        }

        if (mPlayStatus == PlayStatus.Play)
        {
            ReturnToEnteredScene();
            return true;
        }

        return false;
    }

    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        // Assumed handled; only the default case clears it so the base gets the click.
        bool tReturnValue = true;

        switch (pButton.ButtonId)
        {
            case GameButtonId.Store_Preview_Buy:
                {
                    // the same value as Store_RemoveAds: buys the remove-ads product.
                    string tBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.RemoveAds);
                    // Takes the first product whose bundle id matches; with no match the click
                    // does nothing.
                    foreach (TallenorStoreProductItemData tProductData in GameData.SharedData.StoreProductDatas)
                    {
                        if (tProductData.BundleId == tBundleId)
                        {
                            BuyStoreProduct(tProductData);
                            break;
                        }
                    }
                }
                break;
            case GameButtonId.Store_Restore:
                {
                    // Null while another purchase is running, so the restore is skipped.
                    GameStoreProductPurchase tPurchase = CreateStoreProductPurchase();
                    if (tPurchase != null)
                    {
                        StartCoroutine(tPurchase.ProcessRestore());
                    }
                }
                break;
            case GameButtonId.Store_Close:
                {
                    ReturnToEnteredScene();
                }
                break;
            default:
                tReturnValue = false;
                break;
        }

        if (!tReturnValue)
        {
            tReturnValue = base.ProcessButtonClick(pButton);
        }

        return tReturnValue;
    }

    /// <summary>
    /// Shares AllowUITouch with the other buttons, so clicks during a running purchase are dropped.
    /// </summary>
    private void OnStoreProductButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (!AllowUITouch)
        {
            return;
        }

        GameUIStoreProductSpriteButton tButton = pButton as GameUIStoreProductSpriteButton;
        if (tButton == null || tButton.StoreProductData == null)
        {
            return;
        }

        BuyStoreProduct(tButton.StoreProductData);
    }

    private void BuyStoreProduct(TallenorStoreProductItemData pProductData)
    {
        // A bought product is not bought again; a notice is shown only when the share manager asks
        // for prompts.
        if (pProductData.IsContentsObtained)
        {
            // already bought: prompt only.
            if (GamePluginManager.ShareManager.StoreKitShouldShowPrompt)
            {
                StartCoroutine(GamePluginManager.ShareManager.AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_unlocked"), Localization.Get("txt_prompt_button_ok"), null, null));
            }
            return;
        }

        GameStoreProductPurchase tPurchase = CreateStoreProductPurchase();
        if (tPurchase != null)
        {
            StartCoroutine(tPurchase.ProcessPreviewPurchase(pProductData));
        }
    }

    /// <summary>
    /// Returns null when a purchase is already running, when instantiation fails, or when the
    /// object lacks the component. On success it subscribes the finish handler and switches to
    /// StoreProcess.
    /// </summary>
    private GameStoreProductPurchase CreateStoreProductPurchase()
    {
        if (mGameStoreProductPurchase != null)
        {
            return null;
        }

        GameObject tPurchaseObject = Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
        if (tPurchaseObject == null)
        {
            return null;
        }

        mGameStoreProductPurchase = tPurchaseObject.GetComponent<GameStoreProductPurchase>();
        if (mGameStoreProductPurchase == null)
        {
            Destroy(tPurchaseObject);
            return null;
        }

        mGameStoreProductPurchase.onProcessFinished += OnStoreProductProcessFinished;
        mPlayStatus = PlayStatus.StoreProcess;

        return mGameStoreProductPurchase;
    }

    /// <summary>
    /// Clears the running purchase, asks for an asset clean-up, refreshes the labels so bought
    /// products show their titles, and re-enables touches.
    /// </summary>
    private void OnStoreProductProcessFinished()
    {
        mGameStoreProductPurchase = null;

        mGameMainController.RequestCleanAssets();

        UpdateStoreProductItemPriceLabels();

        mPlayStatus = PlayStatus.Play;
    }

    private void ReturnToEnteredScene()
    {
        // Goes back to the scene recorded as the store's entry scene, then ends play here.
        mGameMainController.WillSwitchNextScene(mGameMainController.EnterStoreFromScene);

        PlayEnd();
    }
}
