/*
 * Runs a scripted dance sequence in which a princess character, a spawned prince and two animated
 * cameras play clips step by step, with particle bursts, voice clips and an ending effect at
 * chosen steps. Init loads the dance level; InitContent then looks up tagged and named scene
 * objects, swaps the long-dress meshes, spawns the prince under the character root and starts
 * three coroutines that run side by side. SwitchToWeddingFlowMode steps through index-aligned
 * arrays of clip names and waits for both characters' clips to stop before each next step.
 * CarmeraPosAni copies the currently selected position and focus pair onto the main camera every
 * frame, and the camera button switches that pair. The last heart tween's completion fades the
 * screen and requests the Map scene, and CleanContent undoes the meshes, components and character
 * state that InitContent changed.
 */
using System.Diagnostics;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using RenreRia.DressOrganization;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using RenreRia.Core;

[AddComponentMenu("Game/Global/Scene Manager - Main")]
public class GameDanceSceneManager : GameSceneManagerBase
{
	// 播放方式
	private enum PlayStatus
	{
		/// <summary>
		/// None is set by PlayEnd and CleanContent, SwitchMode while SwitchToWeddingFlowMode is
		/// stepping, and WeddingFlow once it finishes; OnScreenshotProcessFinished unpauses the
		/// flow controller only in WeddingFlow.
		/// </summary>
		None,
		WeddingFlow,
		FreeWalk,
		SwitchMode
	}
	
	// 播放状态
	private PlayStatus mPlayStatus;
	//数据单例
	private GameData mData;
	/// <summary>
	/// Shared dress controller fetched in Init; used to refresh the dressed items and to find a
	/// dressed renderer by its style category.
	/// </summary>
	private TallenorDressController mDressController;
	
	// 相机路线,是为了做动画所指定
	public string[] mCamera1Anis;

	/// <summary>
	/// mCamera1Anis, mCamera2Anis and mPrinceAnis are read at every index below
	/// mPrincessAnis.Length, so each must be at least that long; an empty entry skips that camera
	/// or role for the step. mCamera1Anis[9] must also name a clip present on both camera objects'
	/// Animation components.
	/// </summary>
	public string[] mCamera2Anis;
	
	// 王子动作
	public string[] mPrinceAnis;
	
	// 公主动作
	public string[] mPrincessAnis;

	// 星星的动画
	public string[] mDanceStars;

	/// <summary>
	/// Loaded by Init with Application.LoadLevel; Clean loads the level named "Empty" instead.
	/// </summary>
	public string DanceLevelName = "Dance";

	/// <summary>
	/// The Camera1/Camera2 transforms carry the Animation components and are found by tag in
	/// SwitchToWeddingFlowMode; the Pos and Focus transforms below are found in InitContent and are
	/// what the main camera follows.
	/// </summary>
	private Transform mCamera1Trans;
	private Transform mCamera2Trans;
	private Transform mCamera1PosTrans;
	private Transform mCamera2PosTrans;
	private Transform mCamera1FocusTrans;
	private Transform mCamera2FocusTrans;
	/// <summary>
	/// The current pair toggled by the Dance_Camera button and read every frame by CarmeraPosAni;
	/// because the position is copied each frame, any animation that moves the chosen Pos transform
	/// is followed.
	/// </summary>
	private Transform mCurCameraPosTrans;
	private Transform mCurCameraFocusTrans;
	private Transform mDanceStarTrans;

	/// <summary>
	/// Both backgrounds are hidden in InitContent and shown by DanceFinishedEffects, which also
	/// hides mHall.
	/// </summary>
	private GameObject mBackground;
	private GameObject mBackground2;
	private GameObject mHall;

	/// <summary>
	/// Inspector meshes that InitContent puts on the left and right long-dress renderers in place
	/// of their current shared meshes.
	/// </summary>
	public Mesh mLongDress5Mesh;
	public Mesh mLongDress12Mesh;
	/// <summary>
	/// Hold a dress renderer and the shared mesh it had before the swap, so CleanContent can put
	/// that mesh back.
	/// </summary>
	private Mesh mCurLongDressMesh;
	private SkinnedMeshRenderer mCurSkinMeshRender;

	/// <summary>
	/// Set only when the MainController setter had to add an AudioSource; CleanContent destroys it
	/// when set.
	/// </summary>
	private AudioSource mCharacterAudio;

	/// <summary>
	/// Parents are found by object name; their child ParticleSystems are started at chosen steps
	/// and stopped by OnParticleFinished.
	/// </summary>
	private GameObject mExplosionParticlesParentObj;
	private ParticleSystem[] mExplosionParticles;
	private GameObject mHeartsPartticleParentObj;
	private ParticleSystem[] mHeartParticles;
	
	public GameDanceSceneManager() : base()
	{
		
	}

	#region GameSceneManagerBase members
	
	/// <summary>
	/// Copied from the main controller in the MainController setter; InitContent and
	/// RecordInitSceneInfos dereference them without null checks, so the controller must be
	/// assigned first.
	/// </summary>
	private Transform mCharacterRootTrans;
	private Transform mCharacterTrans;
	private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;

	/// <summary>
	/// Instantiated as a child of the character root by InitPrinceRoles.
	/// </summary>
	public GameObject PrinceroleObjectPrefab;		// 预制体
	private GameObject mPrinceRoleObject;          // 实际角色的GameObject控制者

	private GameObject mRoleRingObj;                  // 裙摆上应该悬挂的物体。
	/// <summary>
	/// Fetched or added in InitContent; the role array holds two slots with only the first filled.
	/// </summary>
	private TallenorSceneRoleAnimationFlowController mAnimFlowController;
	private List<TallenorSceneRoleAnimFlowClipInfo[]> mCurrAnimFlowInfos;
	private TallenorAnimationFlowRole[] mAnimFlowRoles;
	private TallenorSceneObjectFollow mCameraFollow;
	/// <summary>
	/// Added if missing and configured in InitContent, then left disabled; CleanContent destroys
	/// it.
	/// </summary>
	private NavMeshAgent mCharacterRootAgent;
	private bool mCharacterIsWalking;
	private bool mCharacterIsStoping;
	
	/// <summary>
	/// Only the setter is overridden; after the base setter runs, the character transforms are
	/// cached only if mGameMainController is non-null at that point.
	/// </summary>
	public override RenreRia.SceneManagement.ITallenorSceneManagerController MainController
	{
		set
		{
			base.MainController = value;

			if (mGameMainController != null)
			{
				mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
				mCharacterTrans = mGameMainController.SceneCharacterTrans;
				// Ensures an idle player exists so InitContent can disable it and CleanContent can
				// re-enable it.
				mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
				if (mCharacterAnimationPlayer == null)
				{
					mCharacterAnimationPlayer = mCharacterTrans.gameObject.AddComponent<TallenorRoleIdleAnimationPlayer>();
				}
				// An AudioSource is added only when none exists, so PlayAnimFlowAudio and
				// StopAnimFlowAudio find one either way; mCharacterAudio records only one added
				// here.
				if(mCharacterTrans.GetComponent<AudioSource>() == null)
				{
					mCharacterAudio = mCharacterTrans.gameObject.AddComponent<AudioSource>();
				}
			}
		}		
	}

	/// <summary>
	/// Caches the data and dress singletons, then loads the dance level; InitContent later looks up
	/// objects such as Camera1_Pos and DanceHall by tag and expects them in the active scene.
	/// </summary>
	protected override void Init() {
		base.Init();
		mData = GameData.SharedData;
		mDressController = TallenorDressController.SharedController;
		Application.LoadLevel(DanceLevelName);
	}

	protected override void Clean()
	{
		// Swaps to the "Empty" level before base cleanup runs.
		Application.LoadLevel("Empty");
		base.Clean();
	}
	
	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();
		
		// Bitwise OR keeps any element types the base already set and adds UI and Content.
		mOwnedSceneElementTypes |= SceneElementType.UI | SceneElementType.Content;
	}

	protected override void RecordInitSceneInfos()
	{
		base.RecordInitSceneInfos();
		
		// Snapshots the camera's local pose and the character root's local position and scale;
		// ResumeInitSceneInfos writes them back and also resets the camera scale to one.
		mMainCameraOriginPos = mMainCamera.transform.localPosition;
		mMainCameraOriginRotation = mMainCamera.transform.localRotation;

		mCharacterRootOriginPos = mCharacterRootTrans.localPosition;
		mCharacterRootOriginScale = mCharacterRootTrans.localScale;
	}

	protected override void ResumeInitSceneInfos()
	{
		//change position
		if (mMainCamera != null)
		{
			mMainCamera.transform.localPosition = mMainCameraOriginPos;
			mMainCamera.transform.localRotation = mMainCameraOriginRotation;
			mMainCamera.transform.localScale = Vector3.one;
		}
		if (mCharacterRootTrans != null)
		{
			mCharacterRootTrans.localPosition = mCharacterRootOriginPos;
			mCharacterRootTrans.localScale = mCharacterRootOriginScale;
		}
		base.ResumeInitSceneInfos();
	}

	/// <summary>
	/// Exit is refused while mInteractionIsProcessing is true; otherwise the base decides.
	/// </summary>
	protected override bool IsSceneReadyForExit
	{
		get
		{
			if (mInteractionIsProcessing)
			{
				return false;
			}
			return base.IsSceneReadyForExit;
		}
	}

	protected override void InitContent()
	{
		base.InitContent();

		// GameObject.FindWithTag returns null when no object carries the tag, and every object
		// found here is dereferenced without a check, so the loaded level must contain all of
		// them.
		mBackground = GameObject.FindWithTag("DanceFinishedEffect");
		mBackground2 = GameObject.FindWithTag("DanceFinishedEffect2");
		mHall = GameObject.FindWithTag("DanceHall");
		mExplosionParticlesParentObj = GameObject.Find("Particle_light_002");
		mExplosionParticles = mExplosionParticlesParentObj.GetComponentsInChildren<ParticleSystem>();
		mHeartsPartticleParentObj = GameObject.Find("Particle_light_003");
		mHeartParticles = mHeartsPartticleParentObj.GetComponentsInChildren<ParticleSystem>();
		mBackground.SetActive(false);
		mBackground2.SetActive(false);
		
	    // Zeroes the character's local transform under the root and disables auto yaw and the idle
	    // player, so the scripted clips alone drive the character.
	    mCharacterRootTrans.gameObject.SetActive(true);
		mCharacterTrans.localPosition = Vector3.zero;
		mCharacterTrans.localRotation = Quaternion.identity;
		mCharacterTrans.localScale = Vector3.one;
		mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = false;
		mCharacterAnimationPlayer.enabled = false;
		
		mCharacterTrans.gameObject.SetActive(true);

		// The dress refresh runs before the two dress objects are searched for by name.
		mDressController.UpdateStyleItems(true, true, true);
		// Each dress found by name has its current shared mesh saved and replaced by the matching
		// inspector mesh; a missing dress is skipped.
		GameObject tLongDressLeft = GameObject.Find("asset_longdress_001_item_005");
		GameObject tLongDressRight = GameObject.Find("asset_longdress_001_item_012");
		if (tLongDressLeft != null)
		{
			mCurSkinMeshRender = tLongDressLeft.GetComponent<SkinnedMeshRenderer>();
			mCurLongDressMesh = mCurSkinMeshRender.sharedMesh;
			mCurSkinMeshRender.sharedMesh = mLongDress5Mesh;
		}
		if (tLongDressRight != null)
		{
			mCurSkinMeshRender = tLongDressRight.GetComponent<SkinnedMeshRenderer>();
			mCurLongDressMesh = mCurSkinMeshRender.sharedMesh;
			mCurSkinMeshRender.sharedMesh = mLongDress12Mesh;
		}
		// Hides the dressed renderer whose category matches "stick" case-insensitively;
		// CleanContent shows it again.
		SkinnedMeshRenderer tSkinRender = FindCurDressedStyleMeshRenderer("stick");
		if(tSkinRender != null)
		{
			tSkinRender.gameObject.SetActive(false);
		}
		
		InitPrinceRoles();
		
		mAnimFlowController = GetComponent<TallenorSceneRoleAnimationFlowController>();
		if (mAnimFlowController == null)
		{
			mAnimFlowController = gameObject.AddComponent<TallenorSceneRoleAnimationFlowController>();
		}
		// Two role slots; only the first is built, from the character and the root bone name in
		// GameData.
		mAnimFlowRoles = new TallenorAnimationFlowRole[2] {
			new TallenorAnimationFlowRole(mCharacterTrans.gameObject, mData.CharacterRootBoneName), null
		};
		

		mCharacterRootAgent = mCharacterRootTrans.GetComponent<NavMeshAgent>();
		if (mCharacterRootAgent == null)
		{
			mCharacterRootAgent = mCharacterRootTrans.gameObject.AddComponent<NavMeshAgent>();
		}
		// Radius 1.6, speed 4 and an angular speed of 360 degrees per second, then disabled so it
		// does not move the root.
		mCharacterRootAgent.radius = 1.6f;
		mCharacterRootAgent.speed = 4;
		mCharacterRootAgent.angularSpeed = 360;
		mCharacterRootAgent.enabled = false;
		
		mCameraFollow = mMainCamera.GetComponent<TallenorSceneObjectFollow>();
		if (mCameraFollow == null)
		{
			mCameraFollow = mMainCamera.gameObject.AddComponent<TallenorSceneObjectFollow>();
		}
		// Targets a point 4 units above the root, clamps distance to 10 to 100 and elevation to 0
		// to 85 degrees, and treats only layer 12 as an obstruction (1 << 12 = 4096). It is left
		// disabled; the camera pose comes from CarmeraPosAni, while pinch still calls its Zoom.
		mCameraFollow.SetFollowTarget(mCharacterRootTrans, new Vector3(0f, 4f, 0f));
		mCameraFollow.followDistanceMin = 10f;
		mCameraFollow.followDistanceMax = 100f;
		mCameraFollow.rotationElevationAngleMax = 85f;
		mCameraFollow.rotationElevationAngleMin = 0f;
		mCameraFollow.obstructionLayerMask = 1 << 12;
		mCameraFollow.enabled = false;
		
		mCamera1PosTrans = GameObject.FindWithTag("Camera1_Pos").transform;								// 镜头位置1
		mCamera2PosTrans = GameObject.FindWithTag("Camera2_Pos").transform;								// 镜头位置2
		mCamera1FocusTrans = GameObject.FindWithTag("Camera1_Focus").transform;							// 镜头焦点1
		mCamera2FocusTrans = GameObject.FindWithTag("Camera2_Focus").transform;							// 镜头焦点2
		
		// The sequence starts on the first position and focus pair.
		mCurCameraPosTrans = mCamera1PosTrans;															// 当前镜头位置
		mCurCameraFocusTrans = mCamera1FocusTrans;														// 当前镜头焦点
		
		// The three coroutines start in the same frame and run independently; CarmeraPosAni never
		// ends on its own, so it runs until coroutines are stopped or this object is deactivated
		// or destroyed.
		StartCoroutine(SwitchToWeddingFlowMode());														// 切换为求婚场景
		StartCoroutine(PlayingDanceStar());																// 播放星星动画
		StartCoroutine(CarmeraPosAni());																// 每帧更新镜头的位置和方向 
	}
	
	/// <summary>
	/// The model name comes from GameData.prince; an empty name keeps the prefab's own model (see
	/// InstanceSceneRole).
	/// </summary>
	private void InitPrinceRoles()
	{
		Debug.LogWarning("mData.prince is: " + mData.prince);
		mPrinceRoleObject = InstanceSceneRole(mCharacterRootTrans.gameObject, PrinceroleObjectPrefab, mData.prince);
	}

	/// <summary>
	/// Reverses InitContent: resets the play status and clip speed, restores the dress mesh, shows
	/// the stick item again, destroys the agent, follow component and prince, stops the voice clip
	/// and re-enables idle and auto-yaw behaviour.
	/// </summary>
	protected override void CleanContent()
	{
		mPlayStatus = PlayStatus.None;
			
		mCamera1Trans.GetComponent<Animation>()[mCamera1Anis[9]].speed = 1;
		mCamera2Trans.GetComponent<Animation>()[mCamera1Anis[9]].speed = 1;
		
		if (mCurSkinMeshRender != null)
		{
			mCurSkinMeshRender.sharedMesh = mCurLongDressMesh;
		}
		
		mLongDress5Mesh = null;
		mLongDress12Mesh = null;
		mCurSkinMeshRender = null;
		mCurLongDressMesh = null;
		
		SkinnedMeshRenderer tSkinRender = FindCurDressedStyleMeshRenderer("stick");
		if(tSkinRender != null)
		{
			tSkinRender.gameObject.SetActive(true);
		}
		
		// Object.Destroy takes effect after the current frame's update, so the fields are nulled
		// here to drop the references immediately.
		if (mCharacterRootAgent != null)
		{
			Destroy(mCharacterRootAgent);
			mCharacterRootAgent = null;
		}
		if (mCameraFollow != null)
		{
			Destroy(mCameraFollow);
			mCameraFollow = null;
		}
		StopAnimFlowAudio();
		mAnimFlowRoles = null;
		if (mPrinceRoleObject != null)
		{
			Destroy(mPrinceRoleObject);
		}
		if (mCharacterAnimationPlayer != null)
		{
			mCharacterAnimationPlayer.enabled = true;
		}
		if (mCharacterRootTrans != null)
		{
			mCharacterRootTrans.GetComponent<WindowAutoYaw>().enabled = true;
			// The root is deactivated while the character itself is set active, so the character
			// stays hidden until the root is shown again.
			mCharacterRootTrans.gameObject.SetActive(false);
		}
		if (mCharacterTrans != null)
		{
			mCharacterTrans.gameObject.SetActive(true);
		}

		if (mCharacterAudio != null)
		{
			Destroy(mCharacterAudio);
		}

		base.CleanContent();
	}
	
	#endregion

	#region content members
	
	public string needMatchedUIAtlasResourceName = "uiatlas_wedding_ring";

	private UIAtlas mNeedMatchedUIAtlas;

	public GameObject ringPanelRootObjectPrefab;
	public GameObject ringButtonObjectPrefab;
	private TallenorUILockSwitchSpriteButtonWithStringID[] mRingButtons;
	private GameUISpriteIDButton mRingNextButton;

	private Vector3 mMainCameraOriginPos;
	private Quaternion mMainCameraOriginRotation;
	
	private Vector3 mCharacterRootOriginPos;
	private Vector3 mCharacterRootOriginScale;
	
	public string screenshotCaptureObjectPrefabName = "common_screenshot_capture";
	private GameScreenshotCapture mGameScreenshotCapture;
	/// <summary>
	/// Cleared by OnScreenshotProcessFinished.
	/// </summary>
	private bool mIsScreenshotCapturing;
	
	private GameObject mEnvironmentRootObj;
	
	private bool mInteractionIsProcessing;
	private bool mHasWaitingContent;
	private Vector3 mExpectedMovePoint;
	
	#endregion
	
	#region UI
	// 跳舞相关
	private GameObject mDanceDragEffect;
	private ParticleSystem[] mParticles;
	#endregion
	
	/// <summary>
	/// Drag particles are stopped so they only play during a drag, and click and press handlers are
	/// subscribed on every GameUISpriteIDButton under the UI root.
	/// </summary>
	protected override void InitUI()
	{
		base.InitUI();
		mDanceDragEffect = GameObject.FindWithTag("DanceDragEffect");
		mParticles = mDanceDragEffect.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < mParticles.Length; i++)
		{
			mParticles[i].Stop();
		}
		
		GameUISpriteIDButton[] tGameUISpriteIDButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>(); 
		foreach(GameUISpriteIDButton tGameUISpriteIDButton in tGameUISpriteIDButtons)
		{
			tGameUISpriteIDButton.onWidgetClicked += OnSpriteButtonClicked;
			tGameUISpriteIDButton.onWidgetPressed += OnSpriteButtonPressed;
		}
	}
		
	/// <summary>
	/// After the base switch, play-on-awake sources under the environment root are stopped when
	/// music is off.
	/// </summary>
	public override void SwitchSceneSound (bool pEnabled)
	{
		base.SwitchSceneSound (pEnabled);
		if (mEnvironmentRootObj != null && !mMainController.MusicIsOn)
		{
			AudioSource[] sounds = mEnvironmentRootObj.GetComponentsInChildren<AudioSource>();
			if (sounds != null)
			{
				foreach (AudioSource sound in sounds)
				{
					if (sound.playOnAwake)
					{
						sound.Stop();
					}
				}
			}
		}
	}

	/// <summary>
	/// While the heart particles' parent is active it is turned each update so its forward axis
	/// points at the main camera.
	/// </summary>
	protected override void PlayUpdate()
	{
		base.PlayUpdate();
		//设置爱心和镜头面向一致
		if(mHeartsPartticleParentObj.activeSelf == true)
		{
			mHeartsPartticleParentObj.transform.LookAt(mMainCamera.transform);
		}
	}
	
	/// <summary>
	/// Starts a looping ballroom track and passes -1 to InvitationAddRemainingTimes each time play
	/// starts.
	/// </summary>
	protected override void PlayStart()
	{
		base.PlayStart();
        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.BallRoomBG_Random), true);
		mData.InvitationAddRemainingTimes(-1);
	}
	
	/// <summary>
	/// Status is reset before the base ends play.
	/// </summary>
	protected override void PlayEnd()
	{
		mPlayStatus = PlayStatus.None;
		base.PlayEnd();
	}
	/// <summary>
	/// Polls once per frame until neither the princess nor the prince Animation is playing; a
	/// looping clip on either keeps it waiting.
	/// </summary>
	private IEnumerator AniFinished()
	{
		while (mCharacterTrans.GetComponent<Animation>().isPlaying || mPrinceRoleObject.transform.GetComponent<Animation>().isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	/// <summary>
	/// Same polling for the star object's Animation.
	/// </summary>
	private IEnumerator StarAniFinished()
	{
		while (mDanceStarTrans.GetComponent<Animation>().isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	#region UI members
	
	/// <summary>
	/// When the base does not handle back, requests the Map scene and ends play; the event is
	/// always reported as handled.
	/// </summary>
	public override bool ProcessBackEvent()
	{
		if(base.ProcessBackEvent())
		{
			return true;
		}
		mGameMainController.WillSwitchNextScene(GameSceneId.Map);
		PlayEnd();
		return true;
	}
	
	#endregion
	
	#region Content members
	
	#region Button Members
	
	/// <summary>
	/// UI touches are refused outside the ScenePlay status.
	/// </summary>
	protected override bool AllowUITouch
	{
		get
		{
			if (mSceneStatus != SceneStatus.ScenePlay)
			{
				return false;
			}
			return base.AllowUITouch;
		}
	}
	
	/// <summary>
	/// Dance_Camera toggles by comparing the current focus reference: after InitContent the first
	/// press selects pair 2 and the next selects pair 1 again. Only unmatched ids fall through to
	/// the base.
	/// </summary>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool tProcessed = true;
		switch(pButton.ButtonId)
		{
		case GameButtonId.Dance_Camera:
			if (mCurCameraFocusTrans == mCamera1FocusTrans)
			{
				mCurCameraPosTrans = mCamera2PosTrans;
				mCurCameraFocusTrans = mCamera2FocusTrans;
			}
			else
			{
				mCurCameraPosTrans = mCamera1PosTrans;
				mCurCameraFocusTrans = mCamera1FocusTrans;
			}
			break;
		case GameButtonId.Dance_Restart:
			
			break;
		default:
			tProcessed = false;
			break;
		}
		if (!tProcessed)
		{
			tProcessed = base.ProcessButtonClick(pButton);
		}
		return tProcessed;
	}

	#endregion

	#region Gesture Members

	/// <summary>
	/// Adds Tap, Drag and Pinch to whatever gesture types the base allows.
	/// </summary>
	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();
		mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch;
	}

	/// <summary>
	/// Scene touches are always allowed, unlike UI touches, which depend on the scene status.
	/// </summary>
	protected override bool AllowSceneTouch
	{
		get
		{
			return true;
		}
	}
	
	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		if (base.ProcessSceneTapAfterBase(pTapGesture))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Drags the base does not handle are always reported as handled, whatever their phase.
	/// </summary>
	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		Debug.LogWarning("ProcessSceneDragAfterBase");
		if (base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}
		switch (pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			//点击的位置
			mDanceDragEffect.SetActive(false);
			mDanceDragEffect.SetActive(true);
			Vector3 tPos = mDanceDragEffect.transform.position;
			Vector3 tWorldPos;
			// GetComponentInParent also checks the UI root itself; the touch point is converted to
			// world space at the effect's current z depth.
			Camera tCamera = mUiRootTrans.GetComponentInParent<Camera>();
			tWorldPos = TallenorGlobalDefs.GetWorldPos(tCamera, pDragGesture.Position, tPos.z);
			mDanceDragEffect.transform.position = tWorldPos;
			for (int i = 0; i < mParticles.Length; i++)
			{
				mParticles[i].Clear();
				mParticles[i].Play();
			}
			break;
		case ContinuousGesturePhase.Updated:
			//点击移动中
			tPos = mDanceDragEffect.transform.position;
			tCamera = mUiRootTrans.GetComponentInParent<Camera>();
			tWorldPos = TallenorGlobalDefs.GetWorldPos(tCamera, pDragGesture.Position, tPos.z);
			mDanceDragEffect.transform.position = tWorldPos;
			break;
		case ContinuousGesturePhase.Ended:
			//点击结束
			for (int i = 0; i < mParticles.Length; i++)
			{
				mParticles[i].Stop();
			}
			break;
		}

		return true;

	}

	/// <summary>
	/// Only the Updated phase zooms, by half the negated delta: a delta of 4 calls Zoom(-2). Any
	/// unhandled pinch is reported as handled.
	/// </summary>
	protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
	{
		if (base.ProcessScenePinchAfterBase(pPinchGesture))
		{
			return true;
		}
		ContinuousGesturePhase tPhase = pPinchGesture.Phase;
		switch (tPhase)
		{
		case ContinuousGesturePhase.Updated:
			mCameraFollow.Zoom(-pPinchGesture.Delta * 0.5f);
		break;
		}		
		return true;
	}
	
	#endregion
	
	/// <summary>
	/// Drops the capture reference, asks the controller to clean assets, clears the capture flag
	/// and unpauses the flow controller only in WeddingFlow status.
	/// </summary>
	private void OnScreenshotProcessFinished()
	{
		mGameScreenshotCapture = null;
		
		mGameMainController.RequestCleanAssets();
		
		mIsScreenshotCapturing = false;
		if (mPlayStatus == PlayStatus.WeddingFlow)
		{
			mAnimFlowController.AnimFlowPause(false);
		}
	}
	
	#endregion
	
	/// <summary>
	/// Plays the star clips in array order; an empty entry plays nothing but still waits on
	/// StarAniFinished before moving on.
	/// </summary>
	private IEnumerator PlayingDanceStar()
	{
		int i = 0;
		mDanceStarTrans = GameObject.FindWithTag("Dance_Star").transform;
		while (i < mDanceStars.Length)
		{
			if (mDanceStars[i] != string.Empty)
			{
				mDanceStarTrans.GetComponent<Animation>().Play(mDanceStars[i]);
			}
			yield return StartCoroutine(StarAniFinished());
			i++;
		}
	}
	
	/// <summary>
	/// WaitForEndOfFrame resumes after the frame has rendered, so each pose set here is seen from
	/// the next frame on.
	/// </summary>
	private IEnumerator CarmeraPosAni()
	{
		while (true)
		{
			yield return new WaitForEndOfFrame();
			mMainCamera.transform.position = mCurCameraPosTrans.position;
			mMainCamera.transform.LookAt(mCurCameraFocusTrans);
		}
	}

	/// <summary>
	/// Each step plays that index's camera and character clips and waits for both characters to
	/// stop. With 12 princess clips: step 1 plays a voice clip, 5 starts the explosion, 6 the
	/// hearts, 9 the delayed sound and 10 the ending effects and final tween. With fewer clips,
	/// fixed and end-relative indices can coincide and both run.
	/// </summary>
	private IEnumerator SwitchToWeddingFlowMode()
	{
		mPlayStatus = PlayStatus.SwitchMode;
		int i = 0;

		mCamera1Trans = GameObject.FindWithTag("Camera1").transform;
		mCamera2Trans = GameObject.FindWithTag("Camera2").transform;
		
		mCamera1Trans.GetComponent<Animation>()[mCamera1Anis[9]].speed = 1;
		mCamera2Trans.GetComponent<Animation>()[mCamera1Anis[9]].speed = 1;
		
		
		while (i < mPrincessAnis.Length)
		{
			if (i == 1)
			{
				PlayAnimFlowAudio("2.10", false);
			}
			if (i == 5)
			{
				// iTween.ScaleFrom starts the object at the given scale and tweens it back to its
				// current scale, then calls the oncomplete method on the target with the given
				// parameter. Here it grows from 0.01 over 7 seconds and then stops the explosion
				// particles.
				iTween.ScaleFrom(mExplosionParticlesParentObj, iTween.Hash("scale", Vector3.one * 0.01f, 
				                                                           "time", 7.0f, 
				                                                           "oncomplete", "OnParticleFinished", 
				                                                           "oncompletetarget", gameObject, 
				                                                           "oncompleteparams", true));
				foreach (ParticleSystem tParticle in mExplosionParticles)
				{
					tParticle.Play();
				}				
			}
			if (i == 6)
			{
				// Hearts grow from 0.3 over 2 seconds, then OnParticleFinished(false) stops the
				// heart particles.
				iTween.ScaleFrom(mHeartsPartticleParentObj, iTween.Hash("scale", Vector3.one * 0.3f, 
				                                                        "time", 2.0f, 
				                                                        "oncomplete", "OnParticleFinished", 
				                                                        "oncompletetarget", gameObject, 
				                                                        "oncompleteparams", false));
				foreach (ParticleSystem tParticle in mHeartParticles)
				{
					tParticle.Play();
				}
			}
			if(i == mPrincessAnis.Length - 3)
			{
				StartCoroutine(playSound());
			}
			if(i == mPrincessAnis.Length - 2)
			{
				// DanceFinishedEffects loops forever; the 10-second heart tween's completion goes
				// to OnSceneFinish, which ends the scene.
				StartCoroutine(DanceFinishedEffects());
				iTween.ScaleFrom(mHeartsPartticleParentObj, iTween.Hash("scale", Vector3.one, 
				                                                        "time", 10.0f, 
				                                                        "oncomplete", "OnSceneFinish", 
				                                                        "oncompletetarget", gameObject, 
				                                                        "oncompleteparams", false));
				foreach (ParticleSystem tParticle in mHeartParticles)
				{
					tParticle.Play();
				}
			}
			
			//播放相机动画
			if (mCamera1Anis[i] != string.Empty)
			{
				mCamera1Trans.GetComponent<Animation>().Play(mCamera1Anis[i]);
			}		
			if (mCamera2Anis[i] != string.Empty)
			{
				mCamera2Trans.GetComponent<Animation>().Play(mCamera2Anis[i]);
			}
			
			// 播放人物动画
			if (mPrincessAnis[i] != string.Empty)
			{
				mCharacterTrans.GetComponent<Animation>().Play(mPrincessAnis[i]);
			}
			// 播放王子动画
			if (mPrinceAnis[i] != string.Empty)
			{
				mPrinceRoleObject.transform.GetComponent<Animation>().Play(mPrinceAnis[i]);
			}
			// Steps are paced by the character clips only; camera clips still playing do not delay
			// the next step.
			yield return StartCoroutine(AniFinished());
			i++;

		}
		mPlayStatus = PlayStatus.WeddingFlow;
	}
	
	/// <summary>
	/// Waits one second, then plays the voice clip once.
	/// </summary>
	private IEnumerator playSound()
	{
		yield return new WaitForSeconds(1.0f);
		PlayAnimFlowAudio("2.8", false);
	}
	/// <summary>
	/// Switches to the ending track, shows both backgrounds, hides the hall and pulses the alpha of
	/// background2's second material by 0.025 per frame: from 0 it reaches 1 in 40 frames and then
	/// falls back. Renderer.materials gives this renderer its own material instances, so the shared
	/// asset is not changed.
	/// </summary>
	private IEnumerator DanceFinishedEffects()
	{	
		GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.BallRoomBG_Ending), true);
		mBackground2.SetActive(true);
		mHall.SetActive(false);
		Color tBackground2Color = mBackground2.GetComponent<Renderer>().materials[1].color;
		bool tAdd = true;
		mBackground.SetActive(true);
		while (true)
		{			
			if (tAdd)
			{
				tBackground2Color.a += 2.5f * 0.01f;
				mBackground2.GetComponent<Renderer>().materials[1].color = tBackground2Color;
				if (tBackground2Color.a >= 1.0f)
				{
					tAdd = false;
				}
			}
			else
			{
				tBackground2Color.a -= 2.5f * 0.01f;
				mBackground2.GetComponent<Renderer>().materials[1].color = tBackground2Color;
				if (tBackground2Color.a <= 0.0f)
				{
					tAdd = true;
				}
			}
			yield return new WaitForEndOfFrame();
		}
		
	}
	
	/// <summary>
	/// The prefab must have an Animation component. AlwaysAnimate keeps the role animating when off
	/// screen, and Stop clears any auto-played clip so the first step starts it.
	/// </summary>
	private GameObject InstanceSceneRole(GameObject pParent, GameObject pBasicPrefab, string pRoleName)
	{
		GameObject tRoleObject = pParent.AddChild(pBasicPrefab);
		if (pRoleName != string.Empty)
		{
			mGameMainController.LoadGameObjectModel(tRoleObject, pRoleName);
		}
		tRoleObject.GetComponent<Animation>().cullingType = AnimationCullingType.AlwaysAnimate;
		tRoleObject.GetComponent<Animation>().Stop();

		return tRoleObject;
	}

	/// <summary>
	/// The flag, passed by the iTween oncompleteparams, chooses whether the explosion set or the
	/// heart set is stopped.
	/// </summary>
	private void OnParticleFinished(bool pIsExplosion)
	{
		if (pIsExplosion)
		{
			foreach (ParticleSystem tParticle in mExplosionParticles)
			{
				tParticle.Stop();
			}
		}
		else
		{
			foreach (ParticleSystem tParticle in mHeartParticles)
			{
				tParticle.Stop();
			}

		}
	}
	
	// 相机动画结束
	private IEnumerator OnSceneFinish(bool pIsExplosion)
	{
		// Stops the hearts, waits for a half-second white fade, then requests the Map scene and
		// ends play.
		OnParticleFinished(pIsExplosion);
		yield return StartCoroutine(mGameMainController.MainScreenMask.FadeMask(Color.white, 0.5f));

		mGameMainController.WillSwitchNextScene(GameSceneId.Map);
		PlayEnd();
	}
	
	#region animation flow members
	
	/// <summary>
	/// Silently does nothing when music is off, the character has no AudioSource or the clip is not
	/// found under a Resources folder; otherwise the current clip is replaced.
	/// </summary>
	private void PlayAnimFlowAudio(string pAudioResName, bool pIsLooped = false)
	{
		if (!mMainController.MusicIsOn)
		{
			return;
		}
		AudioSource tAudioSource = mCharacterTrans.GetComponent<AudioSource>();
		if (tAudioSource == null)
		{
			return;
		}
		AudioClip tAudioClip = Resources.Load(pAudioResName, typeof(AudioClip)) as AudioClip;
		if (tAudioClip == null)
		{
			return;
		}
		tAudioSource.clip = tAudioClip;
		tAudioSource.loop = pIsLooped;
		tAudioSource.Play();
	}
	
	/// <summary>
	/// Safe to call with no character or clip; it stops playback, unloads the clip with
	/// Resources.UnloadAsset and clears it.
	/// </summary>
	private void StopAnimFlowAudio()
	{
		if (mCharacterTrans == null)
		{
			return;
		}
		AudioSource tAudioSource = mCharacterTrans.GetComponent<AudioSource>();
		if (tAudioSource == null)
		{
			return;
		}
		if (tAudioSource.clip == null)
		{
			return;
		}
		tAudioSource.Stop();
		tAudioSource.loop = false;
		Resources.UnloadAsset(tAudioSource.clip);
		tAudioSource.clip = null;
	}
	
	private void OnAnimFlowClipChanged(bool pCanSwitchCamera)
	{
	}
	
	/// <summary>
	/// Moves the prince back under the character root with an identity local transform and stops
	/// its animation.
	/// </summary>
	private void UnbindRolesFromCharacterBone()
	{
		mPrinceRoleObject.transform.parent = mCharacterRootTrans;
		mPrinceRoleObject.transform.localPosition = Vector3.zero;
		mPrinceRoleObject.transform.localRotation = Quaternion.identity;
		mPrinceRoleObject.transform.localScale = Vector3.one;
		mPrinceRoleObject.GetComponent<Animation>().Stop();
	}
	/// <summary>
	/// Returns the first dressed renderer whose style category equals the name ignoring case, or
	/// null for a null or empty name, null entries or no match.
	/// </summary>
	private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer(string categoryName)
	{
		if (string.IsNullOrEmpty(categoryName))
		{
			return null;
		}
		foreach (KeyValuePair<string, SkinnedMeshRenderer> tKeyValue in mDressController.mDressedSytleItemLinkedRenderers)
		{
			SkinnedMeshRenderer tSkinnedMeshRenderer = tKeyValue.Value;
			if (tSkinnedMeshRenderer != null)
			{
				TallenorDressStyleCategoryItemData tDressedStyleCategoryItemData = mDressController.GetDressStyleCategoryItemData(tSkinnedMeshRenderer.gameObject);
				if (tDressedStyleCategoryItemData != null)
				{
					if (tDressedStyleCategoryItemData.StyleItemInfo.category.Equals(categoryName, System.StringComparison.OrdinalIgnoreCase))
					{
						return tSkinnedMeshRenderer;
					}
				}
			}
		}
		return null;
	}
	#endregion
}
