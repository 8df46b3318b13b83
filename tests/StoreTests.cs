/*
 * RegisterScenes builds the smallest prefabs and asset bundles the scene managers load by name,
 * registered through Resources and AssetBundle. Boot runs the game to the title, and
 * EnterFromTitle redirects the start button's switch to the scene a test needs. Purchases are
 * driven by clicks and by answering the resulting alert with its first button. Pay, from
 * WorldTest, adds a payment to the billing store account, and without it a purchase fails. Saved
 * records sit in PlayerPrefs under the string of a key's GetHashCode.
 */
using System.Linq;
using Prime31;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;
using UnityEngine;
using Xunit;

/// <summary>
/// The store, purchases and saved progress (issue 6): a locked scene with its lock mask and mini store,
/// purchases through GamePluginManager, restore, the store scene and the saved record.
/// </summary>
public class StoreTests : WorldTest
{
	// ---- the objects the scenes look up, as small as the code allows ----

	private static GameObject SpriteButton(GameObject pParent, string pName, GameButtonId pId)
	{
		// GameUISpriteIDButton supplies the buttonId that ButtonWithId and the scenes match on;
		// its contentData uses pName for both fields.
		GameObject tObject = MainLevels.Button(pParent, pName, Vector3.zero);
		GameUISpriteIDButton tButton = tObject.AddComponent<GameUISpriteIDButton>();
		tButton.buttonId = pId;
		tButton.contentData = new TallenorUISpriteButtonData(pName, pName);
		return tObject;
	}

	/// <summary>Makes pObject a store product button with a price label.</summary>
	private static GameUIStoreProductSpriteButton AddProductButton(GameObject pObject)
	{
		pObject.AddComponent<UISprite>();
		pObject.AddComponent<BoxCollider>();
		// The Price child's UILabel is the label whose text the store tests read back through
		// GetComponentInChildren<UILabel>.
		MainLevels.Child(pObject, "Price").AddComponent<UILabel>();
		GameUIStoreProductSpriteButton tButton = pObject.AddComponent<GameUIStoreProductSpriteButton>();
		tButton.contentData = new TallenorUISpriteButtonData(pObject.name, pObject.name);
		return tButton;
	}

	private static void RegisterScenes()
	{
		// MainLevels.Register comes first, so the splash and main levels exist before the scene
		// prefabs are added.
		MainLevels.Register();

		// the dress data that the first scene switch waits for: one skin, nothing else.
		TallenorDressAssetManager tDressAssets = TallenorDressAssetManager.SharedManager;
		TallenorDressGlobalItemInfo tSkinPack = new TallenorDressGlobalItemInfo { id = 1, name = "skin", path = "skin", embedded = true };
		TallenorDressGlobalInfo tDressInfo = ScriptableObject.CreateInstance<TallenorDressGlobalInfo>();
		// The chained assignment makes the four fields share one empty array, so only the single
		// skin pack is listed.
		tDressInfo.stylePackInfos = tDressInfo.modelPackInfos = tDressInfo.slotPackInfos = tDressInfo.bgInfos = new TallenorDressGlobalItemInfo[0];
		tDressInfo.skinPackInfos = new TallenorDressGlobalItemInfo[] { tSkinPack };
		tDressInfo.categoryInfos = new TallenorDressGlobalCatetoryInfo[0];
		// Each bundle is registered under the URL the dress manager computes, GlobalInfoUrl and
		// SkinPackUrl(tSkinPack), so its loads return these objects.
		AssetBundle.Register(tDressAssets.GlobalInfoUrl, tDressInfo);
		TallenorDressSkinPackInfo tSkins = ScriptableObject.CreateInstance<TallenorDressSkinPackInfo>();
		tSkins.iconAtlases = new string[0];
		tSkins.items = new TallenorDressSkinItemInfo[] { new TallenorDressSkinItemInfo { name = "skin_1", isBasic = true } };
		AssetBundle.Register(tDressAssets.SkinPackUrl(tSkinPack), tSkins);

		GameObject tTransition = GameObject.CreatePrefab("UI Root (2D) - Transition");
		Animation tAnimation = tTransition.AddComponent<Animation>();
		// Each clip is 0.1 s long, so the three together take 0.3 s, well inside the 3 s the tests
		// run after a switch.
		foreach (string tClip in new string[] { "in", "idle", "out" })
		{
			tAnimation.AddClip(new AnimationClip(tClip, 0.1f), tClip);
		}
		Resources.Register("UI Root (2D) - Transition", tTransition);

		GameObject tPrinceUi = GameObject.CreatePrefab("UI Prince");
		GameObject tPrince = GameObject.CreatePrefab("scene_manager_princes");
		tPrince.AddComponent<GamePrinceSceneManager>().uiRootObjectPrefab = tPrinceUi;
		Resources.Register("scene_manager_princes", tPrince);

		GameObject tMaskUi = GameObject.CreatePrefab("Lock Mask");
		SpriteButton(tMaskUi, "Map", GameButtonId.Common_Map);
		// The Unlock button is absent while the mini store is open and present again after Close,
		// as the first test checks.
		SpriteButton(tMaskUi, "Unlock", GameButtonId.SceneLock_UnLock);
		GameObject tMask = GameObject.CreatePrefab("common_scene_lock_mask");
		tMask.AddComponent<GameSceneLockMask>().lockMaskObjectPrefab = tMaskUi;
		Resources.Register("common_scene_lock_mask", tMask);

		GameObject tMiniUi = GameObject.CreatePrefab("Mini Store");
		tMiniUi.AddComponent<TallenorUITransitionPlayer>();
		SpriteButton(tMiniUi, "Close", GameButtonId.Store_Close);
		SpriteButton(tMiniUi, "Shop", GameButtonId.Store_Shop);
		AddProductButton(MainLevels.Child(tMiniUi, "unlockfull"));
		// "unlocksingle" gets only a UIPanel here, yet the first test expects a product button of
		// that name under it once the mini store is shown.
		MainLevels.Child(tMiniUi, "unlocksingle").AddComponent<UIPanel>();
		GameObject tBallroomItem = GameObject.CreatePrefab("Ballroom Item");
		AddProductButton(tBallroomItem);
		// One Purchase prefab is given to both the mini store and the store scene manager.
		GameObject tPurchase = GameObject.CreatePrefab("Purchase");
		tPurchase.AddComponent<GameStoreProductPurchase>();
		GameObject tMini = GameObject.CreatePrefab("common_mini_store");
		GameMiniStoreManager tMiniManager = tMini.AddComponent<GameMiniStoreManager>();
		tMiniManager.uiMiniStoreObjectPrefab = tMiniUi;
		tMiniManager.uiMiniStoreProductSmallItemBallroomObjectPrefab = tBallroomItem;
		tMiniManager.storeProductPurchaseObjectPrefab = tPurchase;
		Resources.Register("common_mini_store", tMini);

		GameObject tStoreUi = GameObject.CreatePrefab("UI Store");
		SpriteButton(tStoreUi, "Close", GameButtonId.Store_Close);
		// Six buttons, product0 to product5; the store test pairs product i with
		// StoreProductDatas[i].
		for (int i = 0; i < 6; i++)
		{
			AddProductButton(MainLevels.Child(tStoreUi, "product" + i));
		}
		GameObject tStore = GameObject.CreatePrefab("scene_manager_store");
		GameStoreSceneManager tStoreManager = tStore.AddComponent<GameStoreSceneManager>();
		tStoreManager.uiRootObjectPrefab = tStoreUi;
		tStoreManager.storeProductPurchaseObjectPrefab = tPurchase;
		Resources.Register("scene_manager_store", tStore);
	}

	/// <summary>Starts the program and runs it to the title scene.</summary>
	private static void Boot()
	{
		RegisterScenes();
		// As in the start tests, 30 frames take the splash to the title.
		Application.LoadLevel(0);
		Player.RunFrames(30);
	}

	/// <summary>From the title, the start button's scene switch is sent to pSceneId instead.</summary>
	private static void EnterFromTitle(GameSceneId pSceneId)
	{
		UICamera.Click(Object.FindObjectsOfType<GameUISpriteIDButton>().First(b => b.buttonId == GameButtonId.Main_Start).gameObject);
		// The override comes after the click, so it replaces the scene the start button asked for;
		// the 3 s then let the transition and scene load finish.
		GameMainController.SharedController.WillSwitchNextScene(pSceneId);
		Player.RunSeconds(3f);
	}

	/// <summary>A restart as in WorldTest, then the start.</summary>
	private void Reboot()
	{
		// Restart keeps the data folder, so whatever SaveRecord and purchases wrote is read again
		// by the new boot.
		Restart();
		Boot();
	}

	private static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	private static GameUIStoreProductSpriteButton ProductButtonNamed(string pName)
	{
		// First throws when no button has that name, while ButtonWithId returns null so tests can
		// assert a button is absent.
		return Object.FindObjectsOfType<GameUIStoreProductSpriteButton>().First(b => b.name == pName);
	}

	private static GameObject ButtonWithId(GameButtonId pId)
	{
		GameUISpriteIDButton tButton = Object.FindObjectsOfType<GameUISpriteIDButton>().FirstOrDefault(b => b.buttonId == pId);
		return tButton == null ? null : tButton.gameObject;
	}

	/// <summary>Clicks the object, runs the player loop, and answers the alert shown with its first button.</summary>
	private static EtceteraAndroid.Alert ClickAndAnswerAlert(GameObject pObject)
	{
		UICamera.Click(pObject);
		// One second lets the alert appear, and the second pause after pressing lets the answer
		// take effect.
		Player.RunSeconds(1f);
		EtceteraAndroid.Alert tAlert = EtceteraAndroid.OpenAlert;
		Assert.NotNull(tAlert);
		EtceteraAndroid.PressAlertButton(tAlert.Buttons[0]);
		Player.RunSeconds(1f);
		return tAlert;
	}

	private static string BundleId(GameStoreProductId pId)
	{
		// Bundle ids come from the plugin manager, so the tests stay in step with the ids the
		// store actually uses.
		return GamePluginManager.ShareManager.StoreProductBundleIdentifier(pId);
	}

	[Fact]
	public void ALockedSceneShowsTheMaskAndAMiniStoreWhereAnUnpaidPurchaseFailsAndTheSceneStaysLocked()
	{
		Boot();
		EnterFromTitle(GameSceneId.Prince);

		Assert.Equal(GameSceneId.Prince, GameMainController.SharedController.CurSceneId);
		Assert.NotNull(Find<GameSceneLockMask>());
		// With the mini store open over the lock mask, the Unlock button is not found.
		Assert.Null(ButtonWithId(GameButtonId.SceneLock_UnLock));
		Assert.Equal(BundleId(GameStoreProductId.Unlock_All), ProductButtonNamed("unlockfull").StoreProductData.BundleId);
		GameUIStoreProductSpriteButton tSingle = ProductButtonNamed("unlocksingle");
		Assert.Equal("unlocksingle", tSingle.transform.parent.name);
		Assert.Equal(BundleId(GameStoreProductId.SceneLimitation_Ballroom), tSingle.StoreProductData.BundleId);

		// No Pay was made, so the purchase is started but fails, and no record key is written for
		// the product.
		EtceteraAndroid.Alert tAlert = ClickAndAnswerAlert(tSingle.gameObject);
		Assert.Equal(new string[] { BundleId(GameStoreProductId.SceneLimitation_Ballroom) }, Unibiller.InitiatedPurchases);
		Assert.Equal(Localization.Get("txt_prompt_info_store_purchase_failed"), tAlert.Message);
		Assert.False(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Prince));
		Assert.False(PlayerPrefs.HasKey(BundleId(GameStoreProductId.SceneLimitation_Ballroom).GetHashCode().ToString()));
		Assert.NotNull(Find<GameMiniStoreManager>());

		// a product the store does not list fails the same way.
		GamePluginManager.ShareManager.StartCoroutine(GamePluginManager.ShareManager.StoreKitPurchaseProduct("com.example.unlisted"));
		Player.RunSeconds(1f);
		Assert.Equal(Localization.Get("txt_prompt_info_store_purchase_failed"), EtceteraAndroid.OpenAlert.Message);
		EtceteraAndroid.PressAlertButton(EtceteraAndroid.OpenAlert.Buttons[0]);
		Player.RunSeconds(1f);

		// Close leaves the mini store for the lock mask again.
		UICamera.Click(ButtonWithId(GameButtonId.Store_Close));
		Player.RunSeconds(1f);
		Assert.Null(Find<GameMiniStoreManager>());
		Assert.NotNull(ButtonWithId(GameButtonId.SceneLock_UnLock));
		Assert.Equal(GameSceneId.Prince, GameMainController.SharedController.CurSceneId);
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void APaidUnlockAllOpensTheSceneObtainsItsContentsAndAllOfItIsThereAfterARestart()
	{
		Boot();
		EnterFromTitle(GameSceneId.Prince);
		// Pay runs before the click, so the payment is already in the store account when the
		// purchase runs.
		Pay(BundleId(GameStoreProductId.Unlock_All));

		EtceteraAndroid.Alert tAlert = ClickAndAnswerAlert(ProductButtonNamed("unlockfull").gameObject);
		Assert.Equal(Localization.Get("txt_prompt_info_store_purchase_succeed"), tAlert.Message);
		Assert.Null(Find<GameMiniStoreManager>());
		Assert.Null(Find<GameSceneLockMask>());
		Assert.Equal(GameSceneId.Prince, GameMainController.SharedController.CurSceneId);
		AssertUnlockAllObtained();

		// The same checks after a reboot show that the unlock was saved and not just held in
		// memory.
		Reboot();
		AssertUnlockAllObtained();
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}

	private static void AssertUnlockAllObtained()
	{
		GameData tData = GameData.SharedData;
		// Unlock_All must release these three scenes, the invitation limit, the ads and the model
		// pack checked below.
		foreach (GameSceneId tScene in new GameSceneId[] { GameSceneId.Prince, GameSceneId.Spa, GameSceneId.Photo })
		{
			Assert.True(tData.IsSceneReleasedAllowEnter(tScene));
		}
		Assert.True(tData.InvitationTimesLimitationIsReleased);
		Assert.True(tData.AdsIsRemoved);
		Assert.False(TallenorDressAssetManager.SharedManager.DressModelPackIsLocked("model_longdress_002"));
	}

	[Fact]
	public void ARestoreReappliesAPurchaseTheStoreHasRecorded()
	{
		// The payment exists before boot while no record does, so the game starts with Spa locked.
		Pay(BundleId(GameStoreProductId.SceneLimitation_Spa));
		Boot();
		Assert.False(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Spa));

		// Opening the store scene restores the account's purchases; Spa becomes enterable while
		// InitiatedPurchases stays empty.
		EnterFromTitle(GameSceneId.Store);

		Assert.True(GameData.SharedData.IsSceneReleasedAllowEnter(GameSceneId.Spa));
		string tBundleId = BundleId(GameStoreProductId.SceneLimitation_Spa);
		// The restored record stores the bundle id's hash code as its value, under that hash
		// code's string as its key.
		Assert.Equal(tBundleId.GetHashCode(), PlayerPrefs.GetInt(tBundleId.GetHashCode().ToString()));
		Assert.Empty(Unibiller.InitiatedPurchases);
	}

	[Fact]
	public void TheStoreListsTheProductsWithTheirPricesSellsAndCloseReturnsToTheSceneItWasEnteredFrom()
	{
		Boot();
		EnterFromTitle(GameSceneId.Prince);
		UICamera.Click(ButtonWithId(GameButtonId.Store_Shop));
		Player.RunSeconds(3f);

		Assert.Equal(GameSceneId.Store, GameMainController.SharedController.CurSceneId);
		// The expected prices follow the order of StoreProductDatas.
		string[] tPrices = { "$4.99", "$1.99", "$1.99", "$1.99", "$2.99", "$1.99" };
		for (int i = 0; i < tPrices.Length; i++)
		{
			GameUIStoreProductSpriteButton tButton = ProductButtonNamed("product" + i);
			Assert.Same(GameData.SharedData.StoreProductDatas[i], tButton.StoreProductData);
			Assert.Equal(tPrices[i], tButton.GetComponentInChildren<UILabel>().text);
		}

		// a paid remove-ads shows its obtained title; bought once more, it only prompts.
		GameObject tRemoveAds = ProductButtonNamed("product5").gameObject;
		Pay(BundleId(GameStoreProductId.RemoveAds));
		// Paying first makes this purchase succeed; the button's label then changes to the no-ads
		// text.
		ClickAndAnswerAlert(tRemoveAds);
		Assert.True(GameData.SharedData.AdsIsRemoved);
		Assert.Equal(Localization.Get("txt_store_no_ads"), tRemoveAds.GetComponentInChildren<UILabel>().text);
		// A second click on a product already obtained only shows the unlocked prompt.
		EtceteraAndroid.Alert tAlert = ClickAndAnswerAlert(tRemoveAds);
		Assert.Equal(Localization.Get("txt_prompt_info_store_unlocked"), tAlert.Message);
		Assert.Empty(Unibiller.InitiatedPurchases);

		UICamera.Click(ButtonWithId(GameButtonId.Store_Close));
		Player.RunSeconds(3f);
		// Close goes back to Prince, the scene the store was entered from, and Prince is still
		// locked.
		Assert.Equal(GameSceneId.Prince, GameMainController.SharedController.CurSceneId);
		Assert.NotNull(Find<GameSceneLockMask>());
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void InvitationsThePresentDateUnlockedScenesAndRemovedAdsSurviveARestartAndChangedValuesAreRefused()
	{
		Boot();
		GameData tData = GameData.SharedData;
		tData.InvitationAddRemainingTimes(2);
		tData.DailyPresentSaveDate();
		tData.ReleaseSceneAllowEnter(new GameSceneId[] { GameSceneId.Spa }, true);
		tData.RemoveAds();
		// SaveRecord writes all four changes before the reboot reads them back.
		tData.SaveRecord();

		Reboot();
		tData = GameData.SharedData;
		Assert.Equal(2, tData.InvitationRemainingTimes);
		Assert.True(tData.IsSceneAllowEnter(GameSceneId.Prince));
		// The present date was saved today, so the interval is 0 days.
		Assert.Equal(0, tData.DailyPresentIntervalDays);
		Assert.True(tData.IsSceneReleasedAllowEnter(GameSceneId.Spa));
		Assert.False(tData.IsSceneReleasedAllowEnter(GameSceneId.Photo));
		Assert.True(tData.AdsIsRemoved);

		// These three values are written straight into PlayerPrefs under the same hashed keys.
		// After the reboot none is accepted: invitations read 0, the interval reads 0 and not 3,
		// and Spa is locked again.
		PlayerPrefs.SetInt("invitation_remaining_times".GetHashCode().ToString(), 50);
		PlayerPrefs.SetString("daily_present_last_date".GetHashCode().ToString(), System.DateTime.Today.AddDays(-3).ToShortDateString());
		PlayerPrefs.SetInt("scene_allow_enter_id_Spa".GetHashCode().ToString(), 2);
		PlayerPrefs.Save();
		Reboot();
		tData = GameData.SharedData;
		Assert.Equal(0, tData.InvitationRemainingTimes);
		Assert.Equal(0, tData.DailyPresentIntervalDays);
		Assert.False(tData.IsSceneReleasedAllowEnter(GameSceneId.Spa));
	}
}
