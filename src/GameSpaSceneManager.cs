/*
 * Runs the spa scene, in which a separate doll stands in for the dressed character and the player
 * works on its face with tools. InitContent reads the main character's hair, face and body
 * colours, hides that character and spawns the doll. The createCharacter coroutine then builds two
 * paint kits on the doll's morph mesh and pre-paints the pimples, blackheads and blemishes. A
 * click on a category button only sets SwitchCategory; PlayUpdate performs the tool change once
 * water drops have dried. Drags are routed by mCurrItemDataName to a handler per tool, and all
 * handlers share the grab, paint and cucumber flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;
using RenreRia.DressOrganization;
using RenreRia.MakeupSalon;

public class GameSpaSceneManager :GameSceneManagerBase
{
	#region Dress Properties
	/// <summary>
	/// Only None, DressIconPrepare, DressPlay and SwitchCategory are assigned in this class. Scene
	/// and UI touches are accepted only in DressPlay, and PlayUpdate reacts only to SwitchCategory,
	/// so input stays blocked while a tool change is pending.
	/// </summary>
	private enum PlayStatus
	{
		None = 0,
		DressPrepare = 1,
		DressIconPrepare = 2,
		DressPlay = 3,
		DressSkinSwitch = 4,
		DressMakeUpMode = 5,
		SwitchCategory = 6,
	}
	
	/// <summary>
	/// Set by switchCategory to whether GameData allows painting for the chosen tool. Every Paint
	/// call in the drag handlers is gated on it, so tools such as steam and perfume move their prop
	/// but never touch the canvas.
	/// </summary>
	private bool mMakeUpMode;
	
	private PlayStatus mPlayStatus;
	
	/// <summary>
	/// Shared GameData holding the six pimple UV positions, the per-pimple removed flags, the
	/// animation names, the makeup step indexes and the prop resource names that this scene reads
	/// and writes.
	/// </summary>
	private GameData mData;
	
	private TallenorDressController mDressController;
	
	private TallenorDressAssetManager mDressAssetManager;
	
	private Transform mCharacterRootTrans;
	
	/// <summary>
	/// The main dressed character. It is hidden for the whole scene while the doll stands in, and
	/// PlayEnd points the dress controller back at it.
	/// </summary>
	private Transform mCharacterTrans;
	
	/// <summary>
	/// Transform of the spawned doll. Drags rotate it about Y, FocusSceneContent turns it toward a
	/// category's focus angle, and the operation animations are played on its Animation component.
	/// </summary>
	private Transform mStoogeTrans;
	
	/// <summary>
	/// Parent of the tool prop and the cucumbers. Switching tools destroys every child that carries
	/// a BoxCollider, so each prop resource must have one to be cleaned up.
	/// </summary>
	private Transform mPropRootTrans;
	
	private Transform mNozzleRootTrans;
	
	private TallenorRoleIdleAnimationPlayer mCharacterAnimationPlayer;
	
	private UITexture mBackground;
	
	private Transform mBackgroundTrans;
	
	private UIAtlas mNeedMatchedUIAtlas;
	
	public GameObject uiCategoryButtonObjectPrefab;
	
	private UIPanel mUiDressCategoryPanel;
	
	private GameUIDressCategoryFrameSpriteButton mCurrSelectedCategoryButton;
	
	/// <summary>
	/// Local Y of the category panel taken in InitUI, so that every rebuild of the buttons can
	/// scroll the panel back to its starting place.
	/// </summary>
	private float mUiDressCategoryPanelOriginPosY;

	private UIPanel mUiDressIconPanel;
	
	private float mUiDressIconPanelOriginPosY;
	
	/// <summary>
	/// Chosen once, at drag start, by comparing the first movement's components. A delta of (5, 2)
	/// rotates the doll for the rest of the drag, while (1, 4) makes it look up or bow instead.
	/// </summary>
	private bool mIsDragRotating;
		
	private Vector3 mHitPointPos;
	
	private Vector3 mHitPointOffset;
	
	/// <summary>
	/// Share of the background's height that counts as its visible edge in Y. Both the edge capture
	/// in InitBackground and FitToBackgroundEdges multiply by it.
	/// </summary>
	private float mBackgroundEdgeRatio;
	
	/// <summary>
	/// Screen Y of the background's upper and lower edges, measured once after the background is
	/// placed. FitToBackgroundEdges treats them as limits and pulls the character root back
	/// whenever a zoom moves the edges past them.
	/// </summary>
	private float mBackgroundUpperEdgeScreenPosY;

	private float mBackgroundLowerEdgeScreenPosY;
	
	public string needMatchedUIAtlasResourceName = "uiatlas_princess2_spa";
	
	public string backgroundResourceName = "princess_spa_background";
	
	/// <summary>
	/// Starts at -1 in PlayStart and is raised by SwitchDressUICategoryStep before the buttons are
	/// built, so the first build sees index 0.
	/// </summary>
	private int mCurrDressUICategoryStepIndex;
	
	private TallenorUIDressCategoryData mCurrUICategoryData;
	
	private TallenorUITransitionPlayer mMakeUpBGPanelTransition;
	
	/// <summary>
	/// The doll's MegaMorph child. Both paint kits draw on its material, and the MeshCollider added
	/// to it supplies the UV coordinate of every raycast hit.
	/// </summary>
	private GameObject makeupTarget;
	
	/// <summary>
	/// Same collider as mMeshCollider. OnShowerCollision raycasts against it to find where a water
	/// particle lands.
	/// </summary>
	private MeshCollider mTargetCollider;
	
	/// <summary>
	/// Whichever of the two kits initSpaStepData chose last. The MakeupKit property is always set
	/// to the same kit, so both names paint on the same canvas.
	/// </summary>
	private TallenorMakeupPaintKit mMakeupKit;
	
	/// <summary>
	/// Kit on the main texture, used by steps 1 to 4: picker, cotton bud, concealer and ball pen.
	/// </summary>
	private TallenorMakeupPaintKit mMainMakeupKit;
	
	/// <summary>
	/// Kit on the _DetailTex1 texture, used by steps 0 and 5: mask and cleanser.
	/// </summary>
	private TallenorMakeupPaintKit mDetailTexMakeupKit;
	
	/// <summary>
	/// Spa步骤类型
	/// </summary>
	public enum SpaStepType
	{
		/// <summary>
		/// 面膜
		/// </summary>
		Mask = 0,
		
		/// <summary>
		/// 去粉刺
		/// </summary>
		picker = 1,
		
		/// <summary>
		/// 去黑头
		/// </summary>
		cotton_bud = 2,
		
		/// <summary>
		/// 遮瑕
		/// </summary>
		concealer = 3,
		
		/// <summary>
		/// 吸痘
		/// </summary>
		ball_pen = 4,
		
		/// <summary>
		/// 洗面奶
		/// </summary>
		cleanser = 5,
		
		/// <summary>
		/// 水滴
		/// </summary>
		warter = 6,
	}
	
	/// <summary>
	/// Spa步骤贴图绘制层信息
	/// </summary>
	public enum SpaLayerId
	{
		/// <summary>
		/// 贴面膜
		/// </summary>
		LayerId_Mask = 5,
		
		/// <summary>
		/// 去黑头
		/// </summary>
		LayerId_Picker = 2,
		
		/// <summary>
		/// 去黑头
		/// </summary>
		LayerId_Cotton_bud = 1,
		
		/// <summary>
		/// 遮瑕
		/// </summary>
		LayerId_Concealer = 3,
		
		/// <summary>
		/// 吸去痘痘
		/// </summary>
		LayerId_Ball_pen = 0,
		
		/// <summary>
		/// 擦掉洗面奶
		/// </summary>
		LayerId_Cleanser = 4,
		
		/// <summary>
		/// 擦掉水滴
		/// </summary>
		LayerId_Warter = 6,
	}
	
	/// <summary>
	/// 化妆步骤数据
	/// </summary>
	public class MakeupStepData
	{
		/// <summary>
		/// 步骤类型
		/// </summary>
		public SpaStepType stepType;
		
		/// <summary>
		/// 步骤名称
		/// </summary>
		public string stepName;
		
		/// <summary>
		/// 绘制图层编号
		/// </summary>
		public int layerId;
		
		/// <summary>
		/// 笔刷遮罩
		/// </summary>
		public Texture2D brushMask;
		
		/// <summary>
		/// 擦除遮罩
		/// </summary>
		public Texture2D eraseMask;
		
		/// <summary>
		/// 绘制区域遮罩
		/// </summary>
		public Texture2D canvasMask;
		
		/// <summary>
		/// 笔刷效果遮罩
		/// </summary>
		public Texture2D patternMask;
		
		/// <summary>
		/// 笔刷效果填充方式
		/// </summary>
		public TallenorMakeupPattern.FillMode patternFillMode;
	}
	
	/// <summary>
	/// Single instance reused by every step. initSpaStepData overwrites its fields, and CleanAssets
	/// unloads the four textures it last held.
	/// </summary>
	private MakeupStepData mCurrMakeupStepData;
	
	/// <summary>
	/// True while a drag that began on the tool prop is in progress. The Updated and Ended phases
	/// test it before anything else, so such a drag moves and paints instead of turning the doll.
	/// </summary>
	private bool mIsMakeuping;
	
	/// <summary>
	/// Set when a drag starts on that cucumber. The Ended phase clears it and either snaps the
	/// cucumber onto a free eye anchor or sends it back to its rest spot.
	/// </summary>
	private bool mCukeRCanMove;
	
	private bool mCukeLCanMove;
	
	/// <summary>
	/// True while the nozzle is being dragged and spraying. The Ended phase stops the particles and
	/// starts drying the water drops.
	/// </summary>
	private bool mIsEaseing;
	
	/// <summary>
	/// Whether the right and left eye anchors are occupied, whichever cucumber sits on them. The
	/// drop test skips an occupied anchor.
	/// </summary>
	private bool mHasCukeR = false;
	
	private bool mHasCukeL = false;
	
	/// <summary>
	/// Whether that cucumber object is parented to an eye anchor. Grabbing is refused while it is
	/// set, and spraying or switching tools sends it back to the prop root.
	/// </summary>
	private bool mCukeROnCharacter = false;
	
	private bool mCukeLOnCharacter = false;
	
	/// <summary>
	/// The current tool prop under mPropRootTrans. It is replaced on every tool switch and only
	/// dereferenced after switchCategory or createCottonbud has created it.
	/// </summary>
	private GameObject resTarget;
	
	/// <summary>
	/// Child of the prop tagged Res_Point. Painting uses its screen position, not the finger's, so
	/// the prop's tip does the work.
	/// </summary>
	private GameObject resPoint;
	
	/// <summary>
	/// Guide objects added under the doll the first time each tool is chosen. They are destroyed
	/// when that tool's first drag starts or when the tool is switched away.
	/// </summary>
	private GameObject mBallPenAni;
	
	private GameObject mConcealerAni;
	
	private GameObject mPickerAni;
	
	private GameObject mCottonbudAni;
	
	/// <summary>
	/// Make each guide appear only once per scene instance, because they are never reset.
	/// </summary>
	private bool mBallPenCourse = false;

	private bool mConcealerCourse = false;
	
	private bool mCottonbudCourse = false;
	
	private bool mPickerCourse = false;
	
	private GameObject mCukeTargetL;
	
	private GameObject mCukeTargetR;
	
	/// <summary>
	/// Nozzle prop that sprays water. Its child particle system and showerhead drive
	/// OnShowerCollision while it is dragged.
	/// </summary>
	private GameObject mNozzleRes;
	
	private GameObject mCukeL;
	
	private GameObject mCukeR;
	
	private ParticleSystem mNozzleParticle;
	
	private TallenorMakeupShowerhead showerhead;
	
	/// <summary>
	/// Brush built from mWashBrushMask. It replaces the step brush while spraying, drying the mask
	/// and dabbing with the cotton bud.
	/// </summary>
	private TallenorMakeupBrush mWashBrush;
	
	/// <summary>
	/// Vertical part of the first drag movement. Zero or positive plays look-up and its return;
	/// negative plays bow and its return.
	/// </summary>
	private float mDelataMoveY = 0f;
	
	/// <summary>
	/// Makes the look-up or bow animation start only once per drag instead of on every update.
	/// </summary>
	private bool mAniPlayed;
	
	/// <summary>
	/// Layer id and pattern of the chosen tool, saved by switchCategory. OnShowerCollision can then
	/// erase that tool's layer even after the spray has swapped the kit's pattern and layer.
	/// </summary>
	private int mCurMakeUpLayerId;
	
	private TallenorMakeupPattern mCurPattern;

	/// <summary>
	/// -1 means no step textures are loaded. CleanAssets unloads only when it differs.
	/// </summary>
	private int mCurrMakeupStepIndex = -1;
	
	/// <summary>
	/// Name of the selected tool, which picks the drag handler. It is empty before the first
	/// choice, and names without a handler fall through to the plain rotate and tilt code.
	/// </summary>
	private string mCurrItemDataName = string.Empty;
		
	private TallenorMakeupPattern mWashWaterDropPattern;
	
	/// <summary>
	/// False while DryWaterDrops runs. PlayUpdate keeps waiting in SwitchCategory until it is true
	/// again, so a tool change never interrupts the drying.
	/// </summary>
	private bool mWaterDropEnd = true;
	
	public GameObject mDollPrefab;
	
	private TallenorAnimationFlowRole mAnimRole;
	
	/// <summary>
	/// Instance of mDollPrefab, created in InitContent and destroyed in CleanContent.
	/// </summary>
	private GameObject mDollObject;
	
	public Texture2D mWashBrushMask;
	
	public Texture2D mWashPatternMask;
	
	/// <summary>
	/// Offset between the touch and the grabbed prop, taken at drag start and subtracted afterwards
	/// so the prop keeps its grip point. For example, a prop at (1, 0) grabbed at (1.2, 0.1) gives
	/// an offset of (0.2, 0.1), and a later touch at (1.5, 0.3) places it at (1.3, 0.2).
	/// </summary>
	private float mResTargetOffestX = 0f;
		
	private float mResTargetOffestY = 0f;
	
	private float mNozzleTargetOffestX = 0f;
	
	private float mNozzleTargetOffestY = 0f;
	
	/// <summary>
	/// Colours read from the main character in InitContent and copied onto the doll's renderers at
	/// the end of createCharacter.
	/// </summary>
	private Color mHairColor;
	
	private Color mFaceColor;
	
	private Color mBodyColor;
	
	/// <summary>
	/// Right-hand strip of the screen, 200 pixels wide at a height of 768 and scaled by
	/// Screen.height/768. At 1536 pixels high it is 400 wide and starts 400 pixels from the right
	/// edge. Props are not moved while the finger is inside it. Screen is read once, when the
	/// object is constructed.
	/// </summary>
	private Rect uiRect = new Rect(Screen.width - 200 * (Screen.height / 768f), 0f, 200 * (Screen.height / 768f), Screen.height);


    
	/// <summary>
	/// Collider added to makeupTarget in createCharacter. CleanContent clears its mesh and destroys
	/// it.
	/// </summary>
	private MeshCollider mMeshCollider;
	
	/// <summary>
	/// True while DryMask runs, so clickSwitchCategory does not start a second drying pass.
	/// </summary>
	private bool mIsDryMask;
	
	private bool mIsCloseEyesLong;
	
	#endregion
	/// <summary>
	/// Runs after the base class has stored the controller. It caches the character transforms and
	/// finds the prop and nozzle roots by tag; FindWithTag returns null when no active object has
	/// the tag, and reading transform would then throw.
	/// </summary>
	public override ITallenorSceneManagerController MainController {
        set {
            base.MainController = value;
			if (mGameMainController != null) 
			{
                mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
                mCharacterTrans = mGameMainController.SceneCharacterTrans;
				mPropRootTrans = GameObject.FindWithTag("Scene_Prop_Root").transform;
				mNozzleRootTrans = GameObject.FindWithTag("Scene_Nozzle_Root").transform;
            }
        }
    }
	
	#region Dress Internal Functions
		
	protected override void Init ()
	{
		base.Init ();
				
		// Cleared here and set true only at the end of createCharacter, so the controller can tell
		// when the doll is fully built.
		mGameMainController.CopyDressStartPrepared = false;
		
		mDressController = TallenorDressController.SharedController;
		mDressAssetManager = TallenorDressAssetManager.SharedManager;
		mData = GameData.SharedData;
		
		mCharacterRootTrans.gameObject.SetActive(true);
		mCharacterTrans.gameObject.SetActive(true);
	}

	protected override bool IsSceneReadyForInitialization {
        get {
            // Scene initialization is held back until the dress controller reports that all basic
            // dress items are prepared.
            if (!mDressController.AllBasicDressPrepareIsReady) {
                return false;
            }
            return base.IsSceneReadyForInitialization;
        }
    }

	protected override void InitSceneElementTypes ()
	{
		base.InitSceneElementTypes ();
		
		mOwnedSceneElementTypes |= TallenorSceneManagerBase.SceneElementType.UI
									| TallenorSceneManagerBase.SceneElementType.Content
									| TallenorSceneManagerBase.SceneElementType.Background;
	}
	
	protected override void InitBackgroundDistance ()
	{
		// Background should be near the camera and has little area watched by camera
		base.InitBackgroundDistance ();
		
		// Moves the background closer to the camera than the base distance; for example, 30
		// becomes 20.
		mBackgroundDistance /= 1.5f;
	}
	
	protected override void InitBackground ()
	{
		base.InitBackground ();
		
		// Texture
		mBackground = GenerateBackgroundUiTexture (new Vector3 (1.2f, 1, 1), 0, null, backgroundResourceName);
		// Widens the background texture by 20% horizontally only. This scale also feeds the edge
		// calculation below through localScale.y, which stays 1.
		mBackground.transform.localScale = new Vector3 (1.2f, 1, 1);
		
		// Normalize the UV rect before assigning the UITexture
		TallenorGlobalDefs.NormalizeUITextureUVRect (mBackground, false);
		
		mBackgroundTrans = mBackground.transform;
		
		// Shifts the background slightly right in local space. The edge measurements below start
		// from this position.
		mBackgroundTrans.localPosition = new Vector3(0.1f, 0f, 0f);
		
		// The background model's edge is different from its actural edge in Y direction (not width direction)
		mBackgroundEdgeRatio = 0.9f;
		
		// Calculate Y position of background edges on screen
		float localYOffsetValue = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2f;
		Vector3 tWorldPos;
		Vector3 tEdgeScreenPos;
		Vector3 tLocalPos;
		
		// Upper edge
		tLocalPos = mBackgroundTrans.localPosition;
		tLocalPos.y += localYOffsetValue;
		// Converts the local edge point through the background root into world space, then
		// projects it to get the reference screen Y.
		tWorldPos = mBackgroundRootTrans.TransformPoint(tLocalPos);
		tEdgeScreenPos = mMainCamera.WorldToScreenPoint(tWorldPos);
		mBackgroundUpperEdgeScreenPosY = tEdgeScreenPos.y;
		
		// Lower edge
		tLocalPos = mBackgroundTrans.localPosition;
		tLocalPos.y -= localYOffsetValue;
		tWorldPos = mBackgroundRootTrans.TransformPoint(tLocalPos);
		tEdgeScreenPos = mMainCamera.WorldToScreenPoint(tWorldPos);
		mBackgroundLowerEdgeScreenPosY = tEdgeScreenPos.y;
	}
	
	protected override void CleanBackground ()
	{
		if (mBackground != null) {
			Destroy(mBackground.gameObject);
			mBackground = null;
		}
		
		base.CleanBackground ();
	}
	/// <summary>
	/// Coroutine started by InitContent that polls every frame until the dress items are ready,
	/// then finishes the doll. It must finish before any drag, because the handlers use
	/// makeupTarget, the paint kits, mNozzleRes, showerhead and the cucumber anchors that it sets.
	/// </summary>
	private IEnumerator createCharacter()
	{
		while (!mDressController.AllWillAddedStyleItemsIsReady) 
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Parents the doll to the character root, so the position and scale given to the root
		// further down also apply to it.
		mDollObject.transform.parent = mCharacterRootTrans;
		mDollObject.tag = "Player";
		mStoogeTrans = mDollObject.transform;
		mDressController.StopCharacterIdleAnimation(false);
		mStoogeTrans.gameObject.SetActive(true);
		mDressController.UpdateStyleItems(true, true, true);
		mCharacterAnimationPlayer = mDollObject.GetComponent<TallenorRoleIdleAnimationPlayer>();
    	MegaMorph tMegaMorph = mCharacterAnimationPlayer.GetComponentInChildren<MegaMorph>();
		makeupTarget = tMegaMorph.gameObject;
		// A MeshCollider is needed because RaycastHit.textureCoord carries a UV only for mesh
		// colliders, and all painting is driven by those UVs.
		mMeshCollider = makeupTarget.AddComponent<MeshCollider>();
		
		SkinnedMeshRenderer tSkinnedMeshRenderer = makeupTarget.GetComponent<SkinnedMeshRenderer>();
		MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
		// Gives the new collider the skinned mesh's shared mesh, so raycasts hit the face's shape
		// and UV layout.
		tMeshCollider.sharedMesh = tSkinnedMeshRenderer.sharedMesh;
		mMainMakeupKit = new TallenorMakeupPaintKit(makeupTarget);
		mDetailTexMakeupKit = new TallenorMakeupPaintKit(makeupTarget, "_DetailTex1");
		mTargetCollider = makeupTarget.GetComponent<MeshCollider>();
		
		mCurrMakeupStepData = new MakeupStepData();
		
		for(int i = 0; i < 6; i++)
		{
			// Marks all six pimples as not yet removed. The picker sets them one by one, and the
			// cotton bud only reacts to the ones already set.
			mData.mIsCanEaserPimple[i] = false;
		}
		
		// Pre-paints a dab at each of the six stored positions on the cotton bud layer and then on
		// the picker layer. Calling PaintEnd after each Paint ends the stroke, so the dabs are not
		// joined. A negative step index is ignored by SwitchMakeupStep.
		int tCurIndex = mData.GetDressMakeUpIndex("cotton_bud");
		SwitchMakeupStep(tCurIndex);
		for(int i = 0; i < 6; i++)
		{
			MakeupKit.Paint(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1]));
			MakeupKit.PaintEnd();
		}
		
		tCurIndex = mData.GetDressMakeUpIndex("picker");
		SwitchMakeupStep(tCurIndex);
		for(int i = 0; i < 6; i++)
		{
			MakeupKit.Paint(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1]));
			MakeupKit.PaintEnd();
		}
		
		tCurIndex = mData.GetDressMakeUpIndex("ball_pen");
		SwitchMakeupStep(tCurIndex);
		// A brush as wide as the screen in pixels, for example 1024, so a single dab at UV (0.4,
		// 0.3) covers far more than the default size that SwitchMakeupStep just set.
		mMakeupKit.CurrentBrush.Size = Screen.width; 
		MakeupKit.Paint(new Vector2(0.4f, 0.3f));
		MakeupKit.PaintEnd();
		
		tCurIndex = mData.GetDressMakeUpIndex("concealer");
		SwitchMakeupStep(tCurIndex);
		mMakeupKit.CurrentBrush.Size =  Screen.width; 
		MakeupKit.Paint(new Vector2(0.4f, 0.3f));
		MakeupKit.PaintEnd();
				
		// The nozzle starts 0.2 to the left of its root and is tweened to the root's origin when a
		// washing tool is chosen.
		mNozzleRes = TallenorGlobalDefs.AddChild(mNozzleRootTrans.gameObject, Resources.Load("Prop/nozzle", typeof(GameObject)) as GameObject);
		mNozzleRes.transform.localPosition = new Vector3(-0.2f, 0, 0);
		mNozzleRes.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		mNozzleParticle = mNozzleRes.GetComponentInChildren<ParticleSystem>();
		
		Transform tNozzlePointTrans = GameObject.FindWithTag("NozzlePoint").transform;
		LookAtTarget tLookAtTarget = mNozzleRes.GetComponent<LookAtTarget>();
		// Keeps the nozzle aimed at the object tagged NozzlePoint wherever it is dragged.
		tLookAtTarget.target = tNozzlePointTrans;
		
		mCharacterAnimationPlayer.UpdateAnimationDatas(mData.CharacterMakeupPoseAnimPlayerData, true, true);
		// Eye anchors that the cucumbers are parented to when dropped on them.
		mCukeL = GameObject.FindWithTag("Cuke_L");
		mCukeR = GameObject.FindWithTag("Cuke_R");
		showerhead = mNozzleRes.GetComponentInChildren<TallenorMakeupShowerhead>();
		mWashBrush = new TallenorMakeupBrush(mWashBrushMask);
		// CanvasArea fill mode for the water drops, unlike the picker and cotton bud steps, which
		// use BrushArea.
		mWashWaterDropPattern = new TallenorMakeupPattern(mWashPatternMask, TallenorMakeupPattern.FillMode.CanvasArea);
		
		// Positions and enlarges the character root for this scene. CleanContent puts it back at
		// the origin with scale 1.
		mCharacterRootTrans.transform.position = new Vector3(0.13f, -3.2f, 0f);
		mCharacterRootTrans.transform.localScale = new Vector3(6f, 6f, 6f);
		
		mGameMainController.CopyDressStartPrepared = true;
		
		// Copies the colours captured in InitContent onto the doll. Each category is skipped if no
		// dressed renderer of that category exists.
		SkinnedMeshRenderer tHairSkinRenderer = FindCurDressedStyleMeshRenderer("hair");
		if(tHairSkinRenderer != null)
		{
			tHairSkinRenderer.material.SetColor("_Graycolor", mHairColor);
		}
		
		SkinnedMeshRenderer tFaceSkinRenderer = FindCurDressedStyleMeshRenderer("face");
		if(tFaceSkinRenderer != null)
		{
			tFaceSkinRenderer.material.color = mFaceColor;
		}
		
		SkinnedMeshRenderer tBodySkinRenderer = FindCurDressedStyleMeshRenderer("body");
		if(tBodySkinRenderer != null)
		{
			tBodySkinRenderer.material.color = mBodyColor;
		}
	}

	/// <summary>
	/// The colours are read after UpdateStyleItems and before the main character is hidden. The
	/// doll is then spawned, and the dress controller is pointed at it before the createCharacter
	/// coroutine starts waiting for its items.
	/// </summary>
	protected override void InitContent ()
	{
        base.InitContent ();
		
		mDressController.UpdateStyleItems (true, true, true);
		mDressController.StopCharacterIdleAnimation(false);
		
		SkinnedMeshRenderer tHairSkinRenderer = FindCurDressedStyleMeshRenderer("hair");
		if(tHairSkinRenderer != null)
		{
			mHairColor = tHairSkinRenderer.material.GetColor("_Graycolor");
		}
		
		SkinnedMeshRenderer tFaceSkinRenderer = FindCurDressedStyleMeshRenderer("face");
		if(tFaceSkinRenderer != null)
		{
			mFaceColor = tFaceSkinRenderer.material.color;
		}
		
		SkinnedMeshRenderer tBodySkinRenderer = FindCurDressedStyleMeshRenderer("body");
		if(tBodySkinRenderer != null)
		{
			mBodyColor = tBodySkinRenderer.material.color;
		}
		
		mCharacterTrans.gameObject.SetActive(false);
		
		mDollObject = Instantiate(mDollPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		mDollObject.name = "stooge";
		// The doll gets its own idle animation player. The operation animations disable and
		// re-enable it around their clips.
		mDollObject.AddComponent<TallenorRoleIdleAnimationPlayer>();
		mAnimRole = new TallenorAnimationFlowRole(mDollObject, "stooge");
		
		// From here on, dress items are applied to the doll. PlayEnd points the controller back at
		// the main character.
		mDressController.SetDressCharacter(mAnimRole.RoleObject.transform, mData.CharacterRootBoneName);
		mDressController.PrepareBasicDress ();
		StartCoroutine(createCharacter());
	}

	/// <summary>
	/// Undoes the scene's content. It first removes any guide animation, then erases the
	/// pre-painted layers with the same positions and brush sizes createCharacter painted, then
	/// destroys props, nozzle and doll, and unloads assets.
	/// </summary>
	protected override void CleanContent ()
	{
		if(mCurrItemDataName == "ball_pen")
		{
			mCharacterAnimationPlayer.enabled = true;
			if(mBallPenAni != null)
			{
				Destroy(mBallPenAni);
			}
		}
		else if(mCurrItemDataName == "concealer")
		{
			mCharacterAnimationPlayer.enabled = true;
			if(mConcealerAni != null)
			{
				Destroy(mConcealerAni);
			}
		}
		else if(mCurrItemDataName == "cotton_bud")
		{
			mCharacterAnimationPlayer.enabled = true;
			if(mCottonbudAni != null)
			{
				Destroy(mCottonbudAni);
			}
		}
		else if(mCurrItemDataName == "picker")
		{
			mCharacterAnimationPlayer.enabled = true;
			if(mPickerAni != null)
			{
				Destroy(mPickerAni);
			}
		}
		
		int tCurIndex = mData.GetDressMakeUpIndex("cotton_bud");
		SwitchMakeupStep(tCurIndex);
		// Erase mode is set after SwitchMakeupStep has chosen the kit, so the erasing dabs act on
		// the layer that was pre-painted.
		mMakeupKit.IsEraseMode = true;
		for(int i = 0; i < 6; i++)
		{
			MakeupKit.Paint(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1]));
			MakeupKit.PaintEnd();
		}
		
		tCurIndex = mData.GetDressMakeUpIndex("picker");
		SwitchMakeupStep(tCurIndex);
		mMakeupKit.IsEraseMode = true;
		for(int i = 0; i < 6; i++)
		{
			MakeupKit.Paint(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1]));
			MakeupKit.PaintEnd();
		}
		
		tCurIndex = mData.GetDressMakeUpIndex("ball_pen");
		SwitchMakeupStep(tCurIndex);
		mMakeupKit.IsEraseMode = true;
		mMakeupKit.CurrentBrush.Size = Screen.width; 
		MakeupKit.Paint(new Vector2(0.4f, 0.3f));
		MakeupKit.PaintEnd();
		
		tCurIndex = mData.GetDressMakeUpIndex("concealer");
		SwitchMakeupStep(tCurIndex);
		mMakeupKit.IsEraseMode = true;
		mMakeupKit.CurrentBrush.Size =  Screen.width; 
		MakeupKit.Paint(new Vector2(0.4f, 0.3f));
		MakeupKit.PaintEnd();
		
		if(mCurrItemDataName == "cleanser" || mCurrItemDataName == "mask")
		{
			tCurIndex = mData.GetDressMakeUpIndex(mCurrItemDataName);
			SwitchMakeupStep(tCurIndex);
			mMakeupKit.IsEraseMode = true;
			mMakeupKit.CurrentBrush.Size =  512; 
			mMakeupKit.Paint(new Vector2(0.5f, 0.5f));
			mMakeupKit.PaintEnd();
		}
		
		// Drops the wash brush and pattern references so their textures can be unloaded below.
		mWashBrushMask = null;
		mWashPatternMask = null;
		mWashBrush = null;
		mWashWaterDropPattern = null;

		if (mPropRootTrans != null) 
		{
			// Every prop child with a BoxCollider is destroyed, which covers the tool prop and the
			// cucumbers.
			BoxCollider[] boxColliders = mPropRootTrans.GetComponentsInChildren<BoxCollider> ();
			for(int i = 0; i < boxColliders.Length; i++)
			{
				Destroy(boxColliders[i].gameObject);
			}
			
			if(resTarget != null)
			{
				resTarget = null;
			}
			
			if(mCukeTargetR != null)
			{
				mCukeTargetR = null;
			}
			
			if(mCukeTargetL != null)
			{
				mCukeTargetL = null;
			}
			
			TallenorGlobalDefs.CleanUnusedAssets();
		}
		
		Destroy(mNozzleRes);
		mNozzleRes = null;
		
		mCurrItemDataName = string.Empty;
		
		if (mDressController != null) 
		{
			mDressController.StopCharacterIdleAnimation (true);
		}
		
		if (mCharacterTrans != null) 
		{
			mCharacterTrans.gameObject.SetActive(false);
		}
		
		// Destroys the doll before the root is reset and hidden.
		if (mStoogeTrans != null)
		{
			Destroy(mStoogeTrans.gameObject);
		}
		
		if (mCharacterRootTrans != null) 
		{
			mCharacterRootTrans.transform.position = Vector3.zero;
			mCharacterRootTrans.transform.localScale = new Vector3(1f, 1f, 1f);
			mCharacterRootTrans.gameObject.SetActive(false);
		}
		
		// The doll's animation player is removed and the doll is detached from the root before
		// being destroyed, then the dress controller is told to forget its character.
		TallenorRoleIdleAnimationPlayer tAnimationPlayer = mDollObject.GetComponent<TallenorRoleIdleAnimationPlayer>();
		Destroy(tAnimationPlayer);
		mDollObject.transform.parent = null;
		Destroy(mDollObject);
		mDollObject = null;
		if (TallenorDressController.SharedController != null) 
		{
			TallenorDressController.SharedController.CleanDressCharacter(mAnimRole.RoleObject.transform);
		}
		Destroy(mAnimRole.RoleObject);
		mDollPrefab = null;
		
		MakeupKit = null;
		mMakeupKit = null;
		mDetailTexMakeupKit = null;
		mMainMakeupKit = null;
		
		// Clearing the shared mesh before destroying the collider drops its reference to the
		// skinned mesh.
		mMeshCollider.sharedMesh = null;
		Destroy(mMeshCollider);
		mMeshCollider = null;
		
		makeupTarget = null;
		
		// Unloads the current step's textures first, then lets Resources and the garbage collector
		// reclaim what the destroyed objects held.
		CleanAssets();
		
		Resources.UnloadUnusedAssets();
		GC.Collect();
		
		base.CleanContent ();
	}
	
	/// <summary>
	/// Unloads the four textures of the last loaded step, but only if a step was loaded, then marks
	/// none as loaded. PlayUpdate calls it before each tool switch, so only one step's textures are
	/// held at a time.
	/// </summary>
	private void CleanAssets()
	{
		if(mCurrMakeupStepIndex != -1)
		{
			Resources.UnloadAsset(mCurrMakeupStepData.brushMask);
			mCurrMakeupStepData.brushMask = null;
			
			Resources.UnloadAsset(mCurrMakeupStepData.eraseMask);
			mCurrMakeupStepData.eraseMask = null;
			
			Resources.UnloadAsset(mCurrMakeupStepData.canvasMask);
			mCurrMakeupStepData.canvasMask = null;
			
			Resources.UnloadAsset(mCurrMakeupStepData.patternMask);
			mCurrMakeupStepData.patternMask = null;
		}
		
		mCurrMakeupStepIndex = -1;
		Resources.UnloadUnusedAssets();
	}

	protected override void InitUI ()
	{
		base.InitUI ();
		
		mUiRootTrans.gameObject.name = "UI Root (2D) - Spa";
		
		// Assign the device matched atlas to sprites without atlas
		mNeedMatchedUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(needMatchedUIAtlasResourceName);
		// Sprites that have no atlas get the device-matched spa atlas. Passing true also includes
		// inactive sprites.
		UISprite[] tSprites = mUiRootTrans.GetComponentsInChildren<UISprite>(true);
		if (tSprites != null && tSprites.Length > 0) {
			foreach (UISprite tSprite in tSprites) {
				if (tSprite.atlas == null) {
					tSprite.atlas = mNeedMatchedUIAtlas;
				}
			}
		}
		
		GameObject tCategoryPanelObj = GameObject.FindWithTag("UIPanel_DressCategory");
		mUiDressCategoryPanel = tCategoryPanelObj.GetComponent<UIPanel>();
		// Stored so InitUICategoryStepData can scroll the panel back to where it started.
		mUiDressCategoryPanelOriginPosY = mUiDressCategoryPanel.transform.localPosition.y;
		
		bool isOn = mMainController.MusicIsOn;
		
		// Every sprite button is routed to the shared click and press handlers, and its click
		// sound follows the current music setting.
		GameUISpriteIDButton[] tSpriteButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton tSpriteButton in tSpriteButtons) {
			tSpriteButton.onWidgetClicked += OnSpriteButtonClicked;
			tSpriteButton.onWidgetPressed += OnSpriteButtonPressed;
			
			UIPlaySound uiPlaySound = tSpriteButton.GetComponent<UIPlaySound>();
			if(uiPlaySound != null)
			{
				uiPlaySound.enabled = isOn;
			}
		}
		
		GameUISwitchSpriteIDButton[] tSwitchSpriteButtons = mUiRootTrans.GetComponentsInChildren<GameUISwitchSpriteIDButton>();
		foreach (GameUISwitchSpriteIDButton tSwitchSpriteButton in tSwitchSpriteButtons) {
			tSwitchSpriteButton.onWidgetClicked += OnSwitchSpriteButtonClicked;
			tSwitchSpriteButton.onWidgetPressed += OnSwitchSpriteButtonPressed;
			
			UIPlaySound uiPlaySound = tSwitchSpriteButton.GetComponent<UIPlaySound>();
			if(uiPlaySound != null)
			{
				uiPlaySound.enabled = isOn;
			}
		}
	}
	
	protected override void CleanUI ()
	{
		if (mNeedMatchedUIAtlas != null) {
			mNeedMatchedUIAtlas = null;
		}
		
		// Destroys the category buttons that InitUICategoryStepData created before the base class
		// cleans the UI.
		if (mUiDressCategoryPanel != null) {
			UIGrid tGrid = mUiDressCategoryPanel.GetComponentInChildren<UIGrid>();
			GameUIDressCategoryFrameSpriteButton[] tCategoryButtons = tGrid.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
			foreach (GameUIDressCategoryFrameSpriteButton tCategoryButton in tCategoryButtons) {
				tCategoryButton.gameObject.SetActive(false);
				Destroy(tCategoryButton.gameObject);
			}
			mUiDressCategoryPanel = null;
		}
		
		base.CleanUI ();
	}
	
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
	
	protected override void PlayStart ()
	{
		base.PlayStart ();
		
		// Starts the spa background music in a loop.
		GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Spa), true);
		
		mCurrDressUICategoryStepIndex = -1;
		// Raises the step index from -1 to 0 and builds the category buttons. Setting DressPlay
		// afterwards overrides the DressIconPrepare state that the call leaves behind and enables
		// touches.
		SwitchDressUICategoryStep(true);
		
		mPlayStatus = PlayStatus.DressPlay;
	}
	
	protected override void PlayUpdate ()
	{
		switch (mPlayStatus) {
		// The tool change waits here until water drops have finished drying. It then unloads the
		// old step's textures, switches the tool and reopens input.
		case PlayStatus.SwitchCategory:
			if (mWaterDropEnd) {
				CleanAssets();
				clickSwitchCategory();
				ResumeDressPlayStatus();
			}
			break;
		}
	}
	
	protected override void PlayEnd ()
	{
		mCurrDressUICategoryStepIndex = -1;
		mCurrUICategoryData = null;
		mPlayStatus = PlayStatus.None;
		
		// Restores dressing to the main character before the base class ends play.
		UpdateDressPanel(true);
		
		mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);
		
		base.PlayEnd ();
	}
	
	protected override void InitSceneGestureTypes ()
	{
		base.InitSceneGestureTypes ();
		
		mValidGestureTypes |= TallenorGestureType.Tap
								| TallenorGestureType.Drag
								| TallenorGestureType.Pinch
								| TallenorGestureType.TwoFingerDrag;
	}
	
	protected override void InitSceneGestureMaps ()
	{
		base.InitSceneGestureMaps ();
		
		mInferiorityGestureMaps.Add(TallenorGestureType.Pinch, new TallenorGestureType[]{TallenorGestureType.TwoFingerDrag});
	}
	
	protected override bool AllowSceneTouch {
		get {
			// Scene touches are ignored outside DressPlay and while a store request is processing.
			if (mPlayStatus != PlayStatus.DressPlay || mStoreProductInfoIsProcessing) {
				return false;
			}
			return base.AllowSceneTouch;
		}
	}
	
	/// <summary>
	/// Finger-down handling for the two tools that act on press: perfume sprays when its prop is
	/// hit, and steam starts when its Res_Point is hit. The ray uses Input.mousePosition rather
	/// than the event's position. It always returns true, so the press is consumed.
	/// </summary>
	protected override bool ProcessScenePress (FingerDownEvent pDownEvent)
	{
		Debug.LogWarning("ProcessScenePress");
		if (base.ProcessScenePress (pDownEvent)) {
			return true;
		}
		
		if(mCurrItemDataName == "perfume")
		{
			Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Collider tCollider = resTarget.GetComponent<Collider>();
			ParticleSystem tParticle = resTarget.GetComponentInChildren<ParticleSystem>();
			if(tCollider.Raycast(tRay, out hit, Mathf.Infinity))
			{
				tParticle.Play();
				resTarget.GetComponent<Animation>().Play("perfume_001");
				AudioSource tAudio = tParticle.gameObject.GetComponent<AudioSource>();
				if(mGameMainController.MusicIsOn)
				{
					tAudio.Play();
				}
				// The smell animation and its audio start only if that clip is not already
				// playing, so repeated sprays do not restart it.
				if(!mStoogeTrans.gameObject.GetComponent<Animation>().IsPlaying(mData.mCharacterSmell.AnimName))
				{
					StartCoroutine(StopPalyOperationAnimation(mData.mCharacterSmell.AnimName));
					PlayAudio(mData.mCharacterSmell.AnimAudioData);
				}
			}
		}
		else if(mCurrItemDataName == "steam")
		{
			Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Collider tCollider = resPoint.GetComponent<Collider>();
			ParticleSystem tParticle = resTarget.GetComponentInChildren<ParticleSystem>();
			if(tCollider.Raycast(tRay, out hit, Mathf.Infinity))
			{
				tParticle.Play();
				resTarget.GetComponent<Animation>().Play("steam_fbx1");
				AudioSource tAudio = tParticle.gameObject.GetComponent<AudioSource>();
				if(mGameMainController.MusicIsOn)
				{
					tAudio.Play();
				}
				// Closes the doll's eyes and stops the idle player. It stays stopped until the tap
				// or drag end plays the open-eye clip through PalyOperationAnimation.
				StopAniPlayOperationAni(mData.mCharacterCloseEyeAfterSteam.AnimName);
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// On release without a drag, perfume plays its second animation. Steam, if its Res_Point is
	/// under the finger, stops the particles and sound, opens the doll's eyes and plays the steam
	/// prop's closing animation.
	/// </summary>
	protected override bool ProcessSceneTapAfterBase (TapGesture pTapGesture)
	{
		Debug.LogWarning("ProcessSceneTapAfterBase");
		if (base.ProcessSceneTapAfterBase (pTapGesture)) {
			return true;
		}
		
		if(mCurrItemDataName == "perfume")
		{
			resTarget.GetComponent<Animation>().Play("perfume_002");
		}
		else if(mCurrItemDataName == "steam")
		{
			Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			Collider tCollider = resPoint.GetComponent<Collider>();
			ParticleSystem tParticle = resTarget.GetComponentInChildren<ParticleSystem>();
			if(tCollider.Raycast(tRay, out hit, Mathf.Infinity))
			{
				tParticle.Stop();
				AudioSource tAudio = tParticle.gameObject.GetComponent<AudioSource>();
				tAudio.Stop();
				StartCoroutine(PalyOperationAnimation(mData.mCharacterOpenEyeAfterSteam.AnimName));
				resTarget.GetComponent<Animation>().Play("steam_fbx0");
			}
		}
		
		return true;
	}
	
	protected override bool ProcessSceneTapBeforeBase (TapGesture pTapGesture)
	{
		Debug.LogWarning("ProcessSceneTapBeforeBase");
		if (base.ProcessSceneTapBeforeBase (pTapGesture)) {
			return true;
		}
		
		return true;
	}
	
	/// <summary>
	/// Sends the drag to the current tool's handler. Any other tool name, including the empty one
	/// before a choice, reaches the fallback below, where drags mostly turn the doll or play the
	/// look and bow animations. It always returns true.
	/// </summary>
	protected override bool ProcessSceneDragAfterBase (DragGesture pDragGesture)
	{
		Debug.LogWarning("ProcessSceneDragAfterBase");
		if (base.ProcessSceneDragAfterBase (pDragGesture)) {
			return true;
		}
		
		if(mCurrItemDataName == "cleanser")
		{
			HandleCleanserDrag(pDragGesture);
		}
		else if(mCurrItemDataName == "mask")
		{
			HandleMaskDrag(pDragGesture);
		}
		else if(mCurrItemDataName == "picker")
		{
			HandlePickerDrag(pDragGesture);
		}
		else if(mCurrItemDataName == "cotton_bud")
		{
			HandleCotton_budDrag(pDragGesture);
		}
		else if(mCurrItemDataName == "steam")
		{
			HandleSteamDrag(pDragGesture);
		}
		else if(mCurrItemDataName == "ball_pen")
		{
			HandleBall_penDrag(pDragGesture);
		}
		else if(mCurrItemDataName == "concealer")
		{
			HandleConcealerDrag(pDragGesture);
		}
		else if(mCurrItemDataName == "perfume")
		{
			HandlePerfumeDrag(pDragGesture);
		}
		else
		{
			Collider tNozzleCollider = mNozzleRes.GetComponent<Collider>();
			Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			switch(pDragGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
			{
				RaycastHit hit;
				if(tNozzleCollider.Raycast(tRay, out hit, Mathf.Infinity) && (mCurrItemDataName == "cleanser" || mCurrItemDataName == "mask"))
				{
					mIsEaseing = true;
					Vector3 oldPos = mNozzleRes.transform.position;
					Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
					mNozzleRes.transform.position = tWorldPos;
					mMakeupKit.CurrentBrush = mWashBrush;
					showerhead.OnShowerCollision += OnShowerCollision;
					mNozzleParticle.Play();
				}
				else if(mCurrItemDataName != string.Empty)
				{
					// Reports the tool for this scene at every drag start, whether or not the prop
					// is hit.
					mData.AddPopularValue(SceneId, mCurrItemDataName);
					Collider tTargetCollider = resTarget.GetComponent<Collider>();
					if(tTargetCollider.Raycast(tRay, out hit, Mathf.Infinity))
					{
						mIsMakeuping = true;
						Vector3 oldPos = resTarget.transform.position;
						Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
						resTarget.transform.position = tWorldPos;
						
						Vector3 posPoint = resPoint.transform.position;
						Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
						MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
						Ray ray = Camera.main.ScreenPointToRay(mousePoint);
						if (tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) {
							MakeupKit.Paint (hit.textureCoord);
						}
					}
					else
					{
						// Horizontal-dominant first movement means rotate; otherwise the sign of
						// the vertical movement selects look-up or bow.
						mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
						mDelataMoveY = pDragGesture.DeltaMove.y;
						mAniPlayed = false;
					}
				}
				else
				{
					mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
					mDelataMoveY = pDragGesture.DeltaMove.y;
					mAniPlayed = false;
				}
				break;
			}
			case ContinuousGesturePhase.Updated:
			{
				if(mIsEaseing)
				{
					Vector3 oldPos = mNozzleRes.transform.position;
					Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
					if(!uiRect.Contains(pDragGesture.Position))
					{
						mNozzleRes.transform.position = tWorldPos;
					}
				}
				else if(mCurrItemDataName != string.Empty)
				{
					if(mIsMakeuping)
					{
						Vector3 oldPos = resTarget.transform.position;
						Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
						if(!uiRect.Contains(pDragGesture.Position))
						{
							resTarget.transform.position = tWorldPos;
						}
						
						Vector3 posPoint = resPoint.transform.position;
						Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
						MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
						Ray ray = Camera.main.ScreenPointToRay(mousePoint);
						RaycastHit hit;
						if(tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode)
						{
							MakeupKit.Paint (hit.textureCoord);
						}
						else
						{
							MakeupKit.PaintEnd();
						}
					}
					else if (mIsDragRotating)
					{
						// Turns the doll by minus half the horizontal movement; for example, a
						// DeltaMove.x of 20 pixels turns it by -10 degrees about Y.
						mStoogeTrans.Rotate(0f, -pDragGesture.DeltaMove.x / 2f, 0f);
					}
					else if(!mAniPlayed)
					{
						if(mDelataMoveY >= 0f)
						{
							StopAniPlayOperationAni(mData.mCharacterLookUp.AnimName);
						}
						else
						{
							StopAniPlayOperationAni(mData.mCharacterBow.AnimName);
						}
						mAniPlayed = true;
					}
				}
				else if (mIsDragRotating)
				{
					mStoogeTrans.Rotate(0f, -pDragGesture.DeltaMove.x / 2f, 0f);
				}
				else if(!mAniPlayed)
				{
					if(mDelataMoveY >= 0f)
					{
						StopAniPlayOperationAni(mData.mCharacterLookUp.AnimName);
					}
					else
					{
						StopAniPlayOperationAni(mData.mCharacterBow.AnimName);
					}
					mAniPlayed = true;
				}
				break;
			}
			case ContinuousGesturePhase.Ended:
			{
				if(mIsEaseing)
				{
					mIsEaseing = false;
					mNozzleParticle.Stop();
					StartCoroutine(DryWaterDrops());
					mNozzleRes.transform.localPosition = Vector3.zero;
				}
				else if(mCurrItemDataName != string.Empty)
				{
					if(mIsMakeuping)
					{
						if(mMakeUpMode)
						{
							MakeupKit.PaintEnd();
						}
						mIsMakeuping = false;
						// The prop glides back to its local origin in 0.5 seconds after a painting
						// drag.
						iTween.MoveTo(resTarget, iTween.Hash("position", Vector3.zero, "movetopath", false, "islocal", true, "time", 0.5f));
					}
					else
					{
						if(!mIsDragRotating)
						{
							// After a tilt drag, the matching return animation plays.
							// PalyOperationAnimation re-enables the idle player once the clip has
							// ended.
							if(mDelataMoveY >= 0f)
							{
								StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp.AnimName));
							}
							else
							{
								StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow.AnimName));
							}
						}
						// Tells the main controller that the drag gesture was used, so its gesture
						// prompt can react.
						mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
					}
				}
				else
				{
					if(!mIsDragRotating)
					{
						if(mDelataMoveY >= 0f)
						{
							StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp.AnimName));
						}
						else
						{
							StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow.AnimName));
						}
					}
					mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
				}
				break;
			}
			}
		}
		
		return true;
	}
	
	protected override bool ProcessScenePinchAfterBase (PinchGesture pPinchGesture)
	{
		if (base.ProcessScenePinchAfterBase (pPinchGesture)) {
			return true;
		}
		
		return true;
	}
	
	protected override bool AllowUITouch {
		get {
			// UI buttons respond only in DressPlay, which blocks them while a tool switch is
			// pending.
			if (mPlayStatus != PlayStatus.DressPlay) {
				return false;
			}
			return base.AllowUITouch;
		}
	}

	/// <summary>
	/// Rebuilds the category buttons. It destroys the old ones, then creates one per spa
	/// subcategory listed by GameData, wiring the handlers, atlas, data, a 200 by 200 collider and
	/// the sound setting. The button whose data matches the current selection is reselected. It
	/// does nothing once the step index passes the number of step orders.
	/// </summary>
	private void InitUICategoryStepData(UIPanel pUIPanel)
	{
		if (mCurrDressUICategoryStepIndex >= mData.DressCategoryStepOrders.Length) {
			return;
		}
		
		Dictionary<GameDressSubCategory, string> tSubCategoryInfos = mData.DressUISubCategoryInfos(GameDressMainCategory.Spa);
		
		// Grid
		UIGrid tGrid = pUIPanel.GetComponentInChildren<UIGrid>();
		
		GameUIDressCategoryFrameSpriteButton[] tChildUiDressCategoryFrameSpriteButtons = tGrid.GetComponentsInChildren<GameUIDressCategoryFrameSpriteButton>();
		foreach (GameUIDressCategoryFrameSpriteButton tChildUiDressCategoryFrameSpriteButton in tChildUiDressCategoryFrameSpriteButtons) {
			// Destroy takes effect only at the end of the frame, so deactivating first hides the
			// old buttons at once.
			tChildUiDressCategoryFrameSpriteButton.gameObject.SetActive(false);
            Destroy(tChildUiDressCategoryFrameSpriteButton.gameObject);
        }
		bool isOn = mMainController.MusicIsOn;
		// Category Buttons
		foreach(string tCategoryItemCatgeory in tSubCategoryInfos.Values)
		{
			TallenorUIDressCategoryData tCategoryItemData = mDressAssetManager.DressUICategoryData(tCategoryItemCatgeory);
			
			GameObject tCategoryButtonObj = TallenorGlobalDefs.AddChild(tGrid.gameObject, uiCategoryButtonObjectPrefab);
			// A button that fails to instantiate is skipped, and the remaining categories are
			// still built.
			if (tCategoryButtonObj == null) {
				continue;
			}
			
			GameUIDressCategoryFrameSpriteButton tCategoryButton = tCategoryButtonObj.GetComponent<GameUIDressCategoryFrameSpriteButton>();
			
			tCategoryButton.onWidgetClicked += OnDressCategoryButtonClicked;
			tCategoryButton.onWidgetPressed += OnDressCategoryButtonPressed;
			
			tCategoryButton.ItemUiAtlas = mNeedMatchedUIAtlas;
			tCategoryButton.ItemData = tCategoryItemData;
			
			// Collider size
			BoxCollider collider = tCategoryButton.gameObject.GetComponent<BoxCollider>();
			collider.center = new Vector3(0, 0, 0);
			collider.size = new Vector3(200, 200, 0);
			
			UIPlaySound uiPlaySound = tCategoryButton.GetComponent<UIPlaySound>();
			if(uiPlaySound != null)
			{
				uiPlaySound.enabled = isOn;	
			}	
			
			// Reference comparison. After a rebuild, only the very same data object is reselected.
			if (mCurrUICategoryData == tCategoryItemData) {
				SwitchUICategoryButton(tCategoryButton);
			}
		}
		
		// Reset to origin position
		Vector3 tLocalPos = pUIPanel.transform.localPosition;
		tLocalPos.y = mUiDressCategoryPanelOriginPosY;
		pUIPanel.transform.localPosition = tLocalPos;
		
		// Do UI arrangement after update
		pUIPanel.clipOffset = Vector2.zero;
		tGrid.repositionNow = true;
	}
	
	private void OnDressCategoryPanelAppeared(TallenorUITransitionPlayer pPanel)
	{
		
	}
	
	private void OnDressCategoryPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
		
	}
	
	/// <summary>
	/// Ignores clicks while UI touch is blocked or on the already selected button. Otherwise it
	/// marks the button selected and enters SwitchCategory; the actual tool change happens later in
	/// PlayUpdate.
	/// </summary>
	private void OnDressCategoryButtonClicked(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem)
	{
		if (!AllowUITouch) {
			return;
		}
		
		if (pItem == mCurrSelectedCategoryButton) {
            return;
        }
		
		SwitchUICategoryButton((GameUIDressCategoryFrameSpriteButton)pItem);
		
		mCurrSelectedCategoryButton = (GameUIDressCategoryFrameSpriteButton)pItem;
		mPlayStatus = PlayStatus.SwitchCategory;
	}
	
	/// <summary>
	/// Tears down the current tool before a new one is created. For the mask, cucumbers on the eyes
	/// are sent back and the eyes reopen. Props with colliders are destroyed. For the two washing
	/// tools, DryMask first erases their layer and then calls switchCategory itself; any other tool
	/// switches at once.
	/// </summary>
	private void clickSwitchCategory()
	{
		if(mCurrItemDataName == "mask")
		{
		    if(mCukeROnCharacter)
		    {
		    	mCukeTargetR.transform.parent = mPropRootTrans;
		    	iTween.MoveTo(mCukeTargetR, iTween.Hash("position", new Vector3(-0.065f, 0.01f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
		    }
		    if(mCukeLOnCharacter)
		    {
		    	mCukeTargetL.transform.parent = mPropRootTrans;
		    	iTween.MoveTo(mCukeTargetL, iTween.Hash("position", new Vector3(-0.06f, 0.012f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
		    }
		    mHasCukeL = false;
			mCukeLOnCharacter = false;
			mHasCukeR = false;
			mCukeROnCharacter = false;
		    StartCoroutine(PalyOperationAnimation(mData.mCharacterOpenEyes.AnimName));
		}
														
		BoxCollider[] boxColliders = mPropRootTrans.GetComponentsInChildren<BoxCollider> ();
		for(int i = 0; i < boxColliders.Length; i++)
		{
			Destroy(boxColliders[i].gameObject);
		}

		if(resTarget != null)
		{
			resTarget = null;
		}
			
		if(mCukeTargetR != null)
		{
			mCukeTargetR = null;
		}
		
		if(mCukeTargetL != null)
		{
			mCukeTargetL = null;
		}
			
		TallenorGlobalDefs.CleanUnusedAssets();

		if(mCurrItemDataName == "cleanser" || mCurrItemDataName == "mask")
		{
			mMakeupKit.IsEraseMode = true;
			int tCurIndex = mData.GetDressMakeUpIndex(mCurrItemDataName);
			SwitchMakeupStep(tCurIndex);
			// If a DryMask pass is already running, none is started here, and the running one
			// calls switchCategory when it finishes.
			if(!mIsDryMask)
			{
				StartCoroutine(DryMask(new Vector2(0.5f, 0.5f)));
			}
		}
		else
		{
			switchCategory();
		}
	}

	/// <summary>
	/// Creates the newly selected tool. It removes the previous tool's guide, spawns the prop and
	/// finds its Res_Point, adds a first-time guide, tweens the prop in, adds cucumbers for the
	/// mask, configures painting from GameData, and focuses the doll using the category's settings.
	/// </summary>
	private void switchCategory()
	{
		if(mCurrItemDataName == "ball_pen")
		{
			mCharacterAnimationPlayer.enabled = true;
			if(mBallPenAni != null)
			{
				Destroy(mBallPenAni);
			}
		}
		else if(mCurrItemDataName == "concealer")
		{
			mCharacterAnimationPlayer.enabled = true;
			if(mConcealerAni != null)
			{
				Destroy(mConcealerAni);
			}
		}
		else if(mCurrItemDataName == "cotton_bud")
		{
			mCharacterAnimationPlayer.enabled = true;
			if(mCottonbudAni != null)
			{
				Destroy(mCottonbudAni);
			}
		}
		else if(mCurrItemDataName == "picker")
		{
			mCharacterAnimationPlayer.enabled = true;
			if(mPickerAni != null)
			{
				Destroy(mPickerAni);
			}
		}
		
		mCurrItemDataName = mCurrSelectedCategoryButton.ItemData.Name;
		// Once all six pimples are removed, choosing the picker gives the cotton bud instead.
		if(mCurrItemDataName == "picker" && isPickerEnd())
		{
			mCurrItemDataName = "cotton_bud";
		}

		Debug.Log("mCurrItemDataName is:" + mCurrItemDataName);
		if(mCurrItemDataName == "cleanser" || mCurrItemDataName == "mask")
		{
			// The washing tools bring the nozzle from its -0.2 start to its root's origin so it
			// can be grabbed.
			iTween.MoveTo(mNozzleRes, iTween.Hash("position", new Vector3(-0.0f, 0f, 0), "movetopath", false, "islocal", true, "time", 0.5f));
		}
		
		resTarget = TallenorGlobalDefs.AddChild(mPropRootTrans.gameObject, Resources.Load(mData.GetDressMakeUpPropName(mCurrItemDataName)) as GameObject);
		resTarget.transform.localPosition = new Vector3(-0.2f, 0, 0);
		
		Transform[] tChildTransform = resTarget.GetComponentsInChildren<Transform>();
		for(int i = 0; i < tChildTransform.Length; i++)
		{
			if(tChildTransform[i].tag == "Res_Point")
			{
				resPoint = tChildTransform[i].gameObject;
			}
		}

		if(mCurrItemDataName == "ball_pen" && !mBallPenCourse)
		{
			mBallPenCourse = true;
			mBallPenAni = TallenorGlobalDefs.AddChild(mDollObject, Resources.Load("Prop/spa@yandai") as GameObject);
			// The idle player stays off while the guide is shown. The tool's drag handler
			// re-enables it when the first drag starts.
			mCharacterAnimationPlayer.enabled = false;
		}
		else if(mCurrItemDataName == "concealer" && !mConcealerCourse)
		{
			mConcealerCourse = true;
			mConcealerAni = TallenorGlobalDefs.AddChild(mDollObject, Resources.Load("Prop/spa@queban") as GameObject);
			mCharacterAnimationPlayer.enabled = false;
		}
		else if(mCurrItemDataName == "picker" && !mPickerCourse)
		{
			mPickerCourse = true;
			mPickerAni = TallenorGlobalDefs.AddChild(mDollObject, Resources.Load("Prop/spa@doudou") as GameObject);
			mCharacterAnimationPlayer.enabled = false;
		}
		
		Vector3[] tPath;
		// Every prop slides in from x = -0.2. The end points are the rest spots that the drag
		// handlers send the prop back to, for example (-0.06, -0.018) for picker, ball pen,
		// concealer and cotton bud.
		if(mCurrItemDataName == "steam")
		{
			tPath = new Vector3[]{new Vector3(-0.2f, 0f, 0f), new Vector3(-0.033f, 0.0f, 0f)};
		}else if(mCurrItemDataName == "picker" || mCurrItemDataName == "ball_pen" || mCurrItemDataName == "concealer" || mCurrItemDataName == "perfume" || mCurrItemDataName == "cotton_bud")
		{
			tPath = new Vector3[]{new Vector3(-0.2f, 0f, 0f), new Vector3(-0.06f,  -0.018f, 0f)};
		}
		else
		{
			tPath = new Vector3[]{new Vector3(-0.2f, 0f, 0f), new Vector3(0f, 0, 0)};
		}
		iTween.MoveTo(resTarget, iTween.Hash("path", tPath, "movetopath", false, "islocal", true, "time", 0.5f));

		// The mask brings two cucumbers to their rest spots beside the prop and closes the doll's
		// eyes.
		if(mCurrItemDataName == "mask")
		{
			mCukeTargetR = TallenorGlobalDefs.AddChild(mPropRootTrans.gameObject, Resources.Load("Prop/cuke") as GameObject);
			mCukeTargetR.transform.localPosition = new Vector3(-0.2f, 0, 0);
			
			tPath = new Vector3[]{new Vector3(-0.2f, 0f, 0f), new Vector3(-0.065f, 0.01f, 0f)};
			iTween.MoveTo(mCukeTargetR, iTween.Hash("path", tPath, "movetopath", false, "islocal", true, "time", 0.5f));
			
			mCukeTargetL = TallenorGlobalDefs.AddChild(mPropRootTrans.gameObject, Resources.Load("Prop/cuke") as GameObject);
			mCukeTargetL.transform.localPosition = new Vector3(-0.2f, 0, 0);
			
			tPath = new Vector3[]{new Vector3(-0.2f, 0f, 0f), new Vector3(-0.06f, 0.012f, 0f)};
			iTween.MoveTo(mCukeTargetL, iTween.Hash("path", tPath, "movetopath", false, "islocal", true, "time", 0.5f));
			StopAniPlayOperationAni(mData.mCharacterClosedEyes.AnimName);
		}
		
		if (mData.DressUICategoryAllowMakeup(mCurrItemDataName))
		{
			int tCurIndex = mData.GetDressMakeUpIndex(mCurrItemDataName);
			SwitchMakeupStep(tCurIndex);
			// The layer and pattern are saved so OnShowerCollision can erase this tool's layer
			// after the spray has changed the kit.
			mCurMakeUpLayerId = mCurrMakeupStepData.layerId;
			mCurPattern = mMakeupKit.CurrentPattern;
			
			// GameData decides per tool whether it paints or erases.
			if (mData.DressUICategoryMakeupEaseMode(mCurrItemDataName))
			{
				mMakeupKit.IsEraseMode = true;
			}
			else
			{
				mMakeupKit.IsEraseMode = false;
			}
			
			mMakeUpMode = true;
		}
		else
		{
			mMakeUpMode = false;
		}
		
		TallenorDressGlobalCatetoryInfo tDressCategoryInfo = mDressAssetManager.GetDressCategoryInfo(mCurrItemDataName);
		// A negative duration makes FocusSceneContent work out its own duration from the distance
		// to the focus point.
		StartCoroutine(FocusSceneContent(tDressCategoryInfo.focusPos, Vector3.one * tDressCategoryInfo.focusScale, tDressCategoryInfo.focusAngle, -1f));
	}
	
	private void OnDressCategoryButtonPressed(TallenorUIWidget<TallenorUIFrameSpriteButtonData> pItem, bool pIsDown)
	{
		
	}

	protected override bool ProcessButtonClick (IGameUIButtonIdentifier pButton)
	{
		bool tResult = true;
		
		GameButtonId tButtonId = pButton.ButtonId;
		switch (tButtonId) {
		// Next schedules the Dress scene and ends play. Unknown button ids fall through to the
		// base class.
		case GameButtonId.Common_Next:
			GameMainController.SharedController.WillSwitchNextScene (GameSceneId.Dress);
			PlayEnd ();
			break;
		default:
			tResult = false;
			break;
		}
		
		if (tResult == false) {
			tResult = base.ProcessButtonClick (pButton);
		}
		
		return tResult;
	}

	private IEnumerator FocusSceneContent (Vector3 pPosition, Vector3 pScale, float pCharacterAngle, float pDuration)
	{
		// The x value is always taken from the root's current position, so only y and z are
		// animated.
		pPosition.x = mCharacterRootTrans.localPosition.x;
		
		Vector3 characterEulerAngles = mStoogeTrans.localEulerAngles;
		characterEulerAngles.y = TallenorGlobalDefs.WrapAngle(characterEulerAngles.y);
		pCharacterAngle = TallenorGlobalDefs.WrapAngle(pCharacterAngle);
		// The wrapped angle difference is used only to estimate the duration; the turn itself
		// interpolates the wrapped euler angles.
		float angle = TallenorGlobalDefs.WrapAngle(pCharacterAngle - characterEulerAngles.y);
		
		if (pDuration < 0) {
			// Duration is distance / 4, plus the scale distance, plus |angle| / 90, clamped to 1–2
			// seconds; for example, 2 + 0.5 + 45 degrees gives 0.5 + 0.5 + 0.5 = 1.5 seconds.
			pDuration = Vector3.Distance(pPosition, mCharacterRootTrans.localPosition) / 4f;
			pDuration += Vector3.Distance(pScale, mCharacterRootTrans.localScale);
			pDuration += Mathf.Abs(angle) / 90f;
			pDuration = Mathf.Clamp(pDuration, 1f, 2f);
		}
		
		float time = 0f;
		while (time < pDuration) {
			yield return new WaitForEndOfFrame();
			
			time += Time.deltaTime;
			
			pPosition.x = mCharacterRootTrans.localPosition.x;
			// Interpolating from the current value toward the target with a growing fraction gives
			// an ease-out approach. The code after the loop snaps to the exact targets.
			mCharacterRootTrans.localPosition = Vector3.Lerp(mCharacterRootTrans.localPosition, pPosition, time / pDuration);
			mCharacterRootTrans.localScale = Vector3.Lerp(mCharacterRootTrans.localScale, pScale, time / pDuration);
			
			characterEulerAngles.y = Mathf.Lerp(characterEulerAngles.y, pCharacterAngle, time / pDuration);
			
			// x and z are re-read from the doll each frame, so only the yaw is driven here.
			characterEulerAngles.x = mStoogeTrans.localEulerAngles.x;
			characterEulerAngles.z = mStoogeTrans.localEulerAngles.z;
			mStoogeTrans.localEulerAngles = characterEulerAngles;
			
			FitToBackgroundEdges();
		}
		
		pPosition.x = mCharacterRootTrans.localPosition.x;
		mCharacterRootTrans.localPosition = pPosition;
		mCharacterRootTrans.localScale = pScale;
		
		characterEulerAngles.y = pCharacterAngle;
		
		characterEulerAngles.x = mStoogeTrans.localEulerAngles.x;
		characterEulerAngles.z = mStoogeTrans.localEulerAngles.z;
		mStoogeTrans.localEulerAngles = characterEulerAngles;
		
		FitToBackgroundEdges();
	}
	
	/// <summary>
	/// Keeps the background edges from crossing their recorded screen positions by moving the
	/// character root in world Y only. If the upper edge dropped below its reference, the gap is
	/// closed and the method returns. Otherwise the lower edge is checked the same way. At most one
	/// correction is made per call.
	/// </summary>
	private void FitToBackgroundEdges()
	{
		if (mBackgroundTrans == null || mCharacterRootTrans == null) {
			return;
		}
		
		// Calculate Y position of background edges on screen
		float localYOffsetValue = mBackgroundTrans.localScale.y * mBackground.height * mBackgroundEdgeRatio / 2f;
		Vector3 localPos;
		Vector3 worldPos;
		Vector3 edgeScreenPos;
		Vector3 edgeWorldPoint;
		Vector3 delta;
		
		// Upper edge
		localPos = mBackgroundTrans.localPosition;
		localPos.y += localYOffsetValue;
		worldPos = mBackgroundRootTrans.TransformPoint(localPos);
		edgeScreenPos = mMainCamera.WorldToScreenPoint(worldPos);
		if (edgeScreenPos.y < mBackgroundUpperEdgeScreenPosY) {
            // World point at the reference screen height, at the edge's depth. Its difference from
            // the current edge is the shift that is needed.
            edgeWorldPoint = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundUpperEdgeScreenPosY), worldPos.z);
            delta = edgeWorldPoint - worldPos;
			delta.x = 0.0f;     // Ensure no delta x to keep the horizontal position of the content
			delta.z = 0.0f;     // Ensure no delta z to keep the depth of the content

			mCharacterRootTrans.position += delta;
			
			return;
		}
		
		// Lower edge
		localPos = mBackgroundTrans.localPosition;
		localPos.y -= localYOffsetValue;
		worldPos = mBackgroundRootTrans.TransformPoint(localPos);
		edgeScreenPos = mMainCamera.WorldToScreenPoint(worldPos);
		if (edgeScreenPos.y > mBackgroundLowerEdgeScreenPosY) {
            edgeWorldPoint = TallenorGlobalDefs.GetWorldPos(mMainCamera, new Vector2(Screen.width / 2, mBackgroundLowerEdgeScreenPosY), worldPos.z);
            delta = edgeWorldPoint - worldPos;
			delta.x = 0.0f;     // Ensure no delta x to keep the horizontal position of the content
			delta.z = 0.0f;     // Ensure no delta z to keep the depth of the content
			
			mCharacterRootTrans.position += delta;
		}
	}
	
	public override bool ProcessBackEvent ()
	{
		if(base.ProcessBackEvent())
		{
			return true;
		}
		
        // Back is handled only in DressPlay, where it leads to the Map scene. Returning false lets
        // the caller handle the event otherwise.
        if (mPlayStatus != PlayStatus.DressPlay) {
            return false;
        }
		
		mGameMainController.WillSwitchNextScene(GameSceneId.Map);
		PlayEnd();
			
		return true;
	}
	
	/// <summary>
	/// Deselects the previous button and clears its data, then selects the given one and copies its
	/// data. Passing null leaves nothing selected. It always returns true.
	/// </summary>
	private bool SwitchUICategoryButton(GameUIDressCategoryFrameSpriteButton pCategoryButton)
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
	
	private void SwitchDressUICategoryStep(bool pToNext)
	{
		// Raises the step index before the rebuild, which stops once the index passes the number
		// of step orders.
		mCurrDressUICategoryStepIndex++;
		
		InitUICategoryStepData(mUiDressCategoryPanel);
		
		mPlayStatus = PlayStatus.DressIconPrepare;
	}

	private void UpdateDressPanel(bool pUpdateCategory)
	{
	}
	
	private void ResumeDressPlayStatus ()
	{
		mPlayStatus = PlayStatus.DressPlay;
	}
	
	/// <summary>
	/// Negative indexes, which GetDressMakeUpIndex gives for tools without a step, are ignored.
	/// Otherwise it loads the step's data and kit, selects the layer, and builds a fresh brush,
	/// mask and pattern. The brush size is about an eighth of the mask width, for example (128 + 1)
	/// / 2 / 4, about 16. initSpaBrushSize may then enlarge it.
	/// </summary>
	private void SwitchMakeupStep(int pStepIndex)
	{
		if(pStepIndex < 0)
		{
			return;
		}
		initSpaStepData(pStepIndex);
		mCurrMakeupStepIndex = pStepIndex;
		mMakeupKit.SetCurrentCanvasLayer(mCurrMakeupStepData.layerId);
		mMakeupKit.CurrentBrush = new TallenorMakeupBrush(mCurrMakeupStepData.brushMask);
		mMakeupKit.CurrentBrush.Size = (mMakeupKit.CurrentBrush.MaskWidth + 1) / 2 / 4;
		mMakeupKit.CurrentPaintMask = new TallenorMakeupMask(mCurrMakeupStepData.canvasMask);
		mMakeupKit.CurrentPattern = new TallenorMakeupPattern(mCurrMakeupStepData.patternMask, mCurrMakeupStepData.patternFillMode);
		initSpaBrushSize(pStepIndex);
	}
	
   /// <summary>
    /// 初始化Spa 画笔大小
    /// </summary>
    /// <param name='pStepIndex'>
    /// P step index.
    /// </param>
    private void initSpaBrushSize(int pStepIndex)
    {
        // Steps 0, 3 and 5 get half the mask width, for example 64 for a 128-wide mask. The other
        // steps keep the eighth set by SwitchMakeupStep.
        switch (pStepIndex)
        {
            case 0://面膜

                mMakeupKit.CurrentBrush.Size = mMakeupKit.CurrentBrush.MaskWidth / 2;

                break;
            case 1://去痘痘

                break;
            case 2://去黑头

                break;
            case 3://去黑眼圈

                mMakeupKit.CurrentBrush.Size = mMakeupKit.CurrentBrush.MaskWidth / 2;

                break;
            case 4://吸痘器

                break;
            case 5://洗面奶

                mMakeupKit.CurrentBrush.Size = mMakeupKit.CurrentBrush.MaskWidth / 2;

                break;
        }
    }

	/// <summary>
	/// Steps 0 and 5 use the detail-texture kit and steps 1 to 4 the main kit. Each step loads the
	/// same brush texture for brushing and erasing, and one Spa texture as both the canvas mask and
	/// the pattern. An index above 5 changes nothing, so the previous step's data and kit stay in
	/// effect.
	/// </summary>
	private void initSpaStepData(int pStepIndex)
	{
		switch(pStepIndex)
		{
		case 0:
			mMakeupKit = mDetailTexMakeupKit;
			MakeupKit = mMakeupKit;
			mCurrMakeupStepData.stepType = SpaStepType.Mask;
			mCurrMakeupStepData.layerId = (int)SpaLayerId.LayerId_Mask;
			mCurrMakeupStepData.brushMask = Resources.Load("brush/brush") as Texture2D;
			mCurrMakeupStepData.eraseMask = Resources.Load("brush/brush") as Texture2D;
			mCurrMakeupStepData.canvasMask = Resources.Load("Spa/mask_001") as Texture2D;
			mCurrMakeupStepData.patternMask = Resources.Load("Spa/mask_001") as Texture2D;
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
			break;
		case 1:
			mMakeupKit = mMainMakeupKit;
			MakeupKit = mMakeupKit;
			mCurrMakeupStepData.stepType = SpaStepType.picker;
			mCurrMakeupStepData.layerId = (int)SpaLayerId.LayerId_Picker;
			mCurrMakeupStepData.brushMask = Resources.Load("brush/brush")as Texture2D;
			mCurrMakeupStepData.eraseMask = Resources.Load("brush/brush")as Texture2D;
			mCurrMakeupStepData.canvasMask = Resources.Load("Spa/pimple_002")as Texture2D;
			mCurrMakeupStepData.patternMask = Resources.Load("Spa/pimple_002")as Texture2D;
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.BrushArea;
			break;
		case 2:
			mMakeupKit = mMainMakeupKit;
			MakeupKit = mMakeupKit;
			mCurrMakeupStepData.stepType = SpaStepType.cotton_bud;
			mCurrMakeupStepData.layerId = (int)SpaLayerId.LayerId_Cotton_bud;
			mCurrMakeupStepData.brushMask = Resources.Load("brush/brush")as Texture2D;
			mCurrMakeupStepData.eraseMask = Resources.Load("brush/brush")as Texture2D;
			mCurrMakeupStepData.canvasMask = Resources.Load("Spa/pimple_001")as Texture2D;
			mCurrMakeupStepData.patternMask = Resources.Load("Spa/pimple_001")as Texture2D;
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.BrushArea;
			break;
		case 3:
			mMakeupKit = mMainMakeupKit;
			MakeupKit = mMakeupKit;
			mCurrMakeupStepData.stepType = SpaStepType.concealer;
			mCurrMakeupStepData.layerId = (int)SpaLayerId.LayerId_Concealer;
			mCurrMakeupStepData.brushMask = Resources.Load("brush/brush")as Texture2D;
			mCurrMakeupStepData.eraseMask = Resources.Load("brush/brush")as Texture2D;
			mCurrMakeupStepData.canvasMask = Resources.Load("Spa/concealer_001")as Texture2D;
			mCurrMakeupStepData.patternMask = Resources.Load("Spa/concealer_001")as Texture2D;
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
			break;
		case 4:
			mMakeupKit = mMainMakeupKit;
			MakeupKit = mMakeupKit;
			mCurrMakeupStepData.stepType = SpaStepType.ball_pen;
			mCurrMakeupStepData.layerId = (int)SpaLayerId.LayerId_Ball_pen;
			mCurrMakeupStepData.brushMask = Resources.Load("brush/brush")as Texture2D;
			mCurrMakeupStepData.eraseMask = Resources.Load("brush/brush")as Texture2D;
			mCurrMakeupStepData.canvasMask = Resources.Load("Spa/ball_pen_001")as Texture2D;
			mCurrMakeupStepData.patternMask = Resources.Load("Spa/ball_pen_001")as Texture2D;
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
			break;
		case 5:
			mMakeupKit = mDetailTexMakeupKit;
			MakeupKit = mMakeupKit;
			mCurrMakeupStepData.stepType = SpaStepType.cleanser;
			mCurrMakeupStepData.layerId = (int)SpaLayerId.LayerId_Cleanser;
			mCurrMakeupStepData.brushMask = Resources.Load("brush/brush")as Texture2D;
			mCurrMakeupStepData.eraseMask = Resources.Load("brush/brush")as Texture2D;
			mCurrMakeupStepData.canvasMask = Resources.Load("Spa/cleanser_001")as Texture2D;
			mCurrMakeupStepData.patternMask = Resources.Load("Spa/cleanser_001")as Texture2D;
			mCurrMakeupStepData.patternFillMode = TallenorMakeupPattern.FillMode.CanvasArea;
			break;
		}
	}
	
	/// <summary>
	/// Always set together with mMakeupKit in initSpaStepData and cleared together with it in
	/// CleanContent.
	/// </summary>
	public TallenorMakeupPaintKit MakeupKit{ get; set;}
	
	/// <summary>
	/// Called by the showerhead while spraying. A ray from the camera through the particle's bounds
	/// centre finds the UV on the doll. Two dabs follow: one erases the chosen tool's layer with a
	/// 200 brush, and one paints water drops on layer 6 with a 32 brush. The kit is left on the
	/// water layer.
	/// </summary>
	private void OnShowerCollision(Bounds pBounds)
	{
		Vector3 tReleaseFrom = Camera.main.transform.position;
        Ray tReleaseRay = new Ray(tReleaseFrom, pBounds.center - tReleaseFrom);
        RaycastHit tReleaseHit;
        if (mTargetCollider.Raycast(tReleaseRay, out tReleaseHit, Mathf.Infinity))
        {
			mMakeupKit.IsEraseMode = true;
			mMakeupKit.SetCurrentCanvasLayer(mCurMakeUpLayerId);
			mMakeupKit.CurrentBrush.Size = 200;
			mMakeupKit.CurrentPattern = mCurPattern;
			mMakeupKit.Paint(tReleaseHit.textureCoord);
			
			mMakeupKit.IsEraseMode = false;
			mMakeupKit.SetCurrentCanvasLayer((int)SpaLayerId.LayerId_Warter); 
			mMakeupKit.CurrentBrush.Size = 32; 
			mMakeupKit.CurrentPattern = mWashWaterDropPattern;
			mMakeupKit.Paint(tReleaseHit.textureCoord);
		}
	}
	
	/// <summary>
	/// Erases the water-drop layer around the centre UV over five frames. time rises by one per
	/// frame, not by deltaTime. The brush size is read from whatever pattern is current on entry,
	/// before the water pattern is assigned. Removing the shower handler again is harmless when it
	/// has already been removed.
	/// </summary>
	private IEnumerator DryWaterDrops()
	{
		mWaterDropEnd = false;
		Vector2 centerTexCoord = new Vector2(0.5f, 0.5f);
		float duration = 5f; 
		float time = 0f;
		mMakeupKit.SetCurrentCanvasLayer((int)SpaLayerId.LayerId_Warter);
		mMakeupKit.CurrentBrush.Size = mMakeupKit.CurrentPattern.MaskWidth;
		mMakeupKit.IsEraseMode = true;
		mMakeupKit.CurrentPattern = mWashWaterDropPattern;
		
		while(time<duration)
		{
			mMakeupKit.Paint(centerTexCoord);
			yield return new WaitForEndOfFrame();
			time++;
		}
		
		mMakeupKit.PaintEnd();
		mWaterDropEnd = true;
		showerhead.OnShowerCollision	-= OnShowerCollision;
	}

	/// <summary>
	/// 擦掉面膜
	/// </summary>
	/// <param name="pCoord">P coord.</param>
	private IEnumerator DryMask(Vector2 pCoord)
	{
		// Paints at the given UV with the wash brush for five frames, in whatever erase mode the
		// caller set. It then sends the nozzle back to -0.2 and calls switchCategory, so the next
		// tool appears only after drying.
		mIsDryMask = true;
		float duration = 5f;
		float time = 0f;
		mMakeupKit.CurrentBrush = mWashBrush;
		mMakeupKit.CurrentBrush.Size = mMakeupKit.CurrentPattern.MaskWidth;
		
		while(time < duration)
		{
			mMakeupKit.Paint(pCoord);
			yield return new WaitForEndOfFrame();
			time++;
		}
		
		mMakeupKit.PaintEnd();
		
		iTween.MoveTo(mNozzleRes, iTween.Hash("position", new Vector3(-0.2f, 0f, 0), "movetopath", false, "islocal", true, "time", 0.5f));
		
		mIsDryMask = false;
		switchCategory();
	}

	/// <summary>
	/// Dabs the wash brush at one pimple position for five frames, in the kit's current erase mode.
	/// The brush is about an eighth of its mask width. Each frame of contact in the cotton bud
	/// handler starts another one.
	/// </summary>
	private IEnumerator DryCottonbud(Vector2 pCoord)
	{
		float duration = 5f;
		float time = 0f;
		mMakeupKit.CurrentBrush = mWashBrush;
		mMakeupKit.CurrentBrush.Size = (mMakeupKit.CurrentBrush.MaskWidth + 1) / 2 / 4;
		
		while(time < duration)
		{
			mMakeupKit.Paint(pCoord);
			yield return new WaitForEndOfFrame();
			time++;
		}
		
		mMakeupKit.PaintEnd();
	}

	/// <summary>
	/// Handles a cleanser drag in order of priority. A hit on the nozzle sprays water. A hit on the
	/// cleanser prop paints cleanser where Res_Point meets the face. Anything else only records the
	/// drag direction, because the Updated phase here has no rotate or tilt branch.
	/// </summary>
	private void HandleCleanserDrag(DragGesture pDragGesture)
	{
		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		switch(pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
		{
			RaycastHit hit;	
			Collider tCollider = mNozzleRes.GetComponent<Collider>();
			Collider tTargetCollider = resTarget.GetComponent<Collider>();
			
			if (tCollider.Raycast(tRay, out hit, Mathf.Infinity))
			{
				mIsEaseing = true;
				Vector3 oldPos = mNozzleRes.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				// The grab offset is measured here, so the nozzle stays exactly where it was on
				// the first frame and then follows the finger.
				mNozzleTargetOffestX = tWorldPos.x - oldPos.x;
				mNozzleTargetOffestY = tWorldPos.y - oldPos.y;
				mNozzleRes.transform.position = new Vector3(tWorldPos.x - mNozzleTargetOffestX , tWorldPos.y - mNozzleTargetOffestY, tWorldPos.z);
				mMakeupKit.CurrentBrush = mWashBrush;
				showerhead.OnShowerCollision += OnShowerCollision;
				mNozzleParticle.Play();
                AudioSource tAudio = mNozzleParticle.gameObject.GetComponent<AudioSource>();
                if(mGameMainController.MusicIsOn)
                {
                    tAudio.Play();
                }
			}
			else if(tTargetCollider.Raycast(tRay, out hit, Mathf.Infinity))
			{
                mData.AddPopularValue(SceneId, mCurrItemDataName);
				mMakeupKit.IsEraseMode = false;
				
				int tCurIndex = mData.GetDressMakeUpIndex(mCurrItemDataName);
				// The step is reloaded because spraying swapped the kit's brush and left it on the
				// water layer.
				SwitchMakeupStep(tCurIndex);
				
				StopAniPlayOperationAni(mData.mCharacterClosedEyes.AnimName);
				mIsMakeuping = true;
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				mResTargetOffestX = tWorldPos.x - oldPos.x;
				mResTargetOffestY = tWorldPos.y - oldPos.y;
				resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				
				// Res_Point is projected to the screen and a ray is cast back through it, so the
				// prop's tip, not the finger, picks the UV.
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				if (tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) {
					MakeupKit.Paint (hit.textureCoord);
					// The prop's sound plays only while its tip is over the face and music is on,
					// and stops when the tip leaves it.
					AudioSource tAudio = resTarget.gameObject.GetComponent<AudioSource>();
	                if(!tAudio.isPlaying && mGameMainController.MusicIsOn)
	                {
	                    tAudio.Play();
	                }
				}
			}
			else 
			{
				mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
				mDelataMoveY = pDragGesture.DeltaMove.y;
				mAniPlayed = false;
			}
			break;
		}
		case ContinuousGesturePhase.Updated:
		{
			if(mIsEaseing)
			{
				Vector3 oldPos = mNozzleRes.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				if(!uiRect.Contains(pDragGesture.Position))
				{
					mNozzleRes.transform.position = new Vector3(tWorldPos.x - mNozzleTargetOffestX , tWorldPos.y - mNozzleTargetOffestY, tWorldPos.z);
				}
			}
			else if(mIsMakeuping)
			{
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				if(!uiRect.Contains(pDragGesture.Position))
				{
					resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				}
						
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				RaycastHit hit;	
				if(tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) 
				{
					MakeupKit.Paint (hit.textureCoord);
					AudioSource tAudio = resTarget.gameObject.GetComponent<AudioSource>();
	                if(!tAudio.isPlaying && mGameMainController.MusicIsOn)
	                {
	                    tAudio.Play();
	                }
				}
				else
				{
					MakeupKit.PaintEnd();
					AudioSource tAudio = resTarget.gameObject.GetComponent<AudioSource>();
	                if(tAudio.isPlaying)
	                {
	                    tAudio.Stop();
	                }
				}
			}
			break;
		}
		case ContinuousGesturePhase.Ended:
		{
			if (mIsEaseing) 
			{
				mIsEaseing = false;
				mNozzleParticle.Stop();
				AudioSource tAudio = mNozzleParticle.gameObject.GetComponent<AudioSource>();	
                tAudio.Stop();
				// The kit is put on the water layer in erase mode before drying starts. The nozzle
				// jumps back to its root's origin.
				mMakeupKit.SetCurrentCanvasLayer((int)SpaLayerId.LayerId_Warter);
				mMakeupKit.CurrentBrush.Size = mMakeupKit.CurrentPattern.MaskWidth;
				mMakeupKit.IsEraseMode = true;
				showerhead.OnShowerCollision	-= OnShowerCollision;
				StartCoroutine(DryWaterDrops());
				mNozzleRes.transform.localPosition = Vector3.zero;
			}
			else if(mIsMakeuping)
			{
				if(mMakeUpMode)
				{
					MakeupKit.PaintEnd();
				}
				AudioSource tAudio = resTarget.gameObject.GetComponent<AudioSource>();
                if (tAudio.isPlaying)
                {
                    tAudio.Stop();
                }
				mIsMakeuping = false;
				// The doll's eyes, closed when applying began, open again.
				StartCoroutine(PalyOperationAnimation(mData.mCharacterOpenEyes.AnimName));
				iTween.MoveTo(resTarget, iTween.Hash("position", Vector3.zero, "movetopath", false, "islocal", true, "time", 0.5f));
			}
			else
			{
				mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// Handles a mask drag. A free right cucumber, a free left cucumber, the nozzle and the mask
	/// prop are tested in that order. Cucumbers already on an eye cannot be grabbed. Spraying also
	/// takes both cucumbers off the eyes. A drag that hits nothing only records its direction.
	/// </summary>
	private void HandleMaskDrag(DragGesture pDragGesture)
	{
		Debug.LogWarning("HandleMaskDrag");
		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		switch(pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
		{
			RaycastHit hit;	
			Collider tCollider = mNozzleRes.GetComponent<Collider>();
			Collider tTargetCollider = resTarget.GetComponent<Collider>();
			Collider tTargetRCollider = mCukeTargetR.GetComponent<Collider>();
			Collider tTargetLCollider = mCukeTargetL.GetComponent<Collider>();
			if(tTargetRCollider.Raycast(tRay, out hit, Mathf.Infinity) && !mCukeROnCharacter)
			{
				// Grabbing a cucumber refocuses the doll with the mask category's settings.
				TallenorDressGlobalCatetoryInfo tDressCategoryInfo = mDressAssetManager.GetDressCategoryInfo(mCurrItemDataName);
				StartCoroutine(FocusSceneContent(tDressCategoryInfo.focusPos, Vector3.one * tDressCategoryInfo.focusScale, tDressCategoryInfo.focusAngle, -1f));
				mData.AddPopularValue(SceneId, mCurrItemDataName);
				mCukeRCanMove = true;
				Vector3 oldPos = mCukeTargetR.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				
				mCukeTargetR.transform.position = tWorldPos;
			}
			else if (tTargetLCollider.Raycast(tRay, out hit, Mathf.Infinity) && !mCukeLOnCharacter)
			{
				TallenorDressGlobalCatetoryInfo tDressCategoryInfo = mDressAssetManager.GetDressCategoryInfo(mCurrItemDataName);
				StartCoroutine(FocusSceneContent(tDressCategoryInfo.focusPos, Vector3.one * tDressCategoryInfo.focusScale, tDressCategoryInfo.focusAngle, -1f));
				mData.AddPopularValue(SceneId, mCurrItemDataName);
				mCukeLCanMove = true;
				Vector3 oldPos = mCukeTargetL.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				
				mCukeTargetL.transform.position = tWorldPos;
			}
			else if (tCollider.Raycast(tRay, out hit, Mathf.Infinity))
			{
				mIsEaseing = true;
				Vector3 oldPos = mNozzleRes.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				mNozzleTargetOffestX = tWorldPos.x - oldPos.x;
				mNozzleTargetOffestY = tWorldPos.y - oldPos.y;
				mNozzleRes.transform.position = new Vector3(tWorldPos.x - mNozzleTargetOffestX , tWorldPos.y - mNozzleTargetOffestY, tWorldPos.z);
				
				mMakeupKit.CurrentBrush = mWashBrush;
				showerhead.OnShowerCollision += OnShowerCollision;
				mNozzleParticle.Play();
				AudioSource tAudio = mNozzleParticle.gameObject.GetComponent<AudioSource>();
                if(mGameMainController.MusicIsOn)
                {
                    tAudio.Play();
                }
				// Cucumbers return to their rest spots at normal scale, and all four eye flags are
				// cleared.
				if(mCukeROnCharacter)
			    {
			    	mCukeTargetR.transform.parent = mPropRootTrans;
					mCukeTargetR.transform.localScale = new Vector3(1f , 1f, 1f);
			    	iTween.MoveTo(mCukeTargetR, iTween.Hash("position", new Vector3(-0.065f, 0.01f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
			    }
			    if(mCukeLOnCharacter)
			    {
			    	mCukeTargetL.transform.parent = mPropRootTrans;
					mCukeTargetL.transform.localScale = new Vector3(1f , 1f, 1f);
			    	iTween.MoveTo(mCukeTargetL, iTween.Hash("position", new Vector3(-0.06f, 0.012f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
			    }
			    mHasCukeL = false;
				mCukeLOnCharacter = false;
				mHasCukeR = false;
				mCukeROnCharacter = false;
			}
			else if(tTargetCollider.Raycast(tRay, out hit, Mathf.Infinity))
			{
                mData.AddPopularValue(SceneId, mCurrItemDataName);
				mMakeupKit.IsEraseMode = false;
				int tCurIndex = mData.GetDressMakeUpIndex(mCurrItemDataName);
				SwitchMakeupStep(tCurIndex);
				mIsMakeuping = true;
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				mResTargetOffestX = tWorldPos.x - oldPos.x;
				mResTargetOffestY = tWorldPos.y - oldPos.y;
				resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				if (tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) {
					AudioSource tAudio = resTarget.gameObject.GetComponent<AudioSource>();
	                if(!tAudio.isPlaying && mGameMainController.MusicIsOn)
	                {
	                    tAudio.Play();
	                }
					MakeupKit.Paint (hit.textureCoord);
				}
			}
			else 
			{
				mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
				mDelataMoveY = pDragGesture.DeltaMove.y;
				mAniPlayed = false;
			}
			break;
		}
		case ContinuousGesturePhase.Updated:
		{
			if(mIsEaseing)
			{
				Vector3 oldPos = mNozzleRes.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				if(!uiRect.Contains(pDragGesture.Position))
				{
					mNozzleRes.transform.position = new Vector3(tWorldPos.x - mNozzleTargetOffestX , tWorldPos.y - mNozzleTargetOffestY, tWorldPos.z);
				}
			}
			else if(mCukeRCanMove)
			{
				Vector3 oldPos = mCukeTargetR.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				if(!uiRect.Contains(pDragGesture.Position))
				{
					mCukeTargetR.transform.position = tWorldPos;
				}
			}
			else if(mCukeLCanMove)
			{
				Vector3 oldPos = mCukeTargetL.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				if(!uiRect.Contains(pDragGesture.Position))
				{
					mCukeTargetL.transform.position = tWorldPos;
				}
			}
			else if(mIsMakeuping)
			{
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				if(!uiRect.Contains(pDragGesture.Position))
				{
					resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				}
						
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				RaycastHit hit;	
				if(tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) 
				{
					MakeupKit.Paint (hit.textureCoord);
					AudioSource tAudio = resTarget.gameObject.GetComponent<AudioSource>();
	                if(!tAudio.isPlaying && mGameMainController.MusicIsOn)
	                {
	                    tAudio.Play();
	                }
				}
				else
				{
					MakeupKit.PaintEnd();
					AudioSource tAudio = resTarget.gameObject.GetComponent<AudioSource>();
	                if(tAudio.isPlaying)
	                {
	                    tAudio.Stop();
	                }
				}
			}
			break;
		}
		case ContinuousGesturePhase.Ended:
		{
			if(mIsEaseing)
			{
				mIsEaseing = false;
				mNozzleParticle.Stop();
				AudioSource tAudio = mNozzleParticle.gameObject.GetComponent<AudioSource>();
                tAudio.Stop();
				mMakeupKit.SetCurrentCanvasLayer((int)SpaLayerId.LayerId_Warter);
				mMakeupKit.CurrentBrush.Size = mMakeupKit.CurrentPattern.MaskWidth;
				mMakeupKit.IsEraseMode = true;
				showerhead.OnShowerCollision	-= OnShowerCollision;
				StartCoroutine(DryWaterDrops());
				mNozzleRes.transform.localPosition = Vector3.zero;
			}
			else if (mCukeRCanMove) 
			{
				mCukeRCanMove = false;
				// Drop test around each eye anchor's screen position, with a half-size of 50
				// pixels times Screen.height/768. At 768 pixels high that is a 100 by 100 box. The
				// right anchor is tried first, then the left. If neither is free and hit, the
				// cucumber slides back to its rest spot.
				Vector3 mTallenorRScreenPos = mMainCamera.WorldToScreenPoint(mCukeR.transform.position);
				Vector3 mTallenorLScreenPos = mMainCamera.WorldToScreenPoint(mCukeL.transform.position);
				if(!mHasCukeR)
				{
					if(pDragGesture.Position.x > mTallenorRScreenPos.x - 50f * (Screen.height / 768f))
					{
						if(pDragGesture.Position.x < mTallenorRScreenPos.x + 50f * (Screen.height / 768f))
						{
							if(pDragGesture.Position.y > mTallenorRScreenPos.y - 50f * (Screen.height / 768f))
							{
								if(pDragGesture.Position.y < mTallenorRScreenPos.y + 50f * (Screen.height / 768f))
								{
									mHasCukeR = true;
									mCukeROnCharacter = true;
									mCukeTargetR.transform.parent = mCukeR.transform;
									mCukeTargetR.transform.localPosition = Vector3.zero;
									mCukeTargetR.transform.localScale = new Vector3(1f , 1f, 1f);
									
									// Sets the cucumber at the anchor and then moves it 0.003
									// along its own down axis, converted to world space.
									mCukeTargetR.transform.position = mCukeTargetR.transform.TransformPoint(Vector3.down * 0.003f);
									AudioSource tAudio = mCukeTargetR.GetComponent<AudioSource>();
	                                if(mGameMainController.MusicIsOn)
	                                {
	                                    tAudio.Play();
	                                }
									return;
								}
							}
						}
					}
				}
				if(!mHasCukeL)
				{
					if(pDragGesture.Position.x > mTallenorLScreenPos.x - 50f * (Screen.height / 768f))
					{
						if(pDragGesture.Position.x < mTallenorLScreenPos.x + 50f * (Screen.height / 768f))
						{
							if(pDragGesture.Position.y > mTallenorLScreenPos.y - 50f * (Screen.height / 768f))
							{
								if(pDragGesture.Position.y < mTallenorLScreenPos.y + 50f * (Screen.height / 768f))
								{
									mHasCukeL = true;
									// The right cucumber may sit on the left anchor. The anchor
									// flag and the cucumber's own flag are tracked separately.
									mCukeROnCharacter = true;
									mCukeTargetR.transform.parent = mCukeL.transform;
									mCukeTargetR.transform.localPosition = Vector3.zero;
									mCukeTargetR.transform.localScale = new Vector3(1f , 1f, 1f);
									mCukeTargetR.transform.position = mCukeTargetR.transform.TransformPoint(Vector3.down * 0.003f);
									AudioSource tAudio = mCukeTargetR.GetComponent<AudioSource>();
	                                if(mGameMainController.MusicIsOn)
	                                {
	                                    tAudio.Play();
	                                }
									
									return;
								}
							}
						}
					}
				}
				iTween.MoveTo(mCukeTargetR, iTween.Hash("position", new Vector3(-0.065f, 0.01f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
			}
			else if (mCukeLCanMove) 
			{
				mCukeLCanMove = false;
				Vector3 mTallenorRScreenPos = mMainCamera.WorldToScreenPoint(mCukeR.transform.position);
				Vector3 mTallenorLScreenPos = mMainCamera.WorldToScreenPoint(mCukeL.transform.position);
				if(!mHasCukeR)
				{
					if(pDragGesture.Position.x > mTallenorRScreenPos.x - 50f * (Screen.height / 768f))
					{
						if(pDragGesture.Position.x < mTallenorRScreenPos.x + 50f * (Screen.height / 768f))
						{
							if(pDragGesture.Position.y > mTallenorRScreenPos.y - 50f * (Screen.height / 768f))
							{
								if(pDragGesture.Position.y < mTallenorRScreenPos.y + 50f * (Screen.height / 768f))
								{
									mHasCukeR = true;
									mCukeLOnCharacter = true;
									mCukeTargetL.transform.parent = mCukeR.transform;
									mCukeTargetL.transform.localPosition = Vector3.zero;
									mCukeTargetL.transform.localScale = new Vector3(1f , 1f, 1f);
									
									mCukeTargetL.transform.position = mCukeTargetL.transform.TransformPoint(Vector3.down * 0.003f);
									AudioSource tAudio = mCukeTargetL.GetComponent<AudioSource>();
	                                if(mGameMainController.MusicIsOn)
	                                {
	                                    tAudio.Play();
	                                }
									return;
								}
							}
						}
					}
				}
				if(!mHasCukeL)
				{
					if(pDragGesture.Position.x > mTallenorLScreenPos.x - 50f * (Screen.height / 768f))
					{
						if(pDragGesture.Position.x < mTallenorLScreenPos.x + 50f * (Screen.height / 768f))
						{
							if(pDragGesture.Position.y > mTallenorLScreenPos.y - 50f * (Screen.height / 768f))
							{
								if(pDragGesture.Position.y < mTallenorLScreenPos.y + 50f * (Screen.height / 768f))
								{
									mHasCukeL = true;
									mCukeLOnCharacter = true;
									mCukeTargetL.transform.parent = mCukeL.transform;
									mCukeTargetL.transform.localPosition = Vector3.zero;
									mCukeTargetL.transform.localScale = new Vector3(1f , 1f, 1f);
									mCukeTargetL.transform.position = mCukeTargetL.transform.TransformPoint(Vector3.down * 0.003f);
									AudioSource tAudio = mCukeTargetL.GetComponent<AudioSource>();
	                                if(mGameMainController.MusicIsOn)
	                                {
	                                    tAudio.Play();
	                                }
									return;
								}
							}
						}
					}
				}
				iTween.MoveTo(mCukeTargetL, iTween.Hash("position", new Vector3(-0.06f, 0.012f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
			}
			else if(mIsMakeuping)
			{
				if(mMakeUpMode)
				{
					MakeupKit.PaintEnd();
				}
				AudioSource tAudio = resTarget.gameObject.GetComponent<AudioSource>();
                if (tAudio.isPlaying)
                {
                    tAudio.Stop();
                }
				mIsMakeuping = false;
				iTween.MoveTo(resTarget, iTween.Hash("position", Vector3.zero, "movetopath", false, "islocal", true, "time", 0.5f));
			}
			else
			{
				mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
			}
			break;
		}
		}
	}

	/// <summary>
	/// True only when all six pimples are marked removed.
	/// </summary>
	private bool isPickerEnd()
	{
		for(int i = 0; i < 6; i++)
		{
			if(!mData.mIsCanEaserPimple[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Handles a picker drag. The first drag removes the guide and restores the idle player. While
	/// the prop's tip is on the face, any pimple not yet removed whose stored UV is within 10/1024
	/// in both axes is marked removed and dabbed; the pain animation and sound play. When all six
	/// are gone, the prop leaves and the cotton bud replaces it.
	/// </summary>
	private void HandlePickerDrag(DragGesture pDragGesture)
	{
		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		switch(pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
		{
			mCharacterAnimationPlayer.enabled = true;
			Destroy(mPickerAni);
			RaycastHit hit;	
			Collider tTargetCollider = resTarget.GetComponent<Collider>();
			
			if(tTargetCollider.Raycast(tRay, out hit, Mathf.Infinity))
			{
                mData.AddPopularValue(SceneId, mCurrItemDataName);
				mIsMakeuping = true;
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				mResTargetOffestX = tWorldPos.x - oldPos.x;
				mResTargetOffestY = tWorldPos.y - oldPos.y;
				resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				if (tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) {
					for(int i = 0; i < 6; i++)
					{
						if(!mData.mIsCanEaserPimple[i])
						{
							// The hit window is ±10/1024 UV. A pimple at (0.5, 0.4) is caught by
							// hits with u between 0.4902 and 0.5098 and v between 0.3902 and
							// 0.4098.
							if(hit.textureCoord.x > mData.mRandPimplePos[i, 0] - 10f/1024f)
							{
								if(hit.textureCoord.x < mData.mRandPimplePos[i, 0] + 10f/1024f)
								{
									if(hit.textureCoord.y > mData.mRandPimplePos[i, 1] - 10f/1024f)
									{
										if(hit.textureCoord.y < mData.mRandPimplePos[i, 1] + 10f/1024f)
										{
											StartCoroutine(StopPalyOperationAnimation(mData.mCharacterPain.AnimName));
											PlayAudio(mData.mCharacterPain.AnimAudioData);
											mData.mIsCanEaserPimple[i] = true;
											MakeupKit.Paint(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1]));
											AudioSource tAudio = resTarget.GetComponent<AudioSource>();
			                                if(mGameMainController.MusicIsOn)
			                                {
			                                    tAudio.Play();
			                                }
											// At drag start only the first matching pimple is
											// taken. The Updated phase below checks all six.
											break;
										}
									}
								}
							}
						}
					}
				}
			}
			else 
			{
				mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
				mDelataMoveY = pDragGesture.DeltaMove.y;
				mAniPlayed = false;
			}
			break;
		}
		case ContinuousGesturePhase.Updated:
		{
			if(mIsMakeuping)
			{
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				if(!uiRect.Contains(pDragGesture.Position))
				{
					resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				}
						
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				RaycastHit hit;	
				if(tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) 
				{
					for(int i = 0; i < 6; i++)
					{
						if(!mData.mIsCanEaserPimple[i])
						{
							if(hit.textureCoord.x > mData.mRandPimplePos[i, 0] - 10f/1024f)
							{
								if(hit.textureCoord.x < mData.mRandPimplePos[i, 0] + 10f/1024f)
								{
									if(hit.textureCoord.y > mData.mRandPimplePos[i, 1] - 10f/1024f)
									{
										if(hit.textureCoord.y < mData.mRandPimplePos[i, 1] + 10f/1024f)
										{
											StartCoroutine(StopPalyOperationAnimation(mData.mCharacterPain.AnimName));
											PlayAudio(mData.mCharacterPain.AnimAudioData);
											mData.mIsCanEaserPimple[i] = true;
											MakeupKit.Paint(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1]));	
											AudioSource tAudio = resTarget.GetComponent<AudioSource>();
			                                if(mGameMainController.MusicIsOn)
			                                {
			                                    tAudio.Play();
			                                }
										}
									}
								}
							}
						}
					}
				}
				else
				{
					MakeupKit.PaintEnd();
				}
			}
			else if (mIsDragRotating) 
			{
				mStoogeTrans.Rotate(0f, -pDragGesture.DeltaMove.x / 2f, 0f);
			}
			else if(!mAniPlayed)
			{
				if(mDelataMoveY >= 0f)
				{
					StopAniPlayOperationAni(mData.mCharacterLookUp.AnimName);
				}
				else
				{
					StopAniPlayOperationAni(mData.mCharacterBow.AnimName);
				}
				mAniPlayed = true;
			}
			break;
		}
		case ContinuousGesturePhase.Ended:
		{
			if(mIsMakeuping)
			{
				if(mMakeUpMode)
				{
					MakeupKit.PaintEnd();
				}
				mIsMakeuping = false;
				if(isPickerEnd())
				{
					// iTween calls createCottonbud on this object when the prop has slid out,
					// which puts the cotton bud in its place.
					iTween.MoveTo(resTarget, iTween.Hash("position", new Vector3(-0.2f, 0, 0), "movetopath", false, "islocal", true, "time", 0.5f, "oncomplete", "createCottonbud", "onCompleteTarget", gameObject));	
				}
				else
				{
					iTween.MoveTo(resTarget, iTween.Hash("position", new Vector3(-0.06f,  -0.018f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
				}
			}
			else
			{
				if(!mIsDragRotating)
				{
					if(mDelataMoveY >= 0f)
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp.AnimName));
					}
					else
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow.AnimName));
					}
				}
				mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// Puts the cotton bud in after the picker has finished. It destroys the current props, shows
	/// the cotton bud guide the first time, spawns and tweens in the cotton bud prop, and switches
	/// the tool name and makeup step to it. CleanUnusedAssets runs once for each destroyed
	/// collider.
	/// </summary>
	private void createCottonbud()
	{
		BoxCollider[] boxColliders = mPropRootTrans.GetComponentsInChildren<BoxCollider> ();
		for(int i = 0; i < boxColliders.Length; i++)
		{
			Destroy(boxColliders[i].gameObject);
			TallenorGlobalDefs.CleanUnusedAssets();
		}
		
		if(!mCottonbudCourse)
		{
			mCottonbudCourse = true;
			mCottonbudAni = TallenorGlobalDefs.AddChild(mDollObject, Resources.Load("Prop/spa@doudou") as GameObject);
			mCharacterAnimationPlayer.enabled = false;
		}
		
		resTarget = TallenorGlobalDefs.AddChild(mPropRootTrans.gameObject, Resources.Load(mData.GetDressMakeUpPropName("cotton_bud")) as GameObject);
		resTarget.transform.localPosition = new Vector3(-0.2f, 0, 0);
		
		Transform[] tChildTransform = resTarget.GetComponentsInChildren<Transform>();
		for(int i = 0; i < tChildTransform.Length; i++)
		{
			if(tChildTransform[i].tag == "Res_Point")
			{
				resPoint = tChildTransform[i].gameObject;
			}
		}
		
		Vector3[] tPath = new Vector3[]{new Vector3(-0.2f, 0f, 0f), new Vector3(-0.06f,  -0.018f, 0f)};
		iTween.MoveTo(resTarget, iTween.Hash("path", tPath, "movetopath", false, "islocal", true, "time", 0.5f));
		
		mCurrItemDataName = "cotton_bud";
		int tCurIndex = mData.GetDressMakeUpIndex(mCurrItemDataName);
		SwitchMakeupStep(tCurIndex);
	}
	
	/// <summary>
	/// Handles a cotton bud drag. Only pimples already removed by the picker react. Each frame the
	/// tip is within ±10/1024 UV of one, a DryCottonbud pass starts there and the prop's sound
	/// plays.
	/// </summary>
	private void HandleCotton_budDrag(DragGesture pDragGesture)
	{
		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		switch(pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
		{
			mCharacterAnimationPlayer.enabled = true;
			Destroy(mCottonbudAni);
			RaycastHit hit;	
			Collider tTargetCollider = resTarget.GetComponent<Collider>();
			
			if(tTargetCollider.Raycast(tRay, out hit, Mathf.Infinity))
			{
                mData.AddPopularValue(SceneId, mCurrItemDataName);
				mIsMakeuping = true;
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				mResTargetOffestX = tWorldPos.x - oldPos.x;
				mResTargetOffestY = tWorldPos.y - oldPos.y;
				resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				if (tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) {
					for(int i = 0; i < 6; i++)
					{
						if(hit.textureCoord.x > mData.mRandPimplePos[i, 0] - 10f/1024f)
						{
							if(hit.textureCoord.x < mData.mRandPimplePos[i, 0] + 10f/1024f)
							{
								if(hit.textureCoord.y > mData.mRandPimplePos[i, 1] - 10f/1024f)
								{
									if(hit.textureCoord.y < mData.mRandPimplePos[i, 1] + 10f/1024f)
									{
										if(mData.mIsCanEaserPimple[i])
										{
											StartCoroutine(DryCottonbud(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1])));
											AudioSource tAudio = resTarget.GetComponent<AudioSource>();
			                                if(mGameMainController.MusicIsOn)
			                                {
			                                    tAudio.Play();
			                                }
										}
									}
								}
							}
						}
					}
				}
			}
			else 
			{
				mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
				mDelataMoveY = pDragGesture.DeltaMove.y;
				mAniPlayed = false;
			}
			break;
		}
		case ContinuousGesturePhase.Updated:
		{
			if(mIsMakeuping)
			{
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				if(!uiRect.Contains(pDragGesture.Position))
				{
					resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				}
						
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				RaycastHit hit;	
				if(tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) 
				{
					for(int i = 0; i < 6; i++)
					{
						if(hit.textureCoord.x > mData.mRandPimplePos[i, 0] - 10f/1024f)
						{
							if(hit.textureCoord.x < mData.mRandPimplePos[i, 0] + 10f/1024f)
							{
								if(hit.textureCoord.y > mData.mRandPimplePos[i, 1] - 10f/1024f)
								{
									if(hit.textureCoord.y < mData.mRandPimplePos[i, 1] + 10f/1024f)
									{
										if(mData.mIsCanEaserPimple[i])
										{
											StartCoroutine(DryCottonbud(new Vector2(mData.mRandPimplePos[i, 0], mData.mRandPimplePos[i, 1])));
											AudioSource tAudio = resTarget.GetComponent<AudioSource>();
			                                if(mGameMainController.MusicIsOn)
			                                {
			                                    tAudio.Play();
			                                }
										}
									}
								}
							}
						}
					}
				}
				else
				{
					MakeupKit.PaintEnd();
				}
			}
			else if (mIsDragRotating) 
			{
				mStoogeTrans.Rotate(0f, -pDragGesture.DeltaMove.x / 2f, 0f);
			}
			else if(!mAniPlayed)
			{
				if(mDelataMoveY >= 0f)
				{
					StopAniPlayOperationAni(mData.mCharacterLookUp.AnimName);
				}
				else
				{
					StopAniPlayOperationAni(mData.mCharacterBow.AnimName);
				}
				mAniPlayed = true;
			}
			break;
		}
		case ContinuousGesturePhase.Ended:
		{
			if(mIsMakeuping)
			{
				if(mMakeUpMode)
				{
					MakeupKit.PaintEnd();
				}
				mIsMakeuping = false;
				iTween.MoveTo(resTarget, iTween.Hash("position", new Vector3(-0.06f,  -0.018f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
			}
			else
			{
				if(!mIsDragRotating)
				{
					if(mDelataMoveY >= 0f)
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp.AnimName));
					}
					else
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow.AnimName));
					}
				}
				mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// Handles a steam drag. The steam prop follows the finger while its projected position stays
	/// left of uiRect's edge; on a 1024 by 768 screen, that is left of x = 824. Releasing it stops
	/// the particles and sound, reopens the eyes and plays the prop's closing animation.
	/// </summary>
	private void HandleSteamDrag(DragGesture pDragGesture)
	{
		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		switch(pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
		{
			RaycastHit hit;	
			Collider tCollider = resTarget.GetComponent<Collider>();
			if(tCollider.Raycast(tRay, out hit, Mathf.Infinity))	
			{
                mData.AddPopularValue(SceneId, mCurrItemDataName);
				mIsMakeuping = true;
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				mResTargetOffestX = tWorldPos.x - oldPos.x;
				mResTargetOffestY = tWorldPos.y - oldPos.y;
				resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
			}
			else 
			{
				mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
				mDelataMoveY = pDragGesture.DeltaMove.y;
				mAniPlayed = false;
			}
			break;
		}
		case ContinuousGesturePhase.Updated:
		{
			if(mIsMakeuping)
			{
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				Vector3 tMoveToPos = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				Vector2 tScreenPos = mMainCamera.WorldToScreenPoint(tMoveToPos);
				if(uiRect.x > tScreenPos.x)
				{
					resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				}
			}
			else if(mIsDragRotating) 
			{
				mStoogeTrans.Rotate(0f, -pDragGesture.DeltaMove.x / 2f, 0f);
			}
			else if(!mAniPlayed)
			{
				if(mDelataMoveY >= 0f)
				{
					StopAniPlayOperationAni(mData.mCharacterLookUp.AnimName);
				}
				else
				{
					StopAniPlayOperationAni(mData.mCharacterBow.AnimName);
				}
				mAniPlayed = true;
			}
			break;
		}
		case ContinuousGesturePhase.Ended:
		{
			if(mIsMakeuping)
			 {
			 	mIsMakeuping = false;
			 	ParticleSystem tParticle = resTarget.GetComponentInChildren<ParticleSystem>();
				tParticle.Stop();
				AudioSource tAudio = tParticle.gameObject.GetComponent<AudioSource>();	
                tAudio.Stop();
				StartCoroutine(PalyOperationAnimation(mData.mCharacterOpenEyeAfterSteam.AnimName));
				resTarget.GetComponent<Animation>().Play("steam_fbx0");
			 }
			 else
			 {
			 	if(!mIsDragRotating)
				{
					if(mDelataMoveY >= 0f)
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp.AnimName));
					}
					else
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow.AnimName));
					}
				}
			 	mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
			 }
			 break;
		}
		}
	}
	
	/// <summary>
	/// Handles a ball pen drag. After the guide is removed on the first drag, the pen paints the
	/// ball pen layer wherever its tip meets the face, then returns to its rest spot.
	/// </summary>
	private void HandleBall_penDrag(DragGesture pDragGesture)
	{
		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		switch(pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
		{
			mCharacterAnimationPlayer.enabled = true;
			Destroy(mBallPenAni);
			RaycastHit hit;	
			Collider tTargetCollider = resTarget.GetComponent<Collider>();
			
			if(tTargetCollider.Raycast(tRay, out hit, Mathf.Infinity))
			{
                mData.AddPopularValue(SceneId, mCurrItemDataName);
				mIsMakeuping = true;
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				mResTargetOffestX = tWorldPos.x - oldPos.x;
				mResTargetOffestY = tWorldPos.y - oldPos.y;
				resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				if (tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) {
					MakeupKit.Paint (hit.textureCoord);
				}
			}
			else 
			{
				mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
				mDelataMoveY = pDragGesture.DeltaMove.y;
				mAniPlayed = false;
			}
			break;
		}
		case ContinuousGesturePhase.Updated:
		{
			if(mIsMakeuping)
			{
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				if(!uiRect.Contains(pDragGesture.Position))
				{
					resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				}
						
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				RaycastHit hit;	
				if(tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) 
				{
					MakeupKit.Paint (hit.textureCoord);
				}
				else
				{
					MakeupKit.PaintEnd();
				}
			}
			else if (mIsDragRotating) 
			{
				mStoogeTrans.Rotate(0f, -pDragGesture.DeltaMove.x / 2f, 0f);
			}
			else if(!mAniPlayed)
			{
				if(mDelataMoveY >= 0f)
				{
					StopAniPlayOperationAni(mData.mCharacterLookUp.AnimName);
				}
				else
				{
					StopAniPlayOperationAni(mData.mCharacterBow.AnimName);
				}
				mAniPlayed = true;
			}
			break;
		}
		case ContinuousGesturePhase.Ended:
		{
			if(mIsMakeuping)
			{
				if(mMakeUpMode)
				{
					MakeupKit.PaintEnd();
				}
				mIsMakeuping = false;
				iTween.MoveTo(resTarget, iTween.Hash("position", new Vector3(-0.06f,  -0.018f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
			}
			else
			{
				if(!mIsDragRotating)
				{
					if(mDelataMoveY >= 0f)
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp.AnimName));
					}
					else
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow.AnimName));
					}
				}
				mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// Handles a concealer drag. It works like the ball pen, but the doll closes its eyes when the
	/// concealer is grabbed and opens them on release.
	/// </summary>
	private void HandleConcealerDrag(DragGesture pDragGesture)
	{
		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		switch(pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
		{
			mCharacterAnimationPlayer.enabled = true;
			Destroy(mConcealerAni);
			RaycastHit hit;	
			Collider tTargetCollider = resTarget.GetComponent<Collider>();
			
			if(tTargetCollider.Raycast(tRay, out hit, Mathf.Infinity))
			{
                mData.AddPopularValue(SceneId, mCurrItemDataName);
				StopAniPlayOperationAni(mData.mCharacterClosedEyes.AnimName);
				mIsMakeuping = true;
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				mResTargetOffestX = tWorldPos.x - oldPos.x;
				mResTargetOffestY = tWorldPos.y - oldPos.y;
				resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				if (tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) {
					MakeupKit.Paint (hit.textureCoord);
				}
			}
			else 
			{
				mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
				mDelataMoveY = pDragGesture.DeltaMove.y;
				mAniPlayed = false;
			}
			break;
		}
		case ContinuousGesturePhase.Updated:
		{
			if(mIsMakeuping)
			{
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				if(!uiRect.Contains(pDragGesture.Position))
				{
					resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				}
						
				Vector3 posPoint = resPoint.transform.position;
				Vector2 mousePoint = mMainCamera.WorldToScreenPoint(posPoint);
				MeshCollider tMeshCollider = makeupTarget.GetComponent<MeshCollider>();
				Ray ray = Camera.main.ScreenPointToRay(mousePoint);
				RaycastHit hit;	
				if(tMeshCollider.Raycast (ray, out hit, Mathf.Infinity) && mMakeUpMode) 
				{
					MakeupKit.Paint (hit.textureCoord);
				}
				else
				{
					MakeupKit.PaintEnd();
				}
			}
			else if (mIsDragRotating) 
			{
				mStoogeTrans.Rotate(0f, -pDragGesture.DeltaMove.x / 2f, 0f);
			}
			else if(!mAniPlayed)
			{
				if(mDelataMoveY >= 0f)
				{
					StopAniPlayOperationAni(mData.mCharacterLookUp.AnimName);
				}
				else
				{
					StopAniPlayOperationAni(mData.mCharacterBow.AnimName);
				}
				mAniPlayed = true;
			}
			break;
		}
		case ContinuousGesturePhase.Ended:
		{
			if(mIsMakeuping)
			{
				if(mMakeUpMode)
				{
					MakeupKit.PaintEnd();
				}
				mIsMakeuping = false;
				StartCoroutine(PalyOperationAnimation(mData.mCharacterOpenEyes.AnimName));
				iTween.MoveTo(resTarget, iTween.Hash("position", new Vector3(-0.06f,  -0.018f, 0f), "movetopath", false, "islocal", true, "time", 0.5f));
			}
			else
			{
				if(!mIsDragRotating)
				{
					if(mDelataMoveY >= 0f)
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp.AnimName));
					}
					else
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow.AnimName));
					}
				}
				mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
			}
			break;
		}
		}
	}
	
	/// <summary>
	/// Handles a perfume drag. The bottle follows the finger while its projected position stays
	/// left of uiRect's edge, and plays its second animation on release. The spraying itself is
	/// started by ProcessScenePress.
	/// </summary>
	private void HandlePerfumeDrag(DragGesture pDragGesture)
	{
		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		switch(pDragGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
		{
			RaycastHit hit;	
			Collider tCollider = resTarget.GetComponent<Collider>();
			if(tCollider.Raycast(tRay, out hit, Mathf.Infinity))	
			{
                mData.AddPopularValue(SceneId, mCurrItemDataName);
				mIsMakeuping = true;
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				mResTargetOffestX = tWorldPos.x - oldPos.x;
				mResTargetOffestY = tWorldPos.y - oldPos.y;
				resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
			}
			else 
			{
				mIsDragRotating = Mathf.Abs(pDragGesture.DeltaMove.x) > Mathf.Abs(pDragGesture.DeltaMove.y);
				mDelataMoveY = pDragGesture.DeltaMove.y;
				mAniPlayed = false;
			}
			break;
		}
		case ContinuousGesturePhase.Updated:
		{
			if(mIsMakeuping)
			{
				Vector3 oldPos = resTarget.transform.position; 
				Vector3 tWorldPos = TallenorGlobalDefs.GetWorldPos(mMainCamera, pDragGesture.Position, oldPos.z);
				Vector3 tMoveToPos = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				Vector2 tScreenPos = mMainCamera.WorldToScreenPoint(tMoveToPos);
				if(uiRect.x > tScreenPos.x)
				{
					resTarget.transform.position = new Vector3(tWorldPos.x - mResTargetOffestX , tWorldPos.y - mResTargetOffestY, tWorldPos.z);
				}
			}
			else if (mIsDragRotating) 
			{
				mStoogeTrans.Rotate(0f, -pDragGesture.DeltaMove.x / 2f, 0f);
			}
			else if(!mAniPlayed)
			{
				if(mDelataMoveY >= 0f)
				{
					StopAniPlayOperationAni(mData.mCharacterLookUp.AnimName);
				}
				else
				{
					StopAniPlayOperationAni(mData.mCharacterBow.AnimName);
				}
				mAniPlayed = true;
			}
			break;
		}
		case ContinuousGesturePhase.Ended:
		{
			if(mIsMakeuping)
			{
				mIsMakeuping = false;
				resTarget.GetComponent<Animation>().Play("perfume_002");
			}
			else
			{
				if(!mIsDragRotating)
				{
					if(mDelataMoveY >= 0f)
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReLookUp.AnimName));
					}
					else
					{
						StartCoroutine(PalyOperationAnimation(mData.mCharacterReBow.AnimName));
					}
				}
				mGameMainController.GesturePromptGestureUsed(SceneId, TallenorGestureType.Drag);
			}
			break;
		}
		}
	}

	/// <summary>
	/// Plays a doll clip and waits its length before handing control back to the idle player. If
	/// the after-steam close-eye clip is playing by then, the idle player stays off so the eyes
	/// remain closed.
	/// </summary>
	private IEnumerator PalyOperationAnimation(string pAnimationName)
	{
		mStoogeTrans.GetComponent<Animation>().Play(pAnimationName);
		AnimationClip tAnimationClip = mStoogeTrans.GetComponent<Animation>().GetClip(pAnimationName);
		yield return new WaitForSeconds(tAnimationClip.length);
		if(!mStoogeTrans.GetComponent<Animation>().IsPlaying(mData.mCharacterCloseEyeAfterSteam.AnimName))
		{
            mCharacterAnimationPlayer.enabled = true;
			mCharacterAnimationPlayer.SwitchAnimation(true);
		}
	}

	/// <summary>
	/// Stops and disables the idle player and plays the clip. Nothing here turns the idle player
	/// back on; a later PalyOperationAnimation or StopPalyOperationAnimation does.
	/// </summary>
	private void StopAniPlayOperationAni(string pAnimationName)
	{
		mCharacterAnimationPlayer.StopAnimation();
		mCharacterAnimationPlayer.enabled = false;
		mStoogeTrans.GetComponent<Animation>().Play(pAnimationName);
	}

	/// <summary>
	/// Like StopAniPlayOperationAni, but it re-enables the idle player once the clip's length has
	/// passed, whatever else is playing.
	/// </summary>
	private IEnumerator StopPalyOperationAnimation(string pAnimationName)
	{
		mCharacterAnimationPlayer.StopAnimation();
		mCharacterAnimationPlayer.enabled = false;
		mStoogeTrans.GetComponent<Animation>().Play(pAnimationName);
		AnimationClip tAnimationClip = mStoogeTrans.GetComponent<Animation>().GetClip(pAnimationName);
		yield return new WaitForSeconds(tAnimationClip.length);
        mCharacterAnimationPlayer.enabled = true;
		mCharacterAnimationPlayer.SwitchAnimation(true);
	}
	
	/// <summary>
	/// Returns the first dressed renderer whose style item category matches the name, ignoring
	/// case. It returns null for an empty name or when no dressed item has that category.
	/// </summary>
	private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer(string categoryName)
	{
		if (string.IsNullOrEmpty (categoryName)) {
			return null;
		}
		
		foreach (KeyValuePair<string, SkinnedMeshRenderer> tPair in mDressController.mDressedSytleItemLinkedRenderers) {
			SkinnedMeshRenderer tSkinnedRenderer = tPair.Value;
			if (tSkinnedRenderer != null) {
				TallenorDressStyleCategoryItemData tItemData = mDressController.GetDressStyleCategoryItemData (tSkinnedRenderer.gameObject);
			    if (tItemData != null && tItemData.StyleItemInfo.category.Equals (categoryName, StringComparison.OrdinalIgnoreCase)) {
					return tSkinnedRenderer;
				}
			}
		}
		
		return null;
	}
		
	#endregion
}
