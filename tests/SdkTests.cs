/*
 * Exercises the game code that uses the SDK layer: the age gate, the privacy button, rewarded
 * videos, interstitials, scene analytics, the embedded test ad and the demo purchase report. It
 * checks each by reading back the state that the SDK services record. Boot registers the map,
 * prince and transition prefabs and a minimal dress info, loads level 0, waits for the consent
 * service and grants two invitation cards. EnterScene then changes scenes by running a leave
 * action until the wanted scene manager exists and its transition has finished. mAgeGate and
 * mPrivacyButton are set by builders, which Boot runs while the Main level is built, so tests read
 * those fields only after the builder has run.
 */
using System;
using System.IO;
using RenreRia.DressOrganization;
using RenreRia.EmbeddedAdvertising;
using RenreRia.GlobalCommon;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The publisher SDK's parts of the game: the age gate, the privacy button, the SDK splash, rewarded
/// videos, interstitials, scene analytics, the share backend and the embedded ads.
/// </summary>
public class SdkTests : WorldTest
{
	/// <summary>
	/// Set by BuildAgeGate while the Main level is built; each Boot rebuilds it, so after Restart
	/// it refers to the new level's gate.
	/// </summary>
	private AgeGate mAgeGate;
	/// <summary>
	/// Set by BuildPrivacyCanvas, either inside Boot or when that method is called directly.
	/// </summary>
	private Button mPrivacyButton;

	// ---- the start, and the scenes the tests pass through ----

	/// <summary>Boots through the example's levels; pExtra adds objects to the main level as a scene of its own would have them.</summary>
	private void Boot(Action pExtra, Action pAtSdkSetup = null)
	{
		// Level 1 is registered here, after MainLevels.Register, so that this Main level runs
		// pExtra right after the standard build.
		MainLevels.Register();
		Application.RegisterLevel(1, "Main", () =>
		{
			MainLevels.BuildMainLevel();
			if (pExtra != null) pExtra();
		});
		Resources.Register("scene_manager_map", BuildMapPrefab());
		Resources.Register("scene_manager_princes", BuildPrincePrefab());
		Resources.Register("UI Root (2D) - Transition", BuildTransitionPrefab());
		RegisterEmptyDressInfo();
		Application.LoadLevel(0);
		// pAtSdkSetup runs once the consent service exists and before the 30 startup frames, so
		// any consent flag it sets is already in place during those frames.
		RunUntil(() => PSDKMgr.Instance.GetConsentService() != null);
		if (pAtSdkSetup != null) pAtSdkSetup();
		Player.RunFrames(30);
		// Invitation cards let the player into the prince scene.
		GameData.SharedData.InvitationAddRemainingTimes(2);
	}

	/// <summary>The dress data that the first scene change prepares: a global info that names one skin and nothing else.</summary>
	private static void RegisterEmptyDressInfo()
	{
		// Both assets go under the embedded root: the skin pack in its directory with the info
		// extension, and the global info at the info directory and name. The global info lists
		// only that one embedded skin pack and empty arrays for every other kind, so the first
		// scene change finds dress data with almost nothing to load.
		string tRoot = TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl;
		TallenorDressSkinPackInfo tSkins = ScriptableObject.CreateInstance<TallenorDressSkinPackInfo>();
		tSkins.items = new TallenorDressSkinItemInfo[] { new TallenorDressSkinItemInfo { name = "skin", isBasic = true } };
		AssetBundle.Register(tRoot + TallenorDressAssetHelper.DressBundleSkinPackDirectory + "skins" + TallenorDressAssetHelper.DressBundleInfoExtension, tSkins);
		TallenorDressGlobalInfo tGlobal = ScriptableObject.CreateInstance<TallenorDressGlobalInfo>();
		tGlobal.stylePackInfos = new TallenorDressGlobalItemInfo[0];
		tGlobal.skinPackInfos = new TallenorDressGlobalItemInfo[] { new TallenorDressGlobalItemInfo { name = "skins", path = "skins", embedded = true } };
		tGlobal.slotPackInfos = new TallenorDressGlobalItemInfo[0];
		tGlobal.modelPackInfos = new TallenorDressGlobalItemInfo[0];
		tGlobal.bgInfos = new TallenorDressGlobalItemInfo[0];
		tGlobal.categoryInfos = new TallenorDressGlobalCatetoryInfo[0];
		AssetBundle.Register(tRoot + TallenorDressAssetHelper.DressBundleInfoDirectory + TallenorDressAssetHelper.DressBundleInfoName
			+ TallenorDressAssetHelper.DressBundleInfoExtension, tGlobal);
	}

	/// <summary>The map: background, music switch, for-parents button, and the prince's door on the moving map.</summary>
	private static GameObject BuildMapPrefab()
	{
		// The UI root holds a music switch with on and off sprite names, a for-parents button, and
		// a Map child with a transition player that holds the Map_Prince button. The scene prefab
		// carries a map manager pointing at this UI, plus an invitation controller.
		GameObject tUi = GameObject.CreatePrefab("UI Map");
		MainLevels.Child(tUi, "BackGround").AddComponent<UITexture>();
		GameObject tMusic = MainLevels.Button(tUi, "Music", new Vector3(-0.8f, 0.8f, 0f));
		tMusic.AddComponent<UIPlaySound>();
		GameUISwitchSpriteIDButton tSwitch = tMusic.AddComponent<GameUISwitchSpriteIDButton>();
		tSwitch.buttonId = GameButtonId.Common_Music;
		tSwitch.contentData = new TallenorUISwitchSpriteButtonData("music_on", "music_on", "music_off", "music_off");
		SpriteButton(tUi, "ForParents", GameButtonId.Main_ForParents, new Vector3(0.8f, 0.8f, 0f));
		GameObject tMap = MainLevels.Child(tUi, "Map");
		tMap.AddComponent<UIWidget>();
		tMap.AddComponent<TallenorUITransitionPlayer>();
		SpriteButton(tMap, "Prince", GameButtonId.Map_Prince, new Vector3(0.3f, 0f, 0f));

		GameObject tScene = GameObject.CreatePrefab("scene_manager_map");
		tScene.AddComponent<GameMapSceneManager>().uiRootObjectPrefab = tUi;
		tScene.AddComponent<GameInvitationController>();
		return tScene;
	}

	private static GameObject BuildPrincePrefab()
	{
		GameObject tScene = GameObject.CreatePrefab("scene_manager_princes");
		tScene.AddComponent<GamePrinceSceneManager>().uiRootObjectPrefab = GameObject.CreatePrefab("UI Prince");
		return tScene;
	}

	private static GameObject BuildTransitionPrefab()
	{
		// Gives the transition animation its three clips by name, each 0.2 seconds long.
		GameObject tTransition = GameObject.CreatePrefab("UI Root (2D) - Transition");
		Animation tAnimation = tTransition.AddComponent<Animation>();
		foreach (string tClip in new string[] { "in", "idle", "out" })
		{
			tAnimation.AddClip(new AnimationClip(tClip, 0.2f), tClip);
		}
		return tTransition;
	}

	private static void SpriteButton(GameObject pParent, string pName, GameButtonId pId, Vector3 pPosition)
	{
		// pName serves as both of the button's sprite names.
		GameUISpriteIDButton tButton = MainLevels.Button(pParent, pName, pPosition).AddComponent<GameUISpriteIDButton>();
		tButton.buttonId = pId;
		tButton.contentData = new TallenorUISpriteButtonData(pName, pName);
	}

	private static void Click(GameButtonId pId)
	{
		// Clicks the first button with pId and runs no frame; a missing button fails the test at
		// once.
		foreach (GameUISpriteIDButton tButton in Object.FindObjectsOfType<GameUISpriteIDButton>())
		{
			if (tButton.buttonId == pId)
			{
				UICamera.Click(tButton.gameObject);
				return;
			}
		}
		Assert.Fail("no button " + pId);
	}

	private static void EnterScene<T>(Action pLeave) where T : GameSceneManagerBase
	{
		pLeave();
		// Both conditions must hold before the scene counts as entered; three more frames then let
		// the scene run.
		RunUntil(() => Object.FindObjectOfType<T>() != null && GameMainController.SharedController.SceneSwitchTransitionFinished);
		Player.RunFrames(3);
	}

	private static void EnterMap()
	{
		EnterScene<GameMapSceneManager>(() => Click(GameButtonId.Main_Start));
	}

	private static void EnterPrince()
	{
		EnterScene<GamePrinceSceneManager>(() => Click(GameButtonId.Map_Prince));
	}

	private static void BackToMap()
	{
		EnterScene<GameMapSceneManager>(() => Input.PressKey(KeyCode.Escape));
	}

	private static void RunUntil(Func<bool> pDone)
	{
		// Gives up after 900 frames. The failure message carries the last 30 log lines, or all of
		// them when there are fewer: with 10 lines it reads from index 0 with count 10, and with
		// 100 lines from index 70 with count 30.
		for (int i = 0; i < 900 && !pDone(); i++)
		{
			Player.RunFrame();
		}
		Assert.True(pDone(), "not reached; last log: " + string.Join("\n", Debug.History.GetRange(Math.Max(0, Debug.History.Count - 30), Math.Min(30, Debug.History.Count)).ToArray()));
	}

	private static void AssertNoException()
	{
		// Only "Exception:" lines are counted here; other error lines do not fail these tests.
		Assert.Empty(Debug.History.FindAll(l => l.StartsWith("Exception:")));
	}

	// ---- age gate ----

	private void BuildAgeGate()
	{
		// The confirm button gets a sprite, a collider and a UIButton, and its click is wired to
		// the gate's ButtonClick so that UICamera.Click on it reaches the gate.
		GameObject tGate = new GameObject("Age Gate");
		mAgeGate = tGate.AddComponent<AgeGate>();
		mAgeGate.TextPicker = MainLevels.Child(tGate, "Picker").AddComponent<IPTextPicker>();
		GameObject tConfirm = MainLevels.Child(tGate, "Confirm");
		tConfirm.AddComponent<UISprite>();
		mAgeGate.ConfirmAgeBtnCollider = tConfirm.AddComponent<BoxCollider>();
		mAgeGate.ConfirmAgeBtn = tConfirm.AddComponent<UIButton>();
		EventDelegate.Add(mAgeGate.ConfirmAgeBtn.onClick, mAgeGate.ButtonClick);
	}

	[Fact]
	public void TheAgeGateConfirmsOnlyAPickedAgeSendsItsBirthYearAndStaysHiddenOnTheNextStart()
	{
		Boot(BuildAgeGate);
		GameObject tConfirm = mAgeGate.ConfirmAgeBtn.gameObject;
		// Confirm starts disabled, before any age is picked.
		Assert.Equal(UIButtonColor.State.Disabled, mAgeGate.ConfirmAgeBtn.state);

		// Picking a real age enables the collider, but picking "--" afterwards leaves confirm
		// disabled, so the click neither hides the gate nor sends a birth year.
		mAgeGate.TextPicker.Pick("80+");
		Assert.True(mAgeGate.ConfirmAgeBtnCollider.enabled);
		mAgeGate.TextPicker.Pick("--");
		UICamera.Click(tConfirm);
		Assert.Equal(UIButtonColor.State.Disabled, mAgeGate.ConfirmAgeBtn.state);
		Assert.True(mAgeGate.gameObject.activeSelf);
		Assert.Null(((PsdkAudienceService)PSDKMgr.Instance.GetAudience()).BirthYear);

		mAgeGate.TextPicker.Pick("7");
		UICamera.Click(tConfirm);
		Assert.False(mAgeGate.gameObject.activeSelf);
		// The picked age of 7 is sent as the current year minus 7.
		Assert.Equal(DateTime.Now.Year - 7, ((PsdkAudienceService)PSDKMgr.Instance.GetAudience()).BirthYear);

		// The app goes to the background, where it is closed.
		Player.SendApplicationPause(true);
		// After the pause and Restart, the rebuilt gate starts hidden, which shows the confirmed
		// age was kept.
		Restart();
		Boot(BuildAgeGate);
		Assert.False(mAgeGate.gameObject.activeSelf);
		AssertNoException();
	}

	// ---- privacy button ----

	private void BuildPrivacyCanvas()
	{
		GameObject tCanvas = new GameObject("Privacy Settings Canvas");
		tCanvas.AddComponent<Canvas>();
		tCanvas.AddComponent<PrivacySettingsCanvas>();
		mPrivacyButton = MainLevels.Child(tCanvas, "Privacy Button").AddComponent<Button>();
	}

	[Fact]
	public void ThePrivacyButtonShowsOnTheMapAndHidesOnAnotherScene()
	{
		Boot(BuildPrivacyCanvas);
		EnterMap();
		// The button shows on the map, hides in the prince scene, and on the way back is shown
		// again and still interactable.
		Assert.True(mPrivacyButton.gameObject.activeSelf);

		EnterPrince();
		Assert.False(mPrivacyButton.gameObject.activeSelf);

		BackToMap();
		Assert.True(mPrivacyButton.gameObject.activeSelf);
		Assert.True(mPrivacyButton.interactable);
		AssertNoException();
	}

	[Fact]
	public void ThePrivacyButtonStaysHiddenOnTheMapWhenConsentSaysSo()
	{
		Boot(BuildPrivacyCanvas, () => ((PsdkConsentService)PSDKMgr.Instance.GetConsentService()).ShouldShowPrivacyPolicy = false);
		Assert.False(mPrivacyButton.gameObject.activeSelf);
		EnterMap();
		Assert.False(mPrivacyButton.gameObject.activeSelf);
		AssertNoException();
	}

	[Fact]
	public void ThePrivacyButtonStaysHiddenOnTheMapBeforeTheSdkHasAConsentService()
	{
		// Without Boot no consent service exists, and a refresh for the map must still leave the
		// button hidden.
		BuildPrivacyCanvas();
		Player.RunFrames(1);
		Object.FindObjectOfType<PrivacySettingsCanvas>().RefreshPrivacySettingsButton(GameSceneId.Map);
		Assert.False(mPrivacyButton.gameObject.activeSelf);
	}

	// ---- rewarded video ----

	private static GameUIDressIconSpriteButton LockedIcon(string pItem)
	{
		// Builds a locked icon whose item data uses pItem as name, icon and model item in a pack
		// called "pack".
		GameObject tObject = new GameObject(pItem);
		tObject.AddComponent<UISprite>();
		GameUIDressIconSpriteButton tIcon = tObject.AddComponent<GameUIDressIconSpriteButton>();
		tIcon.contentData = new TallenorUISpriteButtonData(pItem, pItem);
		tIcon.ItemData = new TallenorDressStyleCategoryItemData { itemInfo = new TallenorDressStyleItemInfo { name = pItem, icon = pItem, modelPack = "pack", modelItem = pItem } };
		tIcon.Locked = true;
		return tIcon;
	}

	[Fact]
	public void AWatchedRewardedVideoUnlocksItsItemAndASkippedOneDoesNot()
	{
		Boot(null);
		GameUnlockStyleItemController tUnlock = new GameObject("Unlock").AddComponent<GameUnlockStyleItemController>();
		GameUIDressIconSpriteButton tWatched = LockedIcon("dress_watched");
		GameUIDressIconSpriteButton tSkipped = LockedIcon("dress_skipped");

		// Showing the ad mutes the music at once; five frames later the music is back on, the icon
		// is unlocked and the item is recorded as reward-unlocked.
		tUnlock.ShowRewardAdsUnlockItem(tWatched, null);
		Assert.False(GameMainController.SharedController.MusicIsOn);
		Player.RunFrames(5);
		Assert.True(GameMainController.SharedController.MusicIsOn);
		Assert.False(tWatched.Locked);
		Assert.True(TallenorDressController.SharedController.DressItemIsRewardUnlocked("dress_watched"));

		PsdkRewardedAdsService tAds = (PsdkRewardedAdsService)PSDKMgr.Instance.GetRewardedAdsService();
		// With WatchToEnd off, the second ad raises the count to 2 but leaves the item locked.
		tAds.WatchToEnd = false;
		tUnlock.ShowRewardAdsUnlockItem(tSkipped, null);
		Player.RunFrames(5);
		Assert.Equal(2, tAds.ShowCount);
		Assert.True(tSkipped.Locked);
		Assert.False(TallenorDressController.SharedController.DressItemIsRewardUnlocked("dress_skipped"));

		// An ad the SDK refuses to show ends at once, unrewarded, and the next one plays.
		tAds.ShowFails = true;
		tUnlock.ShowRewardAdsUnlockItem(tSkipped, null);
		Player.RunFrames(5);
		Assert.True(GameMainController.SharedController.MusicIsOn);
		tAds.ShowFails = false;
		tAds.WatchToEnd = true;
		tUnlock.ShowRewardAdsUnlockItem(tSkipped, null);
		Player.RunFrames(5);
		// The refused show was not counted, so the next played ad brings the count to 3 and
		// unlocks the item.
		Assert.Equal(3, tAds.ShowCount);
		Assert.False(tSkipped.Locked);
		AssertNoException();
	}

	// ---- interstitial and scene analytics ----

	[Fact]
	public void AnInterstitialOnTheWayIntoASceneMutesTheMusicUntilItCloses()
	{
		Boot(null);
		EnterMap();
		GameMainController tMain = GameMainController.SharedController;
		PsdkLocationManagerService tLocations = (PsdkLocationManagerService)PSDKMgr.Instance.GetLocationManagerService();
		Assert.True(tMain.MusicIsOn);

		// Entering the prince scene shows the interstitial location, with the music off while it
		// shows; once it closes, the music is back after two frames.
		Click(GameButtonId.Map_Prince);
		RunUntil(() => tLocations.Showing == TallenorAdRewardController.kInterstitialKey);
		Assert.False(tMain.MusicIsOn);
		RunUntil(() => tLocations.Showing == null);
		Player.RunFrames(2);
		Assert.True(tMain.MusicIsOn);

		// None again within a minute of the last one.
		BackToMap();
		// Assert.Single checks that the interstitial key was shown exactly once across both trips.
		EnterPrince();
		Assert.Single(tLocations.ShownLocations, l => l == TallenorAdRewardController.kInterstitialKey);
		AssertNoException();
	}

	[Fact]
	public void SceneAnalyticsStartWithTheSceneAndEndWithIt()
	{
		Boot(null);
		EnterMap();
		PsdkAnalyticsService tAnalytics = (PsdkAnalyticsService)PSDKMgr.Instance.GetAnalyticsService();
		// Entering the map logs no event. Entering the prince scene starts one timed event named
		// from GameData.mSceneName, and leaving it adds a second event with that name, marked
		// ended.
		Assert.Empty(tAnalytics.Events);

		EnterPrince();
		string tName = GameData.SharedData.mSceneName[GameSceneId.Prince];
		PsdkAnalyticsRecord tStart = Assert.Single(tAnalytics.Events);
		Assert.Equal(tName, tStart.Name);
		Assert.True(tStart.Timed);

		BackToMap();
		Assert.Equal(2, tAnalytics.Events.Count);
		Assert.Equal(tName, tAnalytics.Events[1].Name);
		Assert.True(tAnalytics.Events[1].Ended);
		AssertNoException();
	}

	// ---- embedded ads ----

	private static TallenorAdFadeDisplay BuildAdScene()
	{
		// The ad object sits 5 units in front of a MainCamera-tagged camera that carries TestAd,
		// with a collider so that a touch at the screen centre can hit it; the fade display on the
		// ad is returned.
		GameObject tCamera = new GameObject("Main Camera") { tag = "MainCamera" };
		tCamera.AddComponent<Camera>();
		tCamera.AddComponent<TestAd>();
		GameObject tAd = new GameObject("Ad");
		tAd.transform.position = new Vector3(0f, 0f, 5f);
		tAd.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		tAd.AddComponent<BoxCollider>();
		return tAd.AddComponent<TallenorAdFadeDisplay>();
	}

	[Fact]
	public void TheTestAdReadsItsIndexOverFileShowsTheIconOpensTheStoreOnATouchAndReusesTheCachedIcon()
	{
		// The icon is a 5 by 4 PNG under the test data root, and the index written below points
		// its single app at that file.
		string tIcon = Path.Combine(mDataRoot, "icons/app_one.png");
		Directory.CreateDirectory(Path.GetDirectoryName(tIcon));
		File.WriteAllBytes(tIcon, new Texture2D(5, 4).EncodeToPNG());
		// Takes the data path's parent directory and appends the Test index location under the
		// embedded advertising assets.
		string tIndex = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf("/") + 1) + "Assets/RenreRia/EmbeddedAdvertising/Test/index.json";
		Directory.CreateDirectory(Path.GetDirectoryName(tIndex));
		File.WriteAllText(tIndex, "{\"MainAppId\": -1, \"UpdateTime\": \"2016-05-01 10:00:00\", \"LoopDelay\": 30, \"AppDatas\": [{\"Id\": 1, \"Icon\": \"file://" + tIcon
			+ "\", \"PromotionUrl\": \"https://store.example/app/1\", \"PromotionUrlDeep\": \"https://store.example/deep/1\"}]}");

		TallenorAdFadeDisplay tDisplay = BuildAdScene();
		Player.RunSeconds(1f);
		// After one second the icon is on the renderer (width 5), copied into the cache as
		// app_one_0.png, and the index's update time is stored in PlayerPrefs.
		Assert.Equal(5, tDisplay.GetComponent<Renderer>().material.mainTexture.width);
		Assert.Equal(File.ReadAllBytes(tIcon), File.ReadAllBytes(Application.temporaryCachePath + "/app_one_0.png"));
		Assert.Equal("2016-05-01 10:00:00", PlayerPrefs.GetString("tallenor_ad_update_time"));

		// A touch at the screen centre opens only the deep promotion URL, not the plain one.
		Input.SetTouches(new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2), phase = TouchPhase.Began });
		Player.RunFrame();
		Input.SetTouches();
		Assert.Equal(new string[] { "https://store.example/deep/1" }, Application.OpenedUrls);

		// With the source icon deleted, the rebuilt scene can only get its 5-wide texture from the
		// cached copy.
		File.Delete(tIcon);
		Restart();
		tDisplay = BuildAdScene();
		Player.RunSeconds(1f);
		Assert.Equal(5, tDisplay.GetComponent<Renderer>().material.mainTexture.width);
		AssertNoException();
	}

	[Fact]
	public void TheAppsFlyerDemoSetsUpTheSdkAndReportsItsPurchase()
	{
		// One frame of the demo script is enough for it to set up the SDK and record a single
		// purchase of 555 in USD.
		new GameObject("AppsFlyer Demo").AddComponent<AppsFlyerDemoScript>();
		Player.RunFrames(1);
		PsdkAppsFlyerService tAppsFlyer = (PsdkAppsFlyerService)PSDKMgr.Instance.GetAppsFlyerService();
		Assert.Equal(new System.Collections.Generic.KeyValuePair<string, string>("555", "USD"), Assert.Single(tAppsFlyer.Purchases));
	}
}
