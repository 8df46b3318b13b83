/*
 * Runs the photo scene, which shows the dressed character in front of a background that is either
 * a still image or a live camera feed. The player can drag, pinch and rotate the character, drag
 * or swipe the background, replay effects and take screenshots. The base class drives the scene
 * through the overridden Init, InitBackground, InitContent, InitUI, Play and Clean hooks, and
 * background work is handed to the GamePhotoSceneBgController on the same object. That
 * controller's CurrBackgroundMode is shared state: the two switch coroutines set it to ModeSwitch
 * while they rotate one background out and the other in, and SceneIsIdling treats ModeSwitch or
 * Non as busy, which blocks touch and UI input. The camera permission result only sets a flag, and
 * LateUpdate reads that flag to start the camera coroutine, while screenshot and album picking
 * hold their own busy flags until their callbacks clear them.
 */
using UnityEngine;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class GamePhotoSceneManager : GameSceneManagerBase
{
    private GamePluginManager mPluginManager;
    private GameData mData;

    /// <summary>
    /// Looked up once from this GameObject in Init; after Init the rest of the class calls it
    /// without null checks.
    /// </summary>
    private GamePhotoSceneBgController mBackgroundController;

    /// <summary>
    /// The root is what drag and pinch move and scale, while the inner character transform is what
    /// two-finger drag rotates and InitContent tilts.
    /// </summary>
    private Transform mCharacterRootTrans;
    private Transform mCharacterTrans;
    private TallenorRoleIdleAnimationPlayer mCharacterIdleAnimPlayer;

    /// <summary>
    /// Toggled by Common_Effect; PlayStart sets it to true, so the first press after that shows the
    /// suit effect and later presses alternate between the two effects.
    /// </summary>
    private bool mIsDressedEffectIsShowed;

    /// <summary>
    /// Found lazily by tag; the flag mirrors the stored "moveBackgroundTip" preference, where 1
    /// means the player has already dragged the background and the tip stays hidden.
    /// </summary>
    private GameObject mMoveBackgroundTips;
    private int mMoveBackgroundFlags;

    /// <summary>
    /// Local position and scale recorded by RecordInitSceneInfos so that ResumeInitSceneInfos can
    /// undo any drag or pinch changes.
    /// </summary>
    private Vector3 mCharacterRootOriginPos;
    private Vector3 mCharacterRootOriginScale;

    /// <summary>
    /// Not used here directly; Init copies both shaders onto the background controller.
    /// </summary>
    public Shader backCameraShader;
    public Shader frontCameraShader;

    // private arguments, store the screenshot capture board instance.
    private GameScreenshotCapture mGameScreenshotCapture;
    // private arguments, following the screenshot process status
    private bool mScreenshotIsProcessing;

    // private arguments, for the drag hands
    protected Vector3 mHitPointPos;
    /// <summary>
    /// Meaning depends on the gesture: for a character drag it is the root-to-finger offset, for a
    /// background drag it is the per-update movement delta, and for a pinch it is the
    /// anchor-to-root offset that gets rescaled.
    /// </summary>
    protected Vector3 mHitPointOffset;
    /// <summary>
    /// Set when a drag starts and never cleared at drag end, so the swipe handler also sees the
    /// value left by the most recent drag.
    /// </summary>
    protected bool mIsDragCharacter;

    /// <summary>
    /// Filled by InitButtonSettings from the UI children; the mode switch coroutines show, hide and
    /// flip these without null checks.
    /// </summary>
    private GameUISpriteIDButton mImageAlbumButton;
    private GameUISpriteIDButton mCameraSwitchButton;
    private GameUISwitchSpriteIDButton mModeSwitchButton;

    private TallenorDressController mDressController;

    // Properties, for the TweenScale animation of NGUI
    private TweenScale mFocusEffectTweenScale;

    /// <summary>
    /// Prefab instantiated under the content root in InitContent; the field below holds the clone's
    /// particle system, which CleanContent destroys.
    /// </summary>
    public GameObject photoSceneEffect;
    private ParticleSystem mPhotoSceneEffect;

    /// <summary>
    /// Instantiated under the bone named "Bone018" only when a stick item is dressed; the clone is
    /// destroyed in CleanContent.
    /// </summary>
    public GameObject StickEffect;
    private GameObject mStickEffectClone;

	/// <summary>
	/// Written from the permission callback and read then cleared in LateUpdate, always under
	/// lock(this).
	/// </summary>
	private bool mSwitchToCameraModeOnNextUpdate;

    /// <summary>
    /// Resources path; a new capture object is loaded and instantiated for each Common_Shoot press
    /// while no capture is active.
    /// </summary>
    public string screenshotCaptureObjectPrefabName = "common_screenshot_capture";

    // the snow effect may only be replayed when this is set
    private bool snowEffectKey = true;

    // Properties
    public override ITallenorSceneManagerController MainController
    {
        // After the base setter runs, the character transforms are read from mGameMainController;
        // when that is null, the three character fields keep their earlier values.
        set
        {
            base.MainController = value;

            if (mGameMainController != null)
            {
                // Get character transform
                mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
                mCharacterTrans = mGameMainController.SceneCharacterTrans;
                // Init and UpdateIdleAnimation use this player without a null check, so it must be
                // present on the character transform.
                mCharacterIdleAnimPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
            }
        }
    }

    // Overrides, for the base class methods
    protected override void Init()
    {
        base.Init();

        mPluginManager = GamePluginManager.ShareManager;

        mData = GameData.SharedData;

        //get dress logic
        mDressController = TallenorDressController.SharedController;

        // Only the first Init looks up the component and passes it the prefab, root and shaders;
        // later calls reuse the same controller.
        if (mBackgroundController == null)
        {
            // Get background controller
            mBackgroundController = GetComponent<GamePhotoSceneBgController>();
            if (mBackgroundController != null)
            {
                mBackgroundController.sceneBackgroundObjectPrefab = sceneBackgroundObjectPrefab;
                mBackgroundController.mBackgroundRootTrans = mBackgroundRootTrans;

                // used in BgController
                mBackgroundController.backCameraShader = backCameraShader;
                mBackgroundController.frontCameraShader = frontCameraShader;
            }
        }

        // Starting in Non keeps SceneIsIdling false, and so blocks input, until SwitchToImageMode
        // finishes and sets ImageMode.
        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.Non;

        mBackgroundController.InitFirstImageBackground();

        // Resets the idle player's object rotation so a pose left over from another scene does not
        // carry into the photo scene.
        mCharacterIdleAnimPlayer.gameObject.transform.localRotation = Quaternion.identity;
    }

    protected override void InitBackground()
    {
        base.InitBackground();

        // Runs as a coroutine because the switch waits for the end of the frame and then for a
        // one-second rotation.
        StartCoroutine(SwitchToImageMode());
    }

    protected override void CleanBackground()
    {
        // Stops any mode switch that is still running before both backgrounds are cleaned, so a
        // rotation coroutine does not keep working on a background that has already been removed.
        StopAllCoroutines();

        mBackgroundController.CleanImageBackground();
        mBackgroundController.CleanCameraBackground();

        base.CleanBackground();
    }

    // Overriden from TallenorSceneManagerBase
    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();

        // Adds UI, Content and Background to the element types the base already owns, so this
        // scene handles all three.
        mOwnedSceneElementTypes = mOwnedSceneElementTypes
                                  | SceneElementType.UI | SceneElementType.Content | SceneElementType.Background;
    }

    protected override void InitContent()
    {
        base.InitContent();

        // Activate character
        mCharacterRootTrans.gameObject.SetActive(true);
        mCharacterTrans.gameObject.SetActive(true);

        mDressController.UpdateStyleItems(true, true, true);
        mDressController.StopCharacterIdleAnimation(false);

        // Picks the pose data according to whether a stick is dressed; this has to run after
        // UpdateStyleItems so that HasStick sees the current items.
        UpdateIdleAnimation();

        if (mCharacterRootTrans != null)
        {
            // Each branch uses its own fixed position and yaw, and both use a 1.2 scale; these are
            // world values that RecordInitSceneInfos may later store as the origin.
            if( HasStick() )
            {
                mCharacterRootTrans.transform.position = new Vector3(0.02f, -0.125f, 0.0f);
                mCharacterRootTrans.transform.eulerAngles = new Vector3(0.0f, -0.765f, 0.0f);
                mCharacterRootTrans.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
				// show stickEffect when dress has stick
				if(StickEffect){
					// Searches the whole scene by name for the bone the stick effect is attached
					// to.
					GameObject stick= GameObject.Find("Bone018");

					mStickEffectClone = TallenorGlobalDefs.AddChild(stick, StickEffect);
					// Dicision position of stickEffect
					setStickEffectPosition();
					// Open to show effect
					mStickEffectClone.GetComponentInChildren<ParticleSystem>().Play();
				}else{
					Debug.LogWarning("lost stickEffect");
				}
            }
            else
            {
                mCharacterRootTrans.transform.position = new Vector3(0.09f, -0.125f, 0.0f);
                mCharacterRootTrans.transform.eulerAngles = new Vector3(0.0f, -3.42f, 0.0f);
                mCharacterRootTrans.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            // Tilts the inner character 8 degrees about x; CleanContent sets this back to zero.
            mCharacterTrans.transform.localEulerAngles = new Vector3(8.0f, 0.0f, 0.0f);
        }

		// show photoSceneEffect
		if(photoSceneEffect){
			// The effect is parented under the object tagged Scene_Content_Root, raised 0.75 on
			// local y and turned 90 degrees about x.
			GameObject content = GameObject.FindGameObjectWithTag("Scene_Content_Root");
			GameObject snow = TallenorGlobalDefs.AddChild(content, photoSceneEffect);
			if(snow != null){
				snow.transform.localPosition = new Vector3(0.0f, 0.75f, -0.1f);
				snow.transform.localEulerAngles = new Vector3(90f, 3.5f, 0);
				mPhotoSceneEffect = snow.GetComponent<ParticleSystem>();
			}
		}else{
			Debug.LogWarning("photoSceneEffect is null");
		}
    }

    protected override void CleanContent()
    {
        // Re-enables the idle player, hides the character and clears the tilt, undoing what
        // InitContent set.
        if (mCharacterIdleAnimPlayer != null) mCharacterIdleAnimPlayer.enabled = true;

        if (mCharacterTrans != null)
        {
            mCharacterTrans.gameObject.SetActive(false);

            //recovery the character transform;
            mCharacterTrans.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        }
        if (mCharacterRootTrans != null) mCharacterRootTrans.gameObject.SetActive(false);

        // Both effect clones are destroyed on each clean, so every InitContent creates fresh ones.
        if (mPhotoSceneEffect != null)
        {
            mPhotoSceneEffect.gameObject.SetActive(false);
            GameObject.Destroy(mPhotoSceneEffect.gameObject);
        }
        if(mStickEffectClone)
		{
			mStickEffectClone.SetActive(false);
			GameObject.Destroy(mStickEffectClone);
		}

        base.CleanContent();
    }

    protected override void InitUI()
    {
        base.InitUI();

        // name the UI root of the photo scene
        mUiRootTrans.gameObject.name = "UI Root (2D) - Photo";

        // Update the NGUI labels
        UpdateMoveBackgroundTips(true, true);

        // Update buttons
        // Initialize UI buttons
        GameUISpriteIDButton[] btns = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        // Each button gets click and press handlers, and InitButtonSettings keeps references to
        // the photo buttons this class toggles later.
        foreach (GameUISpriteIDButton btn in btns)
        {
            btn.onWidgetClicked += OnSpriteButtonClicked;
            btn.onWidgetPressed += OnSpriteButtonPressed;
            InitButtonSettings(btn);
        }
        GameUISwitchSpriteIDButton[] switchBtns = mUiRootTrans.GetComponentsInChildren<GameUISwitchSpriteIDButton>();
        foreach (GameUISwitchSpriteIDButton btn in switchBtns)
        {
            btn.onWidgetClicked += OnSwitchSpriteButtonClicked;
            btn.onWidgetPressed += OnSwitchSpriteButtonPressed;
            InitButtonSettings(btn);
        }

        // InitGesturePrompt
        mGameMainController.GesturePromptResetIcons(SceneId, new TallenorGestureType[]{TallenorGestureType.Drag, TallenorGestureType.TwoFingerDrag, TallenorGestureType.Pinch});

        // Hide the focus effect object first.
        GameObject focusEffectObject = GameObject.FindGameObjectWithTag("Photo_Focus_Effect");
        if (focusEffectObject != null)
        {
            focusEffectObject.SetActive(false);

            mFocusEffectTweenScale = focusEffectObject.GetComponent<TweenScale>();
            if (mFocusEffectTweenScale != null)
            {
                // Add the focus finished callback
                EventDelegate.Add(mFocusEffectTweenScale.onFinished, OnFocusEffectFinished);
            }
        }
    }

    protected override void RecordInitSceneInfos()
    {
        base.RecordInitSceneInfos();

        // Stores local values, while drag and pinch write world position; ResumeInitSceneInfos
        // writes these values back.
        mCharacterRootOriginPos = mCharacterRootTrans.localPosition;
        mCharacterRootOriginScale = mCharacterRootTrans.localScale;
    }

    protected override void ResumeInitSceneInfos()
    {
        if (mCharacterRootTrans != null)
        {
            // The character is restored before the base restores its own state.
            mCharacterRootTrans.localPosition = mCharacterRootOriginPos;
            mCharacterRootTrans.localScale = mCharacterRootOriginScale;
        }

        base.ResumeInitSceneInfos();
    }

    protected override void InitBackgroundDistance()
    {
        base.InitBackgroundDistance();

        // Shrinks the base distance by a factor of 1.5, for example 3.0 becomes 2.0.
        mBackgroundDistance /= 1.5f;
    }

    public override void SwitchSceneSound (bool pEnabled)
    {
        base.SwitchSceneSound (pEnabled);
    }

    protected override void PlayStart()
    {
        base.PlayStart();

        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.CinemaAndPhotoStudio));

        // Dress's effect and Dressup's effect switches each
        mIsDressedEffectIsShowed = true;
    }

    protected override void PlayEnd()
    {
        // Setting Non before the base PlayEnd makes SceneIsIdling false, so input is blocked for
        // the rest of the exit.
        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.Non;

        base.PlayEnd();
    }

    protected override void PlayUpdate()
    {
        base.PlayUpdate();

        // for a smoother rotation.
        mBackgroundController.UpdateCameraBackgroundTextureDirection();
    }

    public override bool ProcessBackEvent()
    {
        if (base.ProcessBackEvent())
        {
            return true;
        }

        // While a screenshot is open, back is passed to the capture object; otherwise the scene
        // leaves for Map. Both paths return true, so this scene always handles the back event.
        if( mScreenshotIsProcessing)
        {
            if( mGameScreenshotCapture != null)
            {
                mGameScreenshotCapture.ProcessBackEvent();
            }
        }
        else
        {
            mGameMainController.WillSwitchNextScene ( GameSceneId.Map );
            PlayEnd();
        }
        return true;
    }

    //============================================================
    // Interface/Logic - Background
    //============================================================
    private IEnumerator SwitchToImageMode()
    {
        // Delay to next frame, for the screenshot!
        yield return new WaitForEndOfFrame();

        // Only a camera background needs rotating out; on the first entry the mode is Non from
        // Init, so the image just rotates in.
        bool needCleaned = (mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.CameraMode);
        Vector3 eulerAngle = Vector3.zero, middleEulerAngle = Vector3.zero;
        // An x angle of 90 puts the background edge-on; rotating from 0 to 90 hides it and from 90
        // to 0 reveals it, each taking 1.0 second.
        middleEulerAngle.x = 90.0f;

        // ModeSwitch makes SceneIsIdling false, which blocks touch and UI input until the switch
        // completes.
        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.ModeSwitch;

        // Clean image, clean camera
        mCameraSwitchButton.gameObject.SetActive(false);
        if( needCleaned)
        {
            yield return StartCoroutine(mBackgroundController.RotateBackground(mBackgroundController.CurrCameraBackgroundTrans, 1.0f, eulerAngle, middleEulerAngle));
            mBackgroundController.CleanCameraBackground();
        }

        // Init image, when not explicitly specified, just use the first one as default.
        mBackgroundController.InitPreloadedImageBackground();
        yield return StartCoroutine(mBackgroundController.RotateBackground(mBackgroundController.CurrImageBackgroundTrans, 1.0f, middleEulerAngle, eulerAngle));
        mImageAlbumButton.gameObject.SetActive(true);

        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.ImageMode;

        // On marks image mode; the camera coroutine sets it to off.
        mModeSwitchButton.IsOn = true;
    }

    private void SwitchToCameraMode()
    {
        // When camera permission is already held, the coroutine starts at once; otherwise the
        // request result decides through HandlePermissionRequest.
        if( AndroidPermissionsWrapper.Instance.CheckSelfPermission("android.permission.CAMERA"))
        {
            StartCoroutine(SwitchToCameraModeCoroutine());
        }
        else
        {
            RequestCameraPermissions();
        }
    }

    private void RequestCameraPermissions()
    {
        // The handler is subscribed before the request so the result cannot be missed, and it
        // unsubscribes itself, so one request leads to one handling.
        AndroidPermissionsWrapper.Instance.OnRequestPermissionsResultEvent += HandlePermissionRequest;
        AndroidPermissionsWrapper.Instance.RequestPermissions(new string[] { "android.permission.CAMERA"});
    }

    private void HandlePermissionRequest(string[] permissions, bool[] isGranted)
    {
        AndroidPermissionsWrapper.Instance.OnRequestPermissionsResultEvent -= HandlePermissionRequest;
        
        if(WasPermissionGranted("android.permission.CAMERA", permissions, isGranted))
        {
            lock (this)
            {
                // The callback only sets a flag, and LateUpdate starts the coroutine; if
                // permission is denied nothing happens and the image mode stays.
                mSwitchToCameraModeOnNextUpdate = true;
            }
        }
    }

	void LateUpdate() {
		bool switchToCameraMode = false;
		// Reading and clearing the flag inside one lock means a single grant starts the camera
		// coroutine once.
		lock (this) {
			switchToCameraMode = mSwitchToCameraModeOnNextUpdate;
			mSwitchToCameraModeOnNextUpdate = false;
		}
		if (switchToCameraMode) {
			StartCoroutine(SwitchToCameraModeCoroutine());
		}
	}

    private bool WasPermissionGranted(string permission, string[] permissions, bool[] isGranted)
    {
        // Returns the grant value of the first matching entry, or false if the permission is
        // absent; for example ["android.permission.CAMERA"] with [true] gives true.
        for(int i = 0; i < permissions.Length; i++)
        {
            if (permissions[i] == permission)
                return isGranted[i];
        }

        return false;
    }

    private IEnumerator SwitchToCameraModeCoroutine()
    {
        // Delay to next frame, for the screenshot!
        yield return new WaitForEndOfFrame();
        // This check comes before the mode changes, so when no camera is available the alert is
        // shown and the scene stays in image mode with its buttons unchanged.
        if (!TallenorPlatformSpecialSettings.CameraDeviceIsAvailable) // can not get the camera texture.
        {
            yield return StartCoroutine(mPluginManager.AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_camera_not_available"), Localization.Get("txt_prompt_button_ok")));
            yield break;
        }

        // Only an image background is rotated out; its preloaded image is then cleaned before the
        // camera background is created.
        bool needCleaned = (mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.ImageMode);
        Vector3 eulerAngle = Vector3.zero, middleEulerAngle = Vector3.zero;
        middleEulerAngle.x = 90.0f;

        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.ModeSwitch;

        mImageAlbumButton.gameObject.SetActive(false);
        if (needCleaned)
        {
            yield return StartCoroutine(mBackgroundController.RotateBackground(mBackgroundController.CurrImageBackgroundTrans, 1.0f, eulerAngle, middleEulerAngle));
            mBackgroundController.CleanPreloadedImageBackground();
        }

        mBackgroundController.InitCameraBackground();
        // The camera background is created first and then the controller's switch coroutine is
        // awaited, so CanSwitchCamera below reflects the started camera.
        yield return StartCoroutine(mBackgroundController.SwitchCamera(2.0f, true));

        // Determine whether can switch the camera
        if (mBackgroundController.CanSwitchCamera)
        {
            mCameraSwitchButton.gameObject.SetActive(true);
        }

        mBackgroundController.CurrBackgroundMode = GamePhotoSceneBgController.BackgroundMode.CameraMode;

        mModeSwitchButton.IsOn = false;
    }

    private void UpdateMoveBackgroundTips(bool pInit, bool pActive = true)
    {
        // Lazy lookup by tag; if there is no tip object, the method returns without touching the
        // stored preference.
        if (mMoveBackgroundTips == null)
        {
            mMoveBackgroundTips = GameObject.FindWithTag("Tips_MoveBackground");
        }

        if (mMoveBackgroundTips == null)
        {
            return;
        }

        if (pInit)
        {
            mMoveBackgroundFlags = PlayerPrefs.GetInt("moveBackgroundTip");
            if (mMoveBackgroundFlags == 1)
            {
                mMoveBackgroundTips.SetActive(false);
            }
        }
        else
        {
            // Stores 0 for shown and 1 for hidden; the only caller with pInit false is the end of
            // a background drag with pActive false, so one background drag hides the tip for later
            // sessions too.
            PlayerPrefs.SetInt("moveBackgroundTip", (pActive ? 0 : 1));
            mData.SaveRecord();

            mMoveBackgroundTips.SetActive(pActive);
        }
    }

    //============================================================
    // Logic - Gesture
    //============================================================

    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();

        // Adds Down, Tap and Swipe to the gesture types the base already accepts.
        mValidGestureTypes |= TallenorGestureType.Down;

        mValidGestureTypes |= (TallenorGestureType.Tap | TallenorGestureType.Swipe);
    }

    protected override void InitSceneGestureMaps()
    {
        base.InitSceneGestureMaps();

        // Pairs Pinch with TwoFingerDrag and Swipe with Drag in the base's inferiority map, which
        // the base uses to choose between overlapping gestures.
        mInferiorityGestureMaps.Add(TallenorGestureType.Pinch, new TallenorGestureType[] { TallenorGestureType.TwoFingerDrag });
        mInferiorityGestureMaps.Add(TallenorGestureType.Swipe, new TallenorGestureType[] { TallenorGestureType.Drag });
    }

    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        if (base.ProcessSceneTapAfterBase(pTapGesture)) return true;

        // Show the tap focus effect.
        if (mFocusEffectTweenScale != null)
        {
            // Converts the tap's screen position to world space with the camera that renders the
            // effect's layer; without that camera the effect plays where it last was.
            Camera widgetCamera = NGUITools.FindCameraForLayer(mFocusEffectTweenScale.gameObject.layer);
            if (widgetCamera != null)
            {
                mFocusEffectTweenScale.gameObject.transform.position = widgetCamera.ScreenToWorldPoint(pTapGesture.Position);
            }
            mFocusEffectTweenScale.gameObject.SetActive(true);
            mFocusEffectTweenScale.PlayForward();
        }

        // Returns true even when no focus effect exists, so a tap is always consumed here.
        return true;
    }

    // Processes drag gestures
    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        if (base.ProcessSceneDragAfterBase(pDragGesture)) return true;

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                // Only a hit on the character root's own GameObject counts as a character drag;
                // anything else drags the background.
                GameObject draggingObject = TallenorGlobalDefs.PickObject(mMainCamera, pDragGesture.Position, mMainCamera.cullingMask);
                mIsDragCharacter = (draggingObject == mCharacterRootTrans.gameObject);
                if (mIsDragCharacter)
                {
                    // The offset keeps the grabbed point under the finger: with the root at (0,0)
                    // and the hit at (0.2,0.5), moving the finger to (1.0,0.5) puts the root at
                    // (0.8,0).
                    mHitPointPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mContentRootTrans.position.z);
                    mHitPointOffset = mHitPointPos - mCharacterRootTrans.position;
                }
                else
                {
                	mBackgroundController.OnGestureStartDrag();

                    // Background drag points are kept in the background root's local space with z
                    // zeroed, so later deltas are measured in that plane.
                    mHitPointPos = mBackgroundRootTrans.InverseTransformPoint(TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mBackgroundRootTrans.position.z));
                    mHitPointPos.z = 0.0f;
                }
                break;
            case ContinuousGesturePhase.Updated:
                if (mIsDragCharacter)
                {
                    Vector3 hitObjScreenPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mContentRootTrans.position.z);
                    mCharacterRootTrans.position = hitObjScreenPos - mHitPointOffset;
                }
                else
                {
                    // The y value is pinned to the start value, so only horizontal movement
                    // counts: a move from x 0.3 to 0.5 sends a delta of (0.2,0,0), and 0.5 becomes
                    // the new reference.
                    Vector3 hitObjScreenPos = mBackgroundRootTrans.InverseTransformPoint(TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, mBackgroundRootTrans.position.z));
                    hitObjScreenPos.z = 0.0f;
                    hitObjScreenPos.y = mHitPointPos.y;
                    mHitPointOffset = hitObjScreenPos - mHitPointPos;
                    mHitPointPos = hitObjScreenPos;
                    
					mBackgroundController.OnGestureDraging(mHitPointOffset);
                }
                break;
            case ContinuousGesturePhase.Ended:
                if (mIsDragCharacter)
                {
                    // Both kinds of drag report Drag usage; a background drag also ends the
                    // controller's drag and hides the move tip for good.
                    mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
                }
                else
                {
                	mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
					mBackgroundController.OnGestureEndDrag();
					
                    UpdateMoveBackgroundTips(false, false);
                }
                break;
        }

        // Returns true only for character drags; a background drag returns false.
        return mIsDragCharacter;
    }

    protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
    {
        if (base.ProcessScenePinchAfterBase(pPinchGesture)) return true;

        switch (pPinchGesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                // The anchor is the pinch centre at the character's depth, with x replaced by the
                // content root's x.
                mHitPointPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pPinchGesture.Position, mCharacterRootTrans.position.z);
                mHitPointPos.x = mContentRootTrans.position.x;
                mHitPointOffset = mHitPointPos - mCharacterRootTrans.position;
                break;
            case ContinuousGesturePhase.Updated:
                // Each update scales by 1 + Delta*0.008, clamped to the range from 0.5 to
                // SceneContentScaleMaxRatio; for example, scale 1.2 with Delta 25 becomes 1.44 if
                // the maximum allows it.
                float characterScale = Mathf.Clamp(mCharacterRootTrans.localScale.x * (1.0f + pPinchGesture.Delta * 0.008f), 0.5f, mGameMainController.SceneContentScaleMaxRatio);
                // The offset grows by the same ratio as the scale, so the anchor stays fixed: an
                // offset of 0.5 at scale 1.2 becomes 0.6 at scale 1.44, and the root moves to the
                // anchor minus that offset.
                mHitPointOffset *= (characterScale / mCharacterRootTrans.localScale.x);
                mCharacterRootTrans.localScale = Vector3.one * characterScale;
                mCharacterRootTrans.position = mHitPointPos - mHitPointOffset;
                break;
            case ContinuousGesturePhase.Ended:
                mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Pinch);
                break;
        }

        return true;
    }

    protected override bool ProcessSceneSwipeAfterBase(SwipeGesture pSwipeGesture)
    {
        if (base.ProcessSceneSwipeAfterBase(pSwipeGesture)) return true;

        // only a swipe starting on the background changes it
        GameObject pickObj = TallenorGlobalDefs.PickObject(mMainCamera, pSwipeGesture.StartPosition, mMainCamera.cullingMask);
        // A swipe counts only if it starts on the background root object; otherwise false is
        // returned and the swipe is left to other handlers.
        if (pickObj != mMainController.SceneBackgroundRootTrans.gameObject)
        {
            return false;
        }
        
        if (mIsDragCharacter) return false;

        // Only left and right swipes reach the controller; up and down swipes are ignored but
        // still return true.
        switch (pSwipeGesture.Direction)
        {
            case FingerGestures.SwipeDirection.Left:
            case FingerGestures.SwipeDirection.Right:
                mBackgroundController.OnGestureSwip(mMainCamera, pSwipeGesture);
                break;
        }

        return true;
    }

    // Processes two finger drag gestures
    protected override bool ProcessSceneTwoFingerDragAfterBase(DragGesture pDragGesture)
    {
        if (base.ProcessSceneTwoFingerDragAfterBase(pDragGesture)) return true;

        switch (pDragGesture.Phase)
        {
            case ContinuousGesturePhase.Updated:
                // Horizontal finger movement turns the character about its y axis at half a degree
                // per unit, with the sign flipped; for example, DeltaMove.x 10 gives -5 degrees.
                mCharacterTrans.Rotate(0.0f, -pDragGesture.DeltaMove.x / 2.0f, 0.0f);
                break;
            case ContinuousGesturePhase.Ended:
                mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.TwoFingerDrag);
                break;
        }

        return true;
    }

    // Overrides, to allow the user interaction
    protected override bool AllowSceneTouch
    {
        get
        {
            // Touch is allowed only while playing, with no screenshot open and the scene idle, and
            // only then does the base decide.
            if (mSceneStatus != SceneStatus.ScenePlay || mScreenshotIsProcessing)
            {
                return false;
            }

            if (!SceneIsIdling) return false;

            return base.AllowSceneTouch;
        }
    }
    //============================================================
    protected void InitButtonSettings(IGameUIButtonIdentifier pButton)
    {
        // Keeps the three photo buttons by id; other ids are ignored.
        switch (pButton.ButtonId)
        {
            case GameButtonId.Photo_CameraSwitch:
                mCameraSwitchButton = (GameUISpriteIDButton)pButton;
                break;
            case GameButtonId.Photo_ImageAlbum:
                mImageAlbumButton = (GameUISpriteIDButton)pButton;
                break;
            case GameButtonId.Photo_ModeSwitch:
                mModeSwitchButton = (GameUISwitchSpriteIDButton)pButton;
                break;
        }
    }

    // Overrides, for the buttons clicking events
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        // Ids not listed fall to the default branch and are passed to the base handler.
        bool processed = true;

        switch (pButton.ButtonId)
        {
            case GameButtonId.Common_Back:
                // The back button goes to Main, while the hardware back event in ProcessBackEvent
                // goes to Map.
                mGameMainController.WillSwitchNextScene(GameSceneId.Main);
                PlayEnd();
                break;

            case GameButtonId.Photo_ImageAlbum:
                SelectImageFromAlbum();
                break;

            case GameButtonId.Photo_ModeSwitch:
                // Presses during Non or ModeSwitch do nothing but still count as processed.
                switch (mBackgroundController.CurrBackgroundMode)
                {
                    case GamePhotoSceneBgController.BackgroundMode.ImageMode:
                        SwitchToCameraMode();
                        break;
                    case GamePhotoSceneBgController.BackgroundMode.CameraMode:
                        StartCoroutine(SwitchToImageMode());
                        break;
                }
                break;

            // Switch dress and full effect.
            case GameButtonId.Common_Effect:
                if (mIsDressedEffectIsShowed)
                {
                    TallenorDressController.SharedController.DressShowPhotoSuitEffect();
                }
                else
                {
                    TallenorDressController.SharedController.DressShowPhotoDressedEffect();
                }
                mIsDressedEffectIsShowed = !mIsDressedEffectIsShowed;
                break;

            case GameButtonId.Common_Shoot: // for the screenshot!
                // Only one capture runs at a time; OnScreenshotProcessFinished clears the
                // reference so the next press can create a new one.
                if (mGameScreenshotCapture != null) // finish last screen first.
                {
                    break;
                }

                GameObject screenshotCaptureObject = Instantiate(Resources.Load(screenshotCaptureObjectPrefabName)) as GameObject;
                if (screenshotCaptureObject != null)
                {
                    mGameScreenshotCapture = screenshotCaptureObject.GetComponent<GameScreenshotCapture>();
                    mGameScreenshotCapture.onScreenshotProcessFinished += OnScreenshotProcessFinished;
                    // This flag blocks touch and UI input and sends back events to the capture
                    // until the finish callback clears it.
                    mScreenshotIsProcessing = true;
                }
                break;

            // for the previous and next button.
            case GameButtonId.Photo_ImagePrev:
                // false selects the previous image and true the next one.
                mBackgroundController.SelectNextImage(false);
                break;
            case GameButtonId.Photo_ImageNext:
                mBackgroundController.SelectNextImage(true);
                break;
            case GameButtonId.Photo_CameraSwitch:
                StartCoroutine(mBackgroundController.SwitchCamera(2.0f, false));
                break;
            //For Next Button, show the next game scene.
            case GameButtonId.Common_Next:
                mGameMainController.WillSwitchNextScene(GameSceneId.Prince);
                PlayEnd();
                break;
            // replay the snow effect
            case GameButtonId.Photo_Effect:
                // The key is false while a replay is running, so extra presses during that time
                // are ignored.
                if (snowEffectKey)
                {
                    StartCoroutine(SnowEffectController());
                }
                break;
            default:
                processed = false;
                break;
        }

        if (!processed) processed = base.ProcessButtonClick(pButton);

        return processed;
    }

    private IEnumerator SnowEffectController()
    {
        // The key is reopened after the effect's duration divided by 2.5, for example 5 seconds
        // becomes 2; without an effect it is reopened at once.
        snowEffectKey = false;

        if (mPhotoSceneEffect != null)
        {
            mPhotoSceneEffect.Play();
            yield return new WaitForSeconds(mPhotoSceneEffect.duration / 2.5f);
        }

        snowEffectKey = true;
    }

    //============================================================
    // ImagePick
    //============================================================
    public void SelectImageFromAlbum()
    {
        // This flag makes SceneIsIdling false until ImageBackgroundPickedFromPhotoAlbum clears it
        // after the picked texture is set.
        mBackgroundController.AlbumPictureIsProcessing = true;

        // The album button's screen position is passed to the picker, or (0,0) if the button or
        // its camera is not found.
        Vector2 buttonScreenPoint = Vector2.zero;
        if (mImageAlbumButton != null)
        {
            Camera cam = NGUITools.FindCameraForLayer(mImageAlbumButton.gameObject.layer);
            if (cam != null)
            {
                buttonScreenPoint = cam.WorldToScreenPoint(mImageAlbumButton.transform.position);
            }
        }

        StartCoroutine(GamePluginManager.ShareManager.PhotoAlbumPickImage(buttonScreenPoint, ImageBackgroundPickedFromPhotoAlbum));
    }

    private void ImageBackgroundPickedFromPhotoAlbum(TallenorTextureRefData pTextureData)
    {
        mBackgroundController.SetImage(pTextureData);
        mBackgroundController.AlbumPictureIsProcessing = false;
    }

    private bool CanSwitchCamera
    {
        get
        {
            // True only when both the back and the front webcam device names are non-empty.
            return !string.IsNullOrEmpty (mPluginManager.BackWebCamDeviceName) && !string.IsNullOrEmpty (mPluginManager.ForeWebCamDeviceName);
        }
    }

    private void OnScreenshotProcessFinished()
    {
        mGameScreenshotCapture = null;

        // Clears the reference and the busy flag after asking the main controller to clean assets,
        // which re-enables the Shoot button and input.
        mGameMainController.RequestCleanAssets();
        mScreenshotIsProcessing = false;
    }

    protected override bool AllowUITouch
    {
        get
        {
            if (!SceneIsIdling) return false;

            if (mSceneStatus != SceneStatus.ScenePlay || mScreenshotIsProcessing) return false;

            return base.AllowUITouch;
        }
    }

    protected override bool IsSceneReadyForInitialization
    {
        get
        {
            if (mBackgroundController != null)
            {
                // While the controller exists, initialization waits until it reports that the
                // background image has been updated.
                if (!mBackgroundController.BackgroundImageIsUpdated) return false;
            }

            return base.IsSceneReadyForInitialization;
        }
    }

    private bool SceneIsIdling
    {
        get
        {
            // Non and ModeSwitch count as busy, and so do a running store request, album pick or
            // camera switch.
            if ((mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.Non) || 
                (mBackgroundController.CurrBackgroundMode == GamePhotoSceneBgController.BackgroundMode.ModeSwitch))
            {
                return false;
            }

            // Switch (Persist or Buy) request is processing
            if (mStoreProductInfoIsProcessing || mBackgroundController.AlbumPictureIsProcessing || mBackgroundController.CameraIsSwitching) return false;

            return true;
        }
    }

    // The callback after TweenScale(focus effect) ResetToBeginning
    private void OnFocusEffectFinished()
    {
        if (mFocusEffectTweenScale != null)
        {
            // Resetting before hiding means the next tap plays the scale from the start.
            mFocusEffectTweenScale.ResetToBeginning();
            mFocusEffectTweenScale.gameObject.SetActive(false);
        }
    }

    private void UpdateIdleAnimation()
    {
        TallenorRoleIdleAnimPlayerData sAnimPlayerData = mData.CharacterPhotoPoseAnimPlayerData;

        // The photo pose is the default, and the stick variant replaces it when a stick item is
        // dressed.
        mCharacterIdleAnimPlayer.enabled = true;
        if(HasStick())
        {
            sAnimPlayerData = mData.CharacterPhotoWithStickPoseAnimPlayerData;
        }

        mCharacterIdleAnimPlayer.UpdateAnimationDatas(sAnimPlayerData);
    }

    private bool HasStick()
    {
        // Maps the Stick sub-category to its category id within Dressup, then returns true on the
        // first dressed item whose category matches.
        Dictionary<GameDressSubCategory, string> sUISubCategoryInfoDict = mData.DressUISubCategoryInfos(GameDressMainCategory.Dressup);

        foreach (KeyValuePair<string, SkinnedMeshRenderer> sRenderer in mDressController.mDressedSytleItemLinkedRenderers)
        {
            string categoryId = sRenderer.Key;
            TallenorDressStyleCategoryItemData sItem = mDressController.CurrStyleItemData(categoryId);
            if (sItem == null) continue;

            if( sItem.StyleItemInfo.category == sUISubCategoryInfoDict[GameDressSubCategory.Stick] )
            {
                return true;
            }
        }
        
        return false;
    }

    private void setStickEffectPosition()
    {
		// Uses the last matching stick item's asset name; the three known names each set their own
		// local x offset, and any other name leaves the clone where it was placed.
		string stickName = null;
		if(mStickEffectClone)
		{
            Dictionary<GameDressSubCategory, string> sUISubCategoryInfoDict = mData.DressUISubCategoryInfos(GameDressMainCategory.Dressup);
            foreach (KeyValuePair<string, SkinnedMeshRenderer> sRenderer in mDressController.mDressedSytleItemLinkedRenderers)
            {
                string categoryId = sRenderer.Key;
                TallenorDressStyleCategoryItemData sItem = mDressController.CurrStyleItemData(categoryId);
                if (sItem == null) continue;

                if( sItem.StyleItemInfo.category == sUISubCategoryInfoDict[GameDressSubCategory.Stick] )
                {
                    stickName = sItem.linkedModelItemInfo.assetName;
                }
            }

            switch( stickName )
			{
                case "asset_stick_001_item_002":
                    mStickEffectClone.transform.localPosition = new Vector3(0.14f,0.0f,0.0f);
                    break;
                case "asset_stick_001_item_003":
                    mStickEffectClone.transform.localPosition = new Vector3(0.16f,0.0f,0.0f);
                    break;
                case "asset_stick_001_item_001":
                    mStickEffectClone.transform.localPosition = new Vector3(0.145f,0.0f,0.0f);
                    break;
			}
		}
    }
}
