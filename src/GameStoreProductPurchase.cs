/*
 * Runs one store purchase or one restore as a coroutine on a throwaway object, then calls
 * onProcessFinished and destroys the object. ProcessPreviewPurchase shows a preview popup when the
 * plugin manager asks for a prompt, a popup prefab is set and the product names a preview texture;
 * otherwise it buys straight away. While the popup is up, its Buy button starts PurchaseProduct,
 * and a tap outside or ProcessBackEvent closes it. mIsProcessing blocks both actions while a store
 * call runs. The popup's disappear callback clears mPreviewPopupIsShowing, which ends the wait
 * loop and starts teardown.
 */
using UnityEngine;
using System.Collections;

using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;

[AddComponentMenu("Game/Common/StoreProduct Purchase")]
public class GameStoreProductPurchase : MonoBehaviour
{
    public delegate void OnProcessFinished();

    public OnProcessFinished onProcessFinished = null;
    public GameObject previewPopupObjectPrefab = null;

    TallenorUITransitionPlayer mPreviewPopup = null;
    bool mPreviewPopupIsShowing = false;

    bool mIsProcessing = false;

    GameMainController mMainController = null;
    GamePluginManager mPluginManager = null;

    TallenorStoreProductItemData mProductItemData = null;

    public IEnumerator ProcessPreviewPurchase(TallenorStoreProductItemData pProductData)
    {
        mMainController = GameMainController.SharedController;
        mPluginManager = GamePluginManager.ShareManager;

        mProductItemData = pProductData;

        yield return new WaitForEndOfFrame();

        if (mPluginManager.StoreKitShouldShowPrompt && previewPopupObjectPrefab != null && !string.IsNullOrEmpty(mProductItemData.UIPreviewTexture))
        {
            Texture2D previewTexture = Resources.Load(mProductItemData.UIPreviewTexture, typeof(Texture2D)) as Texture2D;
            string previewTitle = Localization.Get(mProductItemData.Title);

            while (mMainController.ScreenPopupIsShowing) yield return new WaitForEndOfFrame();
            // Waits until no other popup is on screen, then claims the shared flag so later popups
            // wait in turn; it is released only after teardown.
            mMainController.ScreenPopupIsShowing = true;

            GameObject previewPopupObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, previewPopupObjectPrefab);
            mPreviewPopup = previewPopupObj.GetComponent<TallenorUITransitionPlayer>();

            mPreviewPopup.onUIAppeared += OnPreviewPopupAppeared;
            mPreviewPopup.onUIDisappeared += OnPreviewPopupDisappeared;

            GameUIPopupStoreProductContent previewContent = mPreviewPopup.GetComponentInChildren<GameUIPopupStoreProductContent>();
            previewContent.ContentTexture = previewTexture;
            previewContent.ContentTitle = previewTitle;

            // Tapping the dimmed mask outside the popup closes it through OnPopupOutsideClicked.
            mMainController.MainScreenMask.onMaskClicked += OnPopupOutsideClicked;

            bool soundOn = mMainController.MusicIsOn;

            GameUISpriteIDButton[] buttons = mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>();
            foreach (GameUISpriteIDButton button in buttons)
            {
                button.onWidgetClicked += OnPreviewPopupButtonClicked;
                button.onWidgetPressed += OnPreviewPopupButtonPressed;

                UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
                if (buttonSound != null)
                {
                    // Button click sounds follow the global music setting, read once when the
                    // popup opens.
                    buttonSound.enabled = soundOn;
                }
            }

            mMainController.MainScreenMask.ColliderEnabled = true;
            // Dims the screen to 75% black over 0.3 seconds; OnPopupOutsideClicked enables the
            // reverse fade.
            mMainController.ScreenFadeMask(new Color(0f, 0f, 0f, 0.75f), 0.3f);

            mPreviewPopupIsShowing = true;
            mPreviewPopup.Appear();

            while (mPreviewPopupIsShowing) yield return new WaitForEndOfFrame();

            // This point is reached only after OnPreviewPopupDisappeared clears the flag. Every
            // handler attached above is detached before the popup object is destroyed.
            mMainController.MainScreenMask.onMaskClicked -= OnPopupOutsideClicked;

            mPreviewPopup.onUIAppeared -= OnPreviewPopupAppeared;
            mPreviewPopup.onUIDisappeared -= OnPreviewPopupDisappeared;

            foreach (GameUISpriteIDButton button in buttons)
            {
                button.onWidgetClicked -= OnPreviewPopupButtonClicked;
                button.onWidgetPressed -= OnPreviewPopupButtonPressed;
            }

            previewContent.ContentTexture = null;
            Destroy(previewPopupObj);

            mMainController.ScreenPopupIsShowing = false;

            // The texture loaded for the preview is released here, once the popup no longer shows
            // it.
            Resources.UnloadAsset(previewTexture);
        }
        else
        {
            // Without a preview, buys immediately and waits for the store call to finish before
            // finishing.
            yield return StartCoroutine(PurchaseProduct());
        }

        if (onProcessFinished != null)
        {
            onProcessFinished();
        }
        // Both paths end by destroying this GameObject, so each instance handles a single request.
        Destroy(gameObject);
    }

    void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
    {
        // Empty
    }

    void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
    {
        // Ends the wait loop in ProcessPreviewPurchase.
        mPreviewPopupIsShowing = false;
    }
    
    void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        // Input is ignored once the popup is closing or while a store call is in progress.
        if (!mPreviewPopupIsShowing) return;
        if (mIsProcessing) return;

        // The cast holds because these handlers are only attached to GameUISpriteIDButton
        // instances.
        GameUISpriteIDButton gameButton = (GameUISpriteIDButton)pButton;

        switch (gameButton.buttonId)
        {
            case GameButtonId.Store_Preview_Buy:
                StartCoroutine(PurchaseProduct());
                break;
            default:
                break;
        }
    }

    void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        if (!mPreviewPopupIsShowing) return;
        if (mIsProcessing) return;

        pButton.Pressed = pIsDown;
    }

    void OnPopupOutsideClicked()
    {
        if (!mPreviewPopupIsShowing) return;
        if (mIsProcessing) return;

        // Starts the popup's exit transition. The wait in ProcessPreviewPurchase ends when the
        // onUIDisappeared handler runs.
        mPreviewPopup.Disappear();

        mMainController.MainScreenMask.ColliderEnabled = false;
        mMainController.ScreenFadeMask(Color.clear, 0.3f);
    }

    IEnumerator PurchaseProduct()
    {
        // Stays true for the whole store call, so popup input is ignored until the call returns.
        mIsProcessing = true;
        yield return StartCoroutine(mPluginManager.StoreKitPurchaseProduct(mProductItemData.BundleId));
        mIsProcessing = false;
    }

    /// <summary>
    /// Restore path: shows no popup, makes the store restore call, then uses the same finish
    /// callback and self-destroy as a purchase.
    /// </summary>
    public IEnumerator ProcessRestore()
    {
        mMainController = GameMainController.SharedController;
        mPluginManager = GamePluginManager.ShareManager;

        yield return new WaitForEndOfFrame();

        mIsProcessing = true;
        yield return StartCoroutine(mPluginManager.StoreKitRestore());
        mIsProcessing = false;
        
        if (onProcessFinished != null)
        {
            onProcessFinished();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Treats the back button like a tap outside the popup, with the same guards.
    /// </summary>
    public void ProcessBackEvent()
    {
        OnPopupOutsideClicked();
    }
}
