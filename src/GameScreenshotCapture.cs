/*
 * Takes a watermarked screenshot of the scene camera, saves it as PNG and shows it in a preview
 * popup with share buttons. Start runs CaptureScreenshot, which renders through CaptureScreen,
 * writes the file to ScreenshotPath and plays the capture sound and flash. It then waits until no
 * other screen popup is showing and builds the popup. Share buttons hand the saved file to
 * GamePluginManager or ShareManager, guarded by mContentIsShareing so only one share runs at a
 * time. Once the popup has disappeared, the coroutine unhooks its handlers, frees the popup slot
 * and texture, calls onScreenshotProcessFinished and destroys its object.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using RenreRia.GlobalCommon;

/// <summary>
/// Screenshot From Camera That Specified
/// </summary>
[RequireComponent(typeof(Animation), typeof(AudioSource))]
[AddComponentMenu("Game/Common/Screenshot Capture")]
public class GameScreenshotCapture : MonoBehaviour
{
    public delegate void OnScreenshotProcessFinished();
    /// <summary>
    /// Called after the preview has closed, just before this object destroys itself.
    /// </summary>
    public OnScreenshotProcessFinished onScreenshotProcessFinished;

    public AudioClip captureSound;

    public string watermarkTextureName = "texture_photo_watermark_logo";

    public Color flashColor = Color.white;
    public Texture2D flashTexture;
    /// <summary>
    /// Read in OnGUI; it stays true for the length of the flash animation clip.
    /// </summary>
    private bool mFlashIsShowing;

    public GameObject previewPopupObjectPrefab;
    private TallenorUITransitionPlayer mPreviewPopup;
    /// <summary>
    /// Clearing this ends the wait in CaptureScreenshot and starts its cleanup.
    /// </summary>
    public bool mPreviewPopupIsShowing;
    /// <summary>
    /// True while a share coroutine runs. Meanwhile popup clicks, presses and outside taps are
    /// ignored, and the back event cancels the share instead.
    /// </summary>
    private bool mContentIsShareing;

    private GameMainController mMainController;
    private GamePluginManager mPluginManager;

    private bool isAppear;

    /// <summary>
    /// When true, closing the preview also saves the screenshot to the photo album. It is set when
    /// TallenorPlatformSpecialSettings.IsIOS5 hides the general share button.
    /// </summary>
    bool mNeedSaveToAlbum;

    // Use this for initialization
	void Start ()
    {
        // Both managers are shared singletons read once; the capture starts in the same frame.
        mPluginManager = GamePluginManager.ShareManager;
        mMainController = GameMainController.SharedController;
        mNeedSaveToAlbum = false;
        StartCoroutine(CaptureScreenshot());
	}

    private void OnGUI()
    {
        // IMGUI draws the flash texture over the whole screen, tinted by flashColor, on every GUI
        // pass while the flash is on.
        if (mFlashIsShowing)
        {
            GUI.color = flashColor;
            GUI.DrawTexture(new Rect(0.0f, 0.0f, Screen.width, Screen.height), flashTexture);
        }

        if (isAppear == true) {
            mPreviewPopupIsShowing = false;
        }
    }

    private IEnumerator CaptureScreenshot()
    {
        // Starts after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        // ScreenshotScaleRatio scales the output size: on a 2048x1536 screen a ratio of 0.5 gives
        // a 1024x768 image, and the int casts drop fractions.
        var ratio = mPluginManager.ScreenshotScaleRatio;
        var screenshot = CaptureScreen(mMainController.SceneMainCamera, (int)(Screen.width * ratio), (int)(Screen.height * ratio));

        var bytes = screenshot.EncodeToPNG();
        // The PNG replaces any file already at ScreenshotPath; the album and share calls below all
        // read this file rather than the texture.
        File.WriteAllBytes(mMainController.ScreenshotPath, bytes);
        Debug.Log("GameScreenshotCapture->CaptureScreenshot: save screenshot to " + mMainController.ScreenshotPath);

        #region capture sound and flash effect

        // The shutter sound obeys the music setting.
        if (mMainController.MusicIsOn)
        {
            GetComponent<AudioSource>().PlayOneShot(captureSound);
        }

        mFlashIsShowing = true;
        // The flash stays drawn for exactly the clip's length; the Animation component must hold a
        // clip with this name.
        var clip = GetComponent<Animation>().GetClip("ScreenshotCapture_Flash");
        GetComponent<Animation>().Play(clip.name);
        yield return new WaitForSeconds(clip.length);
        mFlashIsShowing = false;

        #endregion

        // wait and lock screen
        while (mMainController.ScreenPopupIsShowing)
        {
            yield return new WaitForEndOfFrame();
        }
        mMainController.ScreenPopupIsShowing = true;

        #region show preview popup

        // The preview is parented under the screen root and shows the in-memory texture, which
        // stays alive until after the popup is destroyed.
        var previewPopupObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, previewPopupObjectPrefab);
        mPreviewPopup = previewPopupObj.GetComponent<TallenorUITransitionPlayer>();
        mPreviewPopup.onUIAppeared += OnPreviewPopupAppeared;
        mPreviewPopup.onUIDisappeared += OnPreviewPopupDisappeared;

        var previewPhotoContent = mPreviewPopup.GetComponentInChildren<GameUIPopupPhotoContent>();
        previewPhotoContent.TextureContent = screenshot;

        // Taps on the screen mask outside the popup close it through OnPopupOutsideClicked.
        mMainController.MainScreenMask.onMaskClicked += OnPopupOutsideClicked;

        var grid = previewPopupObj.GetComponentInChildren<UIGrid>();

        var socialAvailable = mPluginManager.IsSocialAvailable;
        var gfwCustomized = mPluginManager.IsGFWCustomized;
        var soundOn = mMainController.MusicIsOn;
        var buttonCount = 0;
        var buttons = mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (var button in buttons)
        {
            // Facebook shows only when social sharing is available and IsGFWCustomized is false,
            // and Sina Weibo only when both are true. The general share button is hidden when
            // IsIOS5 holds, which turns on saving to the album at close. Hidden buttons are left
            // out of the count and get no handlers.
            switch (button.buttonId)
            {
                case GameButtonId.Share_Facebook:
                    if ((!socialAvailable) || (gfwCustomized))
                    { 
                        button.gameObject.SetActive(false);
                        continue;
                    }
                    break;
                case GameButtonId.Share_SinaWeibo:
                    if ((!socialAvailable) || (!gfwCustomized))
                    { 
                        button.gameObject.SetActive(false);
                        continue;
                    }
                    break;
                case GameButtonId.Share_Btn:
                    if (TallenorPlatformSpecialSettings.IsIOS5)
                    {
                        button.gameObject.SetActive(false);
                        mNeedSaveToAlbum = true;
                        continue;
                    }
                    break;
                default:
                    break;
            }

            buttonCount++;
            button.onWidgetClicked += OnPreviewPopupButtonClicked;
            button.onWidgetPressed += OnPreviewPopupButtonPressed;

            var buttonSound = button.GetComponent<UIPlaySound>();
            if (buttonSound != null)
            {
                buttonSound.enabled = soundOn;
            }
        }
        if (grid != null)
        {
            var gridPos = grid.transform.localPosition;
            // Shifts the grid left by half the row width so the visible buttons sit centred. With
            // 4 buttons and cellWidth 100, the cell centres run from 0 to 300 from the grid
            // origin, so x becomes -150.
            gridPos.x = -(buttonCount - 1) * grid.cellWidth / 2.0f;
            grid.transform.localPosition = gridPos;
        }

        // The mask collider must be on for outside taps to register; it is turned off again when
        // the popup is dismissed.
        mMainController.MainScreenMask.ColliderEnabled = true;
        mMainController.ScreenFadeMask(new Color(0.0f, 0.0f, 0.0f, 0.75f), 0.3f);
        mPreviewPopupIsShowing = true;
        mPreviewPopup.Appear();

        #endregion

        // Cleared by OnPreviewPopupDisappeared once the disappear transition finishes.
        while (mPreviewPopupIsShowing)
        {
            yield return new WaitForEndOfFrame();
        }

        mMainController.MainScreenMask.onMaskClicked -= OnPopupOutsideClicked;
        mPreviewPopup.onUIAppeared -= OnPreviewPopupAppeared;
        mPreviewPopup.onUIDisappeared -= OnPreviewPopupDisappeared;
        foreach (var button in buttons)
        {
            button.onWidgetClicked -= OnPreviewPopupButtonClicked;
            button.onWidgetPressed -= OnPreviewPopupButtonPressed;
        }

        // The popup goes before the texture it displays is destroyed. The popup slot is released
        // before the callback, so code run by the callback can claim it again.
        Destroy(previewPopupObj);
        mMainController.ScreenPopupIsShowing = false;

        Destroy(screenshot);
        if (onScreenshotProcessFinished != null)
        {
            onScreenshotProcessFinished();
        }
        Destroy(gameObject);
    }

    private IEnumerator CaptureScreenWP8(Camera pCamera, int pWidth, int pHeight)
    {
        Application.CaptureScreenshot(Application.temporaryCachePath + "/tempScreenshot.png");

        Texture2D screenshotTexture = new Texture2D(pWidth, pHeight, TextureFormat.RGB24, false);
     
        var www = new WWW("file://" + Application.persistentDataPath + "/tempScreenshot.png");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            screenshotTexture = www.texture;
        }

        var watermarkTexture = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture2D>(Localization.Get(watermarkTextureName));
        if (watermarkTexture != null)
        {
            if ((watermarkTexture.width * 2 <= screenshotTexture.width) && (watermarkTexture.height * 2 <= screenshotTexture.height))
            {
                var watermarkWidth = watermarkTexture.width;
                var watermarkHeight = watermarkTexture.height;

                var watermarkX = screenshotTexture.width - watermarkWidth - screenshotTexture.width / 64;
                var watermarkY = screenshotTexture.height / 64;
                var watermarkPixels = watermarkTexture.GetPixels(0, 0, watermarkWidth, watermarkHeight);
                var updatePixels = screenshotTexture.GetPixels(watermarkX, watermarkY, watermarkWidth, watermarkHeight);
                for (var i = 0; i < updatePixels.Length; i++)
                {
                    var alpah = watermarkPixels[i].a;
                    var bottomAlpah = 1.0f - alpah;
                    updatePixels[i].r = watermarkPixels[i].r * alpah + updatePixels[i].r * bottomAlpah;
                    updatePixels[i].g = watermarkPixels[i].g * alpah + updatePixels[i].g * bottomAlpah;
                    updatePixels[i].b = watermarkPixels[i].b * alpah + updatePixels[i].b * bottomAlpah;
                    updatePixels[i].a = alpah + updatePixels[i].a * bottomAlpah;
                }
                screenshotTexture.SetPixels(watermarkX, watermarkY, watermarkWidth, watermarkHeight, updatePixels);
            }
            Resources.UnloadAsset(watermarkTexture);
        }

        screenshotTexture.Apply();
    }

    private Texture2D CaptureScreen(Camera pCamera, int pWidth, int pHeight)
    {
        Texture2D screenshotTexture = new Texture2D(pWidth, pHeight, TextureFormat.RGB24, false);

        // Renders the camera once into an off-screen target of the requested size with a 24-bit
        // depth buffer, so the capture size need not equal the screen size. ReadPixels copies from
        // the active render texture, and both targets are reset afterwards so the camera draws to
        // the screen again.
        var renderTexture = new RenderTexture(pWidth, pHeight, 24);
        pCamera.targetTexture = renderTexture;
        pCamera.Render();
        RenderTexture.active = renderTexture;
        screenshotTexture.ReadPixels(new Rect(0.0f, 0.0f, pWidth, pHeight), 0, 0);
        pCamera.targetTexture = null;
        RenderTexture.active = null;
        renderTexture.Release();
        Destroy(renderTexture);

        // The watermark resource name is localized. It is stamped only when it fits within half
        // the screenshot's width and height, at the bottom-right corner with a margin of 1/64 of
        // each dimension; texture rows start at the bottom. Example: a 1024x768 screenshot with a
        // 200x100 watermark gives x = 1024 - 200 - 16 = 808 and y = 12.
        var watermarkTexture = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture2D>(Localization.Get(watermarkTextureName));
        if (watermarkTexture != null)
        {
            if ((watermarkTexture.width * 2 <= screenshotTexture.width) && (watermarkTexture.height * 2 <= screenshotTexture.height))
            {
                var watermarkWidth = watermarkTexture.width;
                var watermarkHeight = watermarkTexture.height;

                var watermarkX = screenshotTexture.width - watermarkWidth - screenshotTexture.width / 64;
                var watermarkY = screenshotTexture.height / 64;
                var watermarkPixels = watermarkTexture.GetPixels(0, 0, watermarkWidth, watermarkHeight);
                var updatePixels = screenshotTexture.GetPixels(watermarkX, watermarkY, watermarkWidth, watermarkHeight);
                for (var i = 0; i < updatePixels.Length; i++)
                {
                    // Source-over blend per pixel: each colour channel becomes watermark * a +
                    // screenshot * (1 - a). So a = 0.25, with a watermark red of 1.0 over a
                    // screenshot red of 0.2, gives 0.4.
                    var alpah = watermarkPixels[i].a;
                    var bottomAlpah = 1.0f - alpah;
                    updatePixels[i].r = watermarkPixels[i].r * alpah + updatePixels[i].r * bottomAlpah;
                    updatePixels[i].g = watermarkPixels[i].g * alpah + updatePixels[i].g * bottomAlpah;
                    updatePixels[i].b = watermarkPixels[i].b * alpah + updatePixels[i].b * bottomAlpah;
                    updatePixels[i].a = alpah + updatePixels[i].a * bottomAlpah;
                }
                screenshotTexture.SetPixels(watermarkX, watermarkY, watermarkWidth, watermarkHeight, updatePixels);
            }
            Resources.UnloadAsset(watermarkTexture);
        }

        // Apply uploads the changed pixels so the preview shows the watermark.
        screenshotTexture.Apply();
        return screenshotTexture;
    }

    private void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
    {
    }

    /// <summary>
    /// When set true, the popup's disappearance also saves the file to the photo album.
    /// </summary>
    public bool IsSaveToAlbum
    {
        set
        {
            mNeedSaveToAlbum = value;
        }
        get
        {
            return mNeedSaveToAlbum;
        }
    }

    private void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
    {
        if (IsSaveToAlbum)
        {
            // The save runs as a coroutine on the plugin manager, so it continues after this
            // object is destroyed.
            mPluginManager.StartCoroutine(mPluginManager.PhotoAlbumSaveImage(mMainController.ScreenshotPath));
        }
        mPreviewPopupIsShowing = false;
    }

    private void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
        // Clicks count only while the preview is up and no share is running; each accepted click
        // starts one share coroutine.
        if (!mPreviewPopupIsShowing)
        {
            return;
        }

        if (mContentIsShareing)
        {
            return;
        }

        var spriteIDButton = (GameUISpriteIDButton)pItem;
        StartCoroutine(ShareContentByButton(spriteIDButton.buttonId));
    }

    /// <summary>
    /// Raises the sprite button pressed event.
    /// </summary>
    /// <param name="pItem">Pressed Image Button</param>
    private void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
        // Press visuals are frozen under the same conditions that block clicks.
        if (!mPreviewPopupIsShowing)
        {
            return;
        }

        if (mContentIsShareing)
        {
            return;
        }

        pItem.Pressed = pIsDown;
    }

    private void OnPopupOutsideClicked()
    {
        if (!mPreviewPopupIsShowing)
        {
            return;
        }

        if (mContentIsShareing)
        {
            return;
        }

        // Starts the disappear transition; the popup flag is cleared later by
        // OnPreviewPopupDisappeared, not here.
        mPreviewPopup.Disappear();
        mMainController.MainScreenMask.ColliderEnabled = false;
        mMainController.ScreenFadeMask(Color.clear, 0.3f);
    }

    private IEnumerator ShareContentByButton(GameButtonId pButtonId)
    {
        // Held for the whole share, so input is blocked until it completes. Album saving is not
        // gated, while mail, contest and social shares pass the parental gate first. Share_Btn
        // calls ShareManager without waiting, so the flag clears in the same frame.
        mContentIsShareing = true;

        switch (pButtonId)
        {
            case GameButtonId.Share_PhotoAlbum:
                yield return StartCoroutine(mPluginManager.PhotoAlbumSaveImage(mMainController.ScreenshotPath));
                break;
            case GameButtonId.Share_Mail:
            case GameButtonId.Share_Contest:
            case GameButtonId.Share_Facebook:
            case GameButtonId.Share_SinaWeibo:
                yield return StartCoroutine(VerifyParentalGateAndShareContentByButton(pButtonId));
                break;
        case GameButtonId.Share_Btn:
            TTUSingleton<ShareManager>.Instance.ShareScreenShot(mMainController.ScreenshotPath, "Tallenor Ice Princess", "Tallenor Ice Princess",
                "choose share method");
            break;
            default:
                break;
        }
 
        mContentIsShareing = false;
    }

    private IEnumerator VerifyParentalGateAndShareContentByButton(GameButtonId pButtonId)
    {
        // A failed gate shares nothing. Each body comes from localization, and an empty body is
        // sent empty, without the app link that is otherwise appended. The contest mail goes to a
        // localized address.
        var isVerifyed = !GamePluginManager.ShareManager.IsParentalGateEnabled;
        if (!isVerifyed)
        {
            yield return StartCoroutine(GamePluginManager.ShareManager.ShowParentalGate((pIsverified) => 
                    { 
                        isVerifyed = pIsverified; 
                    }));
        }
        if (isVerifyed)
        {
            string shareContent = null;
            switch (pButtonId)
            {
                case GameButtonId.Share_Mail:
                    shareContent = Localization.Get("txt_share_mail_content");
                    yield return StartCoroutine(mPluginManager.ShareContentByMail(mMainController.ScreenshotPath,
                            Localization.Get("txt_share_mail_title"), string.IsNullOrEmpty(shareContent) ? string.Empty : shareContent + " " + mPluginManager.AppHyperlink + "<br>", true, null));
                    break;
                case GameButtonId.Share_Contest:
                    shareContent = Localization.Get("txt_share_contest_content");
                    yield return StartCoroutine(mPluginManager.ShareContentByMail(mMainController.ScreenshotPath,
                            Localization.Get("txt_share_contest_title"), string.IsNullOrEmpty(shareContent) ? string.Empty : shareContent, true, Localization.Get("txt_share_contest_toaddress")));
                    break;
                case GameButtonId.Share_Facebook:
                    shareContent = Localization.Get("txt_share_facebook_content");
                    yield return StartCoroutine(mPluginManager.ShareContentByFacebook(mMainController.ScreenshotPath,
                            Localization.Get("txt_share_facebook_title"), string.IsNullOrEmpty(shareContent) ? string.Empty : shareContent + " " + mPluginManager.AppLink));
                    break;
                case GameButtonId.Share_SinaWeibo:
                    shareContent = Localization.Get("txt_share_sinaweibo_content");
                    yield return StartCoroutine(mPluginManager.ShareContentBySinaWeibo(mMainController.ScreenshotPath,
                            Localization.Get("txt_share_sinaweibo_title"), string.IsNullOrEmpty(shareContent) ? string.Empty : shareContent + " " + mPluginManager.AppLink));
                    break;
                default:
                    break;
            }
        }
    }

    public void ProcessBackEvent()
    {
        // Back cancels a running share; otherwise it closes the preview as an outside tap does.
        if (mContentIsShareing)
        {
            mPluginManager.ShareContentCancelledByUser();
        }
        else
        {
            OnPopupOutsideClicked();
        }
    }

    IEnumerator SavePhotoTip()
    {
        // After 1.5 s it sets isAppear, which makes the next OnGUI pass clear
        // mPreviewPopupIsShowing.
        yield return new WaitForSeconds(1.5f);

        isAppear = true;

    }
}
