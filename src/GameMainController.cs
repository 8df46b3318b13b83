/*
 * Runs the app as one persistent controller that drives start-up, scene switching, background
 * music, the back key and quitting. Start finds the shared scene objects by tag and covers the
 * screen with a white mask. The next Update builds the scene table, gesture recognizers and game
 * data, creates the Main scene manager and fades the mask out, so the status goes from Init
 * through Prepare to Play in that one frame. A scene switch is a handshake. Callers name a target
 * with WillSwitchNextScene or WillReturnPrevScene, the current manager's OnSceneWillExit starts
 * the SceneSwitchTransition coroutine, and that coroutine waits on flags set by the
 * OnSceneDidExit, OnSceneWillEnter and OnSceneDidEnter callbacks. mPassedSceneIds keeps the
 * navigation history that ActivateWillEnteredScene trims and extends.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using RenreRia.SceneManagement;
using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;

/// <summary>
/// Game main controller.
/// </summary>
[AddComponentMenu("Game/Main Controller")]
public class GameMainController : MonoBehaviour, ITallenorSceneManagerController
{
		#region private enum types

		/// <summary>
		/// Update acts only on Init, the back key only on Play, and scene managers may initialise
		/// in Prepare or Play.
		/// </summary>
		private enum GameStatus
		{
				Non = 0,
				Init,
				Prepare,
				SwitchScene,
				Play
		}

		#endregion

		#region private vars

		/// <summary>
		/// Stays Non (0) until Start sets Init.
		/// </summary>
		private GameStatus mGameStatus;
		private GameData mData = null;
		private GamePluginManager mPluginManager = null;
		private TallenorDressController mDressController;
		/// <summary>
		/// Makes sure the dress data and basic dress are prepared during the first scene transition
		/// only. InitDataConfigurations resets it to false.
		/// </summary>
		private bool mBasicDressStartPrepared = false;
		/// <summary>
		/// Name of the clip currently loaded into the AudioSource. PlayBgMusic compares against it
		/// to choose between reusing the clip and loading a new one.
		/// </summary>
		private string mCurrBgMusicName = string.Empty;
		private GameBgMusicContentInfo mGameBgMusinContentInfo;
		/// <summary>
		/// Blocks a second quit prompt while one is open. It is cleared only when the player
		/// cancels.
		/// </summary>
		private bool mGameQuitIsProcessing = false;

		private Transform mScreenRootTrans = null;
		private Transform mUIRootTrans = null;
		private Transform mSceneRootTrans = null;
		private Transform mSceneContentRootTrans = null;
		private Transform mSceneCharacterMainBoneTrans = null;
		private Transform mSceneBackgroundRootTrans = null;
		private Transform mSceneCharacterRootTrans = null;
		private Transform mSceneMainCharacterTrans = null;
		private Camera mSceneMainCamera = null;
		private ParticleSystem mSceneMainCharacterSuitEffect = null;
		private GameGesturePanel mGesturePanel = null;
		private TallenorUIScreenMask mScreenMask = null;
		private TapRecognizer mTapRecognizer;
		private DragRecognizer mDragRecognizer;
		private DragRecognizer mTwoFingerDragRecognizer;
		private PinchRecognizer mPinchRecognizer;
		private SwipeRecognizer mSwipeRecognizer;
		private LongPressRecognizer mPressRecognizer;
		private FingerDownDetector mFingeDown;
   
		#endregion

		#region private vars about scene management

		private Dictionary<GameSceneId, GameSceneData> mSceneManagerDatas;//all scene managers can be created
		private Dictionary<GameSceneId, GameSceneManagerBase> mRetainedSceneManagers;//keep scenes which are not destroyed when switched
		/// <summary>
		/// Used as a history stack: the last entry is the current scene, and WillReturnPrevScene
		/// pops from the end.
		/// </summary>
		private List<GameSceneId> mPassedSceneIds;//used to store passed ids
		/// <summary>
		/// Set by WillSwitchNextScene and read by OnSceneWillExit and ActivateWillEnteredScene. It
		/// is reset to Non only when a new manager is instantiated, not when a retained one is
		/// reactivated.
		/// </summary>
		private GameSceneId mWillEnteredSceneId;
		private GameSceneManagerBase mCurrSceneManager;
		private List<GameTransitionData> mSceneTransitionDatas;
		/// <summary>
		/// True while the transition's in or out phase runs. The scene play and exit readiness
		/// properties report false during that time.
		/// </summary>
		private bool mSceneTransitionIsPlaying = false;
		/// <summary>
		/// Starts true. If something sets it false through CopyDressStartPrepared, a running
		/// transition pauses after the new scene's will-enter until it is set true again.
		/// </summary>
		private bool mCopyDressStartPrepared = true;
		/// <summary>
		/// These three flags are the handshake between the scene manager callbacks and
		/// SceneSwitchTransition. The coroutine clears each one after it has waited on it.
		/// </summary>
		private bool mOldSceneDidExit;
		private bool mNewSceneWillEnter;
		private bool mNewSceneDidEnter;
		private bool mTransitionIsRunning;
		private GameObject mNewMoreAppObj;
		private bool mIsCBTimeOut;
		/// <summary>
		/// Singleton instance, set by the first Awake.
		/// </summary>
		private static GameMainController mSharedController = null;

		#endregion

		#region ITallenorSceneManagerController

		/// <summary>
		/// Releases the transition's wait for the new scene. mCurrSceneManager already points at
		/// the entering manager here, because ActivateWillEnteredScene ran before this callback, so
		/// the privacy buttons get the new scene id.
		/// </summary>
		void ITallenorSceneManagerController.OnSceneWillEnter (TallenorSceneManagerBase pSceneManager)
		{
				mNewSceneWillEnter = true;
				foreach (PrivacySettingsCanvas tCanvas in FindObjectsOfType<PrivacySettingsCanvas> ()) {
						tCanvas.RefreshPrivacySettingsButton (mCurrSceneManager.SceneId);
				}
		}
		
		void ITallenorSceneManagerController.OnSceneDidEnter (TallenorSceneManagerBase pSceneManager)
		{
				mNewSceneDidEnter = true;
		}
		
		/// <summary>
		/// Callbacks from managers other than the current one are ignored. The leaving scene is
		/// kept alive only when the target's table entry says isAdditive. If the target id has no
		/// entry, for example Non, IsSceneRetained keeps whatever value it had.
		/// </summary>
		void ITallenorSceneManagerController.OnSceneWillExit (TallenorSceneManagerBase pSceneManager)
		{
				if (pSceneManager != mCurrSceneManager) {
						return;
				}
				if (mSceneManagerDatas.ContainsKey (mWillEnteredSceneId)) {
						mCurrSceneManager.IsSceneRetained = mSceneManagerDatas [mWillEnteredSceneId].isAdditive;
				}
				mOldSceneDidExit = false;
				StartCoroutine (SceneSwitchTransition ());
		}
		
		/// <summary>
		/// Every exiting manager is deactivated. A stale one is destroyed here, while the current
		/// one is left for SceneSwitchTransition, which decides after this flag whether to retain
		/// or destroy it.
		/// </summary>
		void ITallenorSceneManagerController.OnSceneDidExit (TallenorSceneManagerBase pSceneManager)
		{
				pSceneManager.gameObject.SetActive (false);
				if (pSceneManager != mCurrSceneManager) {
						Destroy (pSceneManager.gameObject);
						return;
				}
				mOldSceneDidExit = true;
		}
		
		TapRecognizer ITallenorSceneManagerController.GestureTapRecognizer {
				get { return mTapRecognizer;}
		}

		DragRecognizer ITallenorSceneManagerController.GestureDragRecognizer {
				get { return mDragRecognizer;}
		}
		
		PinchRecognizer ITallenorSceneManagerController.GesturePinchRecognizer {
				get { return mPinchRecognizer;}
		}
		
		SwipeRecognizer ITallenorSceneManagerController.GestureSwipeRecognizer {
				get { return mSwipeRecognizer;}
		}
		
		DragRecognizer ITallenorSceneManagerController.GestureTwoFingerDragRecognizer {
				get { return mTwoFingerDragRecognizer;}
		}
		
		FingerDownDetector ITallenorSceneManagerController.GestureFingerDownRecognizer {
				get{ return mFingeDown;}
		}
		
		Transform ITallenorSceneManagerController.SceneContentRootTrans {
				get { return mSceneContentRootTrans;}
		}
		
		Transform ITallenorSceneManagerController.SceneBackgroundRootTrans {
				get { return mSceneBackgroundRootTrans;}
		}
		
		Transform ITallenorSceneManagerController.SceneUIRootTrans {
				get { return mUIRootTrans;}
		}
		
		/// <summary>
		/// Prepare counts as ready so that the Main scene, created during Update's Init step, can
		/// initialise before the status reaches Play.
		/// </summary>
		bool ITallenorSceneManagerController.IsReadyForSceneInit {
				get {
						return (mGameStatus == GameStatus.Play || mGameStatus == GameStatus.Prepare);
				}
		}
		
		/// <summary>
		/// False during a transition animation or fade even in Play, which holds scene play back
		/// until the coroutine clears mSceneTransitionIsPlaying.
		/// </summary>
		bool ITallenorSceneManagerController.IsReadyForScenePlay {
				get {
						return (mGameStatus == GameStatus.Play && !mSceneTransitionIsPlaying);
				}
		}
		
		bool ITallenorSceneManagerController.IsReadyForSceneExit {
				get {
						return (mGameStatus == GameStatus.Play && !mSceneTransitionIsPlaying);
				}
		}

		#endregion

		#region unity event functions
		
		/// <summary>
		/// A second instance destroys only this component, not its GameObject, and leaves the first
		/// as SharedController. The volume line needs an AudioSource on this GameObject.
		/// </summary>
		private void Awake ()
		{
				if (mSharedController) {
						Destroy (this);
						return;
				}
				DontDestroyOnLoad (this);
				mSharedController = this;
				GetComponent<AudioSource> ().volume = 0.7f;
		}
		
		/// <summary>
		/// The opaque white mask with its collider enabled covers the screen and blocks input until
		/// PrepareGamePlay fades it. Setting Init makes the next Update run the one-time setup.
		/// </summary>
		private void Start ()
		{
				InitGlobalRefences ();
				mScreenMask.MaskColor = Color.white;
				mScreenMask.ColliderEnabled = true;
				mGameStatus = GameStatus.Init;
		}
		
		/// <summary>
		/// Going to background saves the record. Returning clears local notifications and asks for
		/// the daily present check again.
		/// </summary>
		private void OnApplicationPause (bool pPause)
		{
				if (pPause) {
						//will be background
						if (mData != null) {
								mData.SaveRecord ();
						}
				} else {
						if (mPluginManager != null) {
								mPluginManager.CleanLocalNotifications ();
						}
						ShouldCheckDailyPresent = true;
				}
		}
		
		/// <summary>
		/// The Init branch runs once, because the status leaves Init in the same pass. Its order
		/// matters: InitSceneDatas creates the table and history that ActivateWillEnteredScene
		/// uses, and InitDataConfigurations sets mData before PrepareGamePlay reads it.
		/// </summary>
		private void Update ()
		{
				switch (mGameStatus) {
				case GameStatus.Init:
						
						InitSceneDatas ();
						InitGestureRecognizers ();
						InitDataConfigurations ();
						mWillEnteredSceneId = GameSceneId.Main;
						ActivateWillEnteredScene ();
						mGameStatus = GameStatus.Prepare;
						PrepareGamePlay ("Main");

						break;
				default:
						break;
				}
				// The back key is polled every frame, whatever the status, but ProcessBackKeyEvent
				// forwards it only in Play.
				if (mPluginManager != null && mPluginManager.BackKeyIsTouched) {
						ProcessBackKeyEvent ();
				}
		}

		#endregion

		#region public accessable vars

		public static GameMainController SharedController {
				get {
						return mSharedController;
				}
		}

		/// <summary>
		/// Reads the current manager directly, so it throws while mCurrSceneManager is null. That
		/// is the case inside SceneSwitchTransition between releasing the old scene and activating
		/// the new one.
		/// </summary>
		public GameSceneId CurSceneId {
				get{ return mCurrSceneManager.SceneId;}
		}
		
		public Transform ScreenRootTrans {
				get { return mScreenRootTrans;}
		}
		
		public Transform SceneRootTrans {
				get { return mSceneRootTrans;}
		}
		
		public Transform SceneCharacterRootTrans {
				get { return mSceneCharacterRootTrans;}
		}
		
		public Transform SceneCharacterMainBoneTrans {
				get { return mSceneCharacterMainBoneTrans; }
		}
		
		public Transform SceneCharacterTrans {
				get { return mSceneMainCharacterTrans;}
		}
		
		public TallenorUIScreenMask MainScreenMask {
				get { return mScreenMask;}
		}
		
		public float SceneContentScaleMaxRatio {
				// Evaluates to 6.0.
				get { return (1920.0f / 320.0f);}//body height / touchable object's width
		}
		
		public string ScreenshotPath {
				// The file goes in the platform's temporary cache folder, with its extension taken
				// from the platform's default image format.
				get { return Application.temporaryCachePath + "/TallenorIcePrincess." + TallenorPlatformSpecialSettings.DefaultImageFormat;}
		}

		public bool ShouldCheckDailyPresent { get; set; }

		public bool ScreenPopupIsShowing { get; set; }

		public bool SceneSwitchTransitionFinished { get; set; }

		public bool IsLowEndDevice { get; set; }

		public bool IsHeighEndDevice { get; set; }

		public bool HaveUsedMiniGameTip {
				// True once the key exists, whatever value it holds.
				get{ return PlayerPrefs.HasKey ("haveUsedTip");}
		}
		
		public float RoleHairColorValue { get; set; }

		#endregion

		#region game flow control

		private void PrepareGamePlay(string pLocation)
		{
				// The fade to transparent white runs over one second, while the collider is
				// switched off at once so input passes through during the fade.
				StartCoroutine (mScreenMask.FadeMask(new Color(1.0f, 1.0f, 1.0f, 0.0f), 1.0f));
				mScreenMask.ColliderEnabled = false;

				if (!mData.AdsIsRemoved) { 
				} 
				mGameStatus = GameStatus.Play;
		}
	
		//this is used after a session start, not first time app starts
		private void continueGameAterSessionStart ()
		{
				// Only switches the status to Play, without the mask fade done by PrepareGamePlay.
				mGameStatus = GameStatus.Play;
		}

		#endregion

		#region game object initialization

		/// <summary>
		/// Each tagged or named object must exist, otherwise reading .transform throws. mScreenMask
		/// is taken from the screen root's children, so Start can colour it right after this call.
		/// </summary>
		private void InitGlobalRefences ()
		{
				mScreenRootTrans = GameObject.FindWithTag ("Screen_Root").transform;
				mUIRootTrans = GameObject.FindWithTag ("UI_Root").transform;
				mSceneRootTrans = GameObject.FindWithTag ("Scene_Root").transform;
				mSceneContentRootTrans = GameObject.FindWithTag ("Scene_Content_Root").transform;
				mSceneBackgroundRootTrans = GameObject.FindWithTag ("Scene_Background_Root").transform;
				mSceneCharacterRootTrans = GameObject.FindWithTag ("Scene_Character_Root").transform;
				mSceneMainCharacterTrans = GameObject.FindWithTag ("Player").transform;
				mSceneCharacterMainBoneTrans = GameObject.Find ("doll Pelvis").transform;
				mSceneMainCamera = Camera.main;
				mSceneMainCharacterSuitEffect = GameObject.FindWithTag ("Scene_Character_ParticleEffect").GetComponent<ParticleSystem> ();
				mGesturePanel = GameObject.FindWithTag ("UIPanel_GestureIcon").GetComponent<GameGesturePanel> ();
				IsLowEndDevice = TallenorPlatformSpecialSettings.IsLowEndDevice;
				IsHeighEndDevice = TallenorPlatformSpecialSettings.IsHighEndDevice;
				mNewMoreAppObj = GameObject.FindWithTag ("MoreApps_AppShelf");
				GameObject tAppShelfObj = GameObject.Find ("Texture_MoreApp");
				if (tAppShelfObj != null) {
						UIEventListener.Get(tAppShelfObj).onClick = OnAppShelfButtonClicked;
				}
				//find the screen mask and get reference
				mScreenMask = mScreenRootTrans.GetComponentInChildren<TallenorUIScreenMask> ();
				// Keeps the screen, UI and scene hierarchies alive across scene loads, alongside
				// this controller.
				DontDestroyOnLoad (mScreenRootTrans.root);
				DontDestroyOnLoad (mUIRootTrans.root);
				DontDestroyOnLoad (mSceneRootTrans.root);
				// Low-end devices remove the antialiasing post effect from the main camera once,
				// for the whole session.
				if (IsLowEndDevice) {
						//disable some post-effect script
						AntialiasingAsPostEffect tAA = mSceneMainCamera.GetComponent<AntialiasingAsPostEffect> ();
						if (tAA != null) {
								Destroy (tAA);
						}
				}
		}

		/// <summary>
		/// Needs a FingerGestures component in this object's children, and every recognizer is
		/// added to that component's GameObject. SendMessage is off, so scene managers reach the
		/// recognizers through the interface properties above.
		/// </summary>
		private void InitGestureRecognizers ()
		{
				mGesturePanel.ResetShowedGestureTypes (null);
				FingerGestures tFGS = GetComponentInChildren<FingerGestures> ();
				GameObject tFGSObj = tFGS.gameObject;
				mTapRecognizer = tFGSObj.AddComponent<TapRecognizer> ();
				mTapRecognizer.UseSendMessage = false;
				mTapRecognizer.IsExclusive = true;
				mDragRecognizer = tFGSObj.AddComponent<DragRecognizer> ();
				mDragRecognizer.UseSendMessage = false;
				mDragRecognizer.IsExclusive = true;
				mTwoFingerDragRecognizer = tFGSObj.AddComponent<DragRecognizer> ();
				// Same as the drag recognizer apart from needing two fingers.
				mTwoFingerDragRecognizer.RequiredFingerCount = 2;
				mTwoFingerDragRecognizer.UseSendMessage = false;
				mTwoFingerDragRecognizer.IsExclusive = true;
				mPinchRecognizer = tFGSObj.AddComponent<PinchRecognizer> ();
				mPinchRecognizer.UseSendMessage = false;
				mPinchRecognizer.IsExclusive = true;
				mSwipeRecognizer = tFGSObj.AddComponent<SwipeRecognizer> ();
				mSwipeRecognizer.UseSendMessage = false;
				mSwipeRecognizer.IsExclusive = true;
				mPressRecognizer = tFGSObj.AddComponent<LongPressRecognizer> ();
				mPressRecognizer.UseSendMessage = false;
				mPressRecognizer.IsExclusive = true;
				mFingeDown = tFGSObj.AddComponent<FingerDownDetector>();
		}
	
		/// <summary>
		/// Music is switched on at every start-up. mData.Init runs before InitLocalNotifications,
		/// which takes RecordVersionIsChanged from it. The particle effect given to the dress
		/// controller comes from InitGlobalRefences, which Start has already run.
		/// </summary>
		private void InitDataConfigurations ()
		{
				TallenorGlobalDefs.Settings_MusicIsOn = true;
				ShouldCheckDailyPresent = true;
				ScreenPopupIsShowing = false;
				mGameQuitIsProcessing = false;
				mData = GameData.SharedData;
				mData.Init ();
				mPluginManager = GamePluginManager.ShareManager;
				mPluginManager.Init ();
				mPluginManager.InitLocalNotifications (mData.RecordVersionIsChanged);
				mDressController = TallenorDressController.SharedController;
				mDressController.MainCharacterSuitEffect = mSceneMainCharacterSuitEffect;
				mBasicDressStartPrepared = false;
				TallenorAdRewardController.SharedController.InitAdReward ();
		}

		/// <summary>
		/// Maps each scene id to the Resources prefab that ActivateWillEnteredScene loads. An id
		/// missing from this table makes the indexer there throw KeyNotFoundException.
		/// </summary>
		private void InitSceneDatas ()
		{
				mSceneManagerDatas = new Dictionary<GameSceneId, GameSceneData> ();
				GameSceneData tData = new GameSceneData (GameSceneId.Main, "scene_manager_main", false);
				mSceneManagerDatas.Add (tData.sceneId, tData);
				tData = new GameSceneData (GameSceneId.Map, "scene_manager_map", false);
				mSceneManagerDatas.Add (tData.sceneId, tData);
				tData = new GameSceneData (GameSceneId.Role, "scene_manager_role", false);
				mSceneManagerDatas.Add (tData.sceneId, tData);
				tData = new GameSceneData (GameSceneId.Spa, "scene_manager_spa", false);
				mSceneManagerDatas.Add (tData.sceneId, tData);
				tData = new GameSceneData (GameSceneId.MakeUp, "scene_manager_makeup", false);
				mSceneManagerDatas.Add (tData.sceneId, tData);
				tData = new GameSceneData (GameSceneId.Dress, "scene_manager_dress", false);
				mSceneManagerDatas.Add (tData.sceneId, tData);
				tData = new GameSceneData (GameSceneId.Store, "scene_manager_store", false);
				mSceneManagerDatas.Add (tData.sceneId, tData);
				tData = new GameSceneData (GameSceneId.Photo, "scene_manager_photo", false);
				mSceneManagerDatas.Add (tData.sceneId, tData);
				tData = new GameSceneData (GameSceneId.Prince, "scene_manager_princes", false);
				mSceneManagerDatas.Add (tData.sceneId, tData);
                tData = new GameSceneData(GameSceneId.Dance, "scene_manager_dance", false);
                mSceneManagerDatas.Add(tData.sceneId, tData);

				mRetainedSceneManagers = new Dictionary<GameSceneId, GameSceneManagerBase> ();
				mPassedSceneIds = new List<GameSceneId> ();
				// Starts the history empty with no current manager, so the first
				// ActivateWillEnteredScene appends Main and instantiates it.
				mWillEnteredSceneId = GameSceneId.Non;
				mCurrSceneManager = null;
				//transition datas
				mSceneTransitionDatas = new List<GameTransitionData> ();
				// Holds a prefab name plus the in, idle and out animation names. With one entry,
				// the random pick in SceneSwitchTransition always chooses it.
				mSceneTransitionDatas.Add (new GameTransitionData ("UI Root (2D) - Transition", "in", "idle", "out"));
		}

		#endregion
    
		#region game scene control

		/// <summary>
		/// Only records the target. The switch begins when the current manager reports
		/// OnSceneWillExit.
		/// </summary>
		public void WillSwitchNextScene (GameSceneId pSceneId)
		{
				mWillEnteredSceneId = pSceneId;
		}

		/// <summary>
		/// Example: history [Main, Map, Dress] drops Dress and targets Map, leaving [Main, Map],
		/// which ActivateWillEnteredScene then leaves alone. With one entry or none, the history is
		/// cleared and Map becomes the target.
		/// </summary>
		public void WillReturnPrevScene ()
		{
				if (mPassedSceneIds.Count > 1) {
						mPassedSceneIds.RemoveAt (mPassedSceneIds.Count - 1);
						WillSwitchNextScene (mPassedSceneIds [mPassedSceneIds.Count - 1]);
				} else {
						mPassedSceneIds.Clear ();
						WillSwitchNextScene (GameSceneId.Map);
				}
		}
	
		/// <summary>
		/// Trims the history before showing the scene. A new id is appended. An id found earlier
		/// drops every later entry and destroys their retained managers. Example: [Main, Map, Role,
		/// Spa] entering Map gives tLoc 1, destroys any retained Role or Spa, and leaves [Main,
		/// Map].
		/// </summary>
		private void ActivateWillEnteredScene ()
		{
				int tLoc = mPassedSceneIds.IndexOf (mWillEnteredSceneId);
				if (tLoc < 0) {
						mPassedSceneIds.Add (mWillEnteredSceneId);
				} else if (tLoc < mPassedSceneIds.Count - 1) {
						//destroy retained scenes below tLoc
						for (int i = mPassedSceneIds.Count - 1; i > tLoc; i--) {
								GameSceneId tId = mPassedSceneIds [i];
								if (mRetainedSceneManagers.ContainsKey (tId)) {
										GameSceneManagerBase tSceneManager = mRetainedSceneManagers [tId];
										mRetainedSceneManagers.Remove (tId);
										Destroy (tSceneManager.gameObject);
								}
						}
						mPassedSceneIds.RemoveRange (tLoc + 1, mPassedSceneIds.Count - tLoc - 1);
				}
				//show it
				mNewSceneWillEnter = false;
				mNewSceneDidEnter = false;
				// A retained manager is taken out of the dictionary while it is current.
				// SceneSwitchTransition puts it back on exit if it is still retained.
				if (mRetainedSceneManagers.ContainsKey (mWillEnteredSceneId)) {
						//this scene is already existed
						mCurrSceneManager = mRetainedSceneManagers [mWillEnteredSceneId];
						mRetainedSceneManagers.Remove (mWillEnteredSceneId);
						mCurrSceneManager.gameObject.SetActive (true);
						Debug.Log (Time.frameCount + " activate existed scene :" + mCurrSceneManager.SceneId);
						return;
				}
				string tResourceName = mSceneManagerDatas [mWillEnteredSceneId].managerNameInResources;
				// Instantiates the prefab as a child of this object, so the manager shares the
				// controller's DontDestroyOnLoad lifetime.
				GameObject tSceneManagerObj = TallenorGlobalDefs.AddChild (this.gameObject, tResourceName, Resources.Load (tResourceName) as GameObject);
				// If the load fails, mCurrSceneManager keeps its previous value, which is null
				// during a transition.
				if (tSceneManagerObj == null) {
						return;
				}
				mCurrSceneManager = tSceneManagerObj.GetComponent<GameSceneManagerBase> ();
				mCurrSceneManager.MainController = this;
				// The id is stored on the manager because mWillEnteredSceneId goes back to Non
				// right after.
				mCurrSceneManager.SceneId = mWillEnteredSceneId;
				mWillEnteredSceneId = GameSceneId.Non;
				Debug.Log (Time.frameCount + " create new scene :" + mCurrSceneManager.SceneId);
		}

		#endregion

		#region manage audio

		public Camera SceneMainCamera { get { return mSceneMainCamera;}}

		/// <summary>
		/// The setter acts only on a real change. It then updates the dress sound flag, starts or
		/// stops the background source, tells the current scene, and enables or disables every
		/// UIPlaySound under the screen root, inactive ones included.
		/// </summary>
		public bool MusicIsOn {
				get {
						return TallenorGlobalDefs.Settings_MusicIsOn;
				}
				set {
						if (value != TallenorGlobalDefs.Settings_MusicIsOn) {
								TallenorGlobalDefs.Settings_MusicIsOn = value;
								mDressController.DressSoundEffectDisabled = !TallenorGlobalDefs.Settings_MusicIsOn;
								if (GetComponent<AudioSource> () != null) {
										if (TallenorGlobalDefs.Settings_MusicIsOn) {
												GetComponent<AudioSource> ().Play ();
										} else {
												GetComponent<AudioSource> ().Stop ();
										}
								}
								if (mCurrSceneManager != null) {
										mCurrSceneManager.SwitchSceneSound (TallenorGlobalDefs.Settings_MusicIsOn);
								}
								if (mScreenRootTrans != null) {
										UIPlaySound[] allSoundComponents;
										allSoundComponents = mScreenRootTrans.GetComponentsInChildren<UIPlaySound> (true);
										if (allSoundComponents != null) {
												foreach (UIPlaySound tSound in allSoundComponents) {
														tSound.enabled = TallenorGlobalDefs.Settings_MusicIsOn;
												}
										}
								}
						}
				}
		}

		#endregion

		#region internal codes for scene transition

		/// <summary>
		/// Runs the whole switch for one OnSceneWillExit. The order is: cover the screen, wait for
		/// the old scene's did-exit, release it, prepare the dress once, activate the new scene,
		/// wait for its will-enter, maybe show an interstitial, uncover the screen, wait for
		/// did-enter, then free assets. SceneSwitchTransitionFinished is false for the whole run.
		/// </summary>
		IEnumerator SceneSwitchTransition ()
		{
				SceneSwitchTransitionFinished = false;
				GameTransitionData transitionData = null;
				GameObject transitionObj = null;
				Animation[] transAnims = null;
				bool animsIsPlaying = true;
				mSceneTransitionIsPlaying = true;
				// Devices that are not low-end play the in animation on every Animation in the
				// transition prefab and then switch them to idle. Low-end devices show a loading
				// indicator and fade the mask to black with the collider blocking input.
				if (!TallenorPlatformSpecialSettings.IsLowEndDevice) {
						transitionData = mSceneTransitionDatas [UnityEngine.Random.Range (0, mSceneTransitionDatas.Count)];
						transitionObj = Instantiate (Resources.Load (transitionData.nameInResources)) as GameObject;
						DontDestroyOnLoad (transitionObj);
						transAnims = transitionObj.GetComponentsInChildren<Animation> ();
						foreach (Animation anim in transAnims) {
								anim.Play (transitionData.inAnimationName);
						}
						// The loop ends as soon as any one Animation has stopped, not when all of
						// them have.
						while (animsIsPlaying) {
								yield return new WaitForEndOfFrame ();
								foreach (Animation anim in transAnims) {
										if (!anim.isPlaying) {
												animsIsPlaying = false;
										}
								}
						}
						foreach (Animation anim in transAnims) {
								anim.Play (transitionData.idleAnimationName);
						}
				} else {
						mPluginManager.StartActivityIndicator (Localization.Get ("txt_loading_info_processing"));
						mScreenMask.ColliderEnabled = true;
						yield return StartCoroutine (mScreenMask.FadeMask (Color.black, 1.0f));
				}
				// Clearing the flag lets IsReadyForSceneExit turn true, so the old scene can
				// finish exiting. The loop below then waits for its OnSceneDidExit.
				mSceneTransitionIsPlaying = false;
				while (!mOldSceneDidExit) {
						yield return new WaitForEndOfFrame ();
				}
				mOldSceneDidExit = false;
				// A retained manager is stored under its id for ActivateWillEnteredScene to reuse.
				// Otherwise it is destroyed.
				if (mCurrSceneManager.IsSceneRetained) {
						mRetainedSceneManagers.Add (mCurrSceneManager.SceneId, mCurrSceneManager);
				} else {
						Destroy (mCurrSceneManager.gameObject);
				}
				mCurrSceneManager = null;
				if (mPluginManager.ShouldCleanAssetsAfterSceneExited) {
						//free unused assets
						yield return StartCoroutine (TallenorGlobalDefs.CleanUnusedAssets ());
				}
				//prepare dress data
				if (!mBasicDressStartPrepared) {
						mBasicDressStartPrepared = true;
						mDressController.PrepareDressDatas ();
						while (!mDressController.AllsDressDataPrepareIsReady) {
								yield return new WaitForEndOfFrame ();
						}
						mDressController.SetDressCharacter (mSceneMainCharacterTrans, mData.CharacterRootBoneName);
						mDressController.PrepareBasicDress ();
						while (!mDressController.AllBasicDressPrepareIsReady) {
								yield return new WaitForEndOfFrame ();
						}
				}
				mScreenMask.MaskColor = Color.clear;
				mGesturePanel.ResetShowedGestureTypes (null);
				// This creates or reactivates the new manager, whose OnSceneWillEnter releases the
				// wait below.
				ActivateWillEnteredScene ();
				while (!mNewSceneWillEnter) {
						yield return new WaitForEndOfFrame ();
				}
				mNewSceneWillEnter = false;
				while (!mCopyDressStartPrepared)
						yield return new WaitForEndOfFrame ();
				//inter ad in this period
				bool tMusicIsOn = MusicIsOn;
				MusicIsOn = false;
				// Interstitials are shown only on entering these scenes, when ads are not removed,
				// once the stored finish time has passed, and only if InterstitialShow returns
				// true. The coroutine then waits until the ad controller sets mInterstitialEnd.
				switch (mCurrSceneManager.SceneId) {
						case GameSceneId.Role:
						case GameSceneId.Spa:
						case GameSceneId.MakeUp:
						case GameSceneId.Dress:
						case GameSceneId.Photo:
						case GameSceneId.Prince:
								if (!mData.AdsIsRemoved && 
										mData.mInterstitialsFinishedTime <= Time.time &&
								    TallenorAdRewardController.SharedController.InterstitialShow("sceneTransitions")) {
										TallenorAdRewardController.SharedController.mInterstitialEnd = false;
										while (!TallenorAdRewardController.SharedController.mInterstitialEnd) {
												yield return new WaitForEndOfFrame ();
										}
								}
								break;
				}
				MusicIsOn = tMusicIsOn;
				// The out phase mirrors the in phase. The same any-stopped rule ends the wait, and
				// the transition object is destroyed after it, while low-end devices fade the mask
				// clear, release input and stop the indicator.
				mSceneTransitionIsPlaying = true;
				if (!TallenorPlatformSpecialSettings.IsLowEndDevice) {
						foreach (Animation anim in transAnims) {
								anim.Play (transitionData.outAnimationName);
						}
						animsIsPlaying = true;
						while (animsIsPlaying) {
								yield return new WaitForEndOfFrame ();
								foreach (Animation anim in transAnims) {
										if (!anim.isPlaying) {
												animsIsPlaying = false;
										}
								}
						}
						Destroy (transitionObj);
						transitionObj = null;
				} else {
						yield return StartCoroutine (mScreenMask.FadeMask (Color.clear, 1.0f));
						mScreenMask.ColliderEnabled = false;
						mPluginManager.StopActivityIndicator ();
				}
				mSceneTransitionIsPlaying = false;
				// Waits for the new scene's OnSceneDidEnter before the final asset cleanup and
				// setting the finished flag.
				while (!mNewSceneDidEnter) {
						yield return new WaitForEndOfFrame ();
				}
				mNewSceneDidEnter = false;
				yield return StartCoroutine (TallenorGlobalDefs.CleanUnusedAssets ());
				SceneSwitchTransitionFinished = true;
		}

		#endregion

		#region public functions for clean repeated codes

		/// <summary>
		/// This property can only be set. Setting it false before a transition reaches its
		/// will-enter wait holds the transition there until it is set true again.
		/// </summary>
		public bool CopyDressStartPrepared {
				set {
						mCopyDressStartPrepared = value;
				}
		}

		public void RequestCleanAssets ()
		{
				// Coroutines cannot be started on an inactive GameObject, so the request is
				// dropped in that case.
				if (gameObject.activeInHierarchy) {
						StartCoroutine (TallenorGlobalDefs.CleanUnusedAssets ());
				}
		}

		public void ScreenFadeMask (Color pToColor, float pDuration)
		{
				StartCoroutine (MainScreenMask.FadeMask (pToColor, pDuration));
		}
		
		/// <summary>
		/// Instantiates the model prefab, then rebinds each skinned mesh renderer to pGo's
		/// skeleton. Bones are matched by name against pGo's transforms, skipping transforms that
		/// carry a SkinnedMeshRenderer. The renderer is moved under pGo with pGo's layer, and the
		/// leftover instance with its own skeleton is destroyed.
		/// </summary>
		public void LoadGameObjectModel (GameObject pGo, string pModelResName)
		{
				if (pGo == null)
						return;
				if (string.IsNullOrEmpty (pModelResName))
						return;
				GameObject oInstantiatedObject = Instantiate (Resources.Load (pModelResName, typeof(GameObject))) as GameObject;
				if (oInstantiatedObject == null)
						return;
				SkinnedMeshRenderer[] oSkinnedMeshRenderers = oInstantiatedObject.GetComponentsInChildren<SkinnedMeshRenderer> ();
				if (oSkinnedMeshRenderers == null || oSkinnedMeshRenderers.Length <= 0)
						return;
				Transform[] transformComponents = pGo.GetComponentsInChildren<Transform> ();
				// Reused for each renderer and cleared after each assignment. A bone with no name
				// match is left out, so the new array can be shorter than the original.
				List<Transform> bone = new List<Transform> (transformComponents.Length);
				foreach (SkinnedMeshRenderer goReference in oSkinnedMeshRenderers) {
						foreach (Transform t in goReference.bones) {
								foreach (Transform transformComponent in transformComponents) {
										if (transformComponent.name == t.name) {
												if (!transformComponent.GetComponent<SkinnedMeshRenderer> ()) { 
														bone.Add (transformComponent);
														break;            
												}
										}
								}
						}           
						goReference.bones = bone.ToArray ();
						bone.Clear ();                   
						goReference.transform.parent = pGo.transform;
						goReference.gameObject.layer = pGo.layer;
						goReference.updateWhenOffscreen = true;
				}
				Destroy (oInstantiatedObject);
		}
		
		public void UnloadGameObjectModel (GameObject pGo)
		{
				if (pGo == null)
						return;
				// Includes pGo itself if it has a SkinnedMeshRenderer, and covers active children
				// only.
				SkinnedMeshRenderer[] oSkinnedMeshRenderers = pGo.GetComponentsInChildren<SkinnedMeshRenderer> ();
				if (oSkinnedMeshRenderers == null || oSkinnedMeshRenderers.Length <= 0)
						return;
				foreach (SkinnedMeshRenderer skin in oSkinnedMeshRenderers) {
						Destroy (skin.gameObject);
				}
		}
		
		/// <summary>
		/// Calling it with no argument unmutes.
		/// </summary>
		public void MuteBgMusic (bool isMute = false)
		{
				if (GetComponent<AudioSource> () == null)
						return;
				GetComponent<AudioSource> ().mute = isMute;
		}
		
		/// <summary>
		/// The volume comes from the info on every call that passes the checks. With the same name:
		/// a looping clip asked to loop only resumes if stopped and music is on. A looping clip
		/// asked not to loop has loop turned off, so it ends after the current pass. A one-shot
		/// clip takes the requested loop mode and resumes if stopped.
		/// </summary>
		public void PlayBgMusic (GameBgMusicContentInfo pGameBgMusicContentInfo, bool pIsLooped = true)
		{
				if (GetComponent<AudioSource> () == null || string.IsNullOrEmpty (pGameBgMusicContentInfo.BgMusicName))
						return;
				if (!GetComponent<AudioSource> ().enabled)
						return;
				// Play background music
				GetComponent<AudioSource> ().volume = pGameBgMusicContentInfo.BgMusicVolum;
				if (mCurrBgMusicName == pGameBgMusicContentInfo.BgMusicName) {
						if (GetComponent<AudioSource> ().loop && pIsLooped) {
								if (!GetComponent<AudioSource> ().isPlaying && MusicIsOn)
										GetComponent<AudioSource> ().Play ();
								return;
						} else if (GetComponent<AudioSource> ().loop) {
								GetComponent<AudioSource> ().loop = false;
						} else {
								GetComponent<AudioSource> ().loop = pIsLooped;
								if (!GetComponent<AudioSource> ().isPlaying && MusicIsOn)
										GetComponent<AudioSource> ().Play ();
						}
				} else {
						//清除之前播放的背景音乐
						if (GetComponent<AudioSource> ().clip != null) {
								AudioClip oClip = GetComponent<AudioSource> ().clip;
								Resources.UnloadAsset (oClip);
								GetComponent<AudioSource> ().clip = null;
						}
						this.mGameBgMusinContentInfo = pGameBgMusicContentInfo;
						mCurrBgMusicName = pGameBgMusicContentInfo.BgMusicName;
						AudioClip oAudioClip = Resources.Load (mCurrBgMusicName, typeof(AudioClip)) as AudioClip;
						if (oAudioClip != null) {
								GetComponent<AudioSource> ().loop = pIsLooped;
								GetComponent<AudioSource> ().clip = oAudioClip;
								if (MusicIsOn)
										GetComponent<AudioSource> ().Play ();
						}
				}
		}
		
		public void StopBgMusic ()
		{
				// Keeps the clip and stored info, so ResumeBgMusic takes PlayBgMusic's same-name
				// branch.
				if (GetComponent<AudioSource> () == null)
						return;
				GetComponent<AudioSource> ().Stop ();
		}

		public void ResumeBgMusic ()
		{
				// Always resumes with looping, since pIsLooped takes its default of true.
				PlayBgMusic (mGameBgMusinContentInfo);
		}

		public GameBgMusicContentInfo BgMusicName {
				get {
						return mGameBgMusinContentInfo;
				}
		}

		public bool BgMusicIsPlaying (GameBgMusicContentInfo pBgMusicName)
		{
				if (GetComponent<AudioSource> () == null)
						return false;
				if (GetComponent<AudioSource> ().clip == null)
						return false;
				// Compares the clip's asset name, so it is true only when that name equals
				// BgMusicName exactly and the source is playing.
				if (GetComponent<AudioSource> ().clip.name != pBgMusicName.BgMusicName) {
						return false;
				}
				return GetComponent<AudioSource> ().isPlaying;
		}
		
		public void GesturePromptResetIcons (GameSceneId pSceneId, params TallenorGestureType[] pGestureTypes)
		{
				// Overwrites the caller's array, putting None in place of each type already used
				// in this scene. A null array goes to the panel unchanged.
				if (pGestureTypes != null) {
						for (int i=0; i<pGestureTypes.Length; i++) {
								if (mData.GestureIconIsUsed (pSceneId, pGestureTypes [i])) {
										pGestureTypes [i] = TallenorGestureType.None;
								}
						}
				}
				mGesturePanel.ResetShowedGestureTypes (pGestureTypes);
		}

		public void GesturePromptGestureUsed (GameSceneId pSceneId, TallenorGestureType pGestureType)
		{
				// Recording the use makes later GesturePromptResetIcons calls filter this type
				// out.
				mGesturePanel.HideGestureIcon (pGestureType);
				mData.GestureIconUsed (pSceneId, pGestureType);
		}
		
		public void UpdateStoreProductItemPriceLabels ()
		{
				if (mCurrSceneManager == null)
						return;
				// Does nothing unless the current scene is the store.
				if (!(mCurrSceneManager is GameStoreSceneManager))
						return;
				GameStoreSceneManager oControllerInstance = (GameStoreSceneManager)mCurrSceneManager;
				oControllerInstance.UpdateStoreProductItemPriceLabels ();
		}
		
		public GameSceneId EnterStoreFromScene {	get;	set;	}

		#endregion

		#region back key event

		private void ProcessBackKeyEvent ()
		{
				// Ignored outside Play and while no manager is current, which happens in the
				// middle of a transition.
				switch (mGameStatus) {
				case GameStatus.Play:
						if (mCurrSceneManager != null) {
								mCurrSceneManager.ProcessBackEvent ();
						}

						break;
				default:
						break;
				}
		}

		public void WantEndGame ()
		{
				// The record is saved before asking. The flag stays set until
				// AskForGameQuitPromptFinished gets an answer.
				if (mGameQuitIsProcessing)
						return;
				//record time into record
				if (mData != null) {
						mData.SaveRecord ();
				}
				mGameQuitIsProcessing = true;
				StartCoroutine (mPluginManager.AlertViewShow (Localization.Get ("txt_prompt_title_info"), Localization.Get ("txt_prompt_info_quit_game"), Localization.Get ("txt_prompt_exit_button_yes"), Localization.Get ("txt_prompt_exit_button_no")
				                                              , AskForGameQuitPromptFinished));
		}

		void AskForGameQuitPromptFinished (bool pQuitCancelled)
		{
				// Cancelling only re-allows the prompt. Confirming cleans up the plugin manager
				// and then calls Application.Quit, which does nothing in the editor.
				if (pQuitCancelled) {
						mGameQuitIsProcessing = false;
						return;
				}
				mPluginManager.Clean ();
				Application.Quit ();
		}

		#endregion

		#region more apps

		private void OnAppShelfButtonClicked (GameObject pObj)
		{
				// A click does nothing until the "moreApps" location is ready.
				if (TallenorAdRewardController.SharedController.AppShelfLocationIsReady ("moreApps")) {					
						TallenorAdRewardController.SharedController.AppShelfShow ("moreApps");
				}
		}
		
		public void ShowOrHideAppShelf (bool pIsShowAppShelf = true)
		{
				if (mNewMoreAppObj == null)
						return;
				if (pIsShowAppShelf) {
						// Started by name so the hide branch can cancel a pending show with
						// StopCoroutine, which stops only coroutines started by string. Hiding
						// moves the shelf to local y -100 over 0.5 s.
						StartCoroutine ("ShowAppShelfProgress");
				} else {
						StopCoroutine ("ShowAppShelfProgress");
						iTween.MoveTo (mNewMoreAppObj, iTween.Hash ("position", new Vector3 (-62.0f, -100.0f, 0.0f), "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
				}				
		}

		private IEnumerator ShowAppShelfProgress ()
		{
				// Waits one frame, then polls once per frame until the location is ready, then
				// moves the shelf to local y 50 with an elastic ease over one second.
				yield return new WaitForEndOfFrame ();
				while (!TallenorAdRewardController.SharedController.AppShelfLocationIsReady ("moreApps")) {
						yield return new WaitForEndOfFrame ();
				}
				iTween.MoveTo (mNewMoreAppObj, iTween.Hash ("position", new Vector3 (-62.0f, 50.0f, 0.0f), "islocal", true, "time", 1.0f, "easetype", iTween.EaseType.easeOutElastic));
		}

		#endregion
}
