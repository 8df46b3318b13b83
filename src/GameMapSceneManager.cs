/*
 * Runs the map scene. It loads a device-matched background, wires every sprite button and the
 * invitation controller, and moves and zooms a map panel with drag and pinch gestures. mPlayStatus
 * gates input: UI and scene touches are taken only in Play. Play is set when play starts or when
 * the panel's appear transition ends. It is left while a parental gate is shown or a zoom-in
 * transition runs. A map button click may zoom the panel toward that button over four seconds,
 * then enters the chosen scene. Drag and pinch both go through UpdateFingerGestureTransform, which
 * keeps the panel scale at or above the size that fills the screen and clamps its screen position.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;

[AddComponentMenu("Game/Global/Scene Manager - Map")]
public class GameMapSceneManager : GameSceneManagerBase
{
    /// <summary>
    /// Name passed to TallenorPlatformSpecialSettings.LoadResourceMatchDevice in InitUI; if nothing
    /// loads, the BackGround texture is left as set in the scene.
    /// </summary>
    public string backgroundResourceName = "princess_map_bg";
    /// <summary>
    /// Only Play lets AllowUITouch, AllowSceneTouch and SceneIsIdling pass. Animationing is set for
    /// the zoom-in before a scene switch, and VerifyParentalGate while the gate coroutine waits.
    /// </summary>
    private enum PlayStatus
    {
        None = 0,
        Play,
        Animationing,
        VerifyParentalGate //special case
    }

    PlayStatus mPlayStatus;
    //View 
    GameUISwitchSpriteIDButton mMusicButton;
    GameUISpriteIDButton mForParentsButton;
    TallenorUITransitionPlayer mSceneTransPlayer;
    // Invitation
    GameInvitationController mInvitationController;
    /// <summary>
    /// Set to the Map_Prince button in InitUI and passed by OnInvitationFinished. If it stays null,
    /// TransitionEnterScene zooms toward the panel origin instead of a button.
    /// </summary>
    IGameUIButtonIdentifier mRedCarpetButton; //this maybe exist or not in the scene.
    //Gesture
    Transform mFingerGestureTrans;
    /// <summary>
    /// Screen-space size in pixels of the gesture panel's widget bounds, measured once by
    /// InitFingerGesture at the panel's scale at that time.
    /// </summary>
    float mLimitWidth;
    float mLimitHeight;
    /// <summary>
    /// Smallest uniform scale at which the measured panel spans the full screen width (X) or height
    /// (Y). UpdateFingerGestureTransform never scales below the larger of the two.
    /// </summary>
    float mClampScaleX;
    float mClampScaleY;
    Vector3 mHitPointPos;               //记录仅记录拖动真正开始时手指的位置
    //Init
    protected override void Init()
    {
        base.Init();
    }
    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();
        mOwnedSceneElementTypes |= TallenorSceneManagerBase.SceneElementType.UI;
    }
    //UI setting
    protected override void InitUI()
    {
        base.InitUI();
        //background
        Transform background = GameObject.Find("BackGround").transform;
        if (background != null)
        {
            // When a texture is found, it replaces the UITexture's main texture with the full UV
            // rect and a fixed 1366 by 768 widget size.
            Texture backTexture = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture>(backgroundResourceName);
            if(backTexture != null)
            {
                background.GetComponent<UITexture>().mainTexture = backTexture;
                background.GetComponent<UITexture>().uvRect = new Rect(0, 0, 1, 1);
                background.GetComponent<UITexture>().SetDimensions(1366, 768);
            }
        }
        //Init invitation controller
        mInvitationController = GetComponent<GameInvitationController>();
        // Init runs before the finish handler is attached, and a finished invitation leads to the
        // Prince transition.
        mInvitationController.Init();
        mInvitationController.onInvitationFinished += OnInvitationFinished;
        //sprite buttons
        bool sceneAllowEnter = false;
        GameUISpriteIDButton[] spriteIdButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton spriteButton in spriteIdButtons)
        {
            switch (spriteButton.buttonId)
            {
                case GameButtonId.Map_Role:
                case GameButtonId.Map_Makeup:
                case GameButtonId.Map_Dressup:
                case GameButtonId.Map_Store:
                    // Passing false leaves the sprite and its animation as they are, because
                    // ShowLockFlag acts only on true.
                    ShowLockFlag(spriteButton, false);
                    break;
                case GameButtonId.Map_Photo:
                    sceneAllowEnter = GameData.SharedData.IsSceneAllowEnter(GameSceneId.Photo);
                    ShowLockFlag(spriteButton, !sceneAllowEnter);
                    break;
                case GameButtonId.Map_SPA:
                    sceneAllowEnter = GameData.SharedData.IsSceneAllowEnter(GameSceneId.Spa);
                    ShowLockFlag(spriteButton, !sceneAllowEnter);
                    break;
                case GameButtonId.Map_Prince:
                    ShowLockFlag(spriteButton, false);
                    // The Prince button also hosts the invitation and is the zoom target when an
                    // invitation finishes.
                    mInvitationController.InvitationParentObject = spriteButton.gameObject;
                    mRedCarpetButton = spriteButton;
                    break;
                case GameButtonId.Main_ForParents:
                    mForParentsButton = spriteButton.GetComponent<GameUISpriteIDButton>();
                    // Kept hidden until OnSceneTransitionAppeared shows it together with the music
                    // button.
                    mForParentsButton.gameObject.SetActive(false);
                    break;
            }
            // Every GameUISpriteIDButton gets these handlers whatever its id, and CleanUI removes
            // them the same way.
            spriteButton.onWidgetClicked += OnSpriteButtonClicked;
            spriteButton.onWidgetPressed += OnSpriteButtonPressed;
        }
        //music button (switch sprite)
        mMusicButton = mUiRootTrans.GetComponentInChildren<GameUISwitchSpriteIDButton>();
        mMusicButton.onWidgetClicked += OnSwitchSpriteButtonClicked;
        mMusicButton.onWidgetPressed += OnSwitchSpriteButtonPressed;
        //Change the position of switch sprite button for NHM-81
        if (GamePluginManager.ShareManager.IsParentalGateEnabled)
        {
            Vector3 pos = mMusicButton.transform.localPosition;
            // Keeps the sign of x and pulls the button 5% toward the centre, e.g. x = -600 becomes
            // -570 and x = 600 becomes 570.
            float offsetX = Mathf.Abs(pos.x) * 19 / 20;
            if(pos.x > 0)
                pos.x = offsetX;
            else
                pos.x = -offsetX;
            mMusicButton.transform.localPosition = pos;
        }
        mMusicButton.gameObject.SetActive(false);
        //Position:
        mSceneTransPlayer = mUiRootTrans.GetComponentInChildren<TallenorUITransitionPlayer>();
        if(mSceneTransPlayer != null)
        {
            mSceneTransPlayer.onUIAppeared += OnSceneTransitionAppeared;
            // Once the transition has appeared, OnSceneTransitionAppeared shows the hidden buttons
            // and sets Play.
            mSceneTransPlayer.Appear();
        }
        //Gesture asisttance UI
        mFingerGestureTrans = mSceneTransPlayer.transform;
        InitFingerGesture();
    }
    protected override void CleanUI()
    {
        if (mUiRootTrans != null)
        {
            // Undoes the InitUI subscriptions so the buttons no longer call into this manager
            // after cleanup.
            mMusicButton.onWidgetClicked -= OnSwitchSpriteButtonClicked;
            mMusicButton.onWidgetPressed -= OnSwitchSpriteButtonPressed;
            GameUISpriteIDButton[] spriteIdButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
            foreach (GameUISpriteIDButton spriteButton in spriteIdButtons)
            {
                spriteButton.onWidgetClicked -= OnSpriteButtonClicked;
                spriteButton.onWidgetPressed -= OnSpriteButtonPressed;
            }
		}
        base.CleanUI();
    }
    public override void SwitchSceneSound(bool pEnabled)
    {
        base.SwitchSceneSound(pEnabled);
        // The music button's on state mirrors the scene sound flag, and its UIPlaySound component
        // is enabled only while sound is off.
        mMusicButton.IsOn = pEnabled;
        mMusicButton.GetComponent<UIPlaySound>().enabled = !pEnabled; 
    }

    //PlayStart PlayEnd Override:
    protected override void PlayStart()
    {
        base.PlayStart();
        // Opens UI and scene touches and lets PlayUpdate start polling the invitation controller.
        mPlayStatus = PlayStatus.Play;
        //music
        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.MapAndHome), true);
        mGameMainController.ShowOrHideAppShelf(true);
    }
    protected override void PlayEnd()
    {
        mPlayStatus = PlayStatus.None;
        base.PlayEnd();
    }
    protected override void PlayUpdate()
    {
        base.PlayUpdate();
        // Polled every frame, but only while nothing else holds the scene: status is Play, no
        // store product request and no daily present in progress.
        if (SceneIsIdling && mInvitationController != null)
        {
            mInvitationController.CheckDailyPresentAndSwitchToPlayStatus();
        }
    }
    //override ProcessBackEvent
    public override bool ProcessBackEvent()
    {
        if(base.ProcessBackEvent())
        {
            return true;
        }
        // Returning false leaves the back event unhandled while animating, verifying the gate or
        // not yet playing.
        if(mPlayStatus != PlayStatus.Play)
        {
            return false;
        }
        // daily present
        if(mInvitationController != null && mInvitationController.DailyPresentIsProcessing)
        {
            if (mInvitationController != null)
                mInvitationController.ProcessBackEvent();
        }
        else
        {
            mGameMainController.WillSwitchNextScene(GameSceneId.Main);
            this.PlayEnd();
        }
        return true;
    }
    //Gesture:
    void InitFingerGesture()
    {
        UnityEngine.Camera cam = NGUITools.FindCameraForLayer(mFingerGestureTrans.gameObject.layer);
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(mFingerGestureTrans);
        // Corners of the panel bounds centred on its world position, flattened to z = 0 and
        // converted to screen pixels to get the on-screen width and height.
        Vector3 min = new Vector3(mFingerGestureTrans.position.x - bounds.size.x / 2, mFingerGestureTrans.position.y - bounds.size.y / 2, 0);
        Vector3 minScreenPos = cam.WorldToScreenPoint(min);
        Vector3 max = new Vector3(mFingerGestureTrans.position.x + bounds.size.x / 2, mFingerGestureTrans.position.y + bounds.size.y / 2, 0);
        Vector3 maxScreenPos = cam.WorldToScreenPoint(max);
        mLimitWidth = maxScreenPos.x - minScreenPos.x;
        mLimitHeight = maxScreenPos.y - minScreenPos.y;

        // For example, a 1366 pixel wide screen and a panel spanning 1000 pixels give mClampScaleX
        // = 1.366.
        mClampScaleX = Screen.width / mLimitWidth;
        mClampScaleY = Screen.height / mLimitHeight;
    }

    void ShowLockFlag(GameUISpriteIDButton pButton, bool pShow)
    {
        // Only locks. The current sprite name plus "_locked" becomes the button's normal sprite
        // (e.g. "map_spa" gives "map_spa_locked"), and any child sprite animation is hidden.
        if (pShow)
        {
            UISprite sprite = pButton.GetComponent<UISprite>();
            if (sprite != null)
            {
                string name =  sprite.spriteName + "_locked";
                pButton.contentData.normalSprite = name;
                sprite.MakePixelPerfect();
            }
            UISpriteAnimation anim = pButton.GetComponentInChildren<UISpriteAnimation>();
            if (anim != null)
            {
                anim.gameObject.SetActive(false);
            }
        }
    }
    
    //Process Button Click:
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool res = true;
        switch (pButton.ButtonId)
        {
        // Each map case logs the target scene's name and starts the zoom-and-enter coroutine.
        // Unmatched ids fall through to the base handler below.
        case GameButtonId.Map_Role:
            AddButtonActivitesNumberCount(GameData.SharedData.mSceneName[GameSceneId.Role]);
            StartCoroutine(TransitionEnterScene(GameSceneId.Role, pButton));
            break;
        case GameButtonId.Map_SPA:
            AddButtonActivitesNumberCount(GameData.SharedData.mSceneName[GameSceneId.Spa]);
            StartCoroutine(TransitionEnterScene(GameSceneId.Spa, pButton));
            break;
        case GameButtonId.Map_Makeup:
            AddButtonActivitesNumberCount(GameData.SharedData.mSceneName[GameSceneId.MakeUp]);
            StartCoroutine(TransitionEnterScene(GameSceneId.MakeUp, pButton));
            break;
        case GameButtonId.Map_Dressup:
            AddButtonActivitesNumberCount(GameData.SharedData.mSceneName[GameSceneId.Dress]);
            StartCoroutine(TransitionEnterScene(GameSceneId.Dress, pButton));
            break;
        case GameButtonId.Map_Prince:
            AddButtonActivitesNumberCount(GameData.SharedData.mSceneName[GameSceneId.Prince]);
            StartCoroutine(TransitionEnterScene(GameSceneId.Prince, pButton));
            break;
        case GameButtonId.Map_Store:
            AddButtonActivitesNumberCount(GameData.SharedData.mSceneName[GameSceneId.Store]);
                GamePluginManager pluginMgr = GamePluginManager.ShareManager;
                StartCoroutine(TransitionEnterScene(GameSceneId.Store, pButton));
            break;
        case GameButtonId.Map_Photo:
            AddButtonActivitesNumberCount(GameData.SharedData.mSceneName[GameSceneId.Photo]);
            StartCoroutine(TransitionEnterScene(GameSceneId.Photo, pButton));
            break;
        case GameButtonId.Main_ForParents:
            // ShowForParents runs only after the parental gate passes, or at once when the gate is
            // disabled.
            StartCoroutine(VerifyParentalGateAndProcessAction(GamePluginManager.ShareManager.ShowForParents));
            break;
        default:
            res = false;
            break;
        }
        if(!res)
        {
            res = base.ProcessButtonClick(pButton);
        }
        return res;
    }
    //button click actions:
    private IEnumerator TransitionEnterScene(GameSceneId pEnterSceneId, IGameUIButtonIdentifier pButton)
    {
        mGameMainController.ShowOrHideAppShelf(false);
        if(GamePluginManager.ShareManager.MapSceneAllowGesture)
        {
            // Animationing blocks all touches for the rest of this coroutine. Play is not restored
            // here because the scene is left afterwards.
            mPlayStatus = PlayStatus.Animationing;
            float targetTime = 4f;
            Vector3 targetScale = new Vector3(3f, 3f, 3f);
            Vector3 targetPosition = Vector3.zero;
            if(pButton != null)
            {
                GameUISpriteIDButton buttonItem = (GameUISpriteIDButton) pButton;
                targetPosition = buttonItem.transform.localPosition;
                // Scaling the button position by -3 moves the panel so the button's spot comes
                // toward the origin at 3x zoom, e.g. a button at (100, 50) gives a target of
                // (-300, -150).
                targetPosition.Scale(targetScale * -1);
            }
            float passedTime = 0;
            // Each frame lerps from the current value, so the motion eases out. Lerp clamps t at
            // 1, so after four seconds the scale equals the target exactly and the loop ends.
            while(mSceneTransPlayer.transform.localScale != targetScale)
            {
                passedTime += Time.deltaTime;
                Vector3 scale = Vector3.Lerp(mSceneTransPlayer.transform.localScale, targetScale, passedTime / targetTime);
                mSceneTransPlayer.transform.localScale = scale;
                Vector3 pos = Vector3.Lerp(mSceneTransPlayer.transform.localPosition, targetPosition, passedTime / targetTime);
                mSceneTransPlayer.transform.localPosition = pos;
                yield return new WaitForEndOfFrame();
            }
        }
        // The Store is entered through the product-info coroutine rather than a direct scene
        // switch.
        if(pEnterSceneId == GameSceneId.Store)
        {
            StartCoroutine(UpdateProductInfosAndEnterStore(null));
        }
        else
        {
            GameMainController.SharedController.WillSwitchNextScene(pEnterSceneId);
            this.PlayEnd();
        }
    }


    //Init Invitation
    void OnInvitationFinished()
    {
        // Zooms to the Prince button and enters the Prince scene, the same as clicking that
        // button.
        StartCoroutine(TransitionEnterScene(GameSceneId.Prince, mRedCarpetButton));
    }
    //Parental Gate
    IEnumerator VerifyParentalGateAndProcessAction(Action pAction)
    {
        if (pAction == null)
            yield break;
        mPlayStatus = PlayStatus.VerifyParentalGate;
        // With the gate disabled the action counts as verified at once. Otherwise the callback
        // from ShowParentalGate sets the result before the wait ends.
        bool isVerifyed = !GamePluginManager.ShareManager.IsParentalGateEnabled;
        if (!isVerifyed)
        {
            yield return  StartCoroutine(GamePluginManager.ShareManager.ShowParentalGate(
                delegate(bool pIsverified)
                {
                    isVerifyed = pIsverified;
                })
            );
        }
        if (isVerifyed)
            pAction();
        // Play is restored whether or not verification passed, so touches work again after a
        // failed gate.
        mPlayStatus = PlayStatus.Play;
    }

    //Log
    void AddButtonActivitesNumberCount(string pButtonParam)
    {
        if (string.IsNullOrEmpty(pButtonParam))
            return;
    }

    //Control UI Touch:
    protected override bool AllowUITouch
    {
        get
        {
            // UI touch also needs the base class to allow it, while AllowSceneTouch below skips
            // the base check.
            if(mPlayStatus != PlayStatus.Play)
            {
                return false;
            }
            if(mInvitationController != null && mInvitationController.DailyPresentIsProcessing)
            {
                return false;
            }
            return base.AllowUITouch;
        }
    }
    void OnSceneTransitionAppeared(TallenorUITransitionPlayer pPanel)
    {
        mForParentsButton.gameObject.SetActive(true);
        mMusicButton.gameObject.SetActive(true);
        //Show card
        mInvitationController.ShowInvitationCardOrRemainTime();
        // Play is set only after the panel has appeared, so taps during the intro transition are
        // ignored.
        mPlayStatus = PlayStatus.Play;
    }

    bool SceneIsIdling
    {
        get
        {
            if(mPlayStatus != PlayStatus.Play)
            {
                return false;
            }
            // Field from the base class, kept set while store product info is being fetched.
            if(mStoreProductInfoIsProcessing)
            {
                return false;
            }
            if(mInvitationController != null && mInvitationController.DailyPresentIsProcessing)
            {
                return false;
            }
            return true;
		}
    }
    //Scene gesture
    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();
        // Adds tap, drag and pinch to the gesture types allowed by the base class.
        mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch;
    }
    //override AllowSceneTouch
    protected override bool AllowSceneTouch
    {
        get
        {
            if(mPlayStatus != PlayStatus.Play)
            {
                return false;
            }
            if(mInvitationController != null && mInvitationController.DailyPresentIsProcessing)
            {
                return false;
            }
            return true;
        }
    }
    protected override  bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        if(base.ProcessSceneTapAfterBase(pTapGesture))
        {
            return true;
        }
        return false;
    }
    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {
        if(base.ProcessSceneDragAfterBase(pDragGesture))
        {
            return true;
        }
        // With map gestures turned off, the drag is still consumed but the panel does not move.
        if(!GamePluginManager.ShareManager.MapSceneAllowGesture)
        {
            return true;
        }
        switch(pDragGesture.Phase)
        {
        case ContinuousGesturePhase.Started:
            // Remembers the start point so each Updated step moves the panel only by the change
            // since the previous event.
            mHitPointPos = pDragGesture.Position;
            break;
        case ContinuousGesturePhase.Updated:
            Vector3 deltaPosition = (Vector3)pDragGesture.Position - mHitPointPos;
            mHitPointPos = pDragGesture.Position;
            // Passes the current scale, so a drag only moves the panel unless that scale is below
            // the minimum that fills the screen.
            UpdateFingerGestureTransform(deltaPosition, mFingerGestureTrans.localScale.x);
            break;
        case ContinuousGesturePhase.Ended:
            // Tells the main controller that the drag gesture was used in this scene.
            mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
            break;
        }
        return true;
    }
    protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
    {
        if(base.ProcessScenePinchAfterBase(pPinchGesture))
        {
            return true;
        }
        if(!GamePluginManager.ShareManager.MapSceneAllowGesture)
        {
            return true;
        }
        switch(pPinchGesture.Phase)
        {
        case ContinuousGesturePhase.Started:
            mHitPointPos = pPinchGesture.Position;
            break;
        case ContinuousGesturePhase.Updated:
            //pinch in : pPinchGesture.Delta < 0 
            //pinch out: pPinchGesture.Delta > 0
            float deltaScale = Mathf.Clamp(mFingerGestureTrans.localScale.x * (1 + pPinchGesture.Delta * 0.002f), 0.5f, 2f);
            Vector3 curPosition = pPinchGesture.Position;
            Vector3 deltaPosition = curPosition - mHitPointPos;
            mHitPointPos = curPosition;
            // The finger's movement is multiplied by the new scale, so panning is faster when
            // zoomed in.
            UpdateFingerGestureTransform(deltaPosition * deltaScale, deltaScale);
            break;
        case ContinuousGesturePhase.Ended:
            mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Pinch);
            break;
        }
        return true;
    }
    //Gesture functions
    void UpdateFingerGestureTransform(Vector3 pOffset, float pScale)
    {
        UnityEngine.Camera cam = NGUITools.FindCameraForLayer(mFingerGestureTrans.gameObject.layer);
        // The scale never drops below what fills the screen, e.g. pScale 0.5 with minimums 1.366
        // and 1.2 gives 1.366.
        float clampScale = Mathf.Max(pScale, mClampScaleX, mClampScaleY);
        float limitWidth = mLimitWidth * clampScale;
        float limitHeight = mLimitHeight * clampScale;
        // The panel's screen position may move only (limit - screen) / 2 either side of the screen
        // centre, e.g. width 1000 and limit 1500 allow x from 250 to 750.
        Vector3 clampMin = new Vector3((Screen.width / 2) - (limitWidth - Screen.width) / 2, (Screen.height / 2)
                                       - (limitHeight - Screen.height) / 2, 0);
        Vector3 clampMax = new Vector3((Screen.width / 2) + (limitWidth - Screen.width) / 2, (Screen.height / 2) +
                                       (limitHeight - Screen.height) / 2, 0);
        // The offset is added in screen pixels, clamped, then converted back to world space for
        // the panel's new position.
        Vector3 finalTargetPos = cam.WorldToScreenPoint(mFingerGestureTrans.position) + pOffset;
        finalTargetPos.x = Mathf.Clamp(finalTargetPos.x, clampMin.x, clampMax.x);
        finalTargetPos.y = Mathf.Clamp(finalTargetPos.y, clampMin.y, clampMax.y);
        mFingerGestureTrans.localScale = Vector3.one * clampScale;
        mFingerGestureTrans.position = cam.ScreenToWorldPoint(finalTargetPos);
    }
}
