/*
 * Shows a small store popup as soon as the component starts, offering an unlock-all product and
 * one single product picked by singleStoreProductId, then destroys itself after reporting a
 * FinishedState. ShowMiniStore builds the popup, wires its buttons and waits until the
 * transition's disappear event clears mMiniStoreIsProcessing. mPlayStatus gates input: buttons
 * respond only in StorePlay, set once the popup has appeared, and a purchase switches to
 * StorePreview until GameStoreProductPurchase reports back. Close, shop, the back key and a
 * successful purchase each record a result and call Disappear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenreRia.GlobalCommon;

public class GameMiniStoreManager : MonoBehaviour
{
	/// <summary>
	/// None before the popup appears, StorePlay while it takes input, StorePreview while a purchase
	/// runs.
	/// </summary>
	protected enum PlayStatus
	{
		None,
		StorePlay,
		StorePreview
	}
	private PlayStatus mPlayStatus;
	
#region 委托
	public delegate void OnMiniStoreFinished(FinishedState pState);
	/// <summary>
	/// Receives the final state once, after the popup is destroyed and just before this object is
	/// destroyed.
	/// </summary>
	public OnMiniStoreFinished onMiniStoreFinished;
#endregion
	
#region 公共枚举
	public enum FinishedState
	{
		None,
		Closed,
		EnterStore,
		BuySuccessful,
		BuyFailed
	}
#endregion
	
#region 字段
	/// <summary>
	/// Atlas resource given to product buttons and to those of their sprites that have no atlas.
	/// </summary>
	public string uiMiniStoreUIAtlasResourceName = "uiatlas_princess2_store_words_en";
	
	public GameObject uiMiniStoreObjectPrefab;
	public GameObject uiMiniStoreProductSmallItemBallroomObjectPrefab;
	public GameObject uiMiniStoreProductSmallItemPhotoObjectPrefab;
	public GameObject uiMiniStoreProductSmallItemSpaObjectPrefab;
	public GameObject uiMiniStoreProductSmallItemDressupObjectPrefab;
	
	/// <summary>
	/// Picks the single product and, by matching its bundle id, which small-item prefab is added.
	/// </summary>
	public GameStoreProductId singleStoreProductId;
	
	private UIAtlas mMiniStoreUIAtlas = null;
	/// <summary>
	/// True from the start of ShowMiniStore until the disappear event; the coroutine loops on it.
	/// </summary>
	private bool mMiniStoreIsProcessing = false;
	private GameMainController mMainController = null;
	private GameObject mMiniStoreObject = null;
	private TallenorUITransitionPlayer mMiniStoreTransition = null;
	private List<GameUIStoreProductSpriteButton> mProductButtons = null;
	
	private FinishedState mFinishedState = FinishedState.None;
#endregion
	
#region 属性
	/// <summary>
	/// Gets a value indicating whether this <see cref="GameMiniStoreManager"/> mini store is processing.
	/// </summary>
	/// <value><c>true</c> if mini store is processing; otherwise, <c>false</c>.</value>
	public bool MiniStoreIsProcessing
	{
		get { return this.mMiniStoreIsProcessing; }
	}
#endregion
	
#region 公共方法
	public GameObject storeProductPurchaseObjectPrefab;
	/// <summary>
	/// Set together with mCurProductItemData when a purchase starts and cleared when it finishes;
	/// either being set blocks another purchase.
	/// </summary>
	private	GameStoreProductPurchase mGameStoreProductPurchase = null;
	private	TallenorStoreProductItemData mCurProductItemData = null;
	
	/// <summary>
	/// Uses this for initialization
	/// </summary>
	void Start()
	{
		mMainController = GameMainController.SharedController;
		mMiniStoreIsProcessing = false;
		mFinishedState = FinishedState.None;
		// The store opens as soon as this component starts.
		StartCoroutine(ShowMiniStore());
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update()
	{
	}
	
	/// <summary>
	/// 弹出MiniStore
	/// </summary>
	/// <returns>The mini store.</returns>
	IEnumerator ShowMiniStore()
	{
		yield return new WaitForEndOfFrame();
		if (mMiniStoreIsProcessing)
		{
			/// mini store正在显示则不能再显示
			yield break;
		}
		mMiniStoreIsProcessing = true;
		/// 销毁旧的MiniStore
		if (mMiniStoreObject != null)
		{
			Destroy(mMiniStoreObject);
		}
		/// 1. Create mini store
		mMiniStoreUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(uiMiniStoreUIAtlasResourceName);
		mMiniStoreObject = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, uiMiniStoreObjectPrefab);
		mMiniStoreTransition = mMiniStoreObject.GetComponent<TallenorUITransitionPlayer>();
		// The appear and disappear events drive mPlayStatus and end the wait loop below.
		mMiniStoreTransition.onUIAppeared += OnPreviewPopupAppeared;
		mMiniStoreTransition.onUIDisappeared += OnPreviewPopupDisappeared;
		GameUISpriteIDButton[] lButtons = mMiniStoreObject.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach(GameUISpriteIDButton btn in lButtons)
		{
			btn.onWidgetClicked += OnPreviewPopupButtonClicked;
			btn.onWidgetPressed += OnPreviewPopupButtonPressed;
			UIPlaySound lButtonSound = btn.GetComponent<UIPlaySound>();
			if (lButtonSound != null)
			{
				// Button click sounds are off when music is off.
				lButtonSound.enabled = mMainController.MusicIsOn;
			}
		}
		// Products are bound before Appear, so the buttons carry data by the time input opens.
		InitStoreProductItems();
		mMiniStoreTransition.Appear();
		// Ends only when OnPreviewPopupDisappeared runs.
		while (mMiniStoreIsProcessing)
		{
			yield return new WaitForEndOfFrame();
		}
		// Handlers are removed before the popup is destroyed and before the callback runs.
		mMiniStoreTransition.onUIAppeared -= OnPreviewPopupAppeared;
		mMiniStoreTransition.onUIDisappeared -= OnPreviewPopupDisappeared;
		foreach (GameUISpriteIDButton btn in lButtons)
		{
			btn.onWidgetClicked -= OnPreviewPopupButtonClicked;
			btn.onWidgetPressed -= OnPreviewPopupButtonPressed;
		}
		Destroy(mMiniStoreObject);
		if (onMiniStoreFinished != null)
		{
			onMiniStoreFinished(mFinishedState);
		}
		mPlayStatus = PlayStatus.None;
		// The manager serves a single showing; opening the store again needs a new instance.
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Inits the store product items.
	/// </summary>
	void InitStoreProductItems()
	{
		if (mMiniStoreObject == null)
		{
			return;
		}
		mMiniStoreUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(uiMiniStoreUIAtlasResourceName);
		TallenorStoreProductItemData lFullProductItem = null;
		TallenorStoreProductItemData lSingleProductItem = null;
		string lFullBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
		string lSingleBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(this.singleStoreProductId);
		string lSceneBallroom = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Ballroom);
		string lScenePhoto = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Photo);
		string lSceneSpa = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Spa);
		string lDressUp = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Dresses);
		UIPanel lUnlockSinglePanel = null;
		UIPanel[] lPanels = mMiniStoreObject.GetComponentsInChildren<UIPanel>();
		foreach (UIPanel lPanel in lPanels)
		{
			string lName = lPanel.name.ToLower();
			// Exact, case-insensitive name match, unlike the Contains matches used for the
			// buttons.
			if (lName == "unlocksingle")
			{
				lUnlockSinglePanel = lPanel;
				break;
			}
		}
		List<TallenorStoreProductItemData> lProducts = GameData.SharedData.StoreProductDatas;
		for(int i = 0; i < lProducts.Count; i++)
		{
			TallenorStoreProductItemData lData = lProducts[i];
			// Tested first, so a single product whose bundle id equals the unlock-all one is taken
			// as the full product and the single stays null.
			if (lData.BundleId == lFullBundleId)
			{
				lFullProductItem = lData;
			}
			else if (lData.BundleId == lSingleBundleId)
			{
				GameObject lUnlockSingleObject = null;
				lSingleProductItem = lData;
				// Without the panel the single data is still kept but no small item is added, and
				// continue also skips the early-exit test for this pass.
				if (lUnlockSinglePanel == null)
				{
					continue;
				}
				// The small-item prefab is chosen by which of the four scene or dress bundle ids
				// the single id equals; with no match only a warning is logged.
				if (lSingleBundleId == lSceneBallroom)
				{
					lUnlockSingleObject = TallenorGlobalDefs.AddChild(lUnlockSinglePanel.gameObject, "unlocksingle", uiMiniStoreProductSmallItemBallroomObjectPrefab);
				}
				if (lSingleBundleId == lScenePhoto)
				{
					lUnlockSingleObject = TallenorGlobalDefs.AddChild(lUnlockSinglePanel.gameObject, "unlocksingle", uiMiniStoreProductSmallItemPhotoObjectPrefab);
				}
				if (lSingleBundleId == lSceneSpa)
				{
					lUnlockSingleObject = TallenorGlobalDefs.AddChild(lUnlockSinglePanel.gameObject, "unlocksingle", uiMiniStoreProductSmallItemSpaObjectPrefab);
				}
				if (lSingleBundleId == lDressUp)
				{
					lUnlockSingleObject = TallenorGlobalDefs.AddChild(lUnlockSinglePanel.gameObject, "unlocksingle", uiMiniStoreProductSmallItemDressupObjectPrefab);
				}
				if (lUnlockSingleObject == null)
					Debug.LogWarning("can't find mini " + lSingleBundleId);
			}
			// Stops scanning once both products are found; otherwise a missing one stays null.
			if (lFullProductItem != null && lSingleProductItem != null)
			{
				break;
			}
		}
		GameUIStoreProductSpriteButton[] lProductButtons = mMiniStoreObject.GetComponentsInChildren<GameUIStoreProductSpriteButton>();
		foreach (GameUIStoreProductSpriteButton lBtn in lProductButtons)
		{
			lBtn.onWidgetClicked += OnStoreProductButtonClicked;
			lBtn.onWidgetPressed += OnStoreProductButtonPressed;
			UIPlaySound lButtonSound = lBtn.GetComponent<UIPlaySound>();
			if (lButtonSound != null)
			{
				lButtonSound.enabled = mMainController.MusicIsOn;
			}
			lBtn.UiAtlas = mMiniStoreUIAtlas;
			UISprite[] lSprs = lBtn.GetComponentsInChildren<UISprite>();
			foreach (UISprite lSpr in lSprs)
			{
				// Sprites that already have an atlas keep it.
				if (lSpr.atlas == null)
				{
					lSpr.atlas = mMiniStoreUIAtlas;
				}
			}
			string lName = lBtn.name.ToLower();
			// Tested before unlocksingle, so a name containing both gets the full product; buttons
			// matching neither keep their existing data.
			if (lName.Contains("unlockfull"))
			{
				lBtn.StoreProductData = lFullProductItem;
			}
			else if (lName.Contains("unlocksingle"))
			{
				lBtn.StoreProductData = lSingleProductItem;
			}
		}
	}
	
#region Private
	/// <summary>
	/// 当popup窗显示真正出来的时候触发该事件
	/// </summary>
	/// <param name="pPanel">P panel.</param>
	void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
	{
		// Input opens only after the appear transition completes.
		mPlayStatus = PlayStatus.StorePlay;
	}
	
	/// <summary>
	/// 当popup窗消失的时候触发该事件。
	/// </summary>
	/// <param name="pPanel">P panel.</param>
	void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
	{
		// Releases the wait loop in ShowMiniStore.
		mMiniStoreIsProcessing = false;
	}
	
	/// <summary>
	/// 点击在 Mini store Object上的所有的 SpriteButton
	/// </summary>
	/// <param name="pItem">P item.</param>
	void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		// Clicks during the appear transition or during a purchase are ignored.
		if (mPlayStatus != PlayStatus.StorePlay)
		{
			return;
		}
		GameUISpriteIDButton lBtn = pItem as GameUISpriteIDButton;
		switch (lBtn.buttonId)
		{
		case GameButtonId.Store_Close:
			mFinishedState = FinishedState.Closed;
			mMiniStoreTransition.Disappear();
			break;
		case GameButtonId.Store_Shop:
			mFinishedState = FinishedState.EnterStore;
			mMiniStoreTransition.Disappear();
			break;
		default:
			// Any other id button resets the recorded result to None.
			mFinishedState = FinishedState.None;
			break;
		}
	}
	
	/// <summary>
	/// Raises the preview popup button pressed event.
	/// </summary>
	/// <param name="pItem">P item.</param>
	/// <param name="pIsDown">If set to <c>true</c> p is down.</param>
	void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (mPlayStatus != PlayStatus.StorePlay)
		{
			return;
		}
		pItem.Pressed = pIsDown;
	}
	
	void OnStoreProductButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
	{
		if (mPlayStatus != PlayStatus.StorePlay)
		{
			return;
		}
		GameUIStoreProductSpriteButton lBtn = pButton as GameUIStoreProductSpriteButton;
		// An owned product only shows a prompt, when the plugin allows one, and starts no
		// purchase.
		if (lBtn.StoreProductData.IsContentsObtained)
		{
			/// 已购买则弹出提示
			if (GamePluginManager.ShareManager.StoreKitShouldShowPrompt)
			{
				StartCoroutine(
					GamePluginManager.ShareManager.AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_unlocked"), Localization.Get("txt_prompt_button_ok"), null, null));
			}
			return;
		}
		if (mGameStoreProductPurchase != null)
		{
			return;
		}
		if (mCurProductItemData != null)
		{
			return;
		}
		GameObject lStoreProductPurchaseObject = Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
		if (lStoreProductPurchaseObject != null)
		{
			mGameStoreProductPurchase = lStoreProductPurchaseObject.GetComponent<GameStoreProductPurchase>();
			mGameStoreProductPurchase.onProcessFinished += OnStoreProductProductProcessFinished;
			mCurProductItemData = lBtn.StoreProductData;
			// StorePreview makes every button handler here return early until the purchase reports
			// it has finished.
			this.mPlayStatus = PlayStatus.StorePreview;
			StartCoroutine(mGameStoreProductPurchase.ProcessPreviewPurchase(lBtn.StoreProductData));
		}
	}
	
	/// <summary>
	/// Raises the store product button pressed event.
	/// </summary>
	/// <param name="pButton">P button.</param>
	/// <param name="pIsDown">If set to <c>true</c> p is down.</param>
	void OnStoreProductButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
	{
		if (mPlayStatus != PlayStatus.StorePlay)
		{
			return;
		}
		pButton.Pressed = pIsDown;
		string lFullBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
		GameUIStoreProductSpriteButton lBtn = pButton as GameUIStoreProductSpriteButton;
		// Only the unlock-all button's scale tween pauses while held and resumes on release.
		if (lBtn.StoreProductData.BundleId == lFullBundleId)
		{
			TweenScale lTweenScale = pButton.gameObject.GetComponent<TweenScale>();
			if (lTweenScale != null)
			{
				lTweenScale.enabled = !pIsDown;
			}
		}
	}
	
	/// <summary>
	/// Raises the store product product process finished event.
	/// </summary>
	void OnStoreProductProductProcessFinished()
	{
		mGameStoreProductPurchase = null;
		GameMainController.SharedController.RequestCleanAssets();
		// Input reopens before the outcome check, so even the error path returns to StorePlay.
		mPlayStatus = PlayStatus.StorePlay;
		if (mCurProductItemData == null)
		{
			Debug.LogError("ProductItemData is null");
			return;
		}
		// The outcome is read from the product's own obtained flag after the purchase flow.
		if (mCurProductItemData.IsContentsObtained)
		{
			mFinishedState = FinishedState.BuySuccessful;
		}
		else
		{
			mFinishedState = FinishedState.BuyFailed;
		}
		mCurProductItemData = null;
		// Only success closes the store; a failure leaves it open with BuyFailed recorded until
		// another action replaces it.
		if (mFinishedState == FinishedState.BuySuccessful)
		{
			mMiniStoreTransition.Disappear();
		}
	}
#endregion
	
	/// <summary>
	/// 界面后退事件处理
	/// </summary>
	public void ProcessBackEvent()
	{
		// Not gated by mPlayStatus, so back closes the store even while it is appearing or a
		// purchase runs.
		if (mMiniStoreIsProcessing)
		{
			mFinishedState = FinishedState.Closed;
			mMiniStoreTransition.Disappear();
		}
	}
#endregion
}
