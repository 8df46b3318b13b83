/*
 * Acts as the shared base for game scene managers. It gates UI and scene touch on two things:
 * whether GameData allows entry to this SceneId, and whether store product info is being fetched.
 * It routes the common Home, Map, Store and Music buttons to the GameMainController, which is
 * cached when MainController is assigned. Entering the store runs a coroutine that passes an
 * optional parental gate, refreshes product info and then requests the scene switch. On PlayStart
 * a locked scene gets a lock mask prefab once the switch transition ends, and the mask's finish
 * callback can move to the map or store. PlayStart and PlayEnd also start and end an ad reward
 * activity timer keyed by scene name, and a lazily added AudioSource plays role idle audio.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using TabTale.Plugins.PSDK;
using System;

/// <summary>
/// 游戏场景管理器基类。
/// </summary>
/// <remarks>
/// 根据涉及流程，将跟单个场景界面相关的UI显示以及一些特效放到对应场景管理器中进行处理。
/// 游戏的场景操作，都交给 GameMainController 进行实现，场景管理器 通知 GameMainController 对应事件发生。
/// </remarks>
public abstract class GameSceneManagerBase : TallenorSceneManagerBase
{

    #region 内部变量

    /// <summary>
    /// 游戏总控制器。
    /// </summary>
    /// <remarks>
    /// 游戏全局事件通过游戏总控制器来进行处理。
    /// </remarks>
    protected GameMainController mGameMainController;

    /// <summary>
    /// 商店产品信息是否处理中。
    /// </summary>
    protected bool mStoreProductInfoIsProcessing;
    
    /// <summary>
    /// 游戏场景加锁蒙版。
    /// </summary>
    private GameSceneLockMask mGameSceneLockMask;
    
    /// <summary>
    /// Refreshed from GameData.SharedData.mSceneName by SceneId on each PlayStart and PlayEnd; an
    /// empty name skips the ad reward timer calls.
    /// </summary>
    public string mSceneName;
    
    #endregion

    #region 属性及设置器、访问器

    /// <summary>
    /// 场景Id属性。
    /// </summary>
    public GameSceneId SceneId { get; set; }

    /// <summary>
    /// 场景管理器的总控制器属性。
    /// </summary>
    /// <value>场景管理器的总控制器。</value>
    public override ITallenorSceneManagerController MainController
    {
        set
        {
            base.MainController = value;
            // After the base setter runs, only a GameMainController is cached; any other
            // controller leaves mGameMainController unchanged, and the button and store code
            // depends on that cache.
            if (mMainController != null && mMainController is GameMainController)
            {
                mGameMainController = (GameMainController)mMainController;
            }
        }
    }
    
    /// <summary>
    /// 场景锁定表现物件名称。
    /// </summary>
    public string sceneLockMaskObjectPrefabName = "common_scene_lock_mask";

    #endregion

    #region 内部方法

    /// <summary>
    /// 初始化场景参数。
    /// </summary>
    protected override void Init()
    {
        base.Init();

        // Reset so a new scene does not start with UI touch blocked by a store update.
        mStoreProductInfoIsProcessing = false;
    }

    /// <summary>
    /// UI触控是否允许。
    /// </summary>
    /// <value>UI触控是否允许。</value>
    protected virtual bool AllowUITouch
    {
        get
        {
            // 场景锁定时或者若正在更新商店数据，UI不响应触控。
            if (ShouldLockScene || mStoreProductInfoIsProcessing)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// 场景触控是否允许。
    /// </summary>
    /// <value>是否允许场景进行触控。</value>
    protected override bool AllowSceneTouch
    {
        // Scene touch is blocked only while the lock mask exists and reports it is processing; a
        // locked scene whose mask is not created yet falls through to the base rule.
        get
        {
            // 场景锁定处理时不允许场景交互。
            if (ShouldLockScene && mGameSceneLockMask != null && mGameSceneLockMask.SceneLockMaskIsProcessing)
            {
                return false;
            }

            return base.AllowSceneTouch;
        }
    }

    /// <summary>
    /// 是否应该锁定场景。
    /// </summary>
    /// <value>是否应该锁定场景。</value>
    protected virtual bool ShouldLockScene
    {
        get
        {
            // Read live on every access, so a change in GameData unlocks or locks the scene at
            // once.
            return !GameData.SharedData.IsSceneAllowEnter(SceneId);
        }
    }

    /// <summary>
    /// 更新产品信息并进入商店。
    /// </summary>
    /// <returns>协同程序迭代器。</returns>
    /// <param name="pFailureAction">失败时处理操作委托。</param>
    protected IEnumerator UpdateProductInfosAndEnterStore(Action pFailureAction = null)
    {
        // Set before anything else so AllowUITouch rejects every click for the whole coroutine,
        // including while the parental gate is shown.
        mStoreProductInfoIsProcessing = true;

        bool canEntered = false;

        var pluginManager = GamePluginManager.ShareManager;

        var isVerifyed = true;
        #region ParentalGate
        //家长验证关闭时直接允许进入商店
        isVerifyed = !pluginManager.IsParentalGateEnabled;
        if (!isVerifyed)
        {
            // The gate coroutine reports through the callback; if the callback never runs,
            // isVerifyed stays false and entry is refused.
            yield return StartCoroutine(pluginManager.ShowParentalGate((pIsverified) =>
            {
                isVerifyed = pIsverified;
            }));  //家长门
        }
        #endregion

        if (isVerifyed)
        {
            //判断是否已经更新过商店中产品的信息。
            if (!pluginManager.StoreProductInfoIsUpdated)
            {
                //调用更新 Store 概要信息及概要信息对应的服务器验证数据。
                yield return StartCoroutine(pluginManager.StoreKitUpdateProductInfos());
            }
            // Entry depends only on the gate passing; the result of the product info update is not
            // checked here.
            canEntered = true;
        }

        // Cleared before acting on the outcome, so the failure action or the exit transition runs
        // with UI touch allowed again.
        mStoreProductInfoIsProcessing = false;

        if (canEntered)
        {
            //通知游戏总控制器请求进入商店场景。
            mGameMainController.EnterStoreFromScene = SceneId;
            // The origin scene is recorded before the switch request, and PlayEnd then starts the
            // exit transition.
            mGameMainController.WillSwitchNextScene(GameSceneId.Store);

            PlayEnd();
        }
        else 
        {
            // Runs only when the gate fails; the Store button passes no action, so a failed gate
            // just returns the scene to normal.
            if (pFailureAction != null)
            {
                pFailureAction();
            }
        }
    }

    /// <summary>
    /// 普通按钮点击事件。
    /// </summary>
    /// <param name="pButton">按钮组件。</param>
    protected virtual void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        // UI触控不允许
        if (!AllowUITouch)
        {
            return;
        }
        
        // Only buttons that also implement IGameUIButtonIdentifier are routed; other buttons are
        // ignored here.
        if (pButton is IGameUIButtonIdentifier)
        {
            ProcessButtonClick((IGameUIButtonIdentifier)pButton);
        }
    }

    /// <summary>
    /// 普通按钮按下事件。
    /// </summary>
    /// <param name="pButton">按钮组件。</param>
    /// <param name="pIsDown">是否按下 TRUE：按下，FALSE：释放。</param>
    protected virtual void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        // UI触控不允许
        if (!AllowUITouch)
        {
            return;
        }
        
        // The pressed visual is also suppressed while touch is blocked, so a button does not look
        // pressed during a lock.
        pButton.Pressed = pIsDown;
    }

    /// <summary>
    /// 开关按钮点击事件。
    /// </summary>
    /// <param name="pButton">按钮组件。</param>
    protected virtual void OnSwitchSpriteButtonClicked(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pButton)
    {
        // UI触控不允许
        if (!AllowUITouch)
        {
            return;
        }
        
        if (pButton is IGameUIButtonIdentifier)
        {
            ProcessButtonClick((IGameUIButtonIdentifier)pButton);
        }
    }

    /// <summary>
    /// 开关按钮按下事件。
    /// </summary>
    /// <param name="pButton">按钮组件。</param>
    /// <param name="pIsDown">是否按下 TRUE：按下，FALSE：释放。</param>
    protected virtual void OnSwitchSpriteButtonPressed(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pButton, bool pIsDown)
    {
        // UI触控不允许
        if (!AllowUITouch)
        {
            return;
        }
        
        pButton.Pressed = pIsDown;
    }

    /// <summary>
    /// 处理公共按钮事件。
    /// </summary>
    /// <returns>公共按钮点击事件是否被处理 TRUE：已处理，FALSE：未处理。</returns>
    /// <remarks>公共按钮点击事件包括：主页按钮、地图按钮、商店按钮、音效按钮。</remarks>
    protected virtual bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        // Becomes false only for ids outside the four common ones, which lets an override call
        // this first and handle the rest itself.
        bool tHasProcessed = true;

        {
            switch (pButton.ButtonId)
            {
                case GameButtonId.Common_Home:
                    {
                        mGameMainController.WillSwitchNextScene(GameSceneId.Main);
                        PlayEnd();
                    }
                    break;
                case GameButtonId.Common_Map:
                    {
                        mGameMainController.WillSwitchNextScene(GameSceneId.Map);
                        PlayEnd();
                    }
                    break;
                case GameButtonId.Common_Store:
                    {
                        // Only starts the coroutine; any scene switch happens later if the gate
                        // passes.
                        StartCoroutine(UpdateProductInfosAndEnterStore());
                    }
                    break;
                case GameButtonId.Common_Music:
                    {
                        // Toggled through mMainController rather than the cached
                        // GameMainController.
                        mMainController.MusicIsOn = !mMainController.MusicIsOn;
                    }
                    break;
                default:
                    tHasProcessed = false;
                    break;
            }
        }
        return tHasProcessed;
    }

    /// <summary>
    /// 处理返回按键事件。
    /// </summary>
    /// <returns>返回true：已处理，false：未处理。</returns>
    public override bool ProcessBackEvent()
    {
        // On Android the back press is first offered to PSDKMgr; if it reports handled, nothing
        // else runs.
        if(Application.platform == RuntimePlatform.Android) {
            if (PSDKMgr.Instance.OnBackPressed()) {
                return true;
            }
        }

        // While the lock mask is processing it takes the back event and it is reported handled, so
        // the base never sees it.
        if (mGameSceneLockMask != null && mGameSceneLockMask.SceneLockMaskIsProcessing)
        {
            mGameSceneLockMask.ProcessBackEvent();
            return true;
        }

        return base.ProcessBackEvent();
    }

    /// <summary>
    /// 场景过渡入场动画开始。
    /// </summary>
    protected override void PlayStart()
    {
        base.PlayStart();

        // Run as a coroutine because mask creation waits for the scene switch transition to end.
        StartCoroutine(CheckCreateSceneLockMask());

        mSceneName = GameData.SharedData.mSceneName[SceneId];
        if (mSceneName != string.Empty)
        {
            TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(mSceneName);
        }
    }
	
    /// <summary>
    /// 场景过渡离场动画开始。
    /// </summary>
    protected override void PlayEnd()
    {
        base.PlayEnd();

        // Same lookup as PlayStart, so the End call uses the name the timer was started with for
        // this SceneId.
        mSceneName = GameData.SharedData.mSceneName[SceneId];
        if (mSceneName != string.Empty)
        {
            TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(mSceneName);
        }
    }

    #region 场景锁定表现
    /// <summary>
    /// 检测是否应该创建场景锁定效果。
    /// </summary>
    /// <returns>协程迭代器。</returns>
    private IEnumerator CheckCreateSceneLockMask()
    {
        if (ShouldLockScene)
        {
            // Prevents a second mask if PlayStart runs again; the reference is cleared only by the
            // finish callback.
            if (mGameSceneLockMask == null)
            {
                // Polls once per frame end until the controller reports the transition finished.
                while (!mGameMainController.SceneSwitchTransitionFinished)
                {
                    yield return new WaitForEndOfFrame();
                }

                // If the instantiated object is not a GameObject, no mask is kept and a later
                // PlayStart tries again.
                var sceneLockMaskObject = Instantiate(Resources.Load(sceneLockMaskObjectPrefabName)) as GameObject;
                if (sceneLockMaskObject != null)
                {
                    mGameSceneLockMask = sceneLockMaskObject.GetComponent<GameSceneLockMask>();
                    mGameSceneLockMask.OwenerSceneId = SceneId;
                    // The mask is tied to this scene's id, and its finish event drives the scene
                    // change below.
                    mGameSceneLockMask.onSceneLockMaskProcessFinished += OnSceneLockMaskProcessFinished;
                }
            }
        }
    }

    /// <summary>
    /// 场景锁定表现处理完成事件。
    /// </summary>
    /// <param name="pButtonId">按钮Id。</param>
    private void OnSceneLockMaskProcessFinished(GameButtonId pButtonId)
    {
        // Cleared first so AllowSceneTouch and ProcessBackEvent stop routing to the mask; a later
        // PlayStart may create a new one.
        mGameSceneLockMask = null;

        // 资源卸载。
        mGameMainController.RequestCleanAssets();

        // Only Map and Store switch scenes; any other id leaves the player in this scene. The
        // Store case requests the switch directly, without the parental gate or product update.
        switch (pButtonId)
        {
            case GameButtonId.Common_Map:
                {
                    mGameMainController.WillSwitchNextScene(GameSceneId.Map);
                    PlayEnd();
                }
                break;
            case GameButtonId.Common_Store:
                {
                    mGameMainController.EnterStoreFromScene = SceneId;
                    mGameMainController.WillSwitchNextScene(GameSceneId.Store);
                    PlayEnd();
                }
                break;
        }
    }
    #endregion

    #region 角色待机动画音效控制
    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="pAudioData">音效数据。</param>
    public void PlayAudio(TallenorRoleIdleAnimAudioData pAudioData)
    {
        // With the global music setting off, nothing is created or played.
        if(TallenorGlobalDefs.Settings_MusicIsOn == false)
		{
			return;
		}
        // The AudioSource is added on first use with playOnAwake off, so it plays only through the
        // calls below.
        if (this.GetComponent<AudioSource>() == null)
        {
            this.gameObject.AddComponent<AudioSource>();
            this.GetComponent<AudioSource>().playOnAwake = false;
        }
        if (this.GetComponent<AudioSource>() == null || pAudioData == null || this.GetComponent<AudioSource>().enabled == false)
        {
            return;
        }
        if (string.IsNullOrEmpty(pAudioData.AudioResourceName))
        {
            return;
        }
        if (this.GetComponent<AudioSource>().clip != null && this.GetComponent<AudioSource>().clip.name == pAudioData.AudioResourceName)
        {
            if (this.GetComponent<AudioSource>().loop == true && pAudioData.AudioIsLoop == true)
            {
                // The same clip already looping with a looping request returns early, so repeated
                // idle calls do not restart it.
                return;
            }
            else if (this.GetComponent<AudioSource>().loop == true)
            {
                this.GetComponent<AudioSource>().loop = false;
            }
            else 
            {
                this.GetComponent<AudioSource>().loop = true;
                if (this.GetComponent<AudioSource>().isPlaying == false)
                {
                    this.GetComponent<AudioSource>().Play();
                }
            }
        }

        // The current clip is unloaded and cleared before loading, so the source holds at most one
        // clip loaded this way.
        if (this.GetComponent<AudioSource>().clip != null)
        {
            Resources.UnloadAsset(this.GetComponent<AudioSource>().clip);
            this.GetComponent<AudioSource>().clip = null;
        }

        // Loaded by resource name; if nothing is found, the source is left with no clip and stays
        // silent.
        AudioClip tAudioClip = Resources.Load(pAudioData.AudioResourceName, typeof(AudioClip)) as AudioClip;
        if (tAudioClip == null)
        {
            return;
        }

        this.GetComponent<AudioSource>().clip = tAudioClip;
        this.GetComponent<AudioSource>().loop = pAudioData.AudioIsLoop;
        this.GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// 停止播放音效
    /// </summary>
    public void StopAudio(TallenorRoleIdleAnimAudioData pAudioData)
    {
        if (this.GetComponent<AudioSource>() == null || pAudioData == null)
        {
            return;
        }

        if (this.GetComponent<AudioSource>().isPlaying == false)
        {
            return;
        }

        if (string.IsNullOrEmpty(pAudioData.AudioResourceName))
        {
            return;
        }

        // Stops only when the playing clip's name matches the request: if clip "idle_a" plays, a
        // stop for "idle_b" does nothing.
        if (this.GetComponent<AudioSource>().clip.name == pAudioData.AudioResourceName)
        {
            this.GetComponent<AudioSource>().Stop();
            // The stopped clip is also unloaded and cleared, so the next PlayAudio loads it again.
            Resources.UnloadAsset(this.GetComponent<AudioSource>().clip);
            this.GetComponent<AudioSource>().clip = null;
        }
    }
    #endregion
    #endregion
}
