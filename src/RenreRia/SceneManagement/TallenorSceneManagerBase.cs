/*
 * Runs one scene's life on a Unity object. Each Update steps a status machine from waiting,
 * through initialization and an enter transition, into play, then through resume, an exit
 * transition and cleanup, asking a main controller for readiness at each gate and reporting
 * will/did enter and exit to it. Scene parts are tracked as three flag sets (owned, hidden and
 * shown), and the enter and exit phases wait until the transition coroutines have moved every
 * owned part into the shown or hidden set. The controller must be assigned before Start, because
 * Init and every later phase read the camera, roots and gesture recognizers from it. During play,
 * gestures pass a priority check built from a subclass-supplied inferiority map before the virtual
 * hooks receive them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RenreRia.GlobalCommon;

namespace RenreRia.SceneManagement
{
	/// <summary>
	/// Subclasses pick their parts in InitSceneElementTypes and their gestures in
	/// InitSceneGestureTypes and InitSceneGestureMaps. The defaults here own no parts and listen to
	/// no gestures.
	/// </summary>
	public class TallenorSceneManagerBase : MonoBehaviour {
		
#region SceneElementTypes
		/// <summary>
		/// Flags so parts combine with |; e.g. UI|Content is 3. The owned, hidden and shown sets
		/// are compared as whole values, so two sets are equal only when every bit matches.
		/// </summary>
		[Flags]
		protected enum SceneElementType {
			None = 0,
			UI = 1 << 0,		// 需要初始化与显示的UI元素；大多数情况下，UI会在内容初始化之后；
			Content = 1 << 1,	// 需要初始化与显示的内容元素；当前场景实际需要的内容；
			Background = 1 << 2,	// 背景，比如预载的背景种子：通常，背景会在内容初始化之前；
		}
#endregion
		
#region Scene runtime status
		/// <summary>
		/// Set only through the MainController property; Init destroys this component if it is
		/// still null at Start.
		/// </summary>
		protected ITallenorSceneManagerController mMainController = null;

		/// <summary>
		/// Declaration order matters: Clean compares statuses with &gt; and !=, so new values must
		/// keep their place relative to SceneInit and SceneEnd.
		/// </summary>
		protected enum SceneStatus {
			None,
			SceneInit,
			SceneEnter,
			ScenePlay,
			SceneResume,
			SceneExit,
			SceneEnd,		// shown scene is destroyed, other scene is ready to be shown;
		}
		
		/// <summary>
		/// Changed only by Update, PlayStart and PlayEnd; in None, Update waits for the
		/// controller's init readiness.
		/// </summary>
		protected SceneStatus mSceneStatus = SceneStatus.None;
#endregion

		// scene elements;
		protected SceneElementType mOwnedSceneElementTypes = SceneElementType.None;
		/// <summary>
		/// Parts whose hide transition has finished; InitScene fills it with all owned parts so the
		/// enter step can start a show transition for each.
		/// </summary>
		protected SceneElementType mHidedSceneElementTypes = SceneElementType.None;
		/// <summary>
		/// Parts whose show transition has finished; entering completes when this equals the owned
		/// set, exiting when the hidden set does.
		/// </summary>
		protected SceneElementType mShowedSceneElementTypes = SceneElementType.None;

		// scene initialization;
		protected Camera mMainCamera = null;
		/// <summary>
		/// Roots come from the controller; their local position and scale are saved by
		/// RecordInitSceneInfos and put back by ResumeInitSceneInfos.
		/// </summary>
		protected Transform mContentRootTrans = null;
		protected Transform mBackgroundRootTrans = null;
		
		public GameObject uiRootObjectPrefab;
		/// <summary>
		/// Instance of uiRootObjectPrefab made by InitUI under the controller's UI root; CleanUI
		/// destroys it and resets this to null.
		/// </summary>
		protected Transform mUiRootTrans = null;
		
		public GameObject sceneBackgroundObjectPrefab;
		/// <summary>
		/// Computed in Init only when Background is owned, and used by InitBackground to fit the
		/// root to the camera view.
		/// </summary>
		protected float mBackgroundDistance = 0.0f;

		protected Vector3 mContentRootOriginPos = Vector3.zero;
		protected Vector3 mContentRootOriginScale = Vector3.one;
		protected Vector3 mBackgroundRootOriginPos = Vector3.zero;
		protected Vector3 mBackgroundRootOriginScale = Vector3.one;
		
#region scene touch response;
		/// <summary>
		/// Gestures whose recognizers get a handler from PlayStart until PlayEnd; set by
		/// InitSceneGestureTypes.
		/// </summary>
		protected TallenorGestureType mValidGestureTypes = TallenorGestureType.None;
		/// <summary>
		/// Bits of gestures now running; set by ActivateGesture, cleared by DeactivateGesture or
		/// when an overriding gesture cancels them.
		/// </summary>
		private TallenorGestureType mActiveGestureTypes = TallenorGestureType.None;
		/// <summary>
		/// Key is a gesture, value lists the gestures it overrides; a null value is allowed and
		/// skipped.
		/// </summary>
		protected Dictionary<TallenorGestureType, TallenorGestureType[]> mInferiorityGestureMaps = null;
		/// <summary>
		/// Inverse of the inferiority map, built in InitSceneGestures: each overridden gesture maps
		/// to the OR of all gestures that override it.
		/// </summary>
		private Dictionary<TallenorGestureType, TallenorGestureType> mPriorityGestureMaps = null;
#endregion

		/// <summary>
		/// Unity calls Start before the first Update, so the controller must already be set when
		/// the object starts.
		/// </summary>
		private void Start() {
			Init();
		}
		
		/// <summary>
		/// Releases touch handlers and tears down parts that are still set up if the object is
		/// destroyed mid-life.
		/// </summary>
		private void OnDestroy() {
			Clean();
		}

		/// <summary>
		/// Each frame makes at most one step. For example, SceneInit runs InitScene and starts the
		/// show coroutines, and the check that they all finished happens in a later Update.
		/// </summary>
		private void Update() {
			switch (mSceneStatus) {
			case SceneStatus.None:
				if (IsSceneReadyForInitialization) {
					mSceneStatus = SceneStatus.SceneInit;
				}
				break;

			case SceneStatus.SceneInit:
				// initiate the scene;
				InitScene();
				
				// Each part is dropped from the hidden set before its coroutine starts. The
				// default coroutines add it to the shown set before their first yield, so with
				// owned = UI|Content (3), hidden goes 3 to 0 and shown 0 to 3 within this frame.
				mSceneStatus = SceneStatus.SceneEnter;
				mMainController.OnSceneWillEnter(this);
				
				// start transition for all scene elements;
				if (ContainElementCategory(mHidedSceneElementTypes, SceneElementType.Background)) {
					RemoveElementCategory(ref mHidedSceneElementTypes, SceneElementType.Background);
					StartCoroutine(BackgroundTransition(true));
				}
				if (ContainElementCategory(mHidedSceneElementTypes, SceneElementType.Content)) {
					RemoveElementCategory(ref mHidedSceneElementTypes, SceneElementType.Content);
					StartCoroutine(ContentTransition(true));
				}
				if (ContainElementCategory(mHidedSceneElementTypes, SceneElementType.UI)) {
					RemoveElementCategory(ref mHidedSceneElementTypes, SceneElementType.UI);
					StartCoroutine(UITransition(true));
				}
				break;
				
			case SceneStatus.SceneEnter:
				// wait for ready condition, which means scene's transition ends;
				// 	1. main controller is ready;
				// 	2. scene itself is ready;
				if (IsSceneReadyForPlay == false)
					break;
				
				// wait for scene transition;
				if (mShowedSceneElementTypes != mOwnedSceneElementTypes)
					break;

				// PlayStart attaches touch handlers and sets ScenePlay, so the controller hears
				// did-enter only after input is live.
				PlayStart();
				mMainController.OnSceneDidEnter(this);
				break;

			// Stays here until PlayEnd moves the status to SceneResume.
			case SceneStatus.ScenePlay:
				PlayUpdate();
				break;

			// IsSceneResumed is set by PlayEnd itself when the scene is retained, otherwise by the
			// SceneResume coroutine.
			case SceneStatus.SceneResume:
				// wait for end condition;
				if (IsSceneResumed == false)
					break;

				// A retained scene keeps its background and content shown; only the UI is hidden.
				mSceneStatus = SceneStatus.SceneExit;
				mMainController.OnSceneWillExit(this);
				
				// start transition for all scene elements;
				if (IsSceneRetained == false) {
					if (ContainElementCategory(mShowedSceneElementTypes, SceneElementType.Background)) {
						RemoveElementCategory(ref mShowedSceneElementTypes, SceneElementType.Background);
						StartCoroutine(BackgroundTransition(false));
					}
					if (ContainElementCategory(mShowedSceneElementTypes, SceneElementType.Content)) {
						RemoveElementCategory(ref mShowedSceneElementTypes, SceneElementType.Content);
						StartCoroutine(ContentTransition(false));
					}
				}
				if (ContainElementCategory(mShowedSceneElementTypes, SceneElementType.UI)) {
					RemoveElementCategory(ref mShowedSceneElementTypes, SceneElementType.UI);
					StartCoroutine(UITransition(false));
				}
				break;
				
			case SceneStatus.SceneExit:
				// wait for scene transition;
				if (mHidedSceneElementTypes != mOwnedSceneElementTypes)
					break;
				
				// Cleanup needs both finished hide transitions and the controller's exit
				// readiness.
				if (IsSceneReadyForExit == false)
					break;
				
				// destroy everything in the scene;
				CleanScene();

				// SceneEnd has no case in the switch, so Update does nothing more for this object.
				mSceneStatus = SceneStatus.SceneEnd;
				mMainController.OnSceneDidExit(this);
				break;
			}
		}

		// default init, basd on mOwnedSceneElementTypes;
		protected virtual void Init() {
			// init main controller;
			if (mMainController == null) {
				// Every later phase dereferences the controller, so the component removes itself.
				// Destroy(this) removes only this component, not its GameObject.
				Debug.LogError(GetType() + "(" + name + ")->Init: I need a Main Controller!!");
				Destroy(this);
				return;
			}
			
			// Element types come first because the Background check below reads the owned set. The
			// gesture maps must exist before PlayStart registers handlers.
			InitSceneElementTypes();
			InitSceneGestures();
			
			// init other informations;
			if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.Background)) {
				// Done here, before InitScene, so the distance is ready when InitBackground runs.
				InitBackgroundDistance();
			}
		}
		
		protected virtual void Clean() {
			// Handlers are attached only between PlayStart and PlayEnd, which is exactly the
			// ScenePlay status.
			if (mSceneStatus == SceneStatus.ScenePlay) {
				UnregisterTouchEvents();
			}
			// before InitScene nothing of the scene is set up, nor are the roots' defaults recorded;
			if (mSceneStatus > SceneStatus.SceneInit && mSceneStatus != SceneStatus.SceneEnd)
			{
				// Turning retained off makes CleanScene also clean content and background when the
				// object is destroyed.
				IsSceneRetained = false;
				CleanScene();
			}
		}
		
#region public external interactions;
		/// <summary>
		/// Setting a non-null controller caches its camera and its content and background roots; a
		/// null value leaves the cached ones as they were.
		/// </summary>
		public virtual ITallenorSceneManagerController MainController {
			set {
				mMainController = value;
				if (mMainController != null) {
					mMainCamera = mMainController.SceneMainCamera;
					mContentRootTrans = mMainController.SceneContentRootTrans;
					mBackgroundRootTrans = mMainController.SceneBackgroundRootTrans;
				}
			}
		}
#endregion
		
#region scene preparation utilities;
		protected bool ContainElementCategory(SceneElementType pTypes, SceneElementType pSpecialCategory) {
			// A category with several bits needs all of them set. Passing None always returns
			// true, since x & 0 equals 0.
			return ((pTypes & pSpecialCategory) == pSpecialCategory);
		}
		
		protected void RemoveElementCategory(ref SceneElementType pTypes, SceneElementType pSpecialCategory) {
			// Clears only the given bits; e.g. 7 with Content (2) removed becomes 5.
			pTypes &= ~pSpecialCategory;
		}
		
		// different classes may customize these properties;
		protected virtual void InitSceneElementTypes() {
			// Owning nothing makes InitScene log a warning; overrides set the owned parts here,
			// and InitScene resets the hidden and shown sets anyway.
			mOwnedSceneElementTypes = SceneElementType.None;
			mHidedSceneElementTypes = SceneElementType.None;
			mShowedSceneElementTypes = SceneElementType.None;
		}

		protected void InitScene() {
			// Root transforms are recorded before any init changes them, so CleanScene can restore
			// them.
			RecordInitSceneInfos();

			// A retained scene keeps the background and content it already has, so only the UI is
			// rebuilt.
			if (IsSceneRetained == false) {
				if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.Background)) {
					InitBackground();
				}
				
				if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.Content)) {
					InitContent();
				}
			}
			
			if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.UI)) {
				InitUI();
			}

			if (mOwnedSceneElementTypes == SceneElementType.None) {
				Debug.LogWarning(GetType() + "(" + name + ")->InitScene: NOTHING scene elements is initialized!!");
			}

			// Runs after InitUI, so the sound switch finds the new UI children.
			ProcessWhenSceneInited();
			
			// All owned parts start hidden; the enter step in Update moves each one to shown
			// through its transition.
			mShowedSceneElementTypes = SceneElementType.None;
			mHidedSceneElementTypes = mOwnedSceneElementTypes;
		}

		protected virtual void ProcessWhenSceneInited() {
			SwitchSceneSound(mMainController.MusicIsOn);
		}

		/// <summary>
		/// Cleans in the reverse of InitScene's order: UI, then content, then background, then root
		/// transforms. Each Clean method also removes its bit from the owned set.
		/// </summary>
		protected void CleanScene() {
			// delete all scene elements: sequences are careful!
			if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.UI)) {
				CleanUI();
			}
			
			if (IsSceneRetained == false) {
				if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.Content)) {
					CleanContent();
				}
				if (ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.Background)) {
					CleanBackground();
				}
			}

			ResumeInitSceneInfos();
		}
		
		protected virtual void RecordInitSceneInfos() {
			if (mContentRootTrans != null) {
				mContentRootOriginPos = mContentRootTrans.localPosition;
				mContentRootOriginScale = mContentRootTrans.localScale;
			}
			
			if (mBackgroundRootTrans != null) {
				mBackgroundRootOriginPos = mBackgroundRootTrans.localPosition;
				mBackgroundRootOriginScale = mBackgroundRootTrans.localScale;
			}
		}
		
		protected virtual void ResumeInitSceneInfos() {
			if (mContentRootTrans != null) {
				mContentRootTrans.localPosition = mContentRootOriginPos;
				mContentRootTrans.localScale = mContentRootOriginScale;
			}
			
			if (mBackgroundRootTrans != null) {
				mBackgroundRootTrans.localPosition = mBackgroundRootOriginPos;
				mBackgroundRootTrans.localScale = mBackgroundRootOriginScale;
			}
		}
#endregion

#region scene status conditions;
		/// <summary>
		/// The three gates read controller readiness; overrides can add the scene's own conditions.
		/// </summary>
		protected virtual bool IsSceneReadyForInitialization {
			get {return mMainController.IsReadyForSceneInit;}
		}

		protected virtual bool IsSceneReadyForPlay {
			get {return mMainController.IsReadyForScenePlay;}
		}
		
		protected virtual bool IsSceneReadyForExit {
			get {return mMainController.IsReadyForSceneExit;}
		}
		
		/// <summary>
		/// When true, InitScene and CleanScene skip content and background, the exit step hides
		/// only the UI, and PlayEnd counts the scene as resumed at once.
		/// </summary>
		public bool IsSceneRetained { get; set; }
		
		/// <summary>
		/// Read in the SceneResume status to decide when to move on to SceneExit.
		/// </summary>
		public bool IsSceneResumed { get; protected set; }
		
		/// <summary>
		/// The flag is set before the first yield, so StartCoroutine sets it within the same call.
		/// </summary>
		protected virtual IEnumerator SceneResume() {
			IsSceneResumed = true;
			yield return null;
		}
#endregion

#region default actions for scene elements;
		// at most one UI at a time;
		protected virtual void InitUI() {
			// With no prefab, no UI root is made and mUiRootTrans stays null, which
			// SwitchSceneSound and CleanUI both accept.
			if (uiRootObjectPrefab != null && ContainElementCategory(mOwnedSceneElementTypes, SceneElementType.UI))
			{
				GameObject goUiRootPrefabInstance = TallenorGlobalDefs.AddChild(mMainController.SceneUIRootTrans.gameObject, uiRootObjectPrefab);
				if (goUiRootPrefabInstance != null) {
					mUiRootTrans = goUiRootPrefabInstance.transform;
				}
				else {
					Debug.LogWarning(GetType() + "->InitUI: instance ui root failed!");
				}
			}
		}

		protected virtual void CleanUI() {
			if (mUiRootTrans != null) {
				// Unity's Destroy takes effect later in the frame; the field is cleared now so
				// later calls skip the object.
				Destroy(mUiRootTrans.gameObject);
				mUiRootTrans = null;
			}
			RemoveElementCategory(ref mOwnedSceneElementTypes, SceneElementType.UI);
		}
		
		/// <summary>
		/// The default transition is instant: the flag is set while StartCoroutine runs the body up
		/// to its yield. An override must set the same flag when it finishes, or the enter or exit
		/// wait never ends.
		/// </summary>
		protected virtual IEnumerator UITransition(bool pShow) {
			if (pShow) {
				mShowedSceneElementTypes |= SceneElementType.UI;
			}
			else {
				mHidedSceneElementTypes |= SceneElementType.UI;
			}
			
			// simply show it;
			yield return null;
		}
		
		protected virtual void InitContent() {
		}

		protected virtual void CleanContent() {
			RemoveElementCategory(ref mOwnedSceneElementTypes, SceneElementType.Content);
		}

		// use this function to make sure, transition effection happens after content being initialized;
		protected virtual IEnumerator ContentTransition(bool pShow) {
			// Same pattern as UITransition, for the content bit.
			if (pShow) {
				mShowedSceneElementTypes |= SceneElementType.Content;
			}
			else {
				mHidedSceneElementTypes |= SceneElementType.Content;
			}

			// simply show it;
			yield return null;
		}

		// default background for a scene;
		protected virtual void InitBackground() {
			// Fits the background root to the camera view at mBackgroundDistance, then turns on
			// the root's Collider, which must exist on that object.
			TallenorGlobalDefs.AdjustTransformToFillCameraViewArea(mBackgroundRootTrans, mMainCamera, mBackgroundDistance, 0.5f);
			mBackgroundRootTrans.GetComponent<Collider>().enabled = true;
		}

		protected virtual void CleanBackground() {
			if (mBackgroundRootTrans != null) {
				// Only the collider is turned off; the root belongs to the controller and
				// ResumeInitSceneInfos resets its transform afterwards.
				mBackgroundRootTrans.GetComponent<Collider>().enabled = false;
			}
			RemoveElementCategory(ref mOwnedSceneElementTypes, SceneElementType.Background);
		}

		protected virtual IEnumerator BackgroundTransition(bool pShow) {
			if (pShow) {
				mShowedSceneElementTypes |= SceneElementType.Background;
			}
			else {
				mHidedSceneElementTypes |= SceneElementType.Background;
			}
				
			// simply show it;
			yield return null;
		}

		/// <summary>
		/// Takes the world-z distance along the screen-centre ray to the content root and doubles
		/// it. For example, with the camera at z -10 looking along +z and content at z 0: 2 × (0 −
		/// (−10)) / 1 = 20. pixelWidth / 2 is integer division, so odd widths round down.
		/// </summary>
		protected virtual void InitBackgroundDistance() {
			// calculate a closest suitable distance between content and main camera;
			// 	1. ray direction;
			Ray tmpScreenCenterRay = mMainCamera.ScreenPointToRay(new Vector3(mMainCamera.pixelWidth / 2, mMainCamera.pixelHeight / 2, 0.0f));
			// 	2. calculate closest distance in the world z-axis;
			//	3. double it;
			mBackgroundDistance = 2.0f * (mContentRootTrans.position.z - tmpScreenCenterRay.origin.z) / tmpScreenCenterRay.direction.z;
		}

		/// <summary>
		/// Creates a child of the background root from pPrefab, or from sceneBackgroundObjectPrefab
		/// when none is given, then scales it and sets up its UITexture. Returns null if there is
		/// no prefab, instancing fails or the object has no UITexture.
		/// </summary>
		protected UITexture GenerateBackgroundUiTexture(Vector3 pScale, int pDepth = 0, GameObject pPrefab = null, string pTextureResName = null) {
			// start with input prefab;
			GameObject prefab = pPrefab ?? sceneBackgroundObjectPrefab;
			if (prefab == null) {
				return null;
			}
			
			// generate background texture object;
			GameObject goUiTexture = TallenorGlobalDefs.AddChild(mBackgroundRootTrans.gameObject, prefab);
			if (goUiTexture == null) {
				return null;
			}
			goUiTexture.transform.localScale = pScale;
			
			// get ui texture component in the object;
			UITexture uiTexture = goUiTexture.GetComponent<UITexture>();
			if (uiTexture == null) {
				return null;
			}
			
			// process input parameters;
			// 	-1. clear existed texture;
			uiTexture.mainTexture = null;
			// 	0. depth;
			uiTexture.depth = pDepth;
			// 	1. size: meaningless, but base ui texture scale;
			uiTexture.width = 2;
			// With a 2×2 widget, the final size comes from pScale.
			uiTexture.height = 2;
			
			// 	2. texture, uv
			if (!string.IsNullOrEmpty(pTextureResName)) {
				// Loaded only for a non-empty name; if loading fails, the texture stays cleared
				// and the object is still returned.
				Texture resTex = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture>(pTextureResName);
				if (resTex != null) {
					uiTexture.mainTexture = resTex;
					TallenorGlobalDefs.NormalizeUITextureUVRect(uiTexture, false);
				}
			}
			
			return uiTexture;
		}
#endregion

#region play life circle;
		// default update logic, depends on scene status;
		protected virtual void PlayStart() {
			// Handlers go on before the status change; Clean unregisters only in ScenePlay, so the
			// two stay matched.
			RegisterTouchEvents();
			mSceneStatus = SceneStatus.ScenePlay;
		}
		
		protected virtual void PlayUpdate() {
		}
		
		/// <summary>
		/// Leaves play: handlers come off and the status moves to SceneResume, where Update waits
		/// for IsSceneResumed.
		/// </summary>
		protected virtual void PlayEnd() {
			UnregisterTouchEvents();

			mSceneStatus = SceneStatus.SceneResume;
			
			// resume event;
			IsSceneResumed = IsSceneRetained;
			// A retained scene counts as resumed at once; otherwise the SceneResume coroutine sets
			// the flag, after whatever an override does first.
			if (IsSceneResumed == false) {
				// default resume logic;
				StartCoroutine(SceneResume());
			}
		}
#endregion

#region scene touches;
		// all gestures needing to respond; used to register/remove listeners;
		protected virtual void InitSceneGestureTypes() {mValidGestureTypes = TallenorGestureType.None;}
		
		// all inferiorities each gesture contains; used to inform the one with highest priority level;
		protected virtual void InitSceneGestureMaps() {mInferiorityGestureMaps = new Dictionary<TallenorGestureType, TallenorGestureType[]>();}
		
		// init;
		private void InitSceneGestures() {
			// 1. find all gestures this class wants to respond;
			InitSceneGestureTypes();
			
			// 2. init the mapping for all inferiorities according to the priority rule;
			InitSceneGestureMaps();
			
			// 3. construct the mapping for priorities according to the inferiority mapping;
			mPriorityGestureMaps = new Dictionary<TallenorGestureType, TallenorGestureType>();
			// Inverts the map. For example, {Pinch: [Drag, Tap], Drag: [Tap]} gives {Drag: Pinch,
			// Tap: Pinch|Drag}.
			foreach (KeyValuePair<TallenorGestureType, TallenorGestureType[]> eachMapItem in mInferiorityGestureMaps) {
				TallenorGestureType priorityGesture = eachMapItem.Key;
				TallenorGestureType[] inferiorityGestures = eachMapItem.Value;
				if (inferiorityGestures == null) {
					continue;
				}
				
				foreach (TallenorGestureType eachInferiorityGesture in inferiorityGestures) {
					// A new key is added as None and then OR-assigned, so a gesture listed under
					// several keys collects all of them.
					TallenorGestureType priorityGestureMaps = TallenorGestureType.None;
					if (mPriorityGestureMaps.ContainsKey(eachInferiorityGesture)) {
						priorityGestureMaps = mPriorityGestureMaps[eachInferiorityGesture];
					}
					else {
						mPriorityGestureMaps.Add(eachInferiorityGesture, priorityGestureMaps);
					}
					mPriorityGestureMaps[eachInferiorityGesture] |= priorityGesture;
				}
			}
		}
		
		// called only when gesture judgments result in an activated type;
		private bool ActivateGesture(TallenorGestureType pGestureType) {
			// also make sure it does not conflict with current gesture state(priority in -mActiveGestures is higher);
			if (HasActivedPriorityGestures(pGestureType)) {
				// Refused when any gesture that overrides it is active. With Tap mapped to
				// Pinch|Drag and Drag active, a tap returns false.
				return false;
			}
			// Set before cancelling, so the new gesture is active while its inferiors are cleared.
			mActiveGestureTypes |= pGestureType;

			// also cancel lower priority gestures;
			CancelMappedInferiorityGestures(pGestureType);
			
			return true;
		}
		
		// the only way to reset the gesture state;
		private void DeactivateGesture(TallenorGestureType pGestureType) {mActiveGestureTypes &= ~pGestureType;}
		
		// for subclasses;
		protected bool IsGestureActive(TallenorGestureType pGestureType) {return ((mActiveGestureTypes & pGestureType) == pGestureType);}

		// for gesture judgment among its siblings;
		private bool HasActivedPriorityGestures(TallenorGestureType pGestureType) {
			// A gesture that no one overrides is never blocked.
			if (! mPriorityGestureMaps.ContainsKey(pGestureType)) {
				return false;
			}
			

			TallenorGestureType priorityGestures = mPriorityGestureMaps[pGestureType];
			return ((priorityGestures & mActiveGestureTypes) != TallenorGestureType.None);
		}
		
		// for activating a new gesture;
		private void CancelMappedInferiorityGestures(TallenorGestureType pGestureType) {
			// Gestures with no entry or a null list cancel nothing.
			if (! mInferiorityGestureMaps.ContainsKey(pGestureType)) {
				return;
			}
			
			TallenorGestureType[] inferiorities = mInferiorityGestureMaps[pGestureType];
			if (inferiorities == null) {
				return;
			}
			foreach (TallenorGestureType eachInferiority in inferiorities) {
				// Only fully active inferiors are cleared, each before recursing. The walk goes
				// down the chain (Pinch cancels Drag, then Drag's own inferiors), and a cycle
				// stops once its bits are off.
				if ((mActiveGestureTypes & eachInferiority) == eachInferiority) {
					mActiveGestureTypes &= ~eachInferiority;
					CancelMappedInferiorityGestures(eachInferiority);
				}
			}
		}
		
		/// <summary>
		/// Attaches one handler per valid gesture bit. UnregisterTouchEvents mirrors this bit for
		/// bit, so mValidGestureTypes must stay the same between the two calls for every handler to
		/// be removed.
		/// </summary>
		private void RegisterTouchEvents() {
			// single tap;
			if ((mValidGestureTypes & TallenorGestureType.Tap) == TallenorGestureType.Tap) {
				mMainController.GestureTapRecognizer.OnGesture += OnSceneTap;
			}
			
			// drag;
			if ((mValidGestureTypes & TallenorGestureType.Drag) == TallenorGestureType.Drag) {
				mMainController.GestureDragRecognizer.OnGesture += OnSceneDrag;
			}
			
			// pinch;
			if ((mValidGestureTypes & TallenorGestureType.Pinch) == TallenorGestureType.Pinch) {
				mMainController.GesturePinchRecognizer.OnGesture += OnScenePinch;
			}
			
			// swipe;
			if ((mValidGestureTypes & TallenorGestureType.Swipe) == TallenorGestureType.Swipe) {
				mMainController.GestureSwipeRecognizer.OnGesture += OnSceneSwipe;
			}
			
			// two finger drag;
			if ((mValidGestureTypes & TallenorGestureType.TwoFingerDrag) == TallenorGestureType.TwoFingerDrag) {
				mMainController.GestureTwoFingerDragRecognizer.OnGesture += OnSceneTwoFingerDrag;
			}

			// press/touch/down;
			if ((mValidGestureTypes & TallenorGestureType.Down) == TallenorGestureType.Down) {
				mMainController.GestureFingerDownRecognizer.OnFingerDown += OnScenePress;
			}
		}
		
		private void UnregisterTouchEvents() {
			// single tap;
			if ((mValidGestureTypes & TallenorGestureType.Tap) == TallenorGestureType.Tap) {
				mMainController.GestureTapRecognizer.OnGesture -= OnSceneTap;
			}
			
			// drag;
			if ((mValidGestureTypes & TallenorGestureType.Drag) == TallenorGestureType.Drag) {
				mMainController.GestureDragRecognizer.OnGesture -= OnSceneDrag;
			}
			
			// pinch;
			if ((mValidGestureTypes & TallenorGestureType.Pinch) == TallenorGestureType.Pinch) {
				mMainController.GesturePinchRecognizer.OnGesture -= OnScenePinch;
			}
			
			// swipe;
			if ((mValidGestureTypes & TallenorGestureType.Swipe) == TallenorGestureType.Swipe) {
				mMainController.GestureSwipeRecognizer.OnGesture -= OnSceneSwipe;
			}
			
			// two finger drag;
			if ((mValidGestureTypes & TallenorGestureType.TwoFingerDrag) == TallenorGestureType.TwoFingerDrag) {
				mMainController.GestureTwoFingerDragRecognizer.OnGesture -= OnSceneTwoFingerDrag;
			}

			// press/touch/down;
			if ((mValidGestureTypes & TallenorGestureType.Down) == TallenorGestureType.Down) {
				mMainController.GestureFingerDownRecognizer.OnFingerDown -= OnScenePress;
			}
		}

		/// <summary>
		/// True only when the UI camera's last raycast hit no collider, so touches that land on UI
		/// widgets do not reach the scene.
		/// </summary>
		protected virtual bool AllowSceneTouch { get {return (UICamera.lastHit.collider == null);} }

		// -----------------------------------
		// Process Tap;
		// -----------------------------------
		private void OnSceneTap(TapGesture pTapGesture) {
			if (! AllowSceneTouch) {
				return;
			}

			// see if need to cancel tap gesture accoriding the the gesture state;
			if (! ActivateGesture(TallenorGestureType.Tap)) {
				// A tap is active only during this call, but activating it still cancels any
				// active gestures it overrides.
				return;
			}
			
			// process gestures;
			ProcessSceneTap(pTapGesture);
			
			// deactivate curent gesture;
			DeactivateGesture(TallenorGestureType.Tap);
		}
		
		/// <summary>
		/// A press skips the priority check: it neither activates nor cancels any gesture.
		/// </summary>
		private void OnScenePress(FingerDownEvent pDownEvent) {
			if (! AllowSceneTouch) {
				return;
			}
			
			ProcessScenePress(pDownEvent);
		}
		
		/// <summary>
		/// The AfterBase hook runs first; if it returns false, the BeforeBase hook runs. The second
		/// hook's result has no further effect here.
		/// </summary>
		private void ProcessSceneTap(TapGesture pTapGesture) {
			// step0: default;
			if (ProcessSceneTapAfterBase(pTapGesture)) {
				return;
			}

			// step-: specific;
			if (ProcessSceneTapBeforeBase(pTapGesture)) {
				// default processes;
				return;
			}
		}
		
		/// <summary>
		/// Defaults to false, so the BeforeBase hook runs unless an override returns true.
		/// </summary>
		protected virtual bool ProcessSceneTapAfterBase(TapGesture pTapGesture) {
			return false;
		}
		
		protected virtual bool ProcessSceneTapBeforeBase(TapGesture pTapGesture) {
			return true;
		}
		
		/// <summary>
		/// OnScenePress ignores the return value.
		/// </summary>
		protected virtual bool ProcessScenePress(FingerDownEvent pDownEvent) {
			return false;
		}

		// -----------------------------------
		// Process Drag;
		// -----------------------------------
		private void OnSceneDrag(DragGesture pDragGesture) {
			// Only a drag that starts on screen, off the UI and not blocked is activated. Updated
			// and Ended then act only while it is active, so a refused start, or a cancel by an
			// overriding gesture, drops the rest of that drag.
			switch (pDragGesture.Phase) {
			case ContinuousGesturePhase.Started:
				// gesture start from the invalid zone:;
				if (! new Rect(0, 0, Screen.width, Screen.height).Contains(pDragGesture.Position)) {
					return;
				}
				
				// child controller should permit the touch response first;
				if (! AllowSceneTouch) {
					return;
				}
				
				// see if deactivate previous gesture;
				if (! ActivateGesture(TallenorGestureType.Drag)) {
					return;
				}
					
				ProcessSceneDrag(pDragGesture);
				break;
				
			case ContinuousGesturePhase.Updated:
				// can gesture process;
				if (! IsGestureActive(TallenorGestureType.Drag)) {
					return;
				}
				
				ProcessSceneDrag(pDragGesture);
				break;

			case ContinuousGesturePhase.Ended:
				// can gesture process;
				if (! IsGestureActive(TallenorGestureType.Drag)) {
					return;
				}

				// final process;
				ProcessSceneDrag(pDragGesture);
				// Deactivating after the last call frees the bit for the next drag.
				DeactivateGesture(TallenorGestureType.Drag);
				break;
			}
		}

		/// <summary>
		/// Same two-hook order as ProcessSceneTap.
		/// </summary>
		private void ProcessSceneDrag(DragGesture pDragGesture) {
			// step0: default;
			if (ProcessSceneDragAfterBase(pDragGesture)) {
				return;
			}

			// step-: specific;
			if (ProcessSceneDragBeforeBase(pDragGesture)) {
				// default processes;
				return;
			}
		}
		
		protected virtual bool ProcessSceneDragAfterBase(DragGesture pDragGesture) {
			return false;
		}
		
		protected virtual bool ProcessSceneDragBeforeBase(DragGesture pDragGesture) {
			return true;
		}
		
		// -----------------------------------
		// Process Two Finger Drag;
		// -----------------------------------
		private void OnSceneTwoFingerDrag(DragGesture pDragGesture)
		{
			// Same gating as OnSceneDrag, using the TwoFingerDrag bit.
			switch (pDragGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
				// gesture start from the invalid zone:;
				if (! new Rect(0, 0, Screen.width, Screen.height).Contains(pDragGesture.Position)) {
					return;
				}
				
				// child controller should permit the touch response first;
				if (! AllowSceneTouch) {
					return;
				}
				
				// see if deactivate previous gesture;
				if (! ActivateGesture(TallenorGestureType.TwoFingerDrag)) {
					return;
				}

				ProcessSceneTwoFingerDrag(pDragGesture);
				break;
				
			case ContinuousGesturePhase.Updated:
				// can gesture process;
				if (! IsGestureActive(TallenorGestureType.TwoFingerDrag)) {
					return;
				}
				
				ProcessSceneTwoFingerDrag(pDragGesture);
				break;
				
			case ContinuousGesturePhase.Ended:
				// can gesture process;
				if (! IsGestureActive(TallenorGestureType.TwoFingerDrag)) {
					return;
				}

				ProcessSceneTwoFingerDrag(pDragGesture);
				DeactivateGesture(TallenorGestureType.TwoFingerDrag);
				break;
			}
		}
		
		/// <summary>
		/// Same two-hook order as ProcessSceneTap.
		/// </summary>
		private void ProcessSceneTwoFingerDrag(DragGesture pDragGesture) {
			// step0: default;
			if (ProcessSceneTwoFingerDragAfterBase(pDragGesture)) {
				return;
			}
			
			// step-: specific;
			if (ProcessSceneTwoFingerDragBeforeBase(pDragGesture)) {
				// default processes;
				return;
			}
		}
		
		protected virtual bool ProcessSceneTwoFingerDragAfterBase(DragGesture pDragGesture) {
			return false;
		}
		
		protected virtual bool ProcessSceneTwoFingerDragBeforeBase(DragGesture pDragGesture) {
			return true;
		}

		// -----------------------------------
		// Process Pinch;
		// -----------------------------------
		private void OnScenePinch(PinchGesture pPinchGesture) {
			// Same gating as OnSceneDrag, using the Pinch bit.
			switch (pPinchGesture.Phase) {
			case ContinuousGesturePhase.Started:
				// gesture start from the invalid zone:;
				if (! new Rect(0, 0, Screen.width, Screen.height).Contains(pPinchGesture.Position)) {
					return;
				}
				
				// child controller should permit the touch response first;
				if (! AllowSceneTouch) {
					return;
				}
				
				// see if deactivate previous gesture;
				if (! ActivateGesture(TallenorGestureType.Pinch)) {
					return;
				}
				
				ProcessScenePinch(pPinchGesture);
				break;
				
			case ContinuousGesturePhase.Updated:
				// can gesture process;
				if (! IsGestureActive(TallenorGestureType.Pinch)) {
					return;
				}
				
				ProcessScenePinch(pPinchGesture);
				break;
				
			case ContinuousGesturePhase.Ended:
				// can gesture process;
				if (! IsGestureActive(TallenorGestureType.Pinch)) {
					return;
				}

				ProcessScenePinch(pPinchGesture);
				DeactivateGesture(TallenorGestureType.Pinch);
				break;
			}
		}
		
		/// <summary>
		/// Same two-hook order as ProcessSceneTap.
		/// </summary>
		private void ProcessScenePinch(PinchGesture pPinchGesture) {
			// step0: default;
			if (ProcessScenePinchAfterBase(pPinchGesture)) {
				return;
			}
			
			// step-: specific;
			if (ProcessScenePinchBeforeBase(pPinchGesture)) {
				// default processes;
				return;
			}
		}
		
		protected virtual bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture) {
			return false;
		}
		
		protected virtual bool ProcessScenePinchBeforeBase(PinchGesture pPinchGesture) {
			return true;
		}
		
		// -----------------------------------
		// Process Swipe;
		// -----------------------------------
		private void OnSceneSwipe(SwipeGesture pSwipeGesture) {
			// Handled like a tap: active only for this call, though activating it cancels the
			// gestures it overrides.
			if (! AllowSceneTouch) {
				return;
			}

			// see if deactivate previous gesture;
			if (! ActivateGesture(TallenorGestureType.Swipe)) {
				return;
			}
			
			ProcessSceneSwipe(pSwipeGesture);
			DeactivateGesture(TallenorGestureType.Swipe);
		}
		
		/// <summary>
		/// Same two-hook order as ProcessSceneTap.
		/// </summary>
		private void ProcessSceneSwipe(SwipeGesture pSwipeGesture) {
			// step0: default;
			if (ProcessSceneSwipeAfterBase(pSwipeGesture)) {
				return;
			}
			
			// step-: specific;
			if (ProcessSceneSwipeBeforeBase(pSwipeGesture)) {
				// default processes;
				return;
			}
		}
		
		protected virtual bool ProcessSceneSwipeAfterBase(SwipeGesture pSwipeGesture) {
			return false;
		}
		
		protected virtual bool ProcessSceneSwipeBeforeBase(SwipeGesture pSwipeGesture) {
			return true;
		}
		
		// -----------------------------------------
		// Back Event(such as triggered by Android Back Key);
		// -----------------------------------------
		// return true if we have done own response, else aplayer should response;
		public virtual bool ProcessBackEvent() {
			// The default reports the event as unhandled.
			return false;
		}
#endregion

		// swich all sounds in the scene;
		public virtual void SwitchSceneSound(bool pEnabled) {
			// for tagged ui;
			if (mUiRootTrans != null) {
				// The true argument includes inactive children, so hidden widgets are switched
				// too.
				UIPlaySound[] uiSounds = mUiRootTrans.GetComponentsInChildren<UIPlaySound>(true);
				if (uiSounds != null) {
					foreach (UIPlaySound eachUISound in uiSounds) {
						eachUISound.enabled = pEnabled;
					}
				}
			}
		}
	}
}
