using System.Collections.Generic;
using UnityEngine;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;

/// <summary>
/// What the creator, spa, dress-up, makeup and photo scenes load: the smallest dress bundle set that lets
/// the dress data and the basic dress get ready, the scene transition, and each scene's Resources prefab
/// with the objects the scene looks up.
/// </summary>
public static class ScenePrefabs2
{
	/// <summary>A palette: rows at the top half red, at the bottom half blue (texture rows count from the bottom).</summary>
	public static readonly Color PaletteTop = Color.red;
	public static readonly Color PaletteBottom = Color.blue;

	private static string Root
	{
		get { return TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl; }
	}

	/// <summary>
	/// Registers a global info, one style pack, one skin pack, one slot pack and one model pack with an item
	/// for each spec "category/name" (a trailing '*' marks a basic item). Each category has a slot of its own,
	/// so items of different categories can be worn together and two of one category cannot.
	/// </summary>
	public static void RegisterDressBundles(params string[] pItems)
	{
		List<string> tCategories = new List<string>();
		List<TallenorDressStyleItemInfo> tStyleItems = new List<TallenorDressStyleItemInfo>();
		List<TallenorDressModelItemInfo> tModelItems = new List<TallenorDressModelItemInfo>();
		List<TallenorDressModelAssetInfo> tAssets = new List<TallenorDressModelAssetInfo>();
		string tModelDir = Root + TallenorDressAssetHelper.DressBundleModelPackDirectory;
		foreach (string tSpec in pItems)
		{
			bool tBasic = tSpec.EndsWith("*");
			string[] tParts = tSpec.TrimEnd('*').Split('/');
			if (!tCategories.Contains(tParts[0]))
			{
				tCategories.Add(tParts[0]);
			}
			TallenorDressStyleItemInfo tItem = new TallenorDressStyleItemInfo();
			tItem.id = tStyleItems.Count;
			tItem.name = tParts[1];
			tItem.category = tParts[0];
			tItem.modelPack = "model_test_001";
			tItem.modelItem = "m_" + tParts[1];
			tItem.isBasic = tBasic;
			tItem.icon = "icon_" + tParts[1];
			tItem.iconInUiAtlas = "icons";
			tStyleItems.Add(tItem);

			TallenorDressModelItemInfo tModelItem = new TallenorDressModelItemInfo();
			tModelItem.name = tItem.modelItem;
			tModelItem.assetName = "asset_" + tParts[1];
			tModelItem.materialInfo = new TallenorDressMaterialInfo();
			tModelItem.materialInfo.shaderName = "Dress/Test";
			tModelItem.materialInfo.commonPropertyInfo = new TallenorDressMaterialPropertyInfo();
			tModelItem.materialInfo.commonPropertyInfo.texturePropertys = new string[] { "_MainTex" };
			tModelItem.materialInfo.commonPropertyInfo.textures = new string[] { "tex_" + tParts[1] };
			tModelItem.materialInfo.commonPropertyInfo.textureAnisoLevels = new int[] { 1 };
			tModelItems.Add(tModelItem);
			TallenorDressModelAssetInfo tAsset = new TallenorDressModelAssetInfo();
			tAsset.name = tModelItem.assetName;
			tAssets.Add(tAsset);

			GameObject tHolder = GameObject.CreatePrefab(tAsset.name);
			GameObject tModel = MainLevels.Child(tHolder, tAsset.name);
			tModel.AddComponent<SkinnedMeshRenderer>();
			TallenorDressModelHolder tModelHolder = tHolder.AddComponent<TallenorDressModelHolder>();
			tModelHolder.model = tModel;
			tModelHolder.boneNames = new string[0];
			AssetBundle.Register(tModelDir + tAsset.name + TallenorDressAssetHelper.DressBundleModelExtension, tHolder);
			AssetBundle.Register(tModelDir + "tex_" + tParts[1] + TallenorDressAssetHelper.DressBundleTextureExtension, Texture(8, 8, Color.white, Color.white));
		}
		AssetBundle.Register(tModelDir + "Dress_Test" + TallenorDressAssetHelper.DressBundleMaterialExtension, new Material(Shader.Find("Dress/Test")));

		TallenorDressGlobalInfo tGlobal = ScriptableObject.CreateInstance<TallenorDressGlobalInfo>();
		tGlobal.stylePackInfos = new TallenorDressGlobalItemInfo[] { Pack("style_test") };
		tGlobal.skinPackInfos = new TallenorDressGlobalItemInfo[] { Pack("skin_test") };
		tGlobal.slotPackInfos = new TallenorDressGlobalItemInfo[] { Pack("slot_test") };
		tGlobal.modelPackInfos = new TallenorDressGlobalItemInfo[] { Pack("model_test_001") };
		tGlobal.bgInfos = new TallenorDressGlobalItemInfo[] { Pack("bg_1"), Pack("bg_2"), Pack("bg_3"), Pack("bg_4") };
		TallenorDressSlotPackInfo tSlots = ScriptableObject.CreateInstance<TallenorDressSlotPackInfo>();
		tSlots.items = new TallenorDressSlotItemInfo[tCategories.Count];
		tGlobal.categoryInfos = new TallenorDressGlobalCatetoryInfo[tCategories.Count];
		for (int i = 0; i < tCategories.Count; i++)
		{
			tSlots.items[i] = new TallenorDressSlotItemInfo();
			tSlots.items[i].name = "slot_" + tCategories[i];
			tSlots.items[i].slotMaskCode = 1 << i;
			tGlobal.categoryInfos[i] = new TallenorDressGlobalCatetoryInfo();
			tGlobal.categoryInfos[i].name = tCategories[i];
			tGlobal.categoryInfos[i].linkedSlot = tSlots.items[i].name;
			tGlobal.categoryInfos[i].weight = 1;
		}
		AssetBundle.Register(Root + TallenorDressAssetHelper.DressBundleInfoDirectory + TallenorDressAssetHelper.DressBundleInfoName + TallenorDressAssetHelper.DressBundleInfoExtension, tGlobal);

		TallenorDressStylePackInfo tStyle = ScriptableObject.CreateInstance<TallenorDressStylePackInfo>();
		tStyle.name = "style_test";
		tStyle.items = tStyleItems.ToArray();
		tStyle.modelPacks = new string[] { "model_test_001" };
		tStyle.prioBgs = new string[0];
		tStyle.iconAtlases = new string[] { "icons" };
		string tStyleDir = Root + TallenorDressAssetHelper.DressBundleStylePackDirectory;
		AssetBundle.Register(tStyleDir + "style_test" + TallenorDressAssetHelper.DressBundleInfoExtension, tStyle);
		AssetBundle.Register(tStyleDir + "icons" + TallenorDressAssetHelper.DressBundleUiAtlasExtension, Atlas("icons", Texture(4, 4, Color.white, Color.white)));

		TallenorDressSkinPackInfo tSkin = ScriptableObject.CreateInstance<TallenorDressSkinPackInfo>();
		tSkin.items = new TallenorDressSkinItemInfo[] { new TallenorDressSkinItemInfo() };
		tSkin.items[0].name = "skin_a";
		tSkin.items[0].isBasic = true;
		AssetBundle.Register(Root + TallenorDressAssetHelper.DressBundleSkinPackDirectory + "skin_test" + TallenorDressAssetHelper.DressBundleInfoExtension, tSkin);
		AssetBundle.Register(Root + TallenorDressAssetHelper.DressBundleSlotPackDirectory + "slot_test" + TallenorDressAssetHelper.DressBundleInfoExtension, tSlots);

		TallenorDressModelPackInfo tModelPack = ScriptableObject.CreateInstance<TallenorDressModelPackInfo>();
		tModelPack.name = "model_test_001";
		tModelPack.items = tModelItems.ToArray();
		tModelPack.assets = tAssets.ToArray();
		AssetBundle.Register(tModelDir + "model_test_001" + TallenorDressAssetHelper.DressBundleModelExtension, tModelPack);

		string tBgDir = Root + TallenorDressAssetHelper.DressBundleBackgroundDirectory;
		// Background bg_i is 4 + i pixels wide.
		for (int i = 1; i <= 4; i++)
		{
			AssetBundle.Register(tBgDir + "bg_" + i + TallenorDressAssetHelper.DressBundleTextureExtension, Texture(4 + i, 4, Color.green, Color.green));
		}
	}

	private static TallenorDressGlobalItemInfo Pack(string pName)
	{
		TallenorDressGlobalItemInfo tInfo = new TallenorDressGlobalItemInfo();
		tInfo.name = pName;
		tInfo.path = pName;
		tInfo.embedded = true;
		return tInfo;
	}

	/// <summary>A texture whose upper half of rows has one colour and lower half the other.</summary>
	public static Texture2D Texture(int pWidth, int pHeight, Color pTop, Color pBottom)
	{
		Texture2D tTexture = new Texture2D(pWidth, pHeight);
		for (int y = 0; y < pHeight; y++)
		{
			for (int x = 0; x < pWidth; x++)
			{
				tTexture.SetPixel(x, y, y >= pHeight / 2 ? pTop : pBottom);
			}
		}
		tTexture.Apply();
		return tTexture;
	}

	/// <summary>An atlas whose texture holds sprites covering it whole, one for each name.</summary>
	public static GameObject Atlas(string pName, Texture2D pTexture, params string[] pSprites)
	{
		GameObject tObj = GameObject.CreatePrefab(pName);
		UIAtlas tAtlas = tObj.AddComponent<UIAtlas>();
		tAtlas.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		tAtlas.spriteMaterial.mainTexture = pTexture;
		foreach (string tSprite in pSprites)
		{
			UISpriteData tData = new UISpriteData();
			tData.name = tSprite;
			tData.width = pTexture.width;
			tData.height = pTexture.height;
			tAtlas.spriteList.Add(tData);
		}
		return tObj;
	}

	/// <summary>The scene transition: one animation with the in, idle and out clips.</summary>
	public static GameObject BuildTransitionPrefab()
	{
		GameObject tTransition = GameObject.CreatePrefab("UI Root (2D) - Transition");
		Animation tAnimation = tTransition.AddComponent<Animation>();
		foreach (string tClip in new string[] { "in", "idle", "out" })
		{
			tAnimation.AddClip(new AnimationClip(tClip, 0.2f), tClip);
		}
		return tTransition;
	}

	/// <summary>A GameUISpriteIDButton with its id, as the scenes' UIs have them.</summary>
	public static GameUISpriteIDButton IdButton(GameObject pParent, GameButtonId pId, Vector3 pPosition)
	{
		GameUISpriteIDButton tButton = MainLevels.Button(pParent, pId.ToString(), pPosition).AddComponent<GameUISpriteIDButton>();
		tButton.buttonId = pId;
		tButton.contentData = new TallenorUISpriteButtonData(pId.ToString(), pId.ToString());
		return tButton;
	}

	public static GameObject Tagged(GameObject pParent, string pName, string pTag)
	{
		GameObject tChild = MainLevels.Child(pParent, pName);
		tChild.tag = pTag;
		return tChild;
	}

	/// <summary>The category button prefab of the dress and makeup panels.</summary>
	public static GameObject BuildCategoryButtonPrefab()
	{
		GameObject tButton = GameObject.CreatePrefab("category button");
		tButton.AddComponent<BoxCollider>();
		GameUIDressCategoryFrameSpriteButton tWidget = tButton.AddComponent<GameUIDressCategoryFrameSpriteButton>();
		tWidget.frameTarget = tButton.AddComponent<UISprite>();
		tWidget.target = MainLevels.Child(tButton, "icon").AddComponent<UISprite>();
		tWidget.contentData = new TallenorUIFrameSpriteButtonData("", "", "");
		return tButton;
	}

	/// <summary>The item icon prefab of the dress and makeup panels.</summary>
	public static GameObject BuildIconButtonPrefab(string pName)
	{
		GameObject tButton = GameObject.CreatePrefab(pName);
		tButton.AddComponent<UISprite>();
		tButton.AddComponent<BoxCollider>();
		tButton.AddComponent<GameUIDressIconSpriteButton>().contentData = new TallenorUISpriteButtonData("", "");
		return tButton;
	}

	/// <summary>
	/// The dress-up scene: its manager with the panel prefabs, and a UI with the category panel, the icon
	/// panel, the colour slider (a vertical slider on the palette) and the back / next buttons.
	/// </summary>
	public static GameObject BuildDressPrefab()
	{
		GameObject tUi = GameObject.CreatePrefab("UI Dress");
		IdButton(tUi, GameButtonId.Common_Back, new Vector3(-0.8f, -0.8f, 0f));
		IdButton(tUi, GameButtonId.Common_Next, new Vector3(0.8f, -0.8f, 0f));
		GameObject tCategoryBar = MainLevels.Child(tUi, "Category Bar");
		tCategoryBar.AddComponent<TallenorUITransitionPlayer>();
		GameObject tCategoryPanel = Tagged(tCategoryBar, "Category Panel", "UIPanel_DressCategory");
		tCategoryPanel.AddComponent<UIPanel>();
		MainLevels.Child(tCategoryPanel, "Grid").AddComponent<UIGrid>();
		GameObject tIconPanel = Tagged(tUi, "Icon Panel", "UIPanel_DressIcon");
		tIconPanel.AddComponent<TallenorUITransitionPlayer>();
		tIconPanel.AddComponent<UIPanel>();
		tIconPanel.AddComponent<UIScrollView>();
		MainLevels.Child(tIconPanel, "Grid").AddComponent<UIGrid>();
		GameObject tSliderBar = MainLevels.Child(tUi, "Color Slider Bar");
		tSliderBar.AddComponent<TallenorUITransitionPlayer>();
		GameObject tSlider = Tagged(tSliderBar, "Color Slider", "DressColorSlider");
		UISprite tPalette = tSlider.AddComponent<UISprite>();
		tPalette.atlas = Atlas("palette atlas", Texture(2, 100, PaletteTop, PaletteBottom), "princess_dressup_uibiansetiao1").GetComponent<UIAtlas>();
		tPalette.spriteName = "princess_dressup_uibiansetiao1";
		tSlider.AddComponent<UISlider>().fillDirection = UIProgressBar.FillDirection.BottomToTop;
		MainLevels.Child(tSlider, "Thumb");
		MainLevels.Child(tSlider, "Thumb-Default");

		GameObject tScene = GameObject.CreatePrefab("scene_manager_dress");
		GameDressSceneManager tManager = tScene.AddComponent<GameDressSceneManager>();
		tScene.AddComponent<GameUnlockStyleItemController>();
		tManager.uiRootObjectPrefab = tUi;
		tManager.sceneBackgroundObjectPrefab = BackgroundPrefab();
		tManager.uiCategoryButtonObjectPrefab = BuildCategoryButtonPrefab();
		tManager.uiIconItemObjectPrefab = BuildIconButtonPrefab("icon button");
		tManager.uiIconClearItemObjectPrefab = BuildIconButtonPrefab("clear button");
		return tScene;
	}

	public static GameObject BackgroundPrefab()
	{
		GameObject tBackground = GameObject.CreatePrefab("background");
		tBackground.AddComponent<UITexture>();
		return tBackground;
	}
	/// <summary>The photo scene's background controller (an internal class of the game).</summary>
	public static readonly System.Type PhotoBgControllerType = typeof(GamePhotoSceneManager).Assembly.GetType("GamePhotoSceneBgController");

	/// <summary>The photo studio: its manager and background controller, and a UI with the shoot, previous, next,
	/// camera switch, album and mode switch buttons.</summary>
	public static GameObject BuildPhotoPrefab()
	{
		GameObject tUi = GameObject.CreatePrefab("UI Photo");
		IdButton(tUi, GameButtonId.Common_Shoot, new Vector3(0f, -0.8f, 0f));
		IdButton(tUi, GameButtonId.Photo_ImagePrev, new Vector3(-0.8f, 0f, 0f));
		IdButton(tUi, GameButtonId.Photo_ImageNext, new Vector3(0.8f, 0f, 0f));
		IdButton(tUi, GameButtonId.Photo_CameraSwitch, new Vector3(0.8f, 0.8f, 0f));
		IdButton(tUi, GameButtonId.Photo_ImageAlbum, new Vector3(0.4f, 0.8f, 0f));
		GameUISwitchSpriteIDButton tMode = MainLevels.Button(tUi, "Mode", new Vector3(0f, 0.8f, 0f)).AddComponent<GameUISwitchSpriteIDButton>();
		tMode.buttonId = GameButtonId.Photo_ModeSwitch;
		tMode.contentData = new TallenorUISwitchSpriteButtonData("image", "image", "camera", "camera");

		GameObject tScene = GameObject.CreatePrefab("scene_manager_photo");
		tScene.AddComponent(PhotoBgControllerType);
		GamePhotoSceneManager tManager = tScene.AddComponent<GamePhotoSceneManager>();
		tManager.uiRootObjectPrefab = tUi;
		tManager.sceneBackgroundObjectPrefab = BackgroundPrefab();
		return tScene;
	}

	/// <summary>
	/// The screenshot capture: flash animation, shutter sound, and a preview popup with the photo content and
	/// a grid of share buttons.
	/// </summary>
	public static GameObject BuildScreenshotCapturePrefab()
	{
		GameObject tPopup = GameObject.CreatePrefab("Preview Popup");
		tPopup.AddComponent<TallenorUITransitionPlayer>();
		GameObject tContent = MainLevels.Child(tPopup, "Photo");
		tContent.AddComponent<UITexture>();
		tContent.AddComponent<GameUIPopupPhotoContent>();
		GameObject tGrid = MainLevels.Child(tPopup, "Grid");
		tGrid.AddComponent<UIGrid>();
		IdButton(tGrid, GameButtonId.Share_PhotoAlbum, Vector3.zero);
		IdButton(tGrid, GameButtonId.Share_Btn, Vector3.zero);

		GameObject tCapture = GameObject.CreatePrefab("common_screenshot_capture");
		tCapture.AddComponent<AudioSource>();
		tCapture.AddComponent<Animation>().AddClip(new AnimationClip("ScreenshotCapture_Flash", 0.5f), "ScreenshotCapture_Flash");
		GameScreenshotCapture tScreenshot = tCapture.AddComponent<GameScreenshotCapture>();
		tScreenshot.captureSound = new AudioClip("shutter", 0.5f);
		tScreenshot.flashTexture = Texture(2, 2, Color.white, Color.white);
		tScreenshot.previewPopupObjectPrefab = tPopup;
		return tCapture;
	}
}
