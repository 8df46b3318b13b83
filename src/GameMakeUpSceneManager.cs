/*
 * Runs the makeup scene: a background, a dressed character whose face mesh can be painted, and two
 * UI panels, one of category buttons and one of item icons. UI clicks move mPlayStatus into a
 * preparing state. PlayUpdate then polls the dress controller each frame until the needed assets
 * are ready, applies the change and returns to DressPlay, the state in which scene and UI touches
 * are accepted. Choosing a paintable item loads brush, canvas and pattern textures into one shared
 * MakeupStepData and may spawn a draggable prop whose tip is raycast onto the face to paint at
 * texture coordinates. FocusSceneContent coroutines move, scale and turn the character, and each
 * Clean override undoes the setup done by the matching Init override.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using RenreRia.DressOrganization;
using RenreRia.MakeupSalon;

/// <summary>
/// Scene manager for the makeup step. It overrides the base scene hooks for init, cleanup, play and
/// gestures. Several fields its methods rely on are declared further down, near the makeup region.
/// </summary>
public class GameMakeUpSceneManager : GameSceneManagerBase
{
	/// <summary>
	/// Resource name that InitBackground passes to GenerateBackgroundUiTexture.
	/// </summary>
	public string backgroundResourceName = "princess_makeup_background_back";

	/// <summary>
	/// InitUI loads this atlas through LoadResourceMatchDevice. It is then given to every UI sprite
	/// that has no atlas and to each category button that is created.
	/// </summary>
	public string needMatchedUIAtlasResourceName = "uiatlas_princess2_makeup";

	/// <summary>
	/// 特效工程层ID
	/// </summary>
	public enum MakeupLayerId
	{
		LayerId_LipGloss = 1, // 唇彩

		LayerId_Rouge = 2, // 腮红

		LayerId_EyeShadow = 3, // 眼影

		/// <summary>
		/// LipStick has the same value as LipGloss, so those two steps pass the same layer id to
		/// SetCurrentCanvasLayer.
		/// </summary>
		LayerId_LipStick = 1, // 口红

		LayerId_EyeLine = 4, // 眼线

		LayerId_EyeBrow = 5, // 眉形

		LayerId_FacePainting = 6, // 脸绘

		LayerId_Foundation = 0, // 粉底
	}

	/// <summary>
	/// The values equal the step indices used by initMakeUpStepData and initMakeUpBrushSize, with 0
	/// for LipGloss up to 7 for Foundation.
	/// </summary>
	public enum MakeupStepType
	{
		LipGloss = 0,

		Rouge = 1,

		EyeShadow = 2,

		LipStick = 3,

		EyeLine = 4,

		EyeBrow = 5,

		FacePainting = 6,

		Foundation = 7,
	}

	/// <summary>
	/// DressPlay is the idle state, and AllowSceneTouch and AllowUITouch only pass in it.
	/// DressPrepare, DressIconPrepare and DressSkinSwitch are polled in PlayUpdate until their
	/// assets report ready. PlayEnd sets None.
	/// </summary>
	private enum PlayStatus
	{
		None = 0,

		DressPrepare = 1,

		DressIconPrepare = 2,

		DressPlay = 3,

		DressSkinSwitch = 4,

		DressMakeUpMode = 5,
	}

	/// <summary>
	/// Textures and settings for the current paint step. initMakeUpStepData fills them, and
	/// initMakeUpStepData and CleanAssets unload them before reuse. The pattern texture is taken
	/// from the dressed item's model pack with UseTexture, and the cleanup paths guarded by
	/// mMakeUpMode hand it back with UnuseTexture.
	/// </summary>
	public class MakeupStepData
	{
		public MakeupStepType stepType;

		public string stepName;

		/// <summary>
		/// Holds a MakeupLayerId cast to int, which SwitchMakeupStep passes to the paint kit.
		/// </summary>
		public int layerId;

		public Texture2D brushMask = null;

		public Texture2D eraseMask = null;

		public Texture2D canvasMask = null;

		public Texture2D patternMask = null;

		/// <summary>
		/// Every case in initMakeUpStepData also sets CanvasArea.
		/// </summary>
		public TallenorMakeupPattern.FillMode patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
	}

	/// <summary>
	/// Set to true when an item from a paintable category is chosen or found already dressed. It
	/// gates paint drags, prop moves on tap, iconClick in PlayUpdate, and the return of the pattern
	/// texture during cleanup.
	/// </summary>
	private bool mMakeUpMode = false;

	/// <summary>
	/// -1 means no step textures are loaded. CleanAssets and initMakeUpStepData only unload the
	/// masks when this is not -1.
	/// </summary>
	private int mCurrMakeupStepIndex = -1;

	/// <summary>
	/// Name of the UI category whose icons are shown, assigned in SwitchUiDressIconButtons. It is
	/// compared with literal names such as "eyeline" to choose guide animations, eyelash fading and
	/// the icon prefab, and it is the key for the GameData makeup lookups.
	/// </summary>
	private string mCurrItemDataName = string.Empty;

	private PlayStatus mPlayStatus = PlayStatus.None;

	private GameData mData = null;

	private TallenorDressController mDressController = null;

	private TallenorDressAssetManager mDressAssetManager = null;

	private Transform mCharacterRootTrans = null;

	private Transform mCharacterTrans = null;

	private Transform mPropRootTrans = null;

	private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer = null;

	/// <summary>
	/// The child holding the MegaMorph component. It receives the MeshCollider used for paint
	/// raycasts and is the target of the paint kit.
	/// </summary>
	private GameObject makeupTarget;

	/// <summary>
	/// Mirrors the MakeupKit property. Both are set in InitContent and cleared in CleanContent, and
	/// the paint code goes through the property.
	/// </summary>
	private TallenorMakeupPaintKit mMakeupKit = null;

	/// <summary>
	/// Created once in InitContent and reused for every step. Its texture fields are overwritten or
	/// nulled on each switch.
	/// </summary>
	private MakeupStepData mCurrMakeupStepData = null;

	private UITexture mBackground = null;

	private Transform mBackgroundTrans = null;

	private UIAtlas mNeedMatchedUIAtlas = null;

	/// <summary>
	/// Inspector prefab for category buttons. SwitchDressUiCategoryButtons makes one instance per
	/// available category.
	/// </summary>
	public GameObject uiCategoryButtonObjectPrefab = null;

	/// <summary>
	/// One icon prefab per makeup category, picked by getCurUiIconItemObject. CleanContent sets
	/// them all to null.
	/// </summary>
	public GameObject uiIconItemObjectPrefab_eyebrows_shap = null;

	public GameObject uiIconItemObjectPrefab_eyelash = null;

	public GameObject uiIconItemObjectPrefab_eyeline = null;

	public GameObject uiIconItemObjectPrefab_eyeshadow = null;

	public GameObject uiIconItemObjectPrefab_foundation = null;

	public GameObject uiIconItemObjectPrefab_lip_gloss = null;

	public GameObject uiIconItemObjectPrefab_lipstick = null;

	public GameObject uiIconItemObjectPrefab_painting = null;

	public GameObject uiIconItemObjectPrefab_pupil = null;

	public GameObject uiIconItemObjectPrefab_rouge = null;

	public GameObject uiIconClearItemObjectPrefab = null;

	/// <summary>
	/// Reset to null just before getCurUiIconItemObject runs, so a category name with no matching
	/// case leaves it null.
	/// </summary>
	private GameObject mCurrUiIconItemObjectPrefab = null;

	/// <summary>
	/// Transition player of the icon panel. Its IsHided and IsShowed states gate PlayUpdate and the
	/// icon handlers, and its motion comes from DressIconPanelAppear and DressIconPanelDisappear.
	/// </summary>
	private TallenorUITransitionPlayer mUiDressIconTransition = null;

	private UIPanel mUiDressCategoryPanel = null;

	/// <summary>
	/// SwitchUICategoryButton keeps this and mCurrUICategoryData in step. The category click
	/// handler compares against it to ignore a repeat click.
	/// </summary>
	private GameUIDressCategoryFrameSpriteButton mCurrSelectedCategoryButton = null;

	/// <summary>
	/// Set by UpdateDressPanel. When true, PlayUpdate also rebuilds the category buttons after the
	/// icons and then clears it.
	/// </summary>
	private bool mUICategoryPanelShouldUpdated = false;

	/// <summary>
	/// Resting y recorded in InitUI. Rebuilding the category buttons moves the panel back to it and
	/// zeroes clipOffset, which scrolls the list back to its start.
	/// </summary>
	private float mUiDressCategoryPanelOriginPosY = 0;

	private UIPanel mUiDressIconPanel = null;

	/// <summary>
	/// Same role as the category origin, for the icon panel.
	/// </summary>
	private float mUiDressIconPanelOriginPosY = 0f;

	/// <summary>
	/// Decided once at drag start: true when the horizontal delta is larger than the vertical one.
	/// In that case later updates rotate the character instead of playing the look-up or bow
	/// animation.
	/// </summary>
	private bool mIsDragRotating = false;

	private Vector3 mHitPointPos = Vector3.zero;

	private Vector3 mHitPointOffset = Vector3.zero;

	/// <summary>
	/// Fraction of the background height treated as its vertical span. Half of it sits above the
	/// centre and half below.
	/// </summary>
	private float mBackgroundEdgeRatio = 0f;

	/// <summary>
	/// Screen y of the upper and lower band edges, recorded in InitBackground. FitToBackgroundEdges
	/// compares against these values.
	/// </summary>
	private float mBackgroundUpperEdgeScreenPosY = 0f;

	private float mBackgroundLowerEdgeScreenPosY = 0f;

	/// <summary>
	/// True while a FocusSceneContent coroutine is running. Setting mContentFocusForceStop makes
	/// that coroutine quit on its next frame. New focus requests and drags use this to interrupt
	/// it.
	/// </summary>
	private bool mContentIsFocusing = false;

	private bool mContentFocusForceStop = false;

	/// <summary>
	/// Index into DressCategoryStepOrders. PlayStart and PlayEnd set it to -1, and
	/// SwitchDressUICategoryStep moves it by one.
	/// </summary>
	private int mCurrDressUICategoryStepIndex = 0;

	/// <summary>
	/// Allocated on first use with one slot per step. Each slot is filled by InitUICategoryStepData
	/// when moving forward onto it, and is reused when stepping back.
	/// </summary>
	private GameDressUICategoryStepData[] mDressUICategoryStepDatas = null;

	private TallenorUIDressCategoryData mCurrUICategoryData = null;

	private TallenorUITransitionPlayer mMakeUpBGPanelTransition = null;

	/// <summary>
	/// The character transforms are taken from the main controller after the base setter has run,
	/// so Init must come after this setter. FindWithTag returns null when no object has the tag, so
	/// an object tagged Scene_Prop_Root must exist or the .transform access throws.
	/// </summary>
	public override ITallenorSceneManagerController MainController {
		set {
			base.MainController = value;
			if (mGameMainController != null) {
				mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
				mCharacterTrans = mGameMainController.SceneCharacterTrans;
				mPropRootTrans = GameObject.FindWithTag ("Scene_Prop_Root").transform;
			}
		}
	}

	/// <summary>
	/// Caches the shared dress controller, asset manager and data singletons. It also reactivates
	/// the character objects that CleanContent deactivates.
	/// </summary>
	protected override void Init ()
	{
		base.Init ();

		mDressController = TallenorDressController.SharedController;
		mDressAssetManager = TallenorDressAssetManager.SharedManager;

		mData = GameData.SharedData;

		mCharacterRootTrans.gameObject.SetActive (true);
		mCharacterTrans.gameObject.SetActive (true);
	}

	/// <summary>
	/// Initialization waits until the dress controller reports that the basic dress is prepared,
	/// and only then asks the base.
	/// </summary>
	protected override bool IsSceneReadyForInitialization {
		get {
			if (!mDressController.AllBasicDressPrepareIsReady) {
				return false;
			}

			return base.IsSceneReadyForInitialization;
		}
	}

	/// <summary>
	/// The flags are OR-ed in, so any element types the base already set stay owned.
	/// </summary>
	protected override void InitSceneElementTypes ()
	{
		base.InitSceneElementTypes ();

		mOwnedSceneElementTypes |= (SceneElementType.UI | SceneElementType.Content | SceneElementType.Background);
	}

	/// <summary>
	/// Divides the base distance by 1.5; for example 15 becomes 10.
	/// </summary>
	protected override void InitBackgroundDistance ()
	{
		base.InitBackgroundDistance ();

		mBackgroundDistance /= 1.5f;
	}

	/// <summary>
	/// Builds the background stretched 1.2 times horizontally and shifted 0.1 to the right. It then
	/// records where the top and bottom of its 90 percent band fall on screen.
	/// </summary>
	protected override void InitBackground ()
	{
		base.InitBackground ();

		mBackground = GenerateBackgroundUiTexture (new Vector3 (1.2f, 1.0f, 1.0f), 0, null, backgroundResourceName);
		mBackground.transform.localScale = new Vector3 (1.2f, 1.0f, 1.0f);
		TallenorGlobalDefs.NormalizeUITextureUVRect (mBackground, false);
		mBackgroundTrans = mBackground.transform;
		mBackgroundTrans.localPosition = new Vector3 (0.1f, 0, 0);

		mBackgroundEdgeRatio = 0.9f;
		// Half of the scaled band height. For example, height 1000 and scale y 1 give 1 × 1000 ×
		// 0.9 / 2 = 450 local units above and below the centre.
		float offsetY = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2f;
		Vector3 pos = mBackgroundTrans.localPosition;
		pos.y += offsetY;
		pos = mBackgroundRootTrans.TransformPoint(pos);
		// Both edge points go from local space through mBackgroundRootTrans into world space, then
		// through the main camera to screen space, so only their y is kept.
		mBackgroundUpperEdgeScreenPosY = mMainCamera.WorldToScreenPoint(pos).y;
		pos = mBackgroundTrans.localPosition;
		pos.y -= offsetY;
		pos = mBackgroundRootTrans.TransformPoint(pos);
		mBackgroundLowerEdgeScreenPosY = mMainCamera.WorldToScreenPoint(pos).y;
	}

	/// <summary>
	/// Destroys this scene's own background object before the base cleans up.
	/// </summary>
	protected override void CleanBackground ()
	{
		if (mBackground != null) {
			GameObject.Destroy (mBackground.gameObject);
			mBackground = null;
		}

		base.CleanBackground ();
	}

	/// <summary>
	/// Prepares the face for painting. It refreshes the dressed style items and stops the idle
	/// animation. It finds the morph mesh, restores or saves its texture, adds a mesh collider,
	/// builds the paint kit, applies the makeup pose, hides hat and glasses, and places the
	/// character at the default focus.
	/// </summary>
	protected override void InitContent ()
	{
		base.InitContent ();

		mDressController.UpdateStyleItems (true, true, true);
		mDressController.StopCharacterIdleAnimation (false);
		mCharacterAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer> ();

		MegaMorph morph = mCharacterAnimationPlayer.GetComponentInChildren<MegaMorph> ();
		makeupTarget = morph.gameObject;

		SkinnedMeshRenderer render = makeupTarget.GetComponent<SkinnedMeshRenderer> ();
		// 保存原始带
		if (mData.mMakeupTexture == null) {
			mData.mMakeupTexture = new Texture ();
			mData.mMakeupTexture = render.material.mainTexture;
		} else {
			render.material.mainTexture = mData.mMakeupTexture;
		}


		// RaycastHit.textureCoord is only filled by MeshCollider hits, which is why the drag code
		// needs this collider. It uses the skinned renderer's sharedMesh, which is the mesh as
		// imported, not the animated pose.
		mMeshCollider = makeupTarget.AddComponent<MeshCollider> ();

		SkinnedMeshRenderer targetRenderer = makeupTarget.GetComponent<SkinnedMeshRenderer> ();
		MeshCollider targetCollider = makeupTarget.GetComponent<MeshCollider> ();
		targetCollider.sharedMesh = targetRenderer.sharedMesh;

		// The kit targets makeupTarget, and SwitchMakeupStep later sets its layer, brush, mask and
		// pattern.
		mMakeupKit = new TallenorMakeupPaintKit (makeupTarget);
		MakeupKit = mMakeupKit;

		mCharacterAnimationPlayer.UpdateAnimationDatas (mData.CharacterMakeupPoseAnimPlayerData, true, true);

		mCurrMakeupStepData = new MakeupStepData ();

		// Hat and glasses renderers are found by category name and hidden. CleanContent turns them
		// back on.
		mHatSkinRenderer = FindCurDressedStyleMeshRenderer ("hat");
		if (mHatSkinRenderer != null) {
			mHatSkinRenderer.gameObject.SetActive (false);
		}

		//找到眼镜物体并使之隐藏
		mGlassesSkinRenderer = FindCurDressedStyleMeshRenderer ("glasses");
		if (mGlassesSkinRenderer != null) {
			mGlassesSkinRenderer.gameObject.SetActive (false);
		}


		// Same position and scale that resetCharacterPos focuses back to. The character's local
		// rotation is zeroed so it faces forward.
		mCharacterRootTrans.transform.position = new Vector3 (0.13f, -3.2f, 0f);
		mCharacterRootTrans.transform.localScale = new Vector3 (6,6,6);
		mCharacterTrans.transform.localEulerAngles = Vector3.zero;
	}

	/// <summary>
	/// Undoes InitContent. It destroys any guide animation of the current category and re-shows hat
	/// and glasses. It resets the character root to the origin at scale 1 and deactivates it. It
	/// drops the paint kit, unloads step textures, removes the collider and the props, and returns
	/// the pattern texture.
	/// </summary>
	protected override void CleanContent ()
	{
		if (mCurrItemDataName == "eyeline") {
			if (mEyelineAni != null) {
				GameObject.Destroy (mEyelineAni);
			}
		} else if (mCurrItemDataName == "eyeshadow") {
			if (mEyeshadowAni != null) {
				GameObject.Destroy (mEyeshadowAni);
			}
		} else if (mCurrItemDataName == "rouge") {
			if (mRougeAni != null) {
				GameObject.Destroy (mRougeAni);
			}
		}

		if (mHatSkinRenderer != null) {
			mHatSkinRenderer.gameObject.SetActive (true);
		}
		if (mGlassesSkinRenderer != null) {
			mGlassesSkinRenderer.gameObject.SetActive (true);
		}

		if (mDressController != null) {
			mDressController.StopCharacterIdleAnimation (true);
		}

		if (mCharacterTrans != null) {
			mCharacterTrans.gameObject.SetActive (false);
		}

		if (mCharacterRootTrans != null) {
			mCharacterRootTrans.transform.position = new Vector3(0,0,0);
			mCharacterRootTrans.transform.localScale = new Vector3(1,1,1);
			mCharacterRootTrans.gameObject.SetActive (false);
		}

		MakeupKit = null;
		mMakeupKit = null;

		// Runs before the collider and references are dropped. It needs mCurrMakeupStepData and
		// mCurrMakeupStepIndex as they stand.
		CleanAssets ();
		mMeshCollider.sharedMesh = null;
		GameObject.Destroy(mMeshCollider);
		mMeshCollider = null;
		makeupTarget = null;
		mCurrUiIconItemObjectPrefab = null;

		uiIconItemObjectPrefab_eyebrows_shap = null;
		uiIconItemObjectPrefab_eyelash = null;
		uiIconItemObjectPrefab_eyeline = null;
		uiIconItemObjectPrefab_eyeshadow = null;
		uiIconItemObjectPrefab_foundation = null;
		uiIconItemObjectPrefab_lip_gloss = null;
		uiIconItemObjectPrefab_lipstick = null;
		uiIconItemObjectPrefab_painting = null;
		uiIconItemObjectPrefab_pupil = null;
		uiIconItemObjectPrefab_rouge = null;
		uiIconClearItemObjectPrefab = null;

		// Props are found as BoxCollider children of the prop root, so each spawned prop must
		// carry a BoxCollider to be removed here.
		if (mPropRootTrans != null) {
			BoxCollider[] childs = mPropRootTrans.GetComponentsInChildren<BoxCollider> ();
			for (int i = 0; i < childs.Length; i++) {
				GameObject.Destroy (childs [i].gameObject);
			}
			if (resTarget != null) {
				resTarget = null;
			}
			TallenorGlobalDefs.CleanUnusedAssets ();
		}

		// Returns the pattern texture taken with UseTexture in initMakeUpStepData, then purges
		// unused data in the pack and the asset manager. It is guarded by mMakeUpMode, which is
		// set whenever a paint step has been switched in.
		if (mCurStyleItemData != null && mMakeUpMode) {
			TallenorDressModelPackBundleRefData dressModels = mCurStyleItemData.linkedModelPackBundleData;
			TallenorDressMaterialInfo materialInfo = mCurStyleItemData.linkedModelItemInfo.materialInfo;
			dressModels.UnuseTexture (materialInfo.commonPropertyInfo.textures [0]);
			dressModels.CleanAllUnusedDatas ();
			mDressAssetManager.CleanAllUnusedModelDatas ();
			mCurStyleItemData = null;
		}

		base.CleanContent ();
	}

	/// <summary>
	/// Finds the two panels by tag and remembers their resting y. It hooks the icon panel
	/// transition and wires every sprite-id and switch button to the click and press handlers, with
	/// their sounds following the music setting.
	/// </summary>
	protected override void InitUI ()
	{
		base.InitUI ();

		mUiRootTrans.gameObject.name = "UI Root (2D) - MakeUp";

		mNeedMatchedUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas> (needMatchedUIAtlasResourceName);

		// Passing true includes inactive sprites, so hidden sprites also get the device-matched
		// atlas.
		UISprite[] sprites = mUiRootTrans.GetComponentsInChildren<UISprite> (true);
		if (sprites != null && sprites.Length > 0) {
			foreach (UISprite sprite in sprites) {
				if (sprite.atlas == null) {
					sprite.atlas = mNeedMatchedUIAtlas;
				}
			}
		}

		GameObject dressCategoryPanelObject = GameObject.FindWithTag ("UIPanel_DressCategory");
		mUiDressCategoryPanel = dressCategoryPanelObject.GetComponent<UIPanel> ();
		mUiDressCategoryPanelOriginPosY = mUiDressCategoryPanel.transform.localPosition.y;

		GameObject dressIconPanelObject = GameObject.FindWithTag ("UIPanel_DressIcon");
		mUiDressIconPanel = dressIconPanelObject.GetComponentInChildren<UIPanel> ();
		mUiDressIconPanelOriginPosY = mUiDressIconPanel.transform.localPosition.y;
		mUiDressIconTransition = dressIconPanelObject.GetComponent<TallenorUITransitionPlayer> ();
		mUiDressIconTransition.onUIAppeared += OnDressIconPanelAppeared;
		mUiDressIconTransition.onUIDisappeared += OnDressIconPanelDisappeared;
		// These coroutines spring the panel into and out of view; see DressIconPanelAppear and
		// DressIconPanelDisappear.
		mUiDressIconTransition.appearCoroutneFunc = DressIconPanelAppear;
		mUiDressIconTransition.disappearCoroutneFunc = DressIconPanelDisappear;

		bool musicIsOn = mMainController.MusicIsOn;

		GameUISpriteIDButton[] spriteIdButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton> ();
		foreach (GameUISpriteIDButton spriteIdButton in spriteIdButtons) {
			spriteIdButton.onWidgetClicked += OnSpriteButtonClicked;
			spriteIdButton.onWidgetPressed += OnSpriteButtonPressed;

			UIPlaySound uiPlaySound = spriteIdButton.GetComponent<UIPlaySound> ();
			if (uiPlaySound != null) {
				uiPlaySound.enabled = musicIsOn;
			}
		}

		GameUISwitchSpriteIDButton[] switchSpriteIdButtons = mUiRootTrans.GetComponentsInChildren<GameUISwitchSpriteIDButton> ();
		foreach (GameUISwitchSpriteIDButton switchSpriteIdButton in switchSpriteIdButtons) {
			switchSpriteIdButton.onWidgetClicked += OnSwitchSpriteButtonClicked;
			switchSpriteIdButton.onWidgetPressed += OnSwitchSpriteButtonPressed;

			UIPlaySound uiPlaySound = switchSpriteIdButton.GetComponent<UIPlaySound> ();
			if (uiPlaySound != null) {
				uiPlaySound.enabled = musicIsOn;
			}
		}
		// Used when a locked icon is tapped and a free reward is offered.
		mUnlockItemController = GetComponent<GameUnlockStyleItemController> ();
	}

	/// <summary>
	/// Passing null to SwitchUiDressIconButtons destroys the icons and releases their bundle data
	/// without building new ones. The category rebuild after PlayEnd finds the step index at -1, so
	/// it only destroys buttons.
	/// </summary>
	protected override void CleanUI ()
	{
		if (mNeedMatchedUIAtlas != null) {
			mNeedMatchedUIAtlas = null;
		}

		if (mUiDressIconPanel != null) {
			SwitchUiDressIconButtons (mUiDressIconPanel, null);
			mUiDressIconPanel = null;
		}

		if (mUiDressCategoryPanel != null) {
			SwitchDressUiCategoryButtons (mUiDressCategoryPanel);
			mUiDressCategoryPanel = null;
		}

		base.CleanUI ();
	}

	/// <summary>
	/// Adds no condition of its own, so exit readiness is the base's answer.
	/// </summary>
	protected override bool IsSceneReadyForExit {
		get {
			if (!base.IsSceneReadyForExit) {
				return false;
			}

			return true;
		}
	}

	protected override void ProcessWhenSceneInited ()
	{
		base.ProcessWhenSceneInited ();
	}

	public override void SwitchSceneSound (bool pEnabled)
	{
		base.SwitchSceneSound (pEnabled);

	}

	/// <summary>
	/// Starts the makeup music. The step index is set to -1 so that SwitchDressUICategoryStep(true)
	/// raises it to 0 and builds the first step's data.
	/// </summary>
	protected override void PlayStart ()
	{
		base.PlayStart ();

		GameMainController.SharedController.PlayBgMusic (GameData.SharedData.BgMusicResourceName (GameBgMusicType.MakeUpScene), true);

		mCurrDressUICategoryStepIndex = -1;
		SwitchDressUICategoryStep (true);
	}

	/// <summary>
	/// Polls only the preparing states; DressPlay and None fall through with nothing to do. Each
	/// branch stays put until its readiness check passes, then applies the change and returns to
	/// DressPlay.
	/// </summary>
	protected override void PlayUpdate ()
	{
		switch (mPlayStatus) {
		// Waits until the selected category's icon atlases are loaded and the icon panel, hidden
		// through UpdateDressPanel, is fully gone. The icons are then swapped while off screen.
		case PlayStatus.DressIconPrepare:
			if (!mDressController.UiCategoryIconUiAtlasesIsReady (mCurrUICategoryData)) {
				break;
			}
			if (!mUiDressIconTransition.IsHided) {
				break;
			}
			CleanAssets ();
			SwitchUiDressIconButtons (mUiDressIconPanel, mCurrUICategoryData);
			if (mUICategoryPanelShouldUpdated) {
				SwitchDressUiCategoryButtons (mUiDressCategoryPanel);
				mUICategoryPanelShouldUpdated = false;
			}
			mUiDressIconTransition.Appear ();

			// Style categories bring the character back to the default framing.
			if (mCurrUICategoryData is TallenorUIDressStyleCategoryData) {
				resetCharacterPos ();
			}

			ResumeDressPlayStatus ();
			break;
		// In makeup mode the selected item is applied as a paint step by iconClick, not by
		// UpdateStyleItems.
		case PlayStatus.DressPrepare:
			if (!mDressController.AllWillAddedStyleItemsIsReady) {
				break;
			}
			if (mMakeUpMode) {
				iconClick ();
			} else {
				mDressController.UpdateStyleItems (true, false, true);
			}
			mGameMainController.RequestCleanAssets ();
			ResumeDressPlayStatus ();
			break;
		// Waits for the skin items, then applies the queued skin switch.
		case PlayStatus.DressSkinSwitch:
			if (!mDressController.AllWillSwitchSkinItemsIsReady) {
				break;
			}
			mDressController.UpdateDressSkin ();
			mGameMainController.RequestCleanAssets ();
			ResumeDressPlayStatus ();
			break;
		}
	}

	/// <summary>
	/// Unloads the four mask textures of the current step, if one is loaded, and marks that no step
	/// is loaded. The index is reset even when it was already -1.
	/// </summary>
	private void CleanAssets ()
	{

		if (mCurrMakeupStepIndex != -1) {
			Resources.UnloadAsset (mCurrMakeupStepData.brushMask);
			mCurrMakeupStepData.brushMask = null;

			Resources.UnloadAsset (mCurrMakeupStepData.eraseMask);
			mCurrMakeupStepData.eraseMask = null;

			Resources.UnloadAsset (mCurrMakeupStepData.canvasMask);
			mCurrMakeupStepData.canvasMask = null;

			Resources.UnloadAsset (mCurrMakeupStepData.patternMask);
			mCurrMakeupStepData.patternMask = null;
		}
		mCurrMakeupStepIndex = -1;
	}

	/// <summary>
	/// Re-applies the current paint step, which has no effect when the index is -1. For categories
	/// painted in one go, the brush is widened to the screen width and a single dab at UV (0.4,
	/// 0.3) is made and ended at once. The item's key is then removed from the dress controller's
	/// pending list.
	/// </summary>
	private void iconClick ()
	{

		SwitchMakeupStep (mCurrMakeupStepIndex);

		if (mData.DressUICategoryAllowOnceMakeup (mCurrUICategoryData.Name)) {
			MakeupKit.CurrentBrush.Size = Screen.width;
		}

		// Two checks of the same condition: the first widens the brush and the second paints.
		// Together they cover the once-painted categories.
		if (mData.DressUICategoryAllowOnceMakeup (mCurrUICategoryData.Name)) { 
			Vector2 hitTexturePos = new Vector2 { x = 0.4f, y = 0.3f };
			MakeupKit.Paint (hitTexturePos);
			MakeupKit.PaintEnd ();
		}
		mDressController.removePrepareAddStyleItem (mCurItemDataKey);
		mCurItemDataKey = null;
	}

	/// <summary>
	/// Clears the step and category, blocks input through PlayStatus.None, and hides the icon panel
	/// with a category refresh flagged.
	/// </summary>
	protected override void PlayEnd ()
	{
		mCurrDressUICategoryStepIndex = -1;
		mCurrUICategoryData = null;

		mPlayStatus = PlayStatus.None;

		UpdateDressPanel (true);

		base.PlayEnd ();
	}

	protected override void InitSceneGestureTypes ()
	{
		base.InitSceneGestureTypes ();

		// Flags are OR-ed, so gesture types enabled by the base are kept.
		mValidGestureTypes |= (TallenorGestureType.Tap | TallenorGestureType.Drag | TallenorGestureType.Pinch);
	}

	protected override void InitSceneGestureMaps ()
	{
		base.InitSceneGestureMaps ();

		mInferiorityGestureMaps.Add (TallenorGestureType.Pinch, new TallenorGestureType[] { TallenorGestureType.TwoFingerDrag });
	}

	/// <summary>
	/// Scene gestures are refused while a store product request is running, and in every state but
	/// DressPlay.
	/// </summary>
	protected override bool AllowSceneTouch {
		get {
			if (mPlayStatus != PlayStatus.DressPlay || mStoreProductInfoIsProcessing) {
				return false;
			}

			return base.AllowSceneTouch;
		}
	}

	//二层点击执行方法
	protected override bool ProcessSceneTapAfterBase (TapGesture pTapGesture)
	{
		// Scene-specific tap handling runs only when the base did not consume the tap.
		if (base.ProcessSceneTapAfterBase (pTapGesture)) {
			return true;
		}

		// The ray comes from Input.mousePosition, not from the gesture's own position.
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		// Only drag-prop categories are checked here: paintable, but not painted in one go. A tap
		// that misses both the prop and the face deselects the item, destroys the props and
		// reframes the character.
		if (resTarget != null && mData.DressUICategoryAllowMakeup(mCurrItemDataName) && !mData.DressUICategoryAllowOnceMakeup(mCurrItemDataName)) {


			Collider objCollider = resTarget.GetComponent<Collider> ();
			Collider playerCollider = makeupTarget.GetComponent<Collider> ();
			RaycastHit hit;
			// The same hit variable is reused. Only when both raycasts miss does the deselection
			// run.
			if (!objCollider.Raycast (ray, out hit, float.PositiveInfinity) && !playerCollider.Raycast (ray, out hit, float.PositiveInfinity)) {

				if(mCurStyleItemData!=null)
					mCurStyleItemData.linkedUiIconItem.Selected = false;

				//清除prop节点所有的子物体
				BoxCollider[] childs = mPropRootTrans.GetComponentsInChildren<BoxCollider> ();
				for (int i = 0; i < childs.Length; i++) {
					GameObject.Destroy (childs [i].gameObject);
				}
				if (resTarget != null) {
					resTarget = null;
				}
				TallenorGlobalDefs.CleanUnusedAssets ();
				resetCharacterPos ();
			}



		}


		// In makeup mode, a tap on the paint target moves the prop there at its current depth. A
		// tap on anything else returns false, so it is not reported as handled.
		if (mMakeUpMode && resTarget != null) {
			RaycastHit raycastHit3D = pTapGesture.Raycast.Hit3D;
			if (raycastHit3D.collider == null || raycastHit3D.collider.gameObject != MakeupKit.Target) {
				return false;
			}

			Vector3 targetPos = resTarget.transform.position;
			Vector3 hitPosition = TallenorGlobalDefs.GetWorldPos (mMainCamera, pTapGesture.Position, targetPos.z);
			resTarget.transform.position = hitPosition;

		}


		return true;
	}

	/// <summary>
	/// Drag lifecycle. Start either grabs the prop to paint or chooses rotate or look animation.
	/// Update moves the prop and paints, or rotates, or plays the animation once. End stops
	/// painting and returns the prop, or plays the reverse animation.
	/// </summary>
	protected override bool ProcessSceneDragAfterBase (DragGesture pDragGesture)
	{
		if (base.ProcessSceneDragAfterBase (pDragGesture)) {
			return true;
		}
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);

		// Looks up the material of the dressed eyelash item on every drag callback. Start and end
		// use it to fade the lashes.
		eyeLashMaterial = FindCurDressedStyleMeshRenderer (mData.GetCategoryName (GameDressSubCategory.eyelash)).material;

		switch (pDragGesture.Phase) {
		case ContinuousGesturePhase.Started:

			// For guide categories the idle player is turned back on and the guide animation
			// destroyed. Eyeline and eyeshadow also set the eyelash alpha to 0.3 until the drag
			// ends.
			if (mCurrItemDataName == "eyeline") {
				mCharacterAnimationPlayer.enabled=true;
				GameObject.Destroy (mEyelineAni);
				Color tmpColor = eyeLashMaterial.color;
				tmpColor.a = 0.3f;
				eyeLashMaterial.color = tmpColor;

			} else if (mCurrItemDataName == "eyeshadow") {
				mCharacterAnimationPlayer.enabled=true;
				GameObject.Destroy (mEyeshadowAni);
				Color tmpColor = eyeLashMaterial.color;
				tmpColor.a = 0.3f;
				eyeLashMaterial.color = tmpColor;

			} else if (mCurrItemDataName == "rouge") {
				mCharacterAnimationPlayer.enabled=true;
				GameObject.Destroy (mRougeAni);
			}

			// Painting can only start on a drag that begins on the prop, and only for drag-prop
			// categories in makeup mode.
			if (resTarget != null && mData.DressUICategoryAllowMakeup (mCurrItemDataName) && !mData.DressUICategoryAllowOnceMakeup (mCurrItemDataName)) {

				Collider objCollider = resTarget.GetComponent<Collider> ();
				RaycastHit hit;
				if (mMakeUpMode && objCollider.Raycast (ray, out hit, float.PositiveInfinity)) {
					mIsMakeuping = true;
					Vector3 beginPos = resTarget.transform.position;
					Vector3 hitPosition = TallenorGlobalDefs.GetWorldPos (mMainCamera, pDragGesture.Position, beginPos.z);
					// The offset keeps the prop from jumping under the finger. For example, a prop
					// at (1, 2) touched at world (1.3, 2.1) stores (0.3, 0.1), and the next line
					// leaves the prop at (1, 2).
					mResTargetOffestX = hitPosition.x - beginPos.x;
					mResTargetOffestY = hitPosition.y - beginPos.y;
					resTarget.transform.position = new Vector3 (hitPosition.x - mResTargetOffestX, hitPosition.y - mResTargetOffestY, hitPosition.z);

					// The tip child tagged Res_Point is projected to screen. A ray from that point
					// is cast at the face collider, and the hit's UV is painted.
					Vector3 endPos = resPoint.transform.position;
					Vector3 tipScreenPos = mMainCamera.WorldToScreenPoint (endPos);
					MeshCollider playerCollider = makeupTarget.GetComponent<MeshCollider> ();
					Ray tipRay = Camera.main.ScreenPointToRay (tipScreenPos);
					if (playerCollider.Raycast (tipRay, out hit, float.PositiveInfinity)) {
						MakeupKit.Paint (hit.textureCoord);
					}
				} else {

					// Any other drag controls the character. It stops a running focus, and the
					// first delta chooses rotation or, by the sign of its y, look-up versus bow.
					if (mContentIsFocusing) {
						mContentFocusForceStop = true;
					}
					mIsDragRotating = Mathf.Abs (pDragGesture.DeltaMove.x) > Mathf.Abs (pDragGesture.DeltaMove.y);
					mDelataMoveY = pDragGesture.DeltaMove.y;
					mAniPlayed = false;

				}
			} else {
				if (mContentIsFocusing) {
					mContentFocusForceStop = true;
				}
				mIsDragRotating = Mathf.Abs (pDragGesture.DeltaMove.x) > Mathf.Abs (pDragGesture.DeltaMove.y);
				mDelataMoveY = pDragGesture.DeltaMove.y;
				mAniPlayed = false;

			}
			break;
		case ContinuousGesturePhase.Updated:
			 
			// The prop follows the finger using the offset stored at start. When the tip leaves
			// the face, PaintEnd is called so the stroke is broken.
			if (mMakeUpMode && mIsMakeuping) {
				Vector3 beginPos = resTarget.transform.position;
				Vector3 hitPosition = TallenorGlobalDefs.GetWorldPos (mMainCamera, pDragGesture.Position, beginPos.z);
				resTarget.transform.position = new Vector3 (hitPosition.x - mResTargetOffestX, hitPosition.y - mResTargetOffestY, hitPosition.z);


				Vector3 endPos = resPoint.transform.position;
				Vector3 tipScreenPos = mMainCamera.WorldToScreenPoint (endPos);

				MeshCollider playerCollider = makeupTarget.GetComponent<MeshCollider> ();
				Ray tipRay = Camera.main.ScreenPointToRay (tipScreenPos);
				RaycastHit hit;
				if (playerCollider.Raycast (tipRay, out hit, float.PositiveInfinity)) {
					MakeupKit.Paint (hit.textureCoord);
				} else {
					MakeupKit.PaintEnd ();
				}
			} else if (mIsDragRotating) {
				// Rotates about y by minus half the horizontal delta; a 40-pixel move turns the
				// character by -20 degrees.
				mCharacterTrans.Rotate (0f, -pDragGesture.DeltaMove.x / 2f, 0f);

			} else if (mAniPlayed == false) {

				if (mDelataMoveY >= 0) {

					StopAniPlayOperationAni(mData.mCharacterLookUp.AnimName);

				} else {
					 
					StopAniPlayOperationAni(mData.mCharacterBow.AnimName);

				}
				mAniPlayed = true;

			}
			break;
		case ContinuousGesturePhase.Ended:

			//结束的时候恢复眼睛原有的颜色
			if (mCurrItemDataName == "eyeline") {
				Color tmpColor = eyeLashMaterial.color;
				tmpColor.a = 1.0f;
				eyeLashMaterial.color = tmpColor;
			} else if (mCurrItemDataName == "eyeshadow") {
				Color tmpColor = eyeLashMaterial.color;
				tmpColor.a = 1.0f;
				eyeLashMaterial.color = tmpColor;
			} 

			// Ends the stroke and tweens the prop back to its resting local position (-0.06,
			// -0.018, 0) over 0.5 seconds. This is the same end point as the path used when the
			// prop is spawned.
			if (mMakeUpMode && mIsMakeuping) {

				MakeupKit.PaintEnd ();
				mIsMakeuping = false;

				iTween.MoveTo(resTarget, iTween.Hash("position",new Vector3{ x = -0.06f, y = -0.018f, z = 0.0f },"movetopath",false,"islocal",true, "time", 0.5f));



			} else {
				// Vertical drags play the reverse of the animation chosen at start. The prompt
				// system is told a drag was used.
				if (!mIsDragRotating) {
					if (mDelataMoveY >= 0) {
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp.AnimName));
					} else { 
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow.AnimName));
					}

				}

				mGameMainController.GesturePromptGestureUsed (SceneId, TallenorGestureType.Drag);
			}
			break;
		}

		return true;
	}
	//三层执行
	protected override bool ProcessScenePinchAfterBase (PinchGesture pPinchGesture)
	{
		// Every pinch is reported as handled, with no effect of its own.
		if (base.ProcessScenePinchAfterBase (pPinchGesture)) {
			return true;
		}

		return true;
	}

	/// <summary>
	/// UI widgets respond only in DressPlay, so icon and category clicks are ignored while assets
	/// are being prepared.
	/// </summary>
	protected override bool AllowUITouch {
		get {
			if (mPlayStatus != PlayStatus.DressPlay) {
				return false;
			}

			return base.AllowUITouch;
		}
	}
	protected void onMakeUpBGPanelAppeared(TallenorUITransitionPlayer pPanel){
	
	}
	protected void onMakeUpBGPanelDisappeared(TallenorUITransitionPlayer pPanel){
	
	}
	/// <summary>
	/// When the category panel appears, the icon panel is shown too if it is hidden.
	/// </summary>
	protected void OnDressCategoryPanelAppeared (TallenorUITransitionPlayer pPanel)
	{
		if (mUiDressIconTransition.IsHided) {
			mUiDressIconTransition.Appear ();
		}
	}

	protected void OnDressCategoryPanelDisappeared (TallenorUITransitionPlayer pPanel)
	{

	}

	/// <summary>
	/// Ignores a click on the already selected category. Otherwise it selects the category and
	/// hides the icon panel without rebuilding the categories. DressIconPrepare then rebuilds the
	/// icons once the panel is hidden and the atlases are loaded.
	/// </summary>
	protected void OnDressCategoryButtonClicked (TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem)
	{
		if (!AllowUITouch) {
			return;
		}

		if (pItem == mCurrSelectedCategoryButton) {
			return;
		}

		SwitchUICategoryButton ((GameUIDressCategoryFrameSpriteButton)pItem);
		UpdateDressPanel (false);
		mPlayStatus = PlayStatus.DressIconPrepare;
	}

	protected void OnDressCategoryButtonPressed (TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem, bool pIsDown)
	{

	}

	protected void OnDressIconPanelAppeared (TallenorUITransitionPlayer pPanel)
	{
	}

	protected void OnDressIconPanelDisappeared (TallenorUITransitionPlayer pPanel)
	{
	}

	/// <summary>
	/// Handles a tap on an item icon. Locked items open unlocking. Style items are dressed or
	/// undressed and skin items switched, each through a preparing state. Props are then cleared.
	/// Paintable categories set up their step and prop, and the camera focuses on the category.
	/// </summary>
	protected void OnDressIconItemClicked (TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		if (!AllowUITouch) {
			return;
		}
		if (!mUiDressIconTransition.IsShowed) {
			return;
		}

		GameUIDressIconSpriteButton iconButton = (GameUIDressIconSpriteButton)pItem;

		// A locked icon shows a reward ad when a free unlock is offered, otherwise it opens the
		// store. No state changes.
		if (iconButton.Locked) {
			if (iconButton.IsGetFreeShowed) {
				mUnlockItemController.ShowRewardAdsUnlockItem (iconButton, UnlockEffectObjectPrefab);
			} else {
				StartCoroutine (UpdateProductInfosAndEnterStore ());
			}
			return;
		}

		if (iconButton.ItemData is TallenorDressStyleCategoryItemData) {
			TallenorDressStyleCategoryItemData styleItemData = (TallenorDressStyleCategoryItemData)iconButton.ItemData;

			// When switching away from a painted item, its pattern texture is returned first,
			// because initMakeUpStepData will take the new item's texture.
			if (mCurStyleItemData != null && mMakeUpMode) {
				mCurStyleItemData.linkedUiIconItem.Selected = false;
				TallenorDressModelPackBundleRefData dressModels = mCurStyleItemData.linkedModelPackBundleData;
				TallenorDressMaterialInfo materialInfo = mCurStyleItemData.linkedModelItemInfo.materialInfo;
				dressModels.UnuseTexture (materialInfo.commonPropertyInfo.textures [0]);
				dressModels.CleanAllUnusedDatas ();
				mDressAssetManager.CleanAllUnusedModelDatas ();
			}

			mCurStyleItemData = styleItemData;

			mCurStyleItemData.linkedUiIconItem.Selected = true;

			// Unlocked icons are named "_" plus the item name in SwitchUiDressIconButtons. The
			// prefix is removed to get the key, so "_abc" becomes "abc".
			string key = iconButton.name;
			if (key.StartsWith ("_")) {
				key = key.Remove (0, 1);
			}
			// Tapping a dressed item queues its removal. Otherwise the new-unlock flag is cleared
			// and the add is queued, with the key kept so iconClick can later take it off the
			// pending list.
			if (mDressController.StyleItemIsDressed (key)) {
				mDressController.PrepareRemoveStyleItem (key, styleItemData);
			} else {
				mDressAssetManager.DressStylePackCancelNewUnlockFlag ((TallenorDressStylePackInfo)styleItemData.linkedIconPackBundleData.IconPackInfo, styleItemData.StyleItemInfo.id);
				iconButton.IsNew = false;
				mCurItemDataKey = key;
				mDressController.PrepareAddStyleItem (key, styleItemData);
			}
			mPlayStatus = PlayStatus.DressPrepare;

		
		} else if (iconButton.ItemData is TallenorDressSkinCategoryItemData) {
			TallenorDressSkinCategoryItemData skinItemData = (TallenorDressSkinCategoryItemData)iconButton.ItemData;
			// Tapping the skin already worn returns early, before props are cleared or the camera
			// moves.
			if (mDressController.StyleItemIsSkinned (skinItemData.SkinItemInfo.name)) {
				return;
			}
			mDressController.PrepareSwitchSkin (skinItemData);
			mPlayStatus = PlayStatus.DressSkinSwitch;
		}
		// Records popularity under this scene and the current category name, for both style and
		// skin taps.
		mData.AddPopularValue (SceneId, mCurrItemDataName);

		//清除prop节点所有的子物体
		BoxCollider[] childs = mPropRootTrans.GetComponentsInChildren<BoxCollider> ();
		for (int i = 0; i < childs.Length; i++) {
			GameObject.Destroy (childs [i].gameObject);
		}
		if (resTarget != null) {
			resTarget = null;
		}
		TallenorGlobalDefs.CleanUnusedAssets ();


		//是否需要进行涂鸦
		if (mData.DressUICategoryAllowMakeup (mCurrItemDataName)) {

			// The step index comes from GameData. SwitchMakeupStep needs mCurStyleItemData,
			// assigned above, because the pattern texture is taken from that item's model pack.
			int makeUpIndex = mData.GetDressMakeUpIndex (mCurrItemDataName);

			SwitchMakeupStep (makeUpIndex);
			//不能连续涂的需要放置涂鸦Icon
			if (!mData.DressUICategoryAllowOnceMakeup (mCurrItemDataName)) {
				// Drag-prop categories spawn the prop prefab named by GameData under the prop
				// root. Its renderer gets Prop/textures/ plus the item's first material texture
				// when that resource exists. The child tagged Res_Point becomes the brush tip.
				resTarget = TallenorGlobalDefs.AddChild (mPropRootTrans.gameObject, Resources.Load (mData.GetDressMakeUpPropName (mCurrItemDataName)) as GameObject);

				TallenorDressMaterialInfo materialInfo = mCurStyleItemData.linkedModelItemInfo.materialInfo;
				Debug.LogWarning ("Prop/textures/" + materialInfo.commonPropertyInfo.textures [0]);
				Texture propIcon = (Texture)Resources.Load ("Prop/textures/" + materialInfo.commonPropertyInfo.textures [0]) as Texture2D;
				if (propIcon != null) {    
					resTarget.GetComponent<Renderer> ().material.mainTexture = propIcon;
				}

				resTarget.transform.localPosition = new Vector3 { x = -0.2f, y = 0.0f, z = 0.0f };

				Transform[] trans = resTarget.GetComponentsInChildren<Transform> ();
				for (int i = 0; i < trans.Length; i++) {
					if (trans[i].tag == "Res_Point") {
						resPoint=trans[i].gameObject;
					}
				}

				// Each guide animation is only spawned while its flag is false, and the flag is
				// only ever set to true, so it plays at most once for the life of this object. The
				// idle player is paused while the guide is shown.
				if (mCurrItemDataName == "eyeline" && !mEyelineCourse) {
					mEyelineCourse = true;
					mEyelineAni = TallenorGlobalDefs.AddChild (mCharacterTrans.gameObject, Resources.Load ("Prop/spa@yanxian") as GameObject);
					mCharacterAnimationPlayer.enabled=false;
				} else if (mCurrItemDataName == "eyeshadow" && !mEyeshadowCourse) {
					mEyeshadowCourse = true;
					mEyeshadowAni = TallenorGlobalDefs.AddChild (mCharacterTrans.gameObject, Resources.Load ("Prop/spa@yanying") as GameObject);
					mCharacterAnimationPlayer.enabled=false;
				} else if (mCurrItemDataName == "rouge" && !mRougeCourse) {
					mRougeCourse = true;
					mRougeAni = TallenorGlobalDefs.AddChild (mCharacterTrans.gameObject, Resources.Load ("Prop/spa@saihong") as GameObject);
					mCharacterAnimationPlayer.enabled=false;
				}
				// The prop slides along a two-point local path from the spawn point (-0.2, 0, 0)
				// to the rest point (-0.06, -0.018, 0) in 0.5 seconds.
				Vector3[] pos = new Vector3[2];
				pos[1]=new Vector3 { x = -0.06f, y = -0.018f, z = 0.0f };

				pos [0] = new Vector3{ x = -0.2f, y = 0.0f, z = 0.0f };

				iTween.MoveTo (resTarget, iTween.Hash ("path", pos, "movetopath", false, "islocal", true, "time", 0.5f));
			}
			mMakeUpMode = true;
		} else {

			if (mCurrItemDataName == "facepainting") {

				// The string forms of StartCoroutine and StopCoroutine are used because only a
				// coroutine started by name can be stopped by name. This restarts the turn
				// animation instead of stacking it.
				StopCoroutine("StopPalyOperationAnimation");
				StartCoroutine("StopPalyOperationAnimation",mData.mCharacterLeftORRight.AnimName);
				PlayAudio (mData.mCharacterLeftORRight.AnimAudioData);

			}
			mMakeUpMode = false;
		}

		// Focus target, scale and angle come from the first category listed by the selected UI
		// category. A duration of -1 lets FocusSceneContent compute its own.
		string categoryName = mCurrUICategoryData.Categories [0];
		TallenorDressGlobalCatetoryInfo dressCategoryInfo = mDressAssetManager.GetDressCategoryInfo (categoryName);
		StartCoroutine (FocusSceneContent (dressCategoryInfo.focusPos, Vector3.one * dressCategoryInfo.focusScale, dressCategoryInfo.focusAngle, -1f));
	}

	/// <summary>
	/// Focuses on the default framing set in InitContent. FocusSceneContent keeps the current x, so
	/// only y, scale and angle actually move.
	/// </summary>
	private void resetCharacterPos(){
		StartCoroutine (FocusSceneContent (new Vector3 (0.13f, -3.2f, 0f), Vector3.one * 6, 0f, -1f));
	}

	/// <summary>
	/// Mirrors the press state on icon buttons, under the same guards as clicks.
	/// </summary>
	protected void OnDressIconItemPressed (TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (!AllowUITouch) {
			return;
		}

		if (!mUiDressIconTransition.IsShowed) {
			return;
		}

		if (pItem is GameUIDressIconSpriteButton) {
			GameUIDressIconSpriteButton iconItem = (GameUIDressIconSpriteButton)pItem;

			iconItem.Pressed = pIsDown;
		}
	}

	protected void OnDressIconClearItemPressed (TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (!AllowUITouch) {
			return;
		}

		if (!mUiDressIconTransition.IsShowed) {
			return;
		}

		if (pItem is GameUIDressIconSpriteButton) {
			GameUIDressIconSpriteButton iconItem = (GameUIDressIconSpriteButton)pItem;

			iconItem.Pressed = pIsDown;
		}
	}

	/// <summary>
	/// Queues removal of every style item in the current UI category and leaves makeup mode.
	/// DressPrepare then applies it through UpdateStyleItems.
	/// </summary>
	protected void OnDressIconClearItemClicked (TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		if (!AllowUITouch) {
			return;
		}

		if (!mUiDressIconTransition.IsShowed) {
			return;
		}

		mDressController.PrepareRemoveStyleItemsByUICategory (mCurrUICategoryData);
		mMakeUpMode = false;
		mPlayStatus = PlayStatus.DressPrepare;
	}

	/// <summary>
	/// Back goes to the Dress scene and Next to the Prince scene, both ending play first. Any other
	/// button is passed to the base.
	/// </summary>
	protected override bool ProcessButtonClick (IGameUIButtonIdentifier pButton)
	{
		bool result = true;

		switch (pButton.ButtonId) {
		case GameButtonId.Common_Back:
			GameMainController.SharedController.WillSwitchNextScene (GameSceneId.Dress);
			PlayEnd ();
			break;
		case GameButtonId.Common_Next:
			GameMainController.SharedController.WillSwitchNextScene (GameSceneId.Prince);
			PlayEnd ();
			break;

		default:
			result = false;
			break;
		}

		if (!result) {
			result = base.ProcessButtonClick (pButton);
		}

		return result;
	}

	/// <summary>
	/// In DressPlay, the back event steps to the previous category step. From step 0 that switches
	/// to the Map scene, as in SwitchDressUICategoryStep.
	/// </summary>
	public override bool ProcessBackEvent ()
	{
		if (base.ProcessBackEvent ()) {
			return true;
		}

		if (mPlayStatus != PlayStatus.DressPlay) {
			return false;
		}

		SwitchDressUICategoryStep (false);

		return true;
	}

	/// <summary>
	/// Builds the data for the current step. It copies the dressed slots of the previous step, then
	/// for each makeup sub-category keeps the icons that have icon names, are compatible with the
	/// step, and whose model pack is not hidden. Indices past the last step are ignored.
	/// </summary>
	private void InitUICategoryStepData ()
	{
		if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length) {
			return;
		}
		if (mDressUICategoryStepDatas == null) {
			mDressUICategoryStepDatas = new GameDressUICategoryStepData[mData.DressCategoryStepOrders.Length];
		}

		GameDressUICategoryStepData dressUICategoryStepData = new GameDressUICategoryStepData ();
		if (mCurrDressUICategoryStepIndex > 0) {
			dressUICategoryStepData.AddDressedSlotInfo (mDressUICategoryStepDatas [mCurrDressUICategoryStepIndex - 1].DressedSlotInfo);
		}
		Dictionary<GameDressSubCategory,string> uiSubCategoryInfos = mData.DressUISubCategoryInfos (GameDressMainCategory.Makeup);
		foreach (string uiSubCategoryName in uiSubCategoryInfos.Values) {
			TallenorUIDressCategoryData uiCategoryData = mDressAssetManager.DressUICategoryData (uiSubCategoryName);
			// Categories not meant for the panel, or with no item packs, add nothing to the step.
			if (uiCategoryData == null || !uiCategoryData.ShouldShowInPanel) {
				continue;
			}
			List<TallenorDressCategoryItemPackData> itemPackDatas = uiCategoryData.CategoryItemPackDatas;
			if (itemPackDatas == null || itemPackDatas.Count <= 0) {
				continue;
			}
			// The list is created per category, not per pack. It grows across that category's
			// packs and is passed to AddAvailableIconItemDatas after each pack.
			List<TallenorDressIconCategoryItemData> availableIconItemDatas = new List<TallenorDressIconCategoryItemData> ();
			foreach (TallenorDressCategoryItemPackData itemPackData in itemPackDatas) {
				if (!dressUICategoryStepData.IsCompatibleWithCategoryData (itemPackData)) {
					continue;
				}
				Dictionary<string, TallenorDressIconCategoryItemData> itemDatas = itemPackData.ItemDatas;
				foreach (TallenorDressIconCategoryItemData itemData in itemDatas.Values) {
					if (string.IsNullOrEmpty (itemData.itemInfo.icon) || string.IsNullOrEmpty (itemData.itemInfo.iconInUiAtlas)) {
						continue;
					}
					if (!dressUICategoryStepData.IsCompatibleWithIconItemData (itemData)) {
						continue;
					}
					if (itemData is TallenorDressStyleCategoryItemData && mDressAssetManager.DressModelPackIsHidden (((TallenorDressStyleCategoryItemData)itemData).StyleItemInfo.modelPack)) {
						continue;
					}
					availableIconItemDatas.Add (itemData);
				}
				dressUICategoryStepData.AddAvailableIconItemDatas (uiCategoryData, availableIconItemDatas);
			}
		}
		mDressUICategoryStepDatas [mCurrDressUICategoryStepIndex] = dressUICategoryStepData;
	}

	/// <summary>
	/// Replaces all category buttons. Buttons are only rebuilt for a valid step index; otherwise
	/// the grid is left empty.
	/// </summary>
	private void SwitchDressUiCategoryButtons (UIPanel pUIPanel)
	{
		UIGrid uiDressCategoryPanelGrid = pUIPanel.GetComponentInChildren<UIGrid> ();

		GameUIDressCategoryFrameSpriteButton[] categoryButtons = uiDressCategoryPanelGrid.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton> ();
		foreach (GameUIDressCategoryFrameSpriteButton categoryButton in categoryButtons) {
			// Deactivated first because Destroy only takes effect at the end of the frame, so the
			// old buttons would otherwise still be in the grid when it repositions.
			categoryButton.gameObject.SetActive (false);
			GameObject.Destroy (categoryButton.gameObject);
		}

		if (mCurrDressUICategoryStepIndex >= 0 && mCurrDressUICategoryStepIndex < mData.DressCategoryStepOrders.Length) {
			bool musicIsOn = mMainController.MusicIsOn;

			List<TallenorUIDressCategoryData> availableUICategoryDatas = mDressUICategoryStepDatas [mCurrDressUICategoryStepIndex].AvailableUICategoryDatas;
			foreach (TallenorUIDressCategoryData categoryData in availableUICategoryDatas) {
				GameObject uiCategoryButtonObject = TallenorGlobalDefs.AddChild (uiDressCategoryPanelGrid.gameObject, uiCategoryButtonObjectPrefab);
				if (uiCategoryButtonObject == null) {
					continue;
				}
				GameUIDressCategoryFrameSpriteButton uiCategoryButton = uiCategoryButtonObject.GetComponent<GameUIDressCategoryFrameSpriteButton> ();
				uiCategoryButton.onWidgetClicked += OnDressCategoryButtonClicked;
				uiCategoryButton.onWidgetPressed += OnDressCategoryButtonPressed;
				uiCategoryButton.ItemUiAtlas = mNeedMatchedUIAtlas;
				uiCategoryButton.ItemData = categoryData;

				UIPlaySound uiPlaySound = uiCategoryButton.GetComponent<UIPlaySound> ();
				if (uiPlaySound != null) {
					uiPlaySound.enabled = musicIsOn;
				}

				// The button matching the remembered category is selected again. This is how the
				// selection survives a rebuild.
				if (mCurrUICategoryData == categoryData) {
					SwitchUICategoryButton (uiCategoryButton);
				}
			}

			// Moving the panel back to its origin and zeroing clipOffset scrolls the list to its
			// start.
			Vector3 pos = pUIPanel.transform.localPosition;
			pos.y = mUiDressCategoryPanelOriginPosY;
			pUIPanel.transform.localPosition = pos;
			pUIPanel.clipOffset = Vector2.zero;

			uiDressCategoryPanelGrid.repositionNow = true;
		}
	}

	private string mCurItemDataKey = null;
	private GameUnlockStyleItemController mUnlockItemController = null;
	public GameObject UnlockEffectObjectPrefab;


	/// <summary>
	/// Rebuilds the icon grid for a category, or only empties it when null is passed. It releases
	/// the current pattern texture, destroys old icons, adds a clear item when allowed, and removes
	/// the old category's guide animation and props. It then instantiates one icon per available
	/// item, re-enters paint mode for an already dressed paintable item, and cleans unused bundle
	/// data.
	/// </summary>
	private void SwitchUiDressIconButtons (UIPanel pUIPanel, TallenorUIDressCategoryData pUICategoryData)
	{

		if (mCurStyleItemData != null && mMakeUpMode) {
			TallenorDressModelPackBundleRefData dressModels = mCurStyleItemData.linkedModelPackBundleData;
			TallenorDressMaterialInfo materialInfo = mCurStyleItemData.linkedModelItemInfo.materialInfo;
			dressModels.UnuseTexture (materialInfo.commonPropertyInfo.textures [0]);
			dressModels.CleanAllUnusedDatas ();
			mDressAssetManager.CleanAllUnusedModelDatas ();
			mCurStyleItemData = null;
		}

		UIGrid uiDressIconPanelGrid = pUIPanel.GetComponentInChildren<UIGrid> ();
		List<TallenorAssetBundleRefData> iconPackBundleDatasCanCleanUnusedDatas = new List<TallenorAssetBundleRefData> ();
		GameUIDressIconSpriteButton[] iconButtons = uiDressIconPanelGrid.GetComponentsInChildren<GameUIDressIconSpriteButton> ();
		// Bundles of the old icons are collected here but cleaned only at the end, after the new
		// icons have been given their item data.
		foreach (GameUIDressIconSpriteButton iconButton in iconButtons) {
			if (iconButton.ItemData != null && iconButton.ItemData.linkedIconPackBundleData != null) {
				iconPackBundleDatasCanCleanUnusedDatas.Add (iconButton.ItemData.linkedIconPackBundleData);
				iconButton.ItemData = null;
			}
			iconButton.gameObject.SetActive (false);
			GameObject.Destroy (iconButton.gameObject);
		}

		if (pUICategoryData != null) {
			bool musicIsOn = mMainController.MusicIsOn;

			// Categories that allow clearing get a "__Clear" item wired to the clear handlers.
			if (mData.DressUICategoryAllowCleaned (pUICategoryData.Name)) {
				GameObject uiIconClearItemObject = TallenorGlobalDefs.AddChild (uiDressIconPanelGrid.gameObject, uiIconClearItemObjectPrefab);
				uiIconClearItemObject.name = "__Clear";
				GameUIDressIconSpriteButton uiIconClearItem = uiIconClearItemObject.GetComponent<GameUIDressIconSpriteButton> ();
				Vector3 tmpv = uiIconClearItemObject.transform.position;
				tmpv.y = 50;
				uiIconClearItem.onWidgetClicked += OnDressIconClearItemClicked;
				uiIconClearItem.onWidgetPressed += OnDressIconClearItemPressed;

				UIPlaySound uiPlaySoundIconClear = uiIconClearItem.GetComponent<UIPlaySound> ();
				if (uiPlaySoundIconClear != null) {
					uiPlaySoundIconClear.enabled = musicIsOn;
				}
			}


			//在切换之前处理下上一张模式中遗留的资源在进行删除
			if (mCurrItemDataName == "eyeline") {
				mCharacterAnimationPlayer.enabled=true;
				if (mEyelineAni != null) {
					GameObject.Destroy (mEyelineAni);
				}

			} else if (mCurrItemDataName == "eyeshadow") {
				mCharacterAnimationPlayer.enabled=true;
				if (mEyeshadowAni != null) {
					GameObject.Destroy (mEyeshadowAni);
				}
			} else if (mCurrItemDataName == "rouge") {
				mCharacterAnimationPlayer.enabled=true;
				if (mRougeAni != null) {
					GameObject.Destroy (mRougeAni);
				}
			}

			// The guide cleanup above must use the old category name, so the name is only replaced
			// after it.
			mCurrItemDataName = pUICategoryData.Name;
			Debug.LogWarning (mCurrItemDataName);

			// Eye categories switch to the spa eye animation set; all others use the makeup pose
			// set.
			if (mCurrItemDataName == "eyeline" || mCurrItemDataName == "eyeshadow") {
				mCharacterAnimationPlayer.UpdateAnimationDatas (mData.CharacterSpaEyeAnimPlayerData, true, true);
			} else {
				mCharacterAnimationPlayer.UpdateAnimationDatas (mData.CharacterMakeupPoseAnimPlayerData, true, true);
			}

			//清除prop节点所有的子物体
			BoxCollider[] childs = mPropRootTrans.GetComponentsInChildren<BoxCollider> ();
			for (int i = 0; i < childs.Length; i++) {
				GameObject.Destroy (childs [i].gameObject);
			}
			if (resTarget != null) {
				resTarget = null;
			}
			mCurrUiIconItemObjectPrefab = null;
			TallenorGlobalDefs.CleanUnusedAssets ();
 
			getCurUiIconItemObject (mCurrItemDataName);

			// Icons come from the current step's data, so mDressUICategoryStepDatas must hold an
			// entry for mCurrDressUICategoryStepIndex.
			List<TallenorDressIconCategoryItemData> availableIconItemDatas = mDressUICategoryStepDatas [mCurrDressUICategoryStepIndex].GetAvailableIconItemDatas (pUICategoryData);
			foreach (TallenorDressIconCategoryItemData iconItemData in availableIconItemDatas) {
				GameObject uiDressIconItemObject = TallenorGlobalDefs.AddChild (uiDressIconPanelGrid.gameObject, mCurrUiIconItemObjectPrefab);
				if (uiDressIconItemObject == null) {
					continue;
				}
				GameUIDressIconSpriteButton uiDressIconItem = uiDressIconItemObject.GetComponent<GameUIDressIconSpriteButton> ();
				uiDressIconItem.onWidgetClicked += OnDressIconItemClicked;
				uiDressIconItem.onWidgetPressed += OnDressIconItemPressed;
				uiDressIconItem.ItemData = iconItemData;
				// Locked is read here, before this loop assigns it further down. Only names given
				// the "_" prefix match the key format that OnDressIconItemClicked strips.
				uiDressIconItem.name = (uiDressIconItem.Locked ? string.Empty : "_") + iconItemData.itemInfo.name;
				if (iconItemData is TallenorDressStyleCategoryItemData) {
					TallenorDressStyleCategoryItemData styleItemData = (TallenorDressStyleCategoryItemData)iconItemData;
					TallenorDressStyleItemInfo styleItemInfo = ((TallenorDressStyleCategoryItemData)iconItemData).StyleItemInfo;
					uiDressIconItem.Selected = mDressController.StyleItemIsDressed (iconItemData.itemInfo.name);
					// An item already dressed becomes the current one. If its category is
					// paintable, the paint step and prop are set up again as on a click, but
					// without the prop texture or guide animation.
					if (uiDressIconItem.Selected) {
						mCurStyleItemData = styleItemData;

						//若物体已经带在身上占了但是是涂鸦模式下 需要重新再来一次涂鸦模式

						if (mData.DressUICategoryAllowMakeup (mCurrItemDataName)) {

							int makeUpIndex = mData.GetDressMakeUpIndex (mCurrItemDataName);

							SwitchMakeupStep (makeUpIndex);
							//不能连续涂的需要放置涂鸦Icon
							if (!mData.DressUICategoryAllowOnceMakeup (mCurrItemDataName)) {
								resTarget = TallenorGlobalDefs.AddChild (mPropRootTrans.gameObject, Resources.Load (mData.GetDressMakeUpPropName (pUICategoryData.Name)) as GameObject);

								resTarget.transform.localPosition = new Vector3 { x = -0.2f, y = 0.0f, z = 0.0f };

								Transform[] trans = resTarget.GetComponentsInChildren<Transform> ();
								for (int i = 0; i < trans.Length; i++) {
									if (trans[i].tag == "Res_Point") {
										resPoint=trans[i].gameObject;
									}
								}




								Vector3[] pos = new Vector3[2];
								pos[1]=new Vector3 { x = -0.06f, y = -0.018f, z = 0.0f };

								pos [0] = new Vector3{ x = -0.2f, y = 0.0f, z = 0.0f };

								iTween.MoveTo (resTarget, iTween.Hash ("path", pos, "movetopath", false, "islocal", true, "time", 0.5f));
							}
							mMakeUpMode = true;
						} else {
							mMakeUpMode = false;
						}
					}
					// An icon is locked when its model pack is locked and it has not been unlocked
					// by a reward. Only unlocked icons can show as new.
					uiDressIconItem.Locked = mDressAssetManager.DressModelPackIsLocked (styleItemInfo.modelPack) && !mDressController.DressItemIsRewardUnlocked (styleItemData.StyleItemInfo.modelItem);
					uiDressIconItem.IsNew = !uiDressIconItem.Locked && mDressAssetManager.DressStylePackIsItemNewUnlocked ((TallenorDressStylePackInfo)styleItemData.linkedIconPackBundleData.IconPackInfo, styleItemInfo.id);
				} else if (iconItemData is TallenorDressSkinCategoryItemData) {
					uiDressIconItem.Selected = mDressController.StyleItemIsSkinned (iconItemData.itemInfo.name);
				}
				// Every icon gets the same 200 by 114 touch area, centred.
				BoxCollider iconCollider = uiDressIconItem.gameObject.GetComponent<BoxCollider> ();
				iconCollider.center = new Vector3 { x = 0.0f, y = 0.0f, z = 0.0f };
				iconCollider.size = new Vector3 { x = 200.0f, y = 114.0f, z = 0.0f };

				UIPlaySound uiPlaySound = uiDressIconItem.GetComponent<UIPlaySound> ();
				if (uiPlaySound != null) {
					uiPlaySound.enabled = musicIsOn;
				}
			}

			uiDressIconPanelGrid.sorting = UIGrid.Sorting.Alphabetic;
			uiDressIconPanelGrid.repositionNow = true;

			Vector3 pos1 = pUIPanel.transform.localPosition;
			pos1.y = mUiDressIconPanelOriginPosY;
			pUIPanel.transform.localPosition = pos1;
			pUIPanel.clipOffset = Vector2.zero;
			// A new category scrolls the panel by lines × cellHeight × lines. For example, 7 items
			// at 3 per line give (7 + 2) / 3 = 3 lines. With a cell height of 100 that is 900,
			// added to the position and subtracted from clipOffset.
			if (pUICategoryData.IsNew) {
				int lineCountInGrid = (availableIconItemDatas.Count + uiDressIconPanelGrid.maxPerLine - 1) / uiDressIconPanelGrid.maxPerLine;
				float offsetHeight = lineCountInGrid * uiDressIconPanelGrid.cellHeight * lineCountInGrid;
				pUIPanel.transform.localPosition += new Vector3 (0f, offsetHeight, 0f);
				pUIPanel.clipOffset -= new Vector2 (0f, offsetHeight);
			}
		}

		foreach (TallenorAssetBundleRefData iconPackBundleData in iconPackBundleDatasCanCleanUnusedDatas) {
			iconPackBundleData.CleanAllUnusedDatas ();
		}
		mDressAssetManager.CleanAllUnusedUiAtlasDatas ();
		mGameMainController.RequestCleanAssets ();
	}

	/// <summary>
	/// Chooses the icon prefab for a category name. An unknown name leaves the field as it was; the
	/// caller has just set it to null.
	/// </summary>
	private void getCurUiIconItemObject (string pItemDataName)
	{
		switch (pItemDataName) {
		case "eyebrows_shap":
			mCurrUiIconItemObjectPrefab = uiIconItemObjectPrefab_eyebrows_shap;
			break;
		case "eyelash":
			mCurrUiIconItemObjectPrefab = uiIconItemObjectPrefab_eyelash;
			break;
		case "eyeline":
			mCurrUiIconItemObjectPrefab = uiIconItemObjectPrefab_eyeline;
			break;
		case "eyeshadow":
			mCurrUiIconItemObjectPrefab = uiIconItemObjectPrefab_eyeshadow;
			break;
		case "foundation":
			mCurrUiIconItemObjectPrefab = uiIconItemObjectPrefab_foundation;
			break;
		case "lip_gloss":
			mCurrUiIconItemObjectPrefab = uiIconItemObjectPrefab_lip_gloss;
			break;
		case "lipstick":
			mCurrUiIconItemObjectPrefab = uiIconItemObjectPrefab_lipstick;
			break;
		case "facepainting":
			mCurrUiIconItemObjectPrefab = uiIconItemObjectPrefab_painting;
			break;
		case "pupil":
			mCurrUiIconItemObjectPrefab = uiIconItemObjectPrefab_pupil;
			break;
		case "rouge":
			mCurrUiIconItemObjectPrefab = uiIconItemObjectPrefab_rouge;
			break;
		default:
			break;
		}
	}
		
	/// <summary>
	/// Deselects the previous button and selects the given one, copying its data into
	/// mCurrUICategoryData. Passing null leaves no selection and no category. The return value is
	/// always true.
	/// </summary>
	private bool SwitchUICategoryButton (GameUIDressCategoryFrameSpriteButton pCategoryButton)
	{
		if (mCurrSelectedCategoryButton != null) {
			mCurrSelectedCategoryButton.Selected = false;
			mCurrUICategoryData = null;
		}
		mCurrSelectedCategoryButton = pCategoryButton;
		if (mCurrSelectedCategoryButton != null) {
			mCurrSelectedCategoryButton.Selected = true;
			mCurrUICategoryData = mCurrSelectedCategoryButton.ItemData;
		}

		return true;
	}

	/// <summary>
	/// Has an empty body, yet SwitchDressUICategoryStep still calls it after each step change.
	/// </summary>
	private void UpdateIdleAnimation ()
	{
	}

	/// <summary>
	/// Moves one category step forward or back. Forward builds the new step's data, and going past
	/// the last step ends play. Back reuses the stored data, and going below 0 switches to the Map
	/// scene. With 3 steps, moving forward from index 2 gives 3 and ends play.
	/// </summary>
	private void SwitchDressUICategoryStep (bool pToNext)
	{
		if (pToNext) {
			mCurrDressUICategoryStepIndex++;
			if (mCurrDressUICategoryStepIndex < mData.DressCategoryStepOrders.Length) {
				InitUICategoryStepData ();
			}
			if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length) {
				PlayEnd ();
				return;
			}
		} else {
			mCurrDressUICategoryStepIndex--;
			if (mCurrDressUICategoryStepIndex < 0) {
				mGameMainController.WillSwitchNextScene (GameSceneId.Map);
				PlayEnd ();
				return;
			}
		}

		List<TallenorUIDressCategoryData> availableUICategoryDatas = mDressUICategoryStepDatas [mCurrDressUICategoryStepIndex].AvailableUICategoryDatas;

		// Picks the step's first available category, so every reachable step needs at least one.
		// The selected button is cleared here and found again by matching data when the buttons
		// are rebuilt.
		mCurrUICategoryData = availableUICategoryDatas [0];
		mCurrSelectedCategoryButton = null;
	
		mPlayStatus = PlayStatus.DressIconPrepare;

		UpdateDressPanel (true);

		UpdateIdleAnimation ();
	}

	/// <summary>
	/// Only hides the icon panel and records whether categories should be rebuilt. PlayUpdate does
	/// the rebuild once the panel reports hidden.
	/// </summary>
	private void UpdateDressPanel (bool pUpdateCategory)
	{
		mUICategoryPanelShouldUpdated = pUpdateCategory;
		mUiDressIconTransition.Disappear ();
	}

	/// <summary>
	/// Springs the icon panel to its unscrolled position with strength 13, keeping the scroll view
	/// off meanwhile. A scroll of 900 (position up 900, clipOffset down 900) gives position +
	/// clipOffset = the origin. It waits frame by frame for onFinished, then runs the end action.
	/// </summary>
	private IEnumerator DressIconPanelAppear (float pNormalizedTime, Action pEndAction)
	{
		UIScrollView tScrollView = mUiDressIconTransition.GetComponent<UIScrollView> ();
		tScrollView.enabled = false;
		UIPanel tUIPanel = mUiDressIconTransition.GetComponent<UIPanel> ();
		Vector3 pos = tUIPanel.transform.localPosition;
		pos.y = pos.y + tUIPanel.clipOffset.y;
		SpringPanel tSpringPanel = SpringPanel.Begin (mUiDressIconTransition.gameObject, pos, 13f);
		bool tIsFinished = false;
		tSpringPanel.onFinished = delegate() {
			tIsFinished = true;
		};
		while (!tIsFinished) {
			yield return new WaitForEndOfFrame ();
		}
		if (pEndAction != null) {
			pEndAction ();
		}
		tScrollView.enabled = true;
	}

	/// <summary>
	/// Same spring as appearing, but the target is one clip-region height below the unscrolled
	/// position; with origin 0 and a clip height of 400 it is -400.
	/// </summary>
	private IEnumerator DressIconPanelDisappear (float pNormalizedTime, Action pEndAction)
	{
		UIScrollView tScrollView = mUiDressIconTransition.GetComponent<UIScrollView> ();
		tScrollView.enabled = false;
		UIPanel tUIPanel = mUiDressIconTransition.GetComponent<UIPanel> ();
		Vector3 pos = tUIPanel.transform.localPosition;
		pos.y = pos.y + (tUIPanel.clipOffset.y - tUIPanel.baseClipRegion.w);
		SpringPanel tSpringPanel = SpringPanel.Begin (mUiDressIconTransition.gameObject, pos, 13f);
		bool tIsFinished = false;
		tSpringPanel.onFinished = delegate() {
			tIsFinished = true;
		};
		while (!tIsFinished) {
			yield return new WaitForEndOfFrame ();
		}
		if (pEndAction != null) {
			pEndAction ();
		}
		tScrollView.enabled = true;
	}

	/// <summary>
	/// Runs one focus at a time, asking any running one to stop and waiting for it. The move covers
	/// y, scale and angle; x stays where it is. A negative duration becomes distance / 4 + scale
	/// distance + |angle| / 90, clamped to 1 to 2 seconds. A distance of 2 with no scale change and
	/// 45 degrees gives 0.5 + 0 + 0.5 = 1 second.
	/// </summary>
	private IEnumerator FocusSceneContent (Vector3 pPosition, Vector3 pScale, float pCharacterAngle, float pDuration)
	{
		if (mContentIsFocusing) {
			mContentFocusForceStop = true;
		}
		while (mContentIsFocusing) {
			yield return new WaitForEndOfFrame ();
		}

		mContentIsFocusing = true;

		pPosition.x = mCharacterRootTrans.localPosition.x;
		Vector3 characterEulerAngles = mCharacterTrans.localEulerAngles;
		characterEulerAngles.y = TallenorGlobalDefs.WrapAngle (characterEulerAngles.y);

		pCharacterAngle = TallenorGlobalDefs.WrapAngle (pCharacterAngle);

		// This wrapped difference only feeds the duration estimate; the rotation below lerps
		// between the wrapped start and end angles.
		float angle = TallenorGlobalDefs.WrapAngle (pCharacterAngle - characterEulerAngles.y);

		if (pDuration < 0f) {
			pDuration = Vector3.Distance (pPosition, mCharacterRootTrans.localPosition) / 4f;
			pDuration += Vector3.Distance (pScale, mCharacterRootTrans.localScale);
			pDuration += Mathf.Abs (angle) / 90f;
			pDuration = Mathf.Clamp (pDuration, 1f, 2f);
		}

		float time = 0;
		while (time < pDuration) {
			yield return new WaitForEndOfFrame ();
			time += Time.deltaTime;

			pPosition.x = mCharacterRootTrans.localPosition.x;
			// Each frame lerps from the current value with t = time / duration. The motion is fast
			// at first and reaches the target when t reaches 1.
			mCharacterRootTrans.localPosition = Vector3.Lerp (mCharacterRootTrans.localPosition, pPosition, time / pDuration);

			mCharacterRootTrans.localScale = Vector3.Lerp (mCharacterRootTrans.localScale, pScale, time / pDuration);

			characterEulerAngles.y = Mathf.Lerp (characterEulerAngles.y, pCharacterAngle, time / pDuration);
			characterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
			characterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
			mCharacterTrans.localEulerAngles = characterEulerAngles;

			FitToBackgroundEdges ();

			// A drag, or a newer focus request, sets the stop flag. The coroutine then exits at
			// once and leaves the character where it is.
			if (mContentFocusForceStop) {
				mContentFocusForceStop = false;
				mContentIsFocusing = false;
				yield break;
			}
		}

		// After the loop the exact target values are applied, because frame steps rarely end
		// exactly on the duration.
		pPosition.x = mCharacterRootTrans.localPosition.x;
		mCharacterRootTrans.localPosition = pPosition;
		mCharacterRootTrans.localScale = pScale;

		characterEulerAngles.y = pCharacterAngle;
		characterEulerAngles.x = mCharacterTrans.localEulerAngles.x;
		characterEulerAngles.z = mCharacterTrans.localEulerAngles.z;
		mCharacterTrans.localEulerAngles = characterEulerAngles;

		FitToBackgroundEdges ();

		mContentIsFocusing = false;
	}

	/// <summary>
	/// Compares where the background band's upper edge, and then its lower edge, now fall on screen
	/// with the values recorded in InitBackground. When the upper one is below its mark, or the
	/// lower one above, the character root is shifted vertically by the world distance between the
	/// edge and its recorded screen height. Only y changes.
	/// </summary>
	private void FitToBackgroundEdges ()
	{
		if (mBackgroundTrans == null || mCharacterRootTrans == null) {
			return;
		}
		float offsetY = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2f;
		Vector3 pos = mBackgroundTrans.localPosition;
		pos.y += offsetY;
		pos = mBackgroundRootTrans.TransformPoint (pos);
		Vector3 screenPos = mMainCamera.WorldToScreenPoint (pos);
		if (screenPos.y < mBackgroundUpperEdgeScreenPosY) {
			// Screen.width / 2 is integer division. The x chosen does not matter because the x of
			// the correction is zeroed.
			Vector3 worldPos = TallenorGlobalDefs.GetWorldPos (mMainCamera, new Vector2 (Screen.width / 2, mBackgroundUpperEdgeScreenPosY), pos.z) - pos;
			worldPos.x = 0f;
			worldPos.z = 0f;
			mCharacterRootTrans.position += worldPos;
		} else {
			pos = mBackgroundTrans.localPosition;
			pos.y -= offsetY;
			pos = mBackgroundRootTrans.TransformPoint (pos);
			screenPos = mMainCamera.WorldToScreenPoint (pos);
			if (screenPos.y > mBackgroundLowerEdgeScreenPosY) {
				Vector3 worldPos = TallenorGlobalDefs.GetWorldPos (mMainCamera, new Vector2 (Screen.width / 2, mBackgroundLowerEdgeScreenPosY), pos.z) - pos;
				worldPos.x = 0f;
				worldPos.z = 0f;
				mCharacterRootTrans.position += worldPos;
			}
		}
	}

	/// <summary>
	/// Returning to DressPlay is what lets scene and UI touches through again.
	/// </summary>
	private void ResumeDressPlayStatus ()
	{
		mPlayStatus = PlayStatus.DressPlay;
	}

	public TallenorMakeupPaintKit MakeupKit { get; set; }

	/// <summary>
	/// The prop spawned for drag painting, or null. Props are recognised for destruction by their
	/// BoxCollider.
	/// </summary>
	GameObject resTarget;

	/// <summary>
	/// Child of the prop tagged Res_Point. Its screen projection is where paint lands.
	/// </summary>
	GameObject resPoint;

	/// <summary>
	/// Vertical delta at drag start. Zero or more picks look-up, less picks bow, and the end of the
	/// drag plays the matching reverse.
	/// </summary>
	private float mDelataMoveY ;

	bool mAniPlayed;

	/// <summary>
	/// True from a drag that starts on the prop until that drag ends; it gates painting in updates.
	/// </summary>
	bool mIsMakeuping=false;

	/// <summary>
	/// Dressed item whose first material texture is the paint pattern. UseTexture and UnuseTexture
	/// calls are paired against it.
	/// </summary>
	TallenorDressStyleCategoryItemData mCurStyleItemData = null;

	float mResTargetOffestX;

	float mResTargetOffestY;


	SkinnedMeshRenderer mGlassesSkinRenderer = null;

	SkinnedMeshRenderer mHatSkinRenderer = null;

	GameObject mEyelineAni;

	GameObject mEyeshadowAni;

	GameObject mRougeAni; 

	/// <summary>
	/// Set when a guide animation is first spawned and never cleared in this class.
	/// </summary>
	bool mEyelineCourse = false;
	bool mEyeshadowCourse = false;
	bool mRougeCourse = false;
	Material eyeLashMaterial =null;

	#region Makeup
	/// <summary>
	/// Negative indices are ignored. The step data is loaded and the kit set to its layer, brush,
	/// canvas mask and pattern. The default brush size is (MaskWidth + 1) / 2 / 4 in integer math:
	/// 64 gives 65 / 2 = 32, then 8. initMakeUpBrushSize then overrides it for most steps.
	/// </summary>
	private void SwitchMakeupStep (int pStepIndex)
	{
		if (pStepIndex < 0) {
			return;
		}

		initMakeUpStepData (pStepIndex);

		mCurrMakeupStepIndex = pStepIndex;

		MakeupKit.SetCurrentCanvasLayer (mCurrMakeupStepData.layerId);
		MakeupKit.CurrentBrush = new TallenorMakeupBrush(mCurrMakeupStepData.brushMask);
		MakeupKit.CurrentBrush.Size =(MakeupKit.CurrentBrush.MaskWidth+1)/2/4;
		MakeupKit.CurrentPaintMask = new TallenorMakeupMask(mCurrMakeupStepData.canvasMask);
		MakeupKit.CurrentPattern = new TallenorMakeupPattern (mCurrMakeupStepData.patternMask, mCurrMakeupStepData.patternFillMode);

		//设置每个类型的特殊涂抹属性设置e
		initMakeUpBrushSize(pStepIndex);
	}
	/// <summary>
	/// Integer sizes for a mask width of 64: steps 0 and 3 give (64 + 1) / 2 = 32, steps 1 and 7
	/// give 64, steps 2 and 4 give 32 / 2 = 16. Steps 5 and 6 keep the default of 8.
	/// </summary>
	void initMakeUpBrushSize(int pStepIndex){
		Debug.LogWarning ("pStepIndex" + pStepIndex);
		switch (pStepIndex) {
		case 0:
			//唇彩
			MakeupKit.CurrentBrush.Size = (MakeupKit.CurrentBrush.MaskWidth + 1) / 2;
			break;
		case 1:
			//腮红
			MakeupKit.CurrentBrush.Size = (MakeupKit.CurrentBrush.MaskWidth);
			break;
		case 2:
			//眼影
			MakeupKit.CurrentBrush.Size = (MakeupKit.CurrentBrush.MaskWidth + 1) / 2/2;
			break;
		case 3:
			//口红
			MakeupKit.CurrentBrush.Size = (MakeupKit.CurrentBrush.MaskWidth + 1) / 2;
			break;
		case 4:
			//眼线
			MakeupKit.CurrentBrush.Size = (MakeupKit.CurrentBrush.MaskWidth+1)/2/2;
			break;
		case 5:

			//眉形
			break;
		case 6:
			//脸绘
			break;
		case 7:
			//粉底
			MakeupKit.CurrentBrush.Size = (MakeupKit.CurrentBrush.MaskWidth);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Unloads the previous step's masks when a step is loaded, then fills the data for steps 0 to
	/// 4. Each of these steps uses a shared brush texture, a face-region canvas mask and the
	/// dressed item's first material texture as pattern; other indices load nothing.
	/// </summary>
	private void initMakeUpStepData (int pStepIndex)
	{
		if (mCurrMakeupStepIndex != -1) {
			Resources.UnloadAsset (mCurrMakeupStepData.brushMask);
			mCurrMakeupStepData.brushMask = null;

			Resources.UnloadAsset (mCurrMakeupStepData.eraseMask);
			mCurrMakeupStepData.eraseMask = null;

			Resources.UnloadAsset (mCurrMakeupStepData.canvasMask);
			mCurrMakeupStepData.canvasMask = null;

			Resources.UnloadAsset (mCurrMakeupStepData.patternMask);
			mCurrMakeupStepData.patternMask = null;
		}

		switch (pStepIndex) {
		case 0:
			mCurrMakeupStepData.stepType = MakeupStepType.LipGloss;
			mCurrMakeupStepData.layerId = (int)MakeupLayerId.LayerId_LipGloss;
			mCurrMakeupStepData.brushMask = Resources.Load ("brush/brush") as Texture2D;
			mCurrMakeupStepData.eraseMask = Resources.Load ("brush/brush") as Texture2D;
			mCurrMakeupStepData.canvasMask = Resources.Load ("Makeup/lipstick_mask") as Texture2D;
			// Requires mCurStyleItemData to be set. The UseTexture here is balanced by
			// UnuseTexture in the cleanup paths guarded by mMakeUpMode.
			TallenorDressModelPackBundleRefData dressModels = mCurStyleItemData.linkedModelPackBundleData;
			TallenorDressMaterialInfo materialInfo = mCurStyleItemData.linkedModelItemInfo.materialInfo;
			Texture2D resTexture = (Texture2D)dressModels.UseTexture (materialInfo.commonPropertyInfo.textures [0]);

			mCurrMakeupStepData.patternMask = resTexture;
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;	
			break;
		case 1:
			mCurrMakeupStepData.stepType = MakeupStepType.Rouge;
			mCurrMakeupStepData.layerId = (int)MakeupLayerId.LayerId_Rouge;
			mCurrMakeupStepData.brushMask = Resources.Load ("brush/brush") as Texture2D;
			mCurrMakeupStepData.eraseMask = Resources.Load ("brush/brush") as Texture2D;
			mCurrMakeupStepData.canvasMask = Resources.Load ("Makeup/cheek_mask") as Texture2D;
			// dressModels, materialInfo and resTexture are declared in case 0, but a switch block
			// shares one scope, so later cases assign them without declaring them again.
			dressModels = mCurStyleItemData.linkedModelPackBundleData;
			materialInfo = mCurStyleItemData.linkedModelItemInfo.materialInfo;
			resTexture = (Texture2D)dressModels.UseTexture (materialInfo.commonPropertyInfo.textures [0]);
			mCurrMakeupStepData.patternMask = resTexture;
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;	
			break;
		case 2:
			mCurrMakeupStepData.stepType = MakeupStepType.EyeShadow;
			mCurrMakeupStepData.layerId = (int)MakeupLayerId.LayerId_EyeShadow;
			mCurrMakeupStepData.brushMask = Resources.Load ("brush/brush_a10") as Texture2D;
			mCurrMakeupStepData.eraseMask = Resources.Load ("brush/brush_a10") as Texture2D;
			mCurrMakeupStepData.canvasMask = Resources.Load ("Makeup/eyeshadow_mask") as Texture2D;
			dressModels = mCurStyleItemData.linkedModelPackBundleData;
			materialInfo = mCurStyleItemData.linkedModelItemInfo.materialInfo;
			resTexture = (Texture2D)dressModels.UseTexture (materialInfo.commonPropertyInfo.textures [0]);
			mCurrMakeupStepData.patternMask = resTexture;
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;	
			break;
		case 3:
			mCurrMakeupStepData.stepType = MakeupStepType.LipStick;
			mCurrMakeupStepData.layerId = (int)MakeupLayerId.LayerId_LipStick;
			mCurrMakeupStepData.brushMask = Resources.Load ("brush/brush") as Texture2D;
			mCurrMakeupStepData.eraseMask = Resources.Load ("brush/brush") as Texture2D;
			mCurrMakeupStepData.canvasMask = Resources.Load ("Makeup/lipstick_mask") as Texture2D;
			dressModels = mCurStyleItemData.linkedModelPackBundleData;
			materialInfo = mCurStyleItemData.linkedModelItemInfo.materialInfo;
			resTexture = (Texture2D)dressModels.UseTexture (materialInfo.commonPropertyInfo.textures [0]);
			mCurrMakeupStepData.patternMask = resTexture;
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;	
			break;
		case 4:
			mCurrMakeupStepData.stepType = MakeupStepType.EyeLine;
			mCurrMakeupStepData.layerId = (int)MakeupLayerId.LayerId_EyeLine;
			mCurrMakeupStepData.brushMask = Resources.Load ("brush/brush") as Texture2D;
			mCurrMakeupStepData.eraseMask = Resources.Load ("brush/brush") as Texture2D;
			mCurrMakeupStepData.canvasMask = Resources.Load ("Makeup/eyeline_mask") as Texture2D;
			dressModels = mCurStyleItemData.linkedModelPackBundleData;
			materialInfo = mCurStyleItemData.linkedModelItemInfo.materialInfo;
			resTexture = (Texture2D)dressModels.UseTexture (materialInfo.commonPropertyInfo.textures [0]);
			mCurrMakeupStepData.patternMask = resTexture;
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;	
			break;

		default:
			
			break;
		}
	}
		



	#endregion Makeup

	/// <summary>
	/// Collider added in InitContent. CleanContent clears its mesh and destroys it.
	/// </summary>
	MeshCollider mMeshCollider = null;

	/// <summary>
	/// Plays a clip on the legacy Animation component and waits its length. It then hands control
	/// back to the idle player, which StopAniPlayOperationAni had disabled.
	/// </summary>
	private IEnumerator PalyOperationAnimation (string pAnimationName)
	{
		Debug.LogWarning ("PalyOperationAnimation");
		mCharacterTrans.GetComponent<Animation> ().Play (pAnimationName);
		AnimationClip tAnimationClip = mCharacterTrans.GetComponent<Animation> ().GetClip (pAnimationName);
		yield return new WaitForSeconds (tAnimationClip.length);
		mCharacterAnimationPlayer.enabled = true;
		mCharacterAnimationPlayer.SwitchAnimation (true);

	

	}
	/// <summary>
	/// The idle player is stopped and disabled so it does not override the clip. The reverse
	/// animation at drag end turns it back on.
	/// </summary>
	private void StopAniPlayOperationAni (string pAnimationName)
	{

		mCharacterAnimationPlayer.StopAnimation ();
		mCharacterAnimationPlayer.enabled = false;
		mCharacterTrans.GetComponent<Animation> ().Play (pAnimationName);

	}
	/// <summary>
	/// Same as PalyOperationAnimation, but it first pauses the idle player itself. It is started by
	/// name so a repeat request can stop it.
	/// </summary>
	private IEnumerator StopPalyOperationAnimation (string pAnimationName)
	{
		Debug.LogWarning ("StopPalyOperationAnimation");
		mCharacterAnimationPlayer.StopAnimation ();
		mCharacterAnimationPlayer.enabled = false;
		mCharacterTrans.GetComponent<Animation> ().Play (pAnimationName);
		AnimationClip tAnimationClip = mCharacterTrans.GetComponent<Animation> ().GetClip (pAnimationName);
		yield return new WaitForSeconds (tAnimationClip.length);
		mCharacterAnimationPlayer.enabled = true;
		mCharacterAnimationPlayer.SwitchAnimation (true);
	}

	/// <summary>
	/// Returns the first dressed renderer whose item category matches the name, ignoring case. It
	/// returns null for an empty name, for no match, and skips destroyed renderers.
	/// </summary>
	private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer (string categoryName)
	{
		if (string.IsNullOrEmpty (categoryName)) {
			return null;
		}

		foreach (KeyValuePair<string,SkinnedMeshRenderer> kvp in mDressController.mDressedSytleItemLinkedRenderers) {
			SkinnedMeshRenderer currRenderer = kvp.Value;
			if (currRenderer != null) {
				TallenorDressStyleCategoryItemData currStyleItemData = mDressController.GetDressStyleCategoryItemData (currRenderer.gameObject);
				if (currStyleItemData != null && currStyleItemData.StyleItemInfo.category.Equals (categoryName, StringComparison.OrdinalIgnoreCase)) {
					return currRenderer;
				}
			}
		}

		return null;
	}
}
