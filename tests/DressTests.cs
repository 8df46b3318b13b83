/*
 * The tests boot the main level with the bundles from DressBundles and drive the dress controller
 * in the same order the scene code does: data preparation first, then the basic dress, then item
 * or skin changes. Each step is awaited by polling a readiness flag frame by frame. The tests
 * check which items are worn, the meshes, bones and materials put under the character, suit state
 * and its particle effect, a kept skin, and the lock and "new" flags of packs across a purchase
 * and a restart. Every item, slot and pack name asserted here comes from DressBundles, so the two
 * change together.
 */
using System;
using System.IO;
using System.Collections.Generic;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;
using UnityEngine;
using Xunit;

/// <summary>
/// The dress organization on the main level: the asset manager loads the bundles that DressBundles
/// registers, and the controller is driven as GameMainController and the scene managers drive it.
/// </summary>
public class DressTests : WorldTest
{
	/// <summary>
	/// Must equal the model pack name that DressBundles writes as a literal in its entries, its
	/// style items and its model pack URL.
	/// </summary>
	private const string kModelPack = "model_longdress_002";

	/// <summary>The main level, as the splash opens it, with the dress bundles in place.</summary>
	private static TallenorDressController Boot()
	{
		// Registration goes before LoadLevel so that the level loads against these bundles and
		// levels. SharedController is read only after frames have run on the loaded level.
		DressBundles.Register();
		MainLevels.Register();
		Application.LoadLevel(1);
		Player.RunFrames(3);
		return TallenorDressController.SharedController;
	}

	/// <summary>
	/// Polls pCondition, running at most 300 frames and stopping at the first frame where it holds.
	/// If it already holds, no frame runs.
	/// </summary>
	private static void RunUntil(Func<bool> pCondition)
	{
		for (int i = 0; i < 300 && !pCondition(); i++)
		{
			Player.RunFrame();
		}
		// The condition is checked once more after the loop, so running out of frames fails the
		// test instead of letting it go on with half-loaded state.
		Assert.True(pCondition());
	}

	/// <summary>As SceneSwitchTransition on the first scene change.</summary>
	private static void PrepareDatas(TallenorDressController pController)
	{
		// Preparation finishes over later frames, so the flag is polled before any dressing call.
		// Both DressBasic and the pack tests depend on this step.
		pController.PrepareDressDatas();
		RunUntil(() => pController.AllsDressDataPrepareIsReady);
	}

	/// <summary>As SceneSwitchTransition, then GameDressSceneManager.InitContent (shows the character the title hid, dresses it).</summary>
	private static Transform DressBasic(TallenorDressController pController)
	{
		// The order matters: the data must be ready before a character is set and the basic dress
		// prepared, and the basic bundles must be ready before UpdateStyleItems puts them on.
		PrepareDatas(pController);
		Transform tCharacter = GameMainController.SharedController.SceneCharacterTrans;
		pController.SetDressCharacter(tCharacter, GameData.SharedData.CharacterRootBoneName);
		pController.PrepareBasicDress();
		RunUntil(() => pController.AllBasicDressPrepareIsReady);
		// The character root is activated before the first style update, since the title scene had
		// hidden it.
		GameMainController.SharedController.SceneCharacterRootTrans.gameObject.SetActive(true);
		pController.UpdateStyleItems(true, true, true);
		return tCharacter;
	}

	/// <summary>
	/// Looks the item up by category name, then by item name, in the asset manager's data. The
	/// names must be ones that DressBundles registered.
	/// </summary>
	private static TallenorDressStyleCategoryItemData Item(string pCategory, string pName)
	{
		return (TallenorDressStyleCategoryItemData)TallenorDressAssetManager.SharedManager.StyleCategoryData(pCategory).ItemDatas[pName];
	}

	/// <summary>As the dress scene on an icon click: add (or remove, when worn), wait for the bundles, update.</summary>
	private static void Toggle(TallenorDressController pController, TallenorDressStyleCategoryItemData pItem)
	{
		string tName = pItem.itemInfo.name;
		// Choosing add or remove from the current state means two calls on one item put it on and
		// then take it off. The suit test relies on this.
		if (pController.StyleItemIsDressed(tName))
		{
			pController.PrepareRemoveStyleItem(tName, pItem);
		}
		else
		{
			pController.PrepareAddStyleItem(tName, pItem);
		}
		RunUntil(() => pController.AllWillAddedStyleItemsIsReady);
		// The second argument differs from DressBasic's first update (false here, true there). One
		// more frame then runs before the caller asserts.
		pController.UpdateStyleItems(true, false, true);
		Player.RunFrame();
	}

	private static void PurchaseDresses()
	{
		// Buys the store product mapped from GameStoreProductId.Dresses. The pack tests use it to
		// turn the locked model pack into an unlocked one.
		GameData.SharedData.PurchaseStoreProduct(GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Dresses));
	}

	[Fact]
	public void TheControllerPreparesTheDataAndPutsTheBasicDressOnTheCharacter()
	{
		TallenorDressController tController = Boot();
		Transform tCharacter = DressBasic(tController);

		// longdress_a and crown_b are the items DressBundles marks basic. longdress_b is not
		// basic, so it stays off.
		Assert.True(tController.StyleItemIsDressed("longdress_a"));
		Assert.True(tController.StyleItemIsDressed("crown_b"));
		Assert.False(tController.StyleItemIsDressed("longdress_b"));
		// The worn mesh is named after the model asset ("asset_" + item name). Its first bone is
		// resolved by the holder's bone name "doll Pelvis" to the character's own bone. Its shader
		// and texture come from the model item's material info.
		SkinnedMeshRenderer tRenderer = tCharacter.Find("asset_longdress_a").GetComponent<SkinnedMeshRenderer>();
		Assert.Same(tCharacter.Find("doll Pelvis"), tRenderer.bones[0]);
		Assert.Equal("Dress/Cloth", tRenderer.material.shader.name);
		Assert.Equal("tex_longdress_a", tRenderer.material.GetTexture("_MainTex").name);
		Assert.Equal(1f, tController.BasicDressPrepareTotalProgress);

		TallenorUIDressCategoryData tUiCategory = null;
		// Finds the UI category whose Categories list "longdress". If several do, the last one
		// wins. If none does, tUiCategory stays null and the next assertion throws.
		foreach (TallenorUIDressCategoryData tData in TallenorDressAssetManager.SharedManager.DressUICategoryDatas.Values)
		{
			if (Array.IndexOf(tData.Categories, "longdress") >= 0)
			{
				tUiCategory = tData;
			}
		}
		Assert.True(tUiCategory.ShouldShowInPanel);
		RunUntil(() => tController.UiCategoryIconUiAtlasesIsReady(tUiCategory));
		// Besides the state checks, the whole boot and dressing must log no exception and no
		// error.
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:") || l.StartsWith("Error:"));
	}

	[Fact]
	public void AnAddedItemTakesOffTheItemOnItsSlotLayerAndLeavesTheOtherLayer()
	{
		TallenorDressController tController = Boot();
		Transform tCharacter = DressBasic(tController);

		// longdress_a and longdress_b both take the "body" slot on place 0, layer 0x01, so adding
		// b takes a and its mesh off. The crown's "head" slot also covers place 0 but on layer
		// 0x02, so crown_b stays.
		Toggle(tController, Item("longdress", "longdress_b"));

		Assert.True(tController.StyleItemIsDressed("longdress_b"));
		Assert.False(tController.StyleItemIsDressed("longdress_a"));
		Assert.Null(tCharacter.Find("asset_longdress_a"));
		Assert.NotNull(tCharacter.Find("asset_longdress_b"));
		Assert.True(tController.StyleItemIsDressed("crown_b"));
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void ASuitIsReportedDressedWhileAllItsItemsAreWorn()
	{
		TallenorDressController tController = Boot();
		DressBasic(tController);
		TallenorDressStyleCategoryItemData tDress = Item("longdress", "longdress_b");
		// The character root's first particle system, with inactive children included (the true
		// argument), is the suit effect checked below.
		ParticleSystem tSuitEffect = GameMainController.SharedController.SceneCharacterRootTrans.GetComponentInChildren<ParticleSystem>(true);
		// suit_b is longdress_b plus crown_b. The basic dress wears crown_b with longdress_a, so
		// the suit starts incomplete.
		Assert.False(tDress.linkedSuitDatas[0].AllItemIsDressed);

		Toggle(tController, tDress);
		Assert.True(tDress.linkedSuitDatas[0].AllItemIsDressed);
		Assert.True(tSuitEffect.isPlaying);

		// The second toggle removes longdress_b. The test expects longdress_a back on the body,
		// the suit incomplete again and its effect stopped.
		Toggle(tController, tDress);
		Assert.True(tController.StyleItemIsDressed("longdress_a"));
		Assert.False(tDress.linkedSuitDatas[0].AllItemIsDressed);
		Assert.False(tSuitEffect.isPlaying);
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void AnAdditionalItemIsDrawnIntoItsMainItemOnlyWhileThatIsWorn()
	{
		TallenorDressController tController = Boot();
		Transform tCharacter = DressBasic(tController);
		TallenorDressStyleCategoryItemData tSash = Item("sash", "sash_a");

		// sash_a's asset is additional and linked to asset_longdress_a. With longdress_b worn,
		// toggling the sash must not leave it worn.
		Toggle(tController, Item("longdress", "longdress_b"));
		Toggle(tController, tSash);
		Assert.False(tController.StyleItemIsDressed("sash_a"));

		// longdress_a is off at this point, so this toggle adds it and displaces longdress_b. The
		// sash can then be drawn into it.
		Toggle(tController, Item("longdress", "longdress_a"));
		Toggle(tController, tSash);
		Assert.True(tController.StyleItemIsDressed("sash_a"));
		// The sash has no mesh of its own: its texture ends up as the main texture of
		// longdress_a's material.
		Assert.Equal("tex_sash_a", tCharacter.Find("asset_longdress_a").GetComponent<SkinnedMeshRenderer>().material.GetTexture("_MainTex").name);
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void ACharacterKeepsItsSkinAcrossASwitchAndACleanedCharacterIsLetGo()
	{
		TallenorDressController tController = Boot();
		// The shadow prefab is set before dressing so that the character gets a
		// TallenorSceneObjectShadow. The final assertion checks that one is no longer left on the
		// cleaned doll.
		tController.CharacterShadowObjectPrefab = GameObject.CreatePrefab("shadow");
		Transform tCharacter = DressBasic(tController);
		string tRootBone = GameData.SharedData.CharacterRootBoneName;
		Transform tDoll = new GameObject("doll").transform;

		// skin_b is the pack's non-basic skin. It is loaded, applied, and then the dressed
		// character is switched to the doll and back to check that the skin survives the switch.
		tController.PrepareSwitchSkin((TallenorDressSkinCategoryItemData)TallenorDressAssetManager.SharedManager.SkinCategoryData.ItemDatas["skin_b"]);
		RunUntil(() => tController.AllWillSwitchSkinItemsIsReady);
		tController.UpdateDressSkin();
		tController.SetDressCharacter(tDoll, tRootBone);
		tController.SetDressCharacter(tCharacter, tRootBone);
		Assert.True(tController.StyleItemIsSkinned("skin_b"));

		// As a scene that ends while its doll is still the character being dressed.
		tController.SetDressCharacter(tDoll, tRootBone);
		tController.CleanDressCharacter(tDoll);
		Player.RunFrame();
		// inactive children are searched as well, so a disabled shadow left on the doll would
		// still fail the test.
		Assert.Null(tDoll.GetComponentInChildren<TallenorSceneObjectShadow>(true));
	}

	[Fact]
	public void ALockedModelPackStaysLockedUntilTheDressesProductUnlocksIt()
	{
		PrepareDatas(Boot());
		// The style pack info is reached through longdress_b's icon pack bundle data. longdress_b
		// has id 1 and index 1 in the pack's items, and 1 is the value passed below.
		TallenorDressStylePackInfo tPack = (TallenorDressStylePackInfo)Item("longdress", "longdress_b").linkedIconPackBundleData.IconPackInfo;
		TallenorDressAssetManager tManager = TallenorDressAssetManager.SharedManager;
		GameStoreProductItemContentDressModelPackData tContent = new GameStoreProductItemContentDressModelPackData(kModelPack);
		// Before the purchase, the pack declared in DressBundles reads as locked, its store
		// content as not obtained, and item 1 as not newly unlocked.
		Assert.True(tManager.DressModelPackIsLocked(kModelPack));
		Assert.False(tContent.IsObtained());
		Assert.False(tManager.DressStylePackIsItemNewUnlocked(tPack, 1));

		PurchaseDresses();

		Assert.False(tManager.DressModelPackIsLocked(kModelPack));
		Assert.True(tContent.IsObtained());
		Assert.True(tManager.DressStylePackIsItemNewUnlocked(tPack, 1));
	}

	[Fact]
	public void AStylePacksNewFlagsSurviveAReload()
	{
		PrepareDatas(Boot());
		PurchaseDresses();
		TallenorDressStylePackInfo tPack = (TallenorDressStylePackInfo)Item("longdress", "longdress_b").linkedIconPackBundleData.IconPackInfo;
		// Only item 1's new flag is cleared, so after the reload items 0 and 2 must still read as
		// new while 1 does not.
		TallenorDressAssetManager.SharedManager.DressStylePackCancelNewUnlockFlag(tPack, 1);

		// The app goes to the background, where it is closed.
		Player.SendApplicationPause(true);
		Restart();
		PrepareDatas(Boot());

		TallenorDressAssetManager tManager = TallenorDressAssetManager.SharedManager;
		// The pack info is fetched again because the earlier reference belongs to the run before
		// Restart.
		tPack = (TallenorDressStylePackInfo)Item("longdress", "longdress_b").linkedIconPackBundleData.IconPackInfo;
		Assert.True(tManager.DressStylePackIsItemNewUnlocked(tPack, 0));
		Assert.False(tManager.DressStylePackIsItemNewUnlocked(tPack, 1));
		Assert.True(tManager.DressStylePackIsItemNewUnlocked(tPack, 2));
		Assert.False(tManager.DressModelPackIsLocked(kModelPack));
	}
}

/// <summary>
/// Bundles for the asset manager: a global info with one style, skin, slot and model pack, and the
/// model, material, texture and UI atlas bundles they name. Two long dresses take the "body" slot;
/// the crown's "head" slot shares that place on another layer. longdress_b and crown_b make a suit.
/// sash_a has no mesh: it is drawn into longdress_a's material. skin_b is a second, not basic, skin.
/// </summary>
public static class DressBundles
{
	/// <summary>
	/// Every pack is registered at a URL built from the embedded root, the pack's directory, its
	/// name and an extension. The global info's entries give path = name, so each name passed to
	/// Entries must match the name in its pack's URL. The same atlas prefab is registered next to
	/// both the style and the skin pack info.
	/// </summary>
	public static void Register()
	{
		string tRoot = TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl;
		TallenorDressGlobalInfo tGlobal = Info<TallenorDressGlobalInfo>("dress_global_info");
		tGlobal.stylePackInfos = Entries("style_a");
		tGlobal.skinPackInfos = Entries("skin_a");
		tGlobal.slotPackInfos = Entries("slot_a");
		tGlobal.modelPackInfos = Entries("model_longdress_002");
		tGlobal.bgInfos = new TallenorDressGlobalItemInfo[0];
		tGlobal.categoryInfos = new TallenorDressGlobalCatetoryInfo[] {
			new TallenorDressGlobalCatetoryInfo { name = "longdress", linkedSlot = "body", weight = 10 },
			new TallenorDressGlobalCatetoryInfo { name = "crown", linkedSlot = "head", weight = 1 },
			new TallenorDressGlobalCatetoryInfo { name = "sash", weight = 1 } };
		AssetBundle.Register(tRoot + TallenorDressAssetHelper.DressBundleInfoDirectory + TallenorDressAssetHelper.DressBundleInfoName + TallenorDressAssetHelper.DressBundleInfoExtension, tGlobal);

		TallenorDressSlotPackInfo tSlots = Info<TallenorDressSlotPackInfo>("slot_a");
		// head's mask 1 | 2 = 3 covers places 0 and 1, so it overlaps body's place 0, but on layer
		// 0x02 instead of 0x01.
		tSlots.items = new TallenorDressSlotItemInfo[] { Slot("body", 1, 0x01), Slot("head", 1 | 2, 0x02) };
		AssetBundle.Register(tRoot + TallenorDressAssetHelper.DressBundleSlotPackDirectory + "slot_a" + TallenorDressAssetHelper.DressBundleInfoExtension, tSlots);

		TallenorDressSkinPackInfo tSkins = Info<TallenorDressSkinPackInfo>("skin_a");
		tSkins.iconAtlases = new string[] { "atlas_a" };
		tSkins.items = new TallenorDressSkinItemInfo[] { new TallenorDressSkinItemInfo { name = "skin_a", isBasic = true, icon = "icon_skin", iconInUiAtlas = "atlas_a" },
			new TallenorDressSkinItemInfo { name = "skin_b", icon = "icon_skin", iconInUiAtlas = "atlas_a" } };
		string tSkinUrl = tRoot + TallenorDressAssetHelper.DressBundleSkinPackDirectory + "skin_a" + TallenorDressAssetHelper.DressBundleInfoExtension;
		AssetBundle.Register(tSkinUrl, tSkins);

		TallenorDressStylePackInfo tStyles = Info<TallenorDressStylePackInfo>("style_a");
		tStyles.iconAtlases = new string[] { "atlas_a" };
		tStyles.modelPacks = new string[] { "model_longdress_002" };
		tStyles.items = new TallenorDressStyleItemInfo[] {
			Style(0, "longdress_a", "longdress", true, null),
			Style(1, "longdress_b", "longdress", false, "suit_b"),
			Style(2, "crown_b", "crown", true, "suit_b"),
			Style(3, "sash_a", "sash", false, null) };
		string tStyleUrl = tRoot + TallenorDressAssetHelper.DressBundleStylePackDirectory + "style_a" + TallenorDressAssetHelper.DressBundleInfoExtension;
		AssetBundle.Register(tStyleUrl, tStyles);
		GameObject tAtlas = GameObject.CreatePrefab("atlas_a");
		tAtlas.AddComponent<UIAtlas>();
		AssetBundle.Register(Path.GetDirectoryName(tStyleUrl) + "/atlas_a" + TallenorDressAssetHelper.DressBundleUiAtlasExtension, tAtlas);
		AssetBundle.Register(Path.GetDirectoryName(tSkinUrl) + "/atlas_a" + TallenorDressAssetHelper.DressBundleUiAtlasExtension, tAtlas);

		TallenorDressModelPackInfo tModels = Info<TallenorDressModelPackInfo>("model_longdress_002");
		string tModelUrl = tRoot + TallenorDressAssetHelper.DressBundleModelPackDirectory + "model_longdress_002" + TallenorDressAssetHelper.DressBundleModelExtension;
		AssetBundle.Register(tModelUrl, tModels);
		string tFolder = Path.GetDirectoryName(tModelUrl) + "/";
		List<TallenorDressModelItemInfo> tItems = new List<TallenorDressModelItemInfo>();
		List<TallenorDressModelAssetInfo> tAssets = new List<TallenorDressModelAssetInfo>();
		// Each name gets a model item "item_" + name, an asset "asset_" + name and a texture
		// "tex_" + name. A mesh prefab is registered in the model folder, with its
		// SkinnedMeshRenderer child as the holder's model, bound to one bone named "doll Pelvis".
		foreach (string tName in new string[] { "longdress_a", "longdress_b", "crown_b", "sash_a" })
		{
			TallenorDressMaterialPropertyInfo tProperties = new TallenorDressMaterialPropertyInfo {
				texturePropertys = new string[] { "_MainTex" }, textures = new string[] { "tex_" + tName }, textureAnisoLevels = new int[] { 1 } };
			tItems.Add(new TallenorDressModelItemInfo { name = "item_" + tName, assetName = "asset_" + tName,
				materialInfo = new TallenorDressMaterialInfo { shaderName = "Dress/Cloth", commonPropertyInfo = tProperties } });
			tAssets.Add(new TallenorDressModelAssetInfo { name = "asset_" + tName });

			Texture2D tTexture = new Texture2D(2, 2);
			tTexture.name = "tex_" + tName;
			AssetBundle.Register(tFolder + "tex_" + tName + TallenorDressAssetHelper.DressBundleTextureExtension, tTexture);

			GameObject tBundle = GameObject.CreatePrefab("asset_" + tName);
			GameObject tMesh = new GameObject("mesh");
			tMesh.transform.parent = tBundle.transform;
			tMesh.AddComponent<SkinnedMeshRenderer>();
			TallenorDressModelHolder tHolder = tBundle.AddComponent<TallenorDressModelHolder>();
			tHolder.model = tMesh;
			tHolder.boneNames = new string[] { "doll Pelvis" };
			AssetBundle.Register(tFolder + "asset_" + tName + TallenorDressAssetHelper.DressBundleModelExtension, tBundle);
		}
		// Index 3 is sash_a by the order of the name list above. Reordering that list would make
		// another asset additional.
		tAssets[3].isAdditional = true;
		tAssets[3].linkedAsset = "asset_longdress_a";
		tModels.items = tItems.ToArray();
		tModels.assets = tAssets.ToArray();
		// The material bundle's name is the shader name "Dress/Cloth" with its slash written as an
		// underscore.
		AssetBundle.Register(tFolder + "Dress_Cloth" + TallenorDressAssetHelper.DressBundleMaterialExtension, new Material(Shader.Find("Dress/Cloth")));
	}

	private static T Info<T>(string pName) where T : TallenorDressPackInfoBase
	{
		// Each info is a fresh ScriptableObject named after its pack, and the name is set before
		// it is filled and registered.
		T tInfo = ScriptableObject.CreateInstance<T>();
		tInfo.name = pName;
		return tInfo;
	}

	private static TallenorDressGlobalItemInfo[] Entries(string pName)
	{
		// One embedded entry with id 1, whose path is the pack name. That path is what Register
		// uses in the pack's URL.
		return new TallenorDressGlobalItemInfo[] { new TallenorDressGlobalItemInfo { id = 1, name = pName, path = pName, embedded = true } };
	}

	private static TallenorDressSlotItemInfo Slot(string pName, int pMask, byte pLayerOfPlace0)
	{
		// Holds 32 layer codes, of which only index 0 is set. Every other index stays 0.
		byte[] tLayers = new byte[32];
		tLayers[0] = pLayerOfPlace0;
		return new TallenorDressSlotItemInfo { name = pName, slotMaskCode = pMask, slotLayerMaskCodes = tLayers };
	}

	private static TallenorDressStyleItemInfo Style(int pId, string pName, string pCategory, bool pIsBasic, string pSuit)
	{
		// Every style uses model_longdress_002 and the model item "item_" + name built in
		// Register. inSuits is null for an item in no suit.
		return new TallenorDressStyleItemInfo { id = pId, name = pName, category = pCategory, modelPack = "model_longdress_002",
			modelItem = "item_" + pName, isBasic = pIsBasic, inSuits = pSuit == null ? null : new string[] { pSuit },
			icon = "icon_" + pName, iconInUiAtlas = "atlas_a" };
	}
}
