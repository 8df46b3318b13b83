/*
 * Runs the dress-up scene: it walks an ordered list of main dress categories one step at a time,
 * builds the icon items each step offers, shows category buttons and icon buttons, and lets the
 * player tap, drag and pinch the 3D character. Click handlers only stage a change with the dress
 * controller and set mPlayStatus. PlayUpdate then polls each frame until the controller reports
 * the assets ready, applies the change and returns to DressPlay. Panel changes run as a chain:
 * UpdateDressPanel hides the icon panel, its disappear handler may hide the category panel,
 * PlayUpdate rebuilds once both are hidden, and the category panel's appear handler shows the icon
 * panel again. Focus tweening, background-edge clamping and stick appear/disappear coroutines
 * share the content root, the character transform and a few cancel flags.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;
using RenreRia.SceneManagement;

public class GameDressSceneManager : GameSceneManagerBase
{
    /// <summary>
    /// Phases of the per-frame state machine in PlayUpdate. Only DressPlay accepts scene and UI
    /// touches. Each other value means a change is waiting for assets, and PlayUpdate moves back to
    /// DressPlay once that change is applied.
    /// </summary>
    private enum PlayStatus : int
    {
        None = 0,
        DressPrepare = 1,
        DressIconPrepare = 2,
        DressPlay = 3,
        DressSkinSwitch = 4,
    }

    /// <summary>
    /// Stays None until PlayStart selects the first step, and PlayEnd sets it back to None.
    /// </summary>
    private PlayStatus mPlayStatus = PlayStatus.None;

    private GameData mData;

    private TallenorDressController mDressController;

    private TallenorDressAssetManager mDressAssetManager;

    private Transform mCharacterRootTrans;

    private Transform mCharacterTrans;

    private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;

    private GameDressColorController mDressColorController;

    private UITexture mBackground;

    private Transform mBackgroundTrans;

    private UIAtlas mNeedMatchedUIAtlas;

    public GameObject uiCategoryButtonObjectPrefab;

    private TallenorUITransitionPlayer mUiDressCategoryTransition;

    private UIPanel mUiDressCategoryPanel;

    /// <summary>
    /// The category button currently shown as selected. SwitchDressUICategoryStep sets it to null
    /// so that the next category-panel rebuild selects the button whose data matches
    /// mCurrUICategoryData.
    /// </summary>
    private GameUIDressCategoryFrameSpriteButton mCurrSelectedCategoryButton;

    /// <summary>
    /// Set by UpdateDressPanel. When true, hiding the icon panel also hides the category panel, and
    /// PlayUpdate rebuilds the category buttons before showing anything again.
    /// </summary>
    private bool mUICategoryPanelShouldReload = false;

    /// <summary>
    /// Set when a tapped item moves the selection to another category within the same step.
    /// PlayUpdate then only re-highlights the matching category button instead of rebuilding the
    /// panel.
    /// </summary>
    private bool mUICategoryPanelShouldRefresh = false;

    /// <summary>
    /// Local Y of the category panel, captured in InitUI. A rebuild puts the panel back here so the
    /// scroll position starts at the top.
    /// </summary>
    private float mUiDressCategoryPanelOriginPosY;

    public GameObject uiIconItemObjectPrefab;

    public GameObject uiIconClearItemObjectPrefab;

    private TallenorUITransitionPlayer mUiDressIconTransition;

    private UIPanel mUiDressIconPanel;

    private float mUiDressIconPanelOriginPosY;

    /// <summary>
    /// Decided once per drag in the Started phase. True makes horizontal motion rotate the
    /// character; false makes the drag pan the content vertically.
    /// </summary>
    private bool mIsDragRotating = false;

    /// <summary>
    /// World point under the finger when a drag or pinch starts. Its x is pinned to the content
    /// root's x, so panning never moves the content sideways.
    /// </summary>
    private Vector3 mHitPointPos = Vector3.zero;

    /// <summary>
    /// Vector from the content root to mHitPointPos. Subtracting it from the finger's world
    /// position keeps the same part of the content under the finger.
    /// </summary>
    private Vector3 mHitPointOffset = Vector3.zero;

    /// <summary>
    /// Fraction of the background height used as the clamp band. With 0.9, each edge sits at 45% of
    /// the background height above or below its centre.
    /// </summary>
    private float mBackgroundEdgeRatio;

    /// <summary>
    /// Screen Y of the background's upper clamp edge in the initial layout. FitToBackgroundEdges
    /// never lets that edge fall below this value.
    /// </summary>
    private float mBackgroundUpperEdgeScreenPosY;

    /// <summary>
    /// Screen Y of the background's lower clamp edge in the initial layout. FitToBackgroundEdges
    /// never lets that edge rise above this value.
    /// </summary>
    private float mBackgroundLowerEdgeScreenPosY;

	/// <summary>
	/// True while a FocusSceneContent coroutine is moving the content. A new focus waits for this
	/// flag to clear before it starts.
	/// </summary>
	private bool mContentIsFocusing = false;

	/// <summary>
	/// Asks the running FocusSceneContent to stop after its current frame. The coroutine clears
	/// this flag itself when it exits.
	/// </summary>
	private bool mContentFocusForceStop = false;

    private TallenorUITransitionPlayer mSystemMenuContainer;

	/// <summary>
	/// Index into mData.DressCategoryStepOrders. It is -1 before the first step. Moving past either
	/// end of the list leaves the scene.
	/// </summary>
	private int mCurrDressUICategoryStepIndex = -1;

	/// <summary>
	/// Per-step cache of available categories and icon items. It is built lazily by
	/// InitUICategoryStepData and reused when stepping back.
	/// </summary>
	private GameDressUICategoryStepData[] mDressUICategoryStepDatas = null;

	/// <summary>
	/// The UI category whose icons are shown. It drives icon rebuilding, the color slider and auto
	/// focus.
	/// </summary>
	private TallenorUIDressCategoryData mCurrUICategoryData = null;

    public GameObject UnlockEffectObjectPrefab;

    private GameUnlockStyleItemController mUnlockItemController;

    public GameObject StickEffect;

    /// <summary>
    /// Character bone that the stick effect is parented to. It is looked up by name the first time
    /// the stick appears.
    /// </summary>
    private GameObject mStickBone;

    /// <summary>
    /// Particle effect instance attached to mStickBone. It is created once and destroyed when the
    /// stick disappears or the content is cleaned.
    /// </summary>
    private GameObject mStickEffectClone;

    public GameObject dressPoseEffect;

    private WindowAutoYaw mCharacterAutoYaw;


    public string backgroundResourceName = "princess_dress_background";

    public string makeupBackgroundResourceName = "star_dress_up_btn_kind_bg";

    public string needMatchedUIAtlasResourceName = "uiatlas_princess2_dressup";
	
    /// <summary>
    /// The setter caches the scene's character root, the character itself and the character's idle
    /// animation player from the main controller, so later code does not look them up again.
    /// </summary>
    public override ITallenorSceneManagerController MainController
    {
        set
        {
            base.MainController = value;

            if (mGameMainController != null)
            {
                mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
                mCharacterTrans = mGameMainController.SceneCharacterTrans;
                mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
            }
        }
    }

    /// <summary>
    /// Grabs the shared singletons this scene works through. A stick object recorded earlier in
    /// GameData marks the stick as already on, so UpdateIdleAnimation picks the stick pose without
    /// replaying the appear animation.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        mDressController = TallenorDressController.SharedController;
        mDressAssetManager = TallenorDressAssetManager.SharedManager;
        mData = GameData.SharedData;
        mDressColorController = GameDressColorController.SharedController;

        if (mData.mLastStickObj != null)
        {
            mIsStickOn = true;
        }
    }

    /// <summary>
    /// Holds scene initialization back until the dress controller has its basic dress assets ready,
    /// then defers to the base checks.
    /// </summary>
    protected override bool IsSceneReadyForInitialization
    {
        get
        {
            if (!mDressController.AllBasicDressPrepareIsReady)
            {
                return false;
            }

            return base.IsSceneReadyForInitialization;
        }
    }

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();
        // Adds UI, Content and Background to the scene elements this manager owns, on top of
        // whatever the base class set.
        mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content | SceneElementType.Background;
    }

    protected override void InitBackgroundDistance()
    {
        base.InitBackgroundDistance();
        // Brings the background nearer. A base distance of 3 becomes 2.
        mBackgroundDistance /= 1.5f;
    }

    protected override void InitBackground()
    {
        // always call this first
        base.InitBackground();

        // The background is stretched to 1.2 times width and shifted 0.1 to the right. Its UV rect
        // is then normalized to match the new size.
        mBackground = GenerateBackgroundUiTexture(new Vector3(1.2f, 1.0f, 1.0f), 0, null, backgroundResourceName);
        mBackground.transform.localScale = new Vector3 (1.2f, 1.0f, 1.0f);
        TallenorGlobalDefs.NormalizeUITextureUVRect(mBackground, false);
        mBackgroundTrans = mBackground.transform;
        mBackgroundTrans.localPosition = new Vector3(0.1f, 0, 0);

		// The two screen Ys recorded below are the clamp limits for every later move. They are
		// taken here, before any drag or focus changes the layout.
		mBackgroundEdgeRatio = 0.9f;
		// Half the clamp band in local units. For example, a Y scale of 1, a texture height of
		// 1000 and a ratio of 0.9 give 450.
		float deltaY = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2;

		Vector3 posInWorld = mBackgroundTrans.localPosition;
		posInWorld.y += deltaY;
		posInWorld =  mBackgroundRootTrans.TransformPoint(posInWorld);
		mBackgroundUpperEdgeScreenPosY = mMainCamera.WorldToScreenPoint(posInWorld).y;

		posInWorld = mBackgroundTrans.localPosition;
		posInWorld.y -= deltaY;
		posInWorld =  mBackgroundRootTrans.TransformPoint(posInWorld);
		mBackgroundLowerEdgeScreenPosY = mMainCamera.WorldToScreenPoint(posInWorld).y;
    }

    /// <summary>
    /// Destroys the background texture object this scene created before the base cleans its own
    /// background state.
    /// </summary>
    protected override void CleanBackground()
    {
        if (mBackground != null)
        {
            GameObject.Destroy(mBackground.gameObject);
            mBackground = null;
        }

        base.CleanBackground();
    }

    /// <summary>
    /// Shows the character and applies the current style items. The root is placed slightly above
    /// the origin at 0.95 scale, with the character's yaw reset.
    /// </summary>
    protected override void InitContent()
    {
        // always call this first
        base.InitContent();

        mCharacterRootTrans.gameObject.SetActive(true);
        mCharacterTrans.gameObject.SetActive(true);

        mDressController.UpdateStyleItems(true, true, true);
        mDressController.StopCharacterIdleAnimation(false);

        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.transform.localPosition = new Vector3(0.0f, 0.01f, 0.0f);
            mCharacterRootTrans.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
            mCharacterTrans.transform.localEulerAngles = Vector3.zero;

            // Turns off the root's automatic yaw so that MakeCharacterFaceToCamera alone sets the
            // root rotation. That method reads uiCamera and yawAmount from this component, so the
            // root must carry one.
            mCharacterAutoYaw = mCharacterRootTrans.GetComponent<WindowAutoYaw>();
            if (mCharacterAutoYaw != null)
            {
                mCharacterAutoYaw.enabled = false;
            }
            MakeCharacterFaceToCamera();
        }
    }

    /// <summary>
    /// Undoes InitContent in reverse: it stops the idle animation, hides the character, restores
    /// root position and scale, and re-enables auto yaw. It also removes any stick effect left on
    /// the bone.
    /// </summary>
    protected override void CleanContent()
    {
        if (mDressController != null)
        {
            mDressController.StopCharacterIdleAnimation(true);
        }

        if (mCharacterTrans != null)
        {
            mCharacterTrans.gameObject.SetActive(false);
        }

        if (mCharacterRootTrans != null)
        {
            mCharacterRootTrans.gameObject.SetActive(false);

            mCharacterRootTrans.transform.localPosition = Vector3.zero;
            mCharacterRootTrans.transform.localScale = Vector3.one;
        }

        if (mCharacterAutoYaw != null)
        {
            mCharacterAutoYaw.enabled = true;
        }

        if (mStickEffectClone) 
        {
            mStickEffectClone.SetActive(false);
            GameObject.Destroy(mStickEffectClone);
        }

        // always call this at last, after clean self datas
        base.CleanContent();
    }

    /// <summary>
    /// Wires up the scene's UI. It loads the device-matched atlas, finds both panels by tag, hooks
    /// their transitions and buttons, and starts with the color slider hidden.
    /// </summary>
    protected override void InitUI()
    {
        // always call this first
        base.InitUI();

        mUiRootTrans.gameObject.name = "UI Root (2D) - Dress";

        mNeedMatchedUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(needMatchedUIAtlasResourceName);

        // Any sprite under the UI root that has no atlas gets the device-matched one. The search
        // includes inactive sprites.
        UISprite[] uiSprites = mUiRootTrans.GetComponentsInChildren<UISprite>(true);
        if (uiSprites != null && uiSprites.Length > 0)
        {
            foreach (UISprite uiSprite in uiSprites)
            {
                if (uiSprite.atlas == null)
                {
                    uiSprite.atlas = mNeedMatchedUIAtlas;
                }
            }
        }

        GameObject tObjDressCategory = GameObject.FindWithTag("UIPanel_DressCategory");
        mUiDressCategoryPanel = tObjDressCategory.GetComponent<UIPanel>();
        // Captured once here so each rebuild can snap the panel back to its starting scroll
        // position.
        mUiDressCategoryPanelOriginPosY = mUiDressCategoryPanel.transform.localPosition.y;

        mUiDressCategoryTransition = TallenorGlobalDefs.FindInParents<TallenorUITransitionPlayer>(tObjDressCategory);
        mUiDressCategoryTransition.onUIAppeared += OnDressCategoryPanelAppeared;
        mUiDressCategoryTransition.onUIDisappeared += OnDressCategoryPanelDisappeared;

        // The category panel moves content out of its way horizontally only, acting on the content
        // root.
        GameSceneContentAutoEvade uiAutoEvade = mUiDressCategoryTransition.GetComponent<GameSceneContentAutoEvade>();
        if (uiAutoEvade != null)
        {
            uiAutoEvade.evadedHorizontally = true;
            uiAutoEvade.evadedVertically = false;
            uiAutoEvade.EvadedRootTrans = mContentRootTrans;
        }

        GameObject tObjDressIcon = GameObject.FindWithTag("UIPanel_DressIcon");
        mUiDressIconPanel = tObjDressIcon.GetComponentInChildren<UIPanel>();
        // Stored for the same reason as the category panel origin. SwitchUiDressIconButtons
        // restores it on every rebuild.
        mUiDressIconPanelOriginPosY = mUiDressIconPanel.transform.localPosition.y;

        mUiDressIconTransition = tObjDressIcon.GetComponent<TallenorUITransitionPlayer>();
        mUiDressIconTransition.onUIAppeared += OnDressIconPanelAppeared;
        mUiDressIconTransition.onUIDisappeared += OnDressIconPanelDisappeared;
        // The icon panel uses its own slide-in and slide-out coroutines (DressIconPanelAppear and
        // DressIconPanelDisappear) instead of the player's default motion.
        mUiDressIconTransition.appearCoroutneFunc = DressIconPanelAppear;
        mUiDressIconTransition.disappearCoroutneFunc = DressIconPanelDisappear;

        // The button click sound follows the music setting, read once here for all the static
        // buttons.
        bool tMusicIsOn = mMainController.MusicIsOn;

        GameUISpriteIDButton[] uiSpriteIdButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton uiSpriteIdButton in uiSpriteIdButtons)
        {
            uiSpriteIdButton.onWidgetClicked += OnSpriteButtonClicked;
            uiSpriteIdButton.onWidgetPressed += OnSpriteButtonPressed;

            UIPlaySound uiPlaySound = uiSpriteIdButton.GetComponent<UIPlaySound>();
            if (uiPlaySound != null)
            {
                uiPlaySound.enabled = tMusicIsOn;
            }
        }

        GameUISwitchSpriteIDButton[] uiSwitchSpriteIdButtons = mUiRootTrans.GetComponentsInChildren<GameUISwitchSpriteIDButton>();
        foreach (GameUISwitchSpriteIDButton uiSwitchSpriteButtonIndicator in uiSwitchSpriteIdButtons)
        {
            uiSwitchSpriteButtonIndicator.onWidgetClicked += OnSwitchSpriteButtonClicked;
            uiSwitchSpriteButtonIndicator.onWidgetPressed += OnSwitchSpriteButtonPressed;

            UIPlaySound uiPlaySound = uiSwitchSpriteButtonIndicator.GetComponent<UIPlaySound>();
            if (uiPlaySound != null)
            {
                uiPlaySound.enabled = tMusicIsOn;
            }
        }

        // Locked icons are handed to this component when the player picks the free-unlock path.
        mUnlockItemController = GetComponent<GameUnlockStyleItemController>();

        mDressColorController.Init();
        DisableDressColorSlider();
    }

    /// <summary>
    /// Passing a null category empties the icon grid without adding buttons. The category rebuild
    /// only destroys buttons when the step index is out of range, and PlayEnd sets it to -1.
    /// </summary>
    protected override void CleanUI()
    {
        if (mUiDressIconPanel != null)
        {
            SwitchUiDressIconButtons(mUiDressIconPanel, null);
            mUiDressIconPanel = null;
        }

        if (mUiDressCategoryPanel != null)
        {
            SwitchDressUiCategoryButtons(mUiDressCategoryPanel);
            mUiDressCategoryPanel = null;
        }

        // always call this at last, after clean self datas
        base.CleanUI();
    }

    /// <summary>
    /// The scene may exit only once both dress panels have finished hiding. PlayEnd starts that
    /// hiding through UpdateDressPanel(true).
    /// </summary>
    protected override bool IsSceneReadyForExit
    {
        get
        {
            if (!base.IsSceneReadyForExit)
            {
                return false;
            }

            return mUiDressIconTransition.IsHided && mUiDressCategoryTransition.IsHided;
        }
    }

    protected override void ProcessWhenSceneInited()
    {
        base.ProcessWhenSceneInited();
    }

    public override void SwitchSceneSound(bool pEnabled)
    {
        base.SwitchSceneSound(pEnabled);
    }

    /// <summary>
    /// Starts the dress-up background music. Resetting the step index to -1 and stepping forward
    /// makes step 0, or the first non-empty step, the opening step.
    /// </summary>
    protected override void PlayStart()
    {
        // always call this first
        base.PlayStart();

        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.DressUpScene), true);

        // dress up category panel
        mCurrDressUICategoryStepIndex = -1;
        SwitchDressUICategoryStep(true);
    }

    protected override void PlayUpdate()
    {
        // Each preparing state returns early, without changing state, until its assets are ready.
        // The state machine simply retries on the next frame.
        switch (mPlayStatus)
        {
            case PlayStatus.DressPlay:
                {
                    // The content root moves when dragged or pinched, so its viewport X changes.
                    // Re-facing the camera every frame keeps the yaw matched to where the
                    // character stands on screen.
                    MakeCharacterFaceToCamera();
                }
                break;

            case PlayStatus.DressIconPrepare:
                {
                    // Waits for the icon atlases of the chosen category. It also waits for the
                    // category panel to be hidden if a reload is pending, and for the icon panel
                    // to be hidden, so nothing is rebuilt while it is visible.
                    if (!mDressController.UiCategoryIconUiAtlasesIsReady(mCurrUICategoryData))
                    {
                        return;
                    }

                    if (mUICategoryPanelShouldReload && !mUiDressCategoryTransition.IsHided)
                    {
                        return;
                    }

                    if (!mUiDressIconTransition.IsHided)
                    {
                        return;
                    }

                    SwitchUiDressIconButtons(mUiDressIconPanel, mCurrUICategoryData);

                    // On reload, the category buttons are rebuilt and the category panel appears.
                    // Its appear handler then brings in the icon panel. Otherwise the icon panel
                    // is shown directly, after re-highlighting the category button if a refresh
                    // was requested.
                    if (mUICategoryPanelShouldReload)
                    {
                        SwitchDressUiCategoryButtons(mUiDressCategoryPanel);
                        mUiDressCategoryTransition.Appear();
                        mUICategoryPanelShouldReload = false;
                        mUICategoryPanelShouldRefresh = false;
                    }
                    else
                    {
                        if (mUICategoryPanelShouldRefresh)
                        {
                            RefreshCategoryItems();
                            mUICategoryPanelShouldRefresh = false;
                        }
                        mUiDressIconTransition.Appear();
                    }

                    // Returns to DressPlay in the same frame the panels start appearing, after
                    // updating the slider and focusing on the category.
                    EnableDressColorSlider();
                    AutoFocusSceneContent();
                    ResumeDressPlayStatus();
                }
                break;

            case PlayStatus.DressPrepare:
                {
                    // Waits until every style item staged for adding is loaded. The staged
                    // additions and removals are then applied.
                    if (!mDressController.AllWillAddedStyleItemsIsReady)
                    {
                        return;
                    }

                    mDressController.UpdateStyleItems(true, false, true);
                    mGameMainController.RequestCleanAssets();

                    // Records the scene object named after the dressed stick's asset.
                    // UpdateIdleAnimation picks the pose set from whether this is null.
                    mData.mLastStickObj = GameObject.Find(getPlayingStickAssetName());

                    EnableDressColorSlider();
                    UpdateIdleAnimation();
                    AutoFocusSceneContent();
                    ResumeDressPlayStatus();
                }
                break;

            case PlayStatus.DressSkinSwitch:
                {
                    // Same pattern for a skin change: wait for the skin assets, apply them, then
                    // release unused assets.
                    if (!mDressController.AllWillSwitchSkinItemsIsReady)
                    {
                        return;
                    }

                    mDressController.UpdateDressSkin();
                    mGameMainController.RequestCleanAssets();
                    EnableDressColorSlider();
                    ResumeDressPlayStatus();
                }
                break;
        }
    }

    /// <summary>
    /// Clears the step and category and stops the state machine. It starts hiding both panels
    /// (reload is requested, so the category panel follows the icon panel) and stores the
    /// popularity value for the current outfit.
    /// </summary>
    protected override void PlayEnd()
    {
        mCurrDressUICategoryStepIndex = -1;
        mCurrUICategoryData = null;
        mPlayStatus = PlayStatus.None;
        UpdateDressPanel(true);

        UpdatePopularValue();

        // always call this at last
        base.PlayEnd();
    }

    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();
        // Adds tap, drag and pinch to the gestures this scene accepts.
        mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch;
    }

    /// <summary>
    /// Scene gestures are blocked outside DressPlay, while a store product query runs, and while
    /// the color slider holds the touch.
    /// </summary>
    protected override bool AllowSceneTouch
    {
        get
        {
            if (mPlayStatus != PlayStatus.DressPlay || mStoreProductInfoIsProcessing)
            {
                return false;
            }

            if (mDressColorController.IsSlideringBlock)
            {
                return false;
            }

            return base.AllowSceneTouch;
        }
    }

    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        if (base.ProcessSceneTapAfterBase(pTapGesture))
        {
            return true;
        }

        // Saves the content root's scale and puts it back straight away.
        Vector3 tTempContentRootTransScale = mContentRootTrans.localScale;
        mContentRootTrans.localScale = Vector3.one;
        List<MeshCollider> tContentColliders = new List<MeshCollider>();
        mContentRootTrans.localScale = tTempContentRootTransScale;

        // The character's capsule collider is switched off during the pick, so the ray reaches the
        // individual dress objects instead of the character's bounding capsule. Its previous
        // enabled state is restored right after.
        CapsuleCollider tCharacterCollider = mCharacterRootTrans.gameObject.GetComponent<CapsuleCollider>();
        bool tCharacterColliderWasEnabled = tCharacterCollider.enabled;
        tCharacterCollider.enabled = false;
        GameObject tObj = TallenorGlobalDefs.PickObject(mMainCamera, pTapGesture.Position, mMainCamera.cullingMask);
        tCharacterCollider.enabled = tCharacterColliderWasEnabled;
        foreach (MeshCollider tCollider in tContentColliders)
        {
            GameObject.Destroy(tCollider);
        }

        if (tObj != null)
        {
            Debug.Log("Tapped Object : " + tObj.name);
            // Tapping the background root refocuses to the default view: zero position, unit
            // scale, angle 0 and an automatic duration.
            if (tObj.transform != mMainController.SceneBackgroundRootTrans)
            {
                TallenorDressStyleCategoryItemData tItemData = mDressController.GetDressStyleCategoryItemData(tObj);
                if (tItemData != null)
                {
                    // A tap on the item already bound to the color slider changes nothing. Any
                    // other dress item hides the slider, jumps the panels to that item's category
                    // and plays the tap effect.
                    if (mDressColorController.ItemData != tItemData)
                    {
                        DisableDressColorSlider();
                        SelectDressIconCategoryItemIcon(tItemData);
                        mDressController.ShowTappedDressEffect(tItemData);
                    }
                }
                else
                {
                    Debug.LogWarning("Get Tap Object CategoryItemData failed.");
                }
            }
            else
            {
                StartCoroutine(FocusSceneContent(Vector3.zero, Vector3.one, 0.0f, -1.0f));
            }
        }

        // Returns true even when nothing was hit, so a tap on this scene is never passed on.
        return true;
    }

    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        if (base.ProcessSceneDragAfterBase(pDragGesture))
        {
            return true;
        }

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
            {
                // A new drag cancels any running focus tween, so the finger takes over at once.
                if (mContentIsFocusing)
                {
                    mContentFocusForceStop = true;
                }

                // The first movement decides the drag type for the whole gesture. A delta of (5,
                // 2) rotates; a delta of (1, 4) pans vertically.
                mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);

                if (!mIsDragRotating)
                {
                    mHitPointPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mContentRootTrans.position.z);
					mHitPointPos.x = mContentRootTrans.position.x;
					mHitPointOffset = mHitPointPos - mContentRootTrans.position;
                }
            }
            break;

            case ContinuousGesturePhase.Updated:
            {
                if (mIsDragRotating)
                {
                    // Rotates the character about its own Y axis by half the horizontal pixel
                    // delta, negated. A 20 pixel move to the left turns it 10 degrees.
                    mCharacterTrans.Rotate(0.0f, -pDragGesture.DeltaMove.x / 2.0f, 0.0f);
                }
                else
                {
					// The finger's world position at the stored depth, minus the stored offset,
					// gives the new root position. X stays fixed, and the result is then clamped
					// to the background edges.
					Vector3 tContentPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mHitPointPos.z) - mHitPointOffset;
					tContentPos.x = mContentRootTrans.position.x;
					mContentRootTrans.position = tContentPos;

					FitToBackgroundEdges();
                }
            }
            break;

            case ContinuousGesturePhase.Ended:
            {
                // Reports the drag as used to the main controller's gesture prompt for this scene.
                mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
            }
            break;
        }
        return true;
    }

    protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
    {
        if (base.ProcessScenePinchAfterBase(pPinchGesture))
        {
            return true;
        }

        switch (pPinchGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
            {
                if (mContentIsFocusing)
                {
                    mContentFocusForceStop = true;
                }

                mHitPointPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pPinchGesture.Position, mContentRootTrans.position.z);
				mHitPointPos.x = mContentRootTrans.position.x;
				mHitPointOffset = mHitPointPos - mContentRootTrans.position;
            }
            break;

            case ContinuousGesturePhase.Updated:
            {
				// Each pinch delta unit changes the scale by 0.8%, clamped between 1 and the
				// controller's maximum. From 1.5 with a delta of 25 the new scale is 1.5 × 1.2 =
				// 1.8.
				float tScaleRatio = Mathf.Clamp(mContentRootTrans.localScale.x * (1 + pPinchGesture.Delta * 0.008f), 1, mGameMainController.SceneContentScaleMaxRatio);

				// Scales the offset by new over old scale (1.8 / 1.5 = 1.2 in the example), so the
				// point under the pinch centre stays under it while zooming.
				mHitPointOffset *= tScaleRatio / mContentRootTrans.localScale.x;

                mContentRootTrans.localScale = Vector3.one * tScaleRatio;
                // When the scale is back at exactly 1, the root snaps to its original position,
                // keeping only the current X, instead of following the pinch point.
                if (mContentRootTrans.localScale == Vector3.one)
                {
					Vector3 tPos = mContentRootOriginPos;
					tPos.x = mContentRootTrans.position.x;
					mContentRootTrans.position = tPos;
                }
                else
                {  
					mContentRootTrans.position = mHitPointPos - mHitPointOffset;

					FitToBackgroundEdges();
                }
            }
            break;

            case ContinuousGesturePhase.Ended:
            {
                mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Pinch);
            }
            break;
        }
        return true;
    }

    /// <summary>
    /// Panel buttons respond only in DressPlay, which keeps them locked while a change is being
    /// prepared.
    /// </summary>
    protected override bool AllowUITouch
    {
        get
        {
            if (mPlayStatus != PlayStatus.DressPlay)
            {
                return false;
            }

            return base.AllowUITouch;
        }
    }

    protected void onMakeUpBGPanelAppeared(TallenorUITransitionPlayer pPanel)
    {

    }

    protected void onMakeUpBGPanelDisappeared(TallenorUITransitionPlayer pPanel)
    {

    }

    /// <summary>
    /// Second half of the reload chain: once the category panel has appeared, the icon panel
    /// follows if it is hidden.
    /// </summary>
    protected void OnDressCategoryPanelAppeared(TallenorUITransitionPlayer pPanel)
    {
        if (mUiDressIconTransition.IsHided)
        {
            mUiDressIconTransition.Appear();
        }
    }

    protected void OnDressCategoryPanelDisappeared(TallenorUITransitionPlayer pPanel)
    {

    }

    /// <summary>
    /// Ignores clicks outside DressPlay, clicks while the category panel is still moving, and
    /// repeat clicks on the selected button. Otherwise it selects the category, hides only the icon
    /// panel and lets PlayUpdate rebuild it.
    /// </summary>
    protected void OnDressCategoryButtonClicked(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem)
    {
        if (!AllowUITouch)
        {
            return;
        }

        if (!mUiDressCategoryTransition.IsShowed)
        {
            return;
        }

        if (pItem == mCurrSelectedCategoryButton)
        {
            return;
        }

        SwitchUICategoryButton((GameUIDressCategoryFrameSpriteButton)pItem);
        UpdateDressPanel(false);
        mPlayStatus = PlayStatus.DressIconPrepare;
    }

    protected void OnDressCategoryButtonPressed(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem, bool pIsDown)
    {

    }

    protected void OnDressIconPanelAppeared(TallenorUITransitionPlayer pPanel)
    {

    }

    /// <summary>
    /// When a reload is pending, the icon panel's disappearance also sends the category panel away.
    /// PlayUpdate waits for both before rebuilding.
    /// </summary>
    protected void OnDressIconPanelDisappeared(TallenorUITransitionPlayer pPanel)
    {
        if (mUICategoryPanelShouldReload)
        {
            mUiDressCategoryTransition.Disappear();
        }
    }

    /// <summary>
    /// A locked icon never dresses anything. It opens the free reward unlock when that option is
    /// shown on the button, and the store otherwise.
    /// </summary>
    protected void OnDressIconItemClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
        if (!AllowUITouch)
        {
            return;
        }

        if (!mUiDressIconTransition.IsShowed)
        {
            return;
        }

        GameUIDressIconSpriteButton tSelectedIconButton = (GameUIDressIconSpriteButton)pItem;
        if (tSelectedIconButton.Locked)
        {
            if (tSelectedIconButton.IsGetFreeShowed)
            {
                mUnlockItemController.ShowRewardAdsUnlockItem(tSelectedIconButton, UnlockEffectObjectPrefab);
            }
            else
            {
                StartCoroutine(UpdateProductInfosAndEnterStore(null));
            }
            return;
        }

        if (tSelectedIconButton.ItemData is TallenorDressStyleCategoryItemData)
        {
            TallenorDressStyleCategoryItemData tStyleItemData = (TallenorDressStyleCategoryItemData)tSelectedIconButton.ItemData;
            // Buttons of items that were unlocked when built carry a leading underscore in their
            // name (see SwitchUiDressIconButtons). Stripping it gives the style item node name the
            // controller uses.
            string tStyleItemNodeName = tSelectedIconButton.name;
            if (tStyleItemNodeName.StartsWith("_"))
            {
                tStyleItemNodeName = tStyleItemNodeName.Remove(0, 1);
            }
            // The click toggles the item. A dressed item is staged for removal. An undressed one
            // loses its new-unlock mark and is staged for adding. Either way its color is reset.
            if (mDressController.StyleItemIsDressed(tStyleItemNodeName))
            {
                mDressController.PrepareRemoveStyleItem(tStyleItemNodeName, tStyleItemData);
            }
            else
            {
                mDressAssetManager.DressStylePackCancelNewUnlockFlag((TallenorDressStylePackInfo)tStyleItemData.linkedIconPackBundleData.IconPackInfo, tStyleItemData.StyleItemInfo.id);
                tSelectedIconButton.IsNew = false;
                mDressController.PrepareAddStyleItem(tStyleItemNodeName, tStyleItemData);
            }
            mDressColorController.ResetStyleItemColor(tStyleItemNodeName);

            // Removing the stick that is currently worn first plays the disappear animation. That
            // coroutine sets DressPrepare when it finishes, which applies the removal. Any other
            // change goes straight to DressPrepare.
            if(tStyleItemData.linkedModelItemInfo.assetName == getPlayingStickAssetName())
            {
                StartCoroutine(stickDisappearPlaying());
            }
            else
            {
                mPlayStatus = PlayStatus.DressPrepare;
            }
        }
        else if (tSelectedIconButton.ItemData is TallenorDressSkinCategoryItemData)
        {
            TallenorDressSkinCategoryItemData tSkinItemData = (TallenorDressSkinCategoryItemData)tSelectedIconButton.ItemData;
            // Clicking the skin already worn does nothing. Another skin is staged and PlayUpdate
            // switches it in the DressSkinSwitch state.
            if (mDressController.StyleItemIsSkinned(tSkinItemData.SkinItemInfo.name))
            {
                return;
            }

            mDressController.PrepareSwitchSkin(tSkinItemData);
            mPlayStatus = PlayStatus.DressSkinSwitch;
        }
    }

    /// <summary>
    /// Plays the stick appear animation to its end and then lets PlayUpdate apply staged dress
    /// changes.
    /// </summary>
    private IEnumerator OnClickstroke()
    {
        yield return StartCoroutine(stickAppearPlaying());
        mPlayStatus = PlayStatus.DressPrepare;
    }

    /// <summary>
    /// Only mirrors press state onto the icon button's look, under the same touch and panel checks
    /// as a click.
    /// </summary>
    protected void OnDressIconItemPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
        if (!AllowUITouch)
        {
            return;
        }

        if (!mUiDressIconTransition.IsShowed)
        {
            return;
        }

        if (pItem is GameUIDressIconSpriteButton)
        {
            GameUIDressIconSpriteButton tIconButton = (GameUIDressIconSpriteButton)pItem;
            tIconButton.Pressed = pIsDown;
        }
    }

    protected void OnDressIconClearItemPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
        if (!AllowUITouch)
        {
            return;
        }

        if (!mUiDressIconTransition.IsShowed)
        {
            return;
        }

        if (pItem is GameUIDressIconSpriteButton)
        {
            GameUIDressIconSpriteButton tIconButton = (GameUIDressIconSpriteButton)pItem;
            tIconButton.Pressed = pIsDown;
        }
    }

    /// <summary>
    /// Stages removal of every item in the shown UI category. DressPrepare then applies it.
    /// </summary>
    protected void OnDressIconClearItemClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
        if (!AllowUITouch)
        {
            return;
        }

        if (!mUiDressIconTransition.IsShowed)
        {
            return;
        }

        mDressController.PrepareRemoveStyleItemsByUICategory(mCurrUICategoryData);
        mPlayStatus = PlayStatus.DressPrepare;
    }

    /// <summary>
    /// Back and Next move one dress step. Any other button id is handed to the base class, and its
    /// result is returned.
    /// </summary>
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool tSuccess = true;
        switch (pButton.ButtonId)
        {
            case GameButtonId.Common_Back:
            {
                SwitchDressUICategoryStep(false);
            }
            break;

            case GameButtonId.Common_Next:
            {
                SwitchDressUICategoryStep(true);
            }
            break;

            default:
            {
                tSuccess = false;
            }
            break;
        }

        if (!tSuccess)
        {
            tSuccess = base.ProcessButtonClick(pButton);
        }
        return tSuccess;
    }

    /// <summary>
    /// The base class gets the back event first. Otherwise it is consumed only in DressPlay, where
    /// it steps back like the Back button.
    /// </summary>
    public override bool ProcessBackEvent()
    {
        if (base.ProcessBackEvent())
        {
            return true;
        }

        if (mPlayStatus != PlayStatus.DressPlay)
        {
            return false;
        }

        SwitchDressUICategoryStep(false);
        return true;
    }

    /// <summary>
    /// Builds the step data for mCurrDressUICategoryStepIndex from the configured sub-categories
    /// and stores it in the cache. Steps with nothing to show are skipped by advancing the index
    /// and recursing. For example, with 3 steps where steps 1 and 2 are empty, building step 1 ends
    /// with the index at 3. The guard then stops the recursion, and the caller leaves the scene.
    /// </summary>
    private void InitUICategoryStepData()
    {
        if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length)
        {
            return;
        }
        if (mDressUICategoryStepDatas == null)
        {
            // The cache is sized to the number of steps on first use and kept for the scene's
            // lifetime.
            mDressUICategoryStepDatas = new GameDressUICategoryStepData[mData.DressCategoryStepOrders.Length];
        }
        GameDressUICategoryStepData tStepData = new GameDressUICategoryStepData();

        // Each step starts from the slots dressed in the previous step. Those are passed to the
        // compatibility checks below. Step 0 starts empty.
        if (mCurrDressUICategoryStepIndex > 0)
        {
            tStepData.AddDressedSlotInfo(mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex - 1].DressedSlotInfo);
        }


        Dictionary<GameDressSubCategory, string> tStepOrders = mData.DressUISubCategoryInfos(mData.DressCategoryStepOrders[mCurrDressUICategoryStepIndex]);
        foreach (string tStepOrder in tStepOrders.Values)
        {
            TallenorUIDressCategoryData tUICategoryData = mDressAssetManager.DressUICategoryData(tStepOrder);
            if (tUICategoryData == null || !tUICategoryData.ShouldShowInPanel)
            {
                continue;
            }
            List<TallenorDressCategoryItemPackData> tUICategoryPackDatas = tUICategoryData.CategoryItemPackDatas;
            if (tUICategoryPackDatas == null || tUICategoryPackDatas.Count <= 0)
            {
                continue;
            }

            List<TallenorDressIconCategoryItemData> tAddedIconItemDatas = new List<TallenorDressIconCategoryItemData>();

            foreach (TallenorDressCategoryItemPackData tUICategoryPackData in tUICategoryPackDatas)
            {
                if (!tStepData.IsCompatibleWithCategoryData(tUICategoryPackData))
                {
                    continue;
                }
                Dictionary<string, TallenorDressIconCategoryItemData> tUICategoryItemDatas = tUICategoryPackData.ItemDatas;
                foreach (TallenorDressIconCategoryItemData tUICategoryItemData in tUICategoryItemDatas.Values)
                {
                    // Items without an icon, or without an icon entry in a UI atlas, cannot be
                    // shown and are left out. So are incompatible items and style items whose
                    // model pack is hidden.
                    if (string.IsNullOrEmpty(tUICategoryItemData.itemInfo.icon) || string.IsNullOrEmpty(tUICategoryItemData.itemInfo.iconInUiAtlas))
                    {
                        continue;
                    }
                    if (!tStepData.IsCompatibleWithIconItemData(tUICategoryItemData))
                    {
                        continue;
                    }
                    if (tUICategoryItemData is TallenorDressStyleCategoryItemData && mDressAssetManager.DressModelPackIsHidden(((TallenorDressStyleCategoryItemData)tUICategoryItemData).StyleItemInfo.modelPack))
                    {
                        continue;
                    }
                    tAddedIconItemDatas.Add(tUICategoryItemData);
                }
                tStepData.AddAvailableIconItemDatas(tUICategoryData, tAddedIconItemDatas);
            }
        }
        mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex] = tStepData;

        if (!tStepData.HasAvailableIconItemData)
        {
            mCurrDressUICategoryStepIndex++;
            InitUICategoryStepData();
        }
    }

    /// <summary>
    /// Destroys every category button and, when the step index is valid, creates one button per
    /// available category of the step. The button matching mCurrUICategoryData is selected. Buttons
    /// are deactivated before Destroy because Destroy only takes effect at the end of the frame.
    /// </summary>
    private void SwitchDressUiCategoryButtons(UIPanel pUIPanel)
    {
        UIGrid tUiGrid = pUIPanel.GetComponentInChildren<UIGrid>();

        GameUIDressCategoryFrameSpriteButton[] currSetUpSpriteButtons = tUiGrid.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
        foreach (GameUIDressCategoryFrameSpriteButton currSetUpSpriteButtonIndicator in currSetUpSpriteButtons)
        {
            currSetUpSpriteButtonIndicator.gameObject.SetActive(false);
            GameObject.Destroy(currSetUpSpriteButtonIndicator.gameObject);
        }

        if (mCurrDressUICategoryStepIndex >= 0 && mCurrDressUICategoryStepIndex < mData.DressCategoryStepOrders.Length)
        {
            bool tMusicIsOn = mMainController.MusicIsOn;

            List<TallenorUIDressCategoryData> tAvailableStepCategoryDatas = mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].AvailableUICategoryDatas;
            foreach (TallenorUIDressCategoryData tUICategoryData in tAvailableStepCategoryDatas)
            {
                GameObject uiCurrSetUpButton = TallenorGlobalDefs.AddChild(tUiGrid.gameObject, uiCategoryButtonObjectPrefab);
                if (uiCurrSetUpButton == null)
                {
                    continue;
                }

                GameUIDressCategoryFrameSpriteButton currSetUpSpriteButton = uiCurrSetUpButton.GetComponent<GameUIDressCategoryFrameSpriteButton>();
                currSetUpSpriteButton.onWidgetClicked += OnDressCategoryButtonClicked;
                currSetUpSpriteButton.onWidgetPressed += OnDressCategoryButtonPressed;
                currSetUpSpriteButton.ItemUiAtlas = mNeedMatchedUIAtlas;
                currSetUpSpriteButton.ItemData = tUICategoryData;

                UIPlaySound uiCurrSetUpButtonPlaySound = currSetUpSpriteButton.GetComponent<UIPlaySound>();
                if (uiCurrSetUpButtonPlaySound != null)
                {
                    uiCurrSetUpButtonPlaySound.enabled = tMusicIsOn;
                }

                if (mCurrUICategoryData == tUICategoryData)
                {
                    SwitchUICategoryButton(currSetUpSpriteButton);
                }
            }

            // Resets the scroll to the top by restoring the panel's original Y and zeroing the
            // clip offset, then asks the grid to lay out the new buttons.
            Vector3 tPanelPos = pUIPanel.transform.localPosition;
            tPanelPos.y = mUiDressCategoryPanelOriginPosY;
            pUIPanel.transform.localPosition = tPanelPos;
            pUIPanel.clipOffset = Vector2.zero;

            tUiGrid.repositionNow = true;
        }
    }

    /// <summary>
    /// Rebuilds the icon grid for a category. Passing null only tears it down. The icon pack data
    /// of the old buttons is collected first and cleaned after the rebuild.
    /// </summary>
    private void SwitchUiDressIconButtons(UIPanel pUIPanel, TallenorUIDressCategoryData pUICategoryData)
    {
        UIGrid tUiGrid = pUIPanel.GetComponentInChildren<UIGrid>();

        List<TallenorAssetBundleRefData> tIconPackBundleDatas = new List<TallenorAssetBundleRefData>();
        GameUIDressIconSpriteButton[] tCurrIconButtons = tUiGrid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
        foreach (GameUIDressIconSpriteButton tCurrIconButton in tCurrIconButtons)
        {
            // The old button's item data is cleared before the button is destroyed, and its pack
            // bundle is remembered for the cleanup at the end.
            if (tCurrIconButton.ItemData != null && tCurrIconButton.ItemData.linkedIconPackBundleData != null)
            {
                tIconPackBundleDatas.Add(tCurrIconButton.ItemData.linkedIconPackBundleData);
                tCurrIconButton.ItemData = null;
            }

            tCurrIconButton.gameObject.SetActive(false);
            GameObject.Destroy(tCurrIconButton.gameObject);
        }

        if (pUICategoryData != null)
        {
            bool tMusicIsOn = mMainController.MusicIsOn;

            // Categories that allow clearing get an extra clear button named "__Clear". Alphabetic
            // grid sorting orders it by that name among the item buttons.
            if (mData.DressUICategoryAllowCleaned(pUICategoryData.Name))
            {
                GameObject tClearIconButtonObj = TallenorGlobalDefs.AddChild(tUiGrid.gameObject, uiIconClearItemObjectPrefab);
                tClearIconButtonObj.name = "__Clear";
                GameUIDressIconSpriteButton tClearIconButton = tClearIconButtonObj.GetComponent<GameUIDressIconSpriteButton>();
                Vector3 pos = tClearIconButtonObj.transform.position;
                pos.y = 75;
                tClearIconButton.onWidgetClicked += OnDressIconClearItemClicked;
                tClearIconButton.onWidgetPressed += OnDressIconClearItemPressed;
                UIPlaySound uiPlaySound = tClearIconButton.GetComponent<UIPlaySound>();
                if (uiPlaySound != null)
                {
                    uiPlaySound.enabled = tMusicIsOn;
                }
                UISprite clearIconSptite = tClearIconButtonObj.GetComponent<UISprite>();
                clearIconSptite.autoResizeBoxCollider = true;
            }

            List<TallenorDressIconCategoryItemData> tCurrIconItems = mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].GetAvailableIconItemDatas(pUICategoryData);
            foreach (TallenorDressIconCategoryItemData tCurrIconItemData in tCurrIconItems)
            {
                GameObject uiCurrIconButton = TallenorGlobalDefs.AddChild(tUiGrid.gameObject, uiIconItemObjectPrefab);
                if (uiCurrIconButton == null)
                {
                    continue;
                }

                GameUIDressIconSpriteButton currIconSpriteButton = uiCurrIconButton.GetComponent<GameUIDressIconSpriteButton>();
                currIconSpriteButton.onWidgetClicked += OnDressIconItemClicked;
                currIconSpriteButton.onWidgetPressed += OnDressIconItemPressed;
                currIconSpriteButton.ItemData = tCurrIconItemData;
                // An underscore prefix is added when Locked is false at this point. The name is
                // both the grid's sort key and, once stripped, the item name used by
                // OnDressIconItemClicked.
                currIconSpriteButton.name = (currIconSpriteButton.Locked ? string.Empty : "_") + tCurrIconItemData.itemInfo.name;
                if (tCurrIconItemData is TallenorDressStyleCategoryItemData)
                {
                    TallenorDressStyleCategoryItemData tCurrStyleItemData = (TallenorDressStyleCategoryItemData)tCurrIconItemData;
                    TallenorDressStyleItemInfo tCurrStyleItemInfo = ((TallenorDressStyleCategoryItemData)tCurrIconItemData).StyleItemInfo;

                    currIconSpriteButton.Selected = mDressController.StyleItemIsDressed(tCurrIconItemData.itemInfo.name);
                    // A style icon is locked when its model pack is locked and the item was not
                    // unlocked by a reward. It shows as new only when it is unlocked and its pack
                    // still flags it as newly unlocked.
                    currIconSpriteButton.Locked = mDressAssetManager.DressModelPackIsLocked(tCurrStyleItemInfo.modelPack) && !mDressController.DressItemIsRewardUnlocked(tCurrStyleItemData.StyleItemInfo.modelItem);
                    currIconSpriteButton.IsNew = !currIconSpriteButton.Locked && mDressAssetManager.DressStylePackIsItemNewUnlocked((TallenorDressStylePackInfo)tCurrStyleItemData.linkedIconPackBundleData.IconPackInfo, tCurrStyleItemInfo.id);
                }
                else if (tCurrIconItemData is TallenorDressSkinCategoryItemData)
                {
                    currIconSpriteButton.Selected = mDressController.StyleItemIsSkinned(tCurrIconItemData.itemInfo.name);
                }

                UIPlaySound uiCurrIconButtonPlaySound = currIconSpriteButton.GetComponent<UIPlaySound>();
                if (uiCurrIconButtonPlaySound != null)
                {
                    uiCurrIconButtonPlaySound.enabled = tMusicIsOn;
                }

                UISprite currIconSpriteComponent = uiCurrIconButton.GetComponent<UISprite>();
                currIconSpriteComponent.autoResizeBoxCollider = true;
            }


            tUiGrid.sorting = UIGrid.Sorting.Alphabetic;
            tUiGrid.repositionNow = true;

            Vector3 tPanelPos = pUIPanel.transform.localPosition;
            tPanelPos.y = mUiDressIconPanelOriginPosY;
            pUIPanel.transform.localPosition = tPanelPos;
            pUIPanel.clipOffset = Vector2.zero;

            if (pUICategoryData.IsNew)
            {
                // Ceiling division for the number of grid rows. For example, 7 items at 4 per line
                // give (7 + 3) / 4 = 2 rows.
                int tRowCount = (tCurrIconItems.Count + tUiGrid.maxPerLine - 1) / tUiGrid.maxPerLine;
                // With 2 rows and a cell height of 100 this gives 2 × 100 × 2 = 400. The panel is
                // moved up and the clip offset down by the same amount, which shifts the visible
                // content for a category marked new.
                float tDeltaY = tRowCount * tUiGrid.cellHeight * tRowCount;
                pUIPanel.transform.localPosition += new Vector3(0, tDeltaY, 0);
                pUIPanel.clipOffset -= new Vector2(0, tDeltaY);
            }
        }

        // Releases data no longer used by the icon packs of the old buttons. It then cleans unused
        // UI atlases and requests an asset cleanup. All of this runs after the new buttons are
        // assigned.
        foreach (TallenorAssetBundleRefData tIconPackBundleData in tIconPackBundleDatas)
        {
            tIconPackBundleData.CleanAllUnusedDatas();
        }

        mDressAssetManager.CleanAllUnusedUiAtlasDatas();
        mGameMainController.RequestCleanAssets();
    }

    /// <summary>
    /// Moves the highlight from the old category button to the new one and takes the new button's
    /// data as the current category. Passing null with a previous selection leaves no category
    /// selected. The result is always true.
    /// </summary>
    private bool SwitchUICategoryButton(GameUIDressCategoryFrameSpriteButton pCategoryButton)
    {
        if (mCurrSelectedCategoryButton != null)
        {
            mCurrSelectedCategoryButton.Selected = false;
            mCurrUICategoryData = null;
        }

        mCurrSelectedCategoryButton = pCategoryButton;
        if (mCurrSelectedCategoryButton != null)
        {
            mCurrSelectedCategoryButton.Selected = true;
            mCurrUICategoryData = mCurrSelectedCategoryButton.ItemData;
        }

        return true;
    }

    /// <summary>
    /// Picks the idle pose set from the stick state. If a stick is newly present, it switches to
    /// stick poses and plays the appear animation. With no stick it uses plain dress poses. With a
    /// stick already on, it clears the disappear flag, which makes a running stickDisappearPlaying
    /// restore the stick and stop early.
    /// </summary>
    private void UpdateIdleAnimation()
    {
        TallenorRoleIdleAnimPlayerData tAnimPlayerData = mData.CharacterDressPoseAnimPlayerData;
        if(!mIsStickOn && mData.mLastStickObj !=null)
        {
            mIsStickOn = true;
            tAnimPlayerData = mData.CharacterDressWithStickPoseAnimPlayerData;
            mCharacterAnimationPlayer.UpdateAnimationDatas(tAnimPlayerData, true, true);
            StartCoroutine(stickAppearPlaying());
        }
        else if(mData.mLastStickObj ==null)
        {
            mCharacterAnimationPlayer.UpdateAnimationDatas(tAnimPlayerData, true, true);
        }
        else
        {
            tAnimPlayerData = mData.CharacterDressWithStickPoseAnimPlayerData;
            mShouldPlayDisappearAnim = false;
            mCharacterAnimationPlayer.enabled = true;
            mCharacterAnimationPlayer.UpdateAnimationDatas(tAnimPlayerData, true, true);
        }
    }

    /// <summary>
    /// Moves one step forward or back. Past the last step it leaves for the MakeUp scene, and
    /// before step 0 it leaves for the Map scene. Moving forward rebuilds the step data, which may
    /// skip empty steps. Moving back reuses the cached data.
    /// </summary>
    private void SwitchDressUICategoryStep(bool pToNext)
    {
        if (pToNext)
        {
            mCurrDressUICategoryStepIndex++;
            if (mCurrDressUICategoryStepIndex < mData.DressCategoryStepOrders.Length)
            {
                InitUICategoryStepData();
            }

            if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length)
            {
                mGameMainController.WillSwitchNextScene(GameSceneId.MakeUp);
                PlayEnd();
                return;
            }
        }
        else
        {
            mCurrDressUICategoryStepIndex--;
            if (mCurrDressUICategoryStepIndex < 0)
            {
                mGameMainController.WillSwitchNextScene(GameSceneId.Map);
                PlayEnd();
                return;
            }
        }

        List<TallenorUIDressCategoryData> tAvailableStepCategoryDatas = mDressUICategoryStepDatas[mCurrDressUICategoryStepIndex].AvailableUICategoryDatas;
        // The step's first available category becomes current. Clearing the selected button lets
        // the coming panel rebuild select it by matching data.
        mCurrUICategoryData = tAvailableStepCategoryDatas[0];
        mCurrSelectedCategoryButton = null;

        mPlayStatus = PlayStatus.DressIconPrepare;
        UpdateDressPanel(true);
        UpdateIdleAnimation();
    }

    /// <summary>
    /// Starts the panel chain: the flag decides whether the category panel goes too. The icon panel
    /// begins hiding, and the color slider is hidden until a category is ready again.
    /// </summary>
    private void UpdateDressPanel(bool pReloadCategory)
    {
        mUICategoryPanelShouldReload = pReloadCategory;
        mUiDressIconTransition.Disappear();
        DisableDressColorSlider();
    }

    /// <summary>
    /// Slides the icon panel in with NGUI's SpringPanel, with scrolling off during the motion.
    /// SpringPanel shifts clipOffset opposite to the position, so adding clipOffset.y to the target
    /// brings the offset to zero. The end action, which lets the transition player finish, runs
    /// once the spring reports finished.
    /// </summary>
    private IEnumerator DressIconPanelAppear(float pNormalizedTime, Action pEndAction)
    {
        UIScrollView tScrollViewComponent = mUiDressIconTransition.gameObject.GetComponent<UIScrollView>();
        tScrollViewComponent.enabled = false;
        UIPanel tPanelComponent = mUiDressIconTransition.gameObject.GetComponent<UIPanel>();
        Vector3 tPos = tPanelComponent.transform.localPosition;
        tPos.y = tPos.y + tPanelComponent.clipOffset.y;
        SpringPanel tSpringPanel = SpringPanel.Begin(mUiDressIconTransition.gameObject, tPos, 13f);

        bool tFinished = false;
        tSpringPanel.onFinished = delegate()
        {
            tFinished = true;
        };

        while (!tFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        if (pEndAction != null)
        {
            pEndAction();
        }

        tScrollViewComponent.enabled = true;
    }

    /// <summary>
    /// Slides the icon panel out the same way. Subtracting the clip region height w from the target
    /// makes the clip offset end at w, moving the content a full visible height out of view.
    /// </summary>
    private IEnumerator DressIconPanelDisappear(float pNormalizedTime, Action pEndAction)
    {
        UIScrollView tScrollViewComponent = mUiDressIconTransition.gameObject.GetComponent<UIScrollView>();
        tScrollViewComponent.enabled = false;
        UIPanel tPanelComponent = mUiDressIconTransition.gameObject.GetComponent<UIPanel>();
        Vector3 tPos = tPanelComponent.transform.localPosition;
        tPos.y = tPos.y + (tPanelComponent.clipOffset.y - tPanelComponent.baseClipRegion.w);
        SpringPanel tSpringPanel = SpringPanel.Begin(mUiDressIconTransition.gameObject, tPos, 13f);

        bool tFinished = false;
        tSpringPanel.onFinished = delegate()
        {
            tFinished = true;
        };

        while (!tFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        if (pEndAction != null)
        {
            pEndAction();
        }

        tScrollViewComponent.enabled = true;
    }

    /// <summary>
    /// Searches every step in order for the shown UI category whose packs contain this exact item
    /// object and whose name matches the item's category. The first match becomes the current
    /// category and step. The category panel reloads only if the step changed, and the refresh flag
    /// makes PlayUpdate re-highlight the right category button.
    /// </summary>
    protected void SelectDressIconCategoryItemIcon(TallenorDressStyleCategoryItemData pItemData)
    {
        bool tFindResult = false;
        bool tCategoryStepChanged = false;
        GameDressMainCategory[] tCategoryStepOrders = mData.DressCategoryStepOrders;
        for (int k = 0; k < tCategoryStepOrders.Length; k++)
        {
            Dictionary<GameDressSubCategory, string> tStepOrders = mData.DressUISubCategoryInfos(mData.DressCategoryStepOrders[k]);
            foreach (string tStepOrder in tStepOrders.Values)
            {
                TallenorUIDressCategoryData tUICategoryData = mDressAssetManager.DressUICategoryData(tStepOrder);
                if (tUICategoryData == null || !tUICategoryData.ShouldShowInPanel)
                {
                    continue;
                }
                if (!pItemData.StyleItemInfo.category.Equals(tStepOrder))
                {
                    continue;
                }
                List<TallenorDressCategoryItemPackData> tUICategoryPackDatas = tUICategoryData.CategoryItemPackDatas;
                if (tUICategoryPackDatas == null || tUICategoryPackDatas.Count <= 0)
                {
                    continue;
                }
                foreach (TallenorDressCategoryItemPackData tUICategoryPackData in tUICategoryPackDatas)
                {
                    Dictionary<string, TallenorDressIconCategoryItemData> tUICategoryItemDatas = tUICategoryPackData.ItemDatas;
                    foreach (TallenorDressIconCategoryItemData tUICategoryItemData in tUICategoryItemDatas.Values)
                    {
                        if (tUICategoryItemData == pItemData)
                        {
                            tFindResult = true;
                            if (mCurrDressUICategoryStepIndex != k)
                            {
                                tCategoryStepChanged = true;
                            }
                            mCurrUICategoryData = tUICategoryData;
                            mCurrDressUICategoryStepIndex = k;
                            break;
                        }
                    }
                }
                if (tFindResult)
                {
                    break;
                }
            }
            if (tFindResult)
            {
                break;
            }
        }

        if (tFindResult)
        {
            UpdateDressPanel(tCategoryStepChanged);
            mUICategoryPanelShouldRefresh = true;
            mPlayStatus = PlayStatus.DressIconPrepare;
        }
        else
        {
            Debug.Log("Can't find Category - " + pItemData.itemInfo.name);
        }
    }

    /// <summary>
    /// Highlights the existing category button whose data is the current category, without
    /// rebuilding the grid.
    /// </summary>
    private void RefreshCategoryItems()
    {
        UIGrid tUiGrid = mUiDressCategoryPanel.GetComponentInChildren<UIGrid>();

        GameUIDressCategoryFrameSpriteButton[] tCurrCategoryButtons = tUiGrid.gameObject.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
        foreach (GameUIDressCategoryFrameSpriteButton tCurrCategoryButton in tCurrCategoryButtons)
        {
            if (tCurrCategoryButton.ItemData == mCurrUICategoryData)
            {
                SwitchUICategoryButton(tCurrCategoryButton);
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first dressed item found while walking the packs of mCurrUICategoryData in list
    /// and dictionary order. It returns null for a null argument or when nothing there is dressed.
    /// </summary>
    private TallenorDressIconCategoryItemData GetSelectedDressIconCategoryItem(TallenorUIDressCategoryData pUICategoryData)
    {
        if (pUICategoryData == null)
        {
            return null;
        }

        List<TallenorDressCategoryItemPackData> tUICategoryPackDatas = mCurrUICategoryData.CategoryItemPackDatas;
        if (tUICategoryPackDatas != null && tUICategoryPackDatas.Count > 0)
        {
            foreach (TallenorDressCategoryItemPackData tUICategoryPackData in tUICategoryPackDatas)
            {
                Dictionary<string, TallenorDressIconCategoryItemData> tUICategoryItemDatas = tUICategoryPackData.ItemDatas;
                foreach (TallenorDressIconCategoryItemData tUICategoryItemData in tUICategoryItemDatas.Values)
                {
                    if (mDressController.StyleItemIsDressed(tUICategoryItemData.itemInfo.name))
                    {
                        return tUICategoryItemData;
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The color slider is shown only when the category has a dressed item and that item's category
    /// supports color changes. In every other case it is hidden.
    /// </summary>
    private void EnableDressColorSlider()
    {
        if (mCurrUICategoryData == null)
        {
            return;
        }

        TallenorDressStyleCategoryItemData tSelectedItemData = (TallenorDressStyleCategoryItemData)GetSelectedDressIconCategoryItem(mCurrUICategoryData);
        if (tSelectedItemData != null && mData.GetDressSupportChangeColor(tSelectedItemData.StyleItemInfo.category))
        {
            StartCoroutine(ActiveDressColorSlider());
        }
        else
        {
            DisableDressColorSlider();
        }
    }

    private void DisableDressColorSlider()
    {
        mDressColorController.ShowColorSlider(false);
    }

    /// <summary>
    /// Waits for the category's icon atlases, binds the dressed item to the color controller, and
    /// stops if the slider cannot be set up for it. The slider is shown only after the icon panel
    /// is fully shown, so it appears after the panel's slide-in.
    /// </summary>
    private IEnumerator ActiveDressColorSlider()
    {
        while (!mDressController.UiCategoryIconUiAtlasesIsReady(mCurrUICategoryData))
        {
            yield return new WaitForEndOfFrame();
        }

        TallenorDressIconCategoryItemData tSelectedItemData = GetSelectedDressIconCategoryItem(mCurrUICategoryData);
        if (tSelectedItemData == null)
        {
            Debug.Log("Can't find any CategoryItem is selected.");
            DisableDressColorSlider();
            yield break;
        }
        mDressColorController.ItemData = tSelectedItemData;
        if (!mDressColorController.UpdateDressColorSlider())
        {
            yield break;
        }

        while (!mUiDressIconTransition.IsShowed)
        {
            yield return new WaitForEndOfFrame();
        }

        mDressColorController.ShowColorSlider(true);
    }

    /// <summary>
    /// Yaws the root in proportion to its horizontal viewport position: X from 0 to 1 maps to -1 to
    /// 1 times yawAmount. X = 0.75 with a yaw amount of 20 gives 10 degrees. Pitch is 10 degrees
    /// divided by the root's world scale, so at scale 2 it is 5 degrees.
    /// </summary>
    private void MakeCharacterFaceToCamera()
    {
        Vector3 tViewportPos = mCharacterAutoYaw.uiCamera.WorldToViewportPoint(mCharacterRootTrans.position);
        mCharacterRootTrans.localRotation = Quaternion.Euler(10.0f / mCharacterRootTrans.lossyScale.x, (tViewportPos.x * 2.0f - 1.0f) * mCharacterAutoYaw.yawAmount, 0.0f);
    }

    /// <summary>
    /// Collects the category of each linked renderer that has current style data, so a category can
    /// appear more than once. The list is passed to GameData to update the outfit's popularity
    /// value.
    /// </summary>
    private void UpdatePopularValue()
    {
        List<string> tDressedCategoryItemNames = new List<string>();
        foreach (string tLinkedRendererName in mDressController.mDressedSytleItemLinkedRenderers.Keys)
        {
            TallenorDressStyleCategoryItemData tStyleData = mDressController.CurrStyleItemData(tLinkedRendererName);
            if (tStyleData == null)
            {
                continue;
            }
            tDressedCategoryItemNames.Add(tStyleData.StyleItemInfo.category);
        }
        mData.UpdateDressPopularValue(tDressedCategoryItemNames);
    }

    /// <summary>
    /// Only style categories have a focus setting. The first category name of the current UI
    /// category selects the position, scale and character angle to tween to.
    /// </summary>
    private void AutoFocusSceneContent()
    {
        if (mCurrUICategoryData == null)
        {
            return;
        }
        if (mCurrUICategoryData is TallenorUIDressStyleCategoryData)
        {
            string tCategory = mCurrUICategoryData.Categories[0];
            TallenorDressGlobalCatetoryInfo tCategoryInfo = mDressAssetManager.GetDressCategoryInfo(tCategory);
            StartCoroutine(FocusSceneContent(tCategoryInfo.focusPos, Vector3.one * tCategoryInfo.focusScale, tCategoryInfo.focusAngle, -1.0f));
        }
    }

    /// <summary>
    /// Tweens the content root and the character's yaw to a target. A running focus is stopped
    /// first, and this call waits until that focus has cleared its flag. The target X is always
    /// replaced by the current X, so focusing never moves the content sideways.
    /// </summary>
    private IEnumerator FocusSceneContent(Vector3 pPosition, Vector3 pScale, float pCharacterAngle, float pDuration)
    {
        if (mContentIsFocusing)
        {
            mContentFocusForceStop = true;
        }

        while (mContentIsFocusing)
        {
            yield return new WaitForEndOfFrame();
        }

        mContentIsFocusing = true;

		pPosition.x = mContentRootTrans.localPosition.x;
		Vector3 tCharacterEulerAngles = mCharacterTrans.localEulerAngles;
        tCharacterEulerAngles.y = TallenorGlobalDefs.WrapAngle(tCharacterEulerAngles.y);
        pCharacterAngle = TallenorGlobalDefs.WrapAngle(pCharacterAngle);
        float tAngleDelta = TallenorGlobalDefs.WrapAngle(pCharacterAngle - tCharacterEulerAngles.y);

        // A negative duration means automatic: a quarter of the position distance, plus the scale
        // distance, plus the angle change divided by 90, clamped to 1–2 seconds. Distance 2,
        // uniform scale 1 to 1.5 (about 0.87) and a 45 degree turn give 0.5 + 0.87 + 0.5 ≈ 1.87
        // seconds.
        if (pDuration < 0.0f)
        {
			pDuration = Vector3.Distance(pPosition, mContentRootTrans.localPosition) / 4;

			pDuration += Vector3.Distance(pScale, mContentRootTrans.localScale);

			pDuration += Mathf.Abs(tAngleDelta) / 90.0f;
			pDuration = Mathf.Clamp(pDuration, 1.0f, 2.0f);
        }
        float tTime = 0f;
        while (tTime < pDuration)
        {
            yield return new WaitForEndOfFrame();
            tTime += Time.deltaTime;

			pPosition.x = mContentRootTrans.localPosition.x;
			// Each frame lerps from the current value rather than the start value, so the motion
			// eases out. The values after the loop snap exactly to the target.
			mContentRootTrans.localPosition = Vector3.Lerp(mContentRootTrans.localPosition, pPosition, tTime / pDuration);

			mContentRootTrans.localScale = Vector3.Lerp(mContentRootTrans.localScale, pScale, tTime / pDuration);

			tCharacterEulerAngles.y = Mathf.Lerp(tCharacterEulerAngles.y, pCharacterAngle, tTime / pDuration);
			tCharacterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
			tCharacterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
            mCharacterTrans.localEulerAngles = tCharacterEulerAngles;

			FitToBackgroundEdges();

            // Checked once per frame after applying that frame's step. A drag or pinch start, or a
            // newer focus, ends the tween where it stands.
            if (mContentFocusForceStop)
            {
                mContentFocusForceStop = false;
                mContentIsFocusing = false;
                yield break;
            }
        }

		pPosition.x = mContentRootTrans.localPosition.x;
		mContentRootTrans.localPosition = pPosition;

		mContentRootTrans.localScale = pScale;

		tCharacterEulerAngles.y = pCharacterAngle;
		tCharacterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
		tCharacterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
        mCharacterTrans.localEulerAngles = tCharacterEulerAngles;

		FitToBackgroundEdges();

        mContentIsFocusing = false;
    }

	/// <summary>
	/// Keeps the background's clamp band covering its initial screen span. If the upper edge has
	/// dropped below its recorded screen Y, the content root moves up by the world difference
	/// measured at screen centre. Otherwise, if the lower edge has risen above its recorded Y, it
	/// moves down. Only Y changes, and only one edge is corrected per call.
	/// </summary>
	private void FitToBackgroundEdges()
	{
		if (mBackgroundTrans == null || mContentRootTrans == null)
		{
			return;
		}

		// Recomputed on every call from the background's current scale, using the same formula as
		// InitBackground.
		float deltaY = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2;

		Vector3 posInWorld = mBackgroundTrans.localPosition;
		posInWorld.y += deltaY;
		posInWorld =  mBackgroundRootTrans.TransformPoint(posInWorld);
		Vector3 pos = mMainCamera.WorldToScreenPoint(posInWorld);
		if (pos.y < mBackgroundUpperEdgeScreenPosY)
		{
			Vector3 tDeltaWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundUpperEdgeScreenPosY), posInWorld.z) - posInWorld;
			tDeltaWorldPos.x = 0;
			tDeltaWorldPos.z = 0;
			mContentRootTrans.position += tDeltaWorldPos;
			return;
		}

		posInWorld = mBackgroundTrans.localPosition;
		posInWorld.y -= deltaY;
		posInWorld =  mBackgroundRootTrans.TransformPoint(posInWorld);
		pos = mMainCamera.WorldToScreenPoint(posInWorld);
		if (pos.y > mBackgroundLowerEdgeScreenPosY)
		{
			Vector3 tDeltaWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundLowerEdgeScreenPosY), posInWorld.z) - posInWorld;
			tDeltaWorldPos.x = 0;
			tDeltaWorldPos.z = 0;
			mContentRootTrans.position += tDeltaWorldPos;
		}
	}

    /// <summary>
    /// Returns the state machine to DressPlay, which re-enables scene and UI touches.
    /// </summary>
    private void ResumeDressPlayStatus()
    {
        mPlayStatus = PlayStatus.DressPlay;
    }

    /// <summary>
    /// True while the stick counts as worn. It is set by Init, UpdateIdleAnimation and an
    /// interrupted disappear, and cleared when a disappear animation completes.
    /// </summary>
    private bool mIsStickOn = false;
    /// <summary>
    /// Cleared by stickDisappearPlaying to abort a running appear animation.
    /// </summary>
    private bool mShouldPlayAppearAnim = false;
    /// <summary>
    /// Cleared by the third branch of UpdateIdleAnimation to abort a running disappear and restore
    /// the stick.
    /// </summary>
    private bool mShouldPlayDisappearAnim = false;

    /// <summary>
    /// Plays the character's stick appear animation. It first waits until GameData knows the stick
    /// object, giving up if a disappear starts in the meantime. It hides the stick, hands the
    /// Animation component over from the idle player, plays the matching audio and starts the
    /// particle effect on the stick bone.
    /// </summary>
    private IEnumerator stickAppearPlaying()
    {
        Debug.LogWarning("AppearPlaying");
        GameObject stickClone = null;
        mShouldPlayAppearAnim = true;
        mShouldPlayDisappearAnim = false;
        
        while(mData.mLastStickObj == null)
        {
            if(!mShouldPlayAppearAnim)
                yield break;
            yield return new WaitForEndOfFrame();
        }

        stickClone = mData.mLastStickObj;
        stickClone.SetActive(false);

        mCharacterAnimationPlayer.StopAnimation();
        mCharacterAnimationPlayer.enabled = false;
        mCharacterAnimationPlayer.GetComponent<Animation>().CrossFade(mData.mCharacterOnStickAppear.AnimName);

        PlayAnimAudio(mData.mCharacterOnStickAppear.AnimAudioData);

        if(!mStickBone)
        {
            mStickBone = GameObject.Find("Bone018");
        }

        if(!mStickEffectClone)
        {
            mStickEffectClone = TallenorGlobalDefs.AddChild(mStickBone, StickEffect);
        }

        mStickEffectClone.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        mStickEffectClone.GetComponentInChildren<ParticleSystem>().Play();

        AnimationClip tClip = mCharacterTrans.GetComponent<Animation>().GetClip(mData.mCharacterOnStickAppear.AnimName);

        float tAnimTime = tClip.length;
        float tPassedTime = 0.0f;

        // After one fifth of the clip the stick is shown, and the effect slides 0.01 along the
        // bone's X each frame until it passes 0.15, which takes about 15 frames. The idle player
        // regains control when the clip ends.
        while(tPassedTime < tAnimTime)
        {
            if(tPassedTime > tAnimTime / 5.0f)
            {
                if(mData.mLastStickObj != null && !mData.mLastStickObj.activeSelf)
                {
                    stickClone.SetActive(true);
                }
                if(mStickEffectClone != null)
                {
                    if(mStickEffectClone.transform.localPosition.x < 0.15f)
                    {
                        mStickEffectClone.transform.localPosition = new Vector3(mStickEffectClone.transform.localPosition.x + 0.01f, 0.0f, 0.0f);
                    }
                }
            }

            yield return new WaitForEndOfFrame();

            if(!mShouldPlayAppearAnim)
                yield break;

            tPassedTime += Time.deltaTime;
        }
        mCharacterAnimationPlayer.enabled = true;
    }

    /// <summary>
    /// Plays the stick disappear animation, cancelling any appear animation. After half the clip
    /// the effect is destroyed and the stick hidden. At the end the stick counts as off, and
    /// DressPrepare applies the removal staged by the icon click.
    /// </summary>
    private IEnumerator stickDisappearPlaying()
    {
        Debug.LogWarning("DisappearPlaying");
        mShouldPlayAppearAnim = false;
        mShouldPlayDisappearAnim = true;

        mCharacterAnimationPlayer.StopAnimation();
        mCharacterAnimationPlayer.enabled = false;
        mCharacterAnimationPlayer.GetComponent<Animation>().CrossFade(mData.mCharacterOnStickDisappear.AnimName);

        PlayAnimAudio(mData.mCharacterOnStickDisappear.AnimAudioData);

        AnimationClip tClip = mCharacterTrans.GetComponent<Animation>().GetClip(mData.mCharacterOnStickDisappear.AnimName);

        float tAnimTime = tClip.length;
        float tPassedTime = 0.0f;

        while(tPassedTime < tAnimTime)
        {
            if(tPassedTime > tAnimTime / 2.0f)
            {
                if(mStickEffectClone != null &&  mStickEffectClone.activeSelf)
                {
                    mStickEffectClone.SetActive(false);
                    GameObject.Destroy(mStickEffectClone);
                }
                if(mData.mLastStickObj != null && mData.mLastStickObj.activeSelf)
                {
                    Debug.LogWarning("mLastStickObj : " + mData.mLastStickObj);
                    mData.mLastStickObj.SetActive(false);
                }
            }

            // If UpdateIdleAnimation cleared the flag meanwhile, the idle player is restored, the
            // stick counts as on and is shown again, and the coroutine ends without entering
            // DressPrepare.
            if(!mShouldPlayDisappearAnim)
            {
                mCharacterAnimationPlayer.enabled = true;
                mIsStickOn = true;

                if(mData.mLastStickObj != null)
                {
                    mData.mLastStickObj.SetActive(true);
                }
                yield break;
            }

            yield return new WaitForEndOfFrame();

            tPassedTime += Time.deltaTime;
        }
        mCharacterAnimationPlayer.enabled = true;
        mIsStickOn = false;

        mPlayStatus = PlayStatus.DressPrepare;
        Debug.LogWarning("stickDisappearPlaying --- end");
    }

    /// <summary>
    /// Returns the model asset name of the first dressed item whose category is the Stick
    /// sub-category of the Dressup step, or null when none is dressed. The dictionary indexer
    /// throws if that sub-category has no entry.
    /// </summary>
    private string getPlayingStickAssetName()
    {
        Dictionary<GameDressSubCategory, string> tStepOrders = mData.DressUISubCategoryInfos(GameDressMainCategory.Dressup);

        foreach (KeyValuePair<string, SkinnedMeshRenderer> tSytleItemLink in mDressController.mDressedSytleItemLinkedRenderers)
        {
            string tLinkedRendererName = tSytleItemLink.Key;
            TallenorDressStyleCategoryItemData tStyleData = mDressController.CurrStyleItemData(tLinkedRendererName);
            if (tStyleData == null)
            {
                continue;
            }

            if(tStyleData.StyleItemInfo.category == tStepOrders[GameDressSubCategory.Stick])
            {
                return tStyleData.linkedModelItemInfo.assetName;
            }

        }

        return null;
    }



    /// <summary>
    /// Plays an animation's sound on an AudioSource on this object, added on first use with
    /// playOnAwake off. Nothing plays while music is off, when the source is disabled, or when no
    /// resource name is given.
    /// </summary>
    private void PlayAnimAudio(TallenorRoleIdleAnimAudioData pAudioData)
    {
        if (!TallenorGlobalDefs.Settings_MusicIsOn)
        {
            return;
        }

        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
            GetComponent<AudioSource>().playOnAwake = false;
        }

        if (GetComponent<AudioSource>() == null || pAudioData == null || !GetComponent<AudioSource>().enabled)
        {
            return;
        }

        if (string.IsNullOrEmpty(pAudioData.AudioResourceName))
        {
            return;
        }

        if (GetComponent<AudioSource>().clip != null && GetComponent<AudioSource>().clip.name == pAudioData.AudioResourceName)
        {
            if (GetComponent<AudioSource>().loop && pAudioData.AudioIsLoop)
            {
                return;
            }

            if (GetComponent<AudioSource>().loop)
            {
                GetComponent<AudioSource>().loop = false;
            }
            else
            {
                GetComponent<AudioSource>().loop = true;
                if (!GetComponent<AudioSource>().isPlaying)
                {
                    GetComponent<AudioSource>().Play();
                }
            }
        }
        // Any previous clip is unloaded from Resources before the new clip is loaded by name. If
        // loading fails, the source is left without a clip. Otherwise the clip plays with looping
        // taken from the audio data.
        if (GetComponent<AudioSource>().clip != null)
        {
            Resources.UnloadAsset(GetComponent<AudioSource>().clip);
            GetComponent<AudioSource>().clip = null;
        }
        AudioClip tAudioClip = Resources.Load(pAudioData.AudioResourceName, typeof(AudioClip)) as AudioClip;
        if (tAudioClip == null)
        {
            return;
        }

        GetComponent<AudioSource>().clip = tAudioClip;
        GetComponent<AudioSource>().loop = pAudioData.AudioIsLoop;
        GetComponent<AudioSource>().Play();
    }
}
