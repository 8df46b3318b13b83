using UnityEngine;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;

/// <summary>
/// What the makeup, creator and spa scenes load, beside ScenePrefabs2's bundles and builders: models
/// that carry a morph, and each scene's Resources prefab with the objects the scene looks up.
/// </summary>
public static class ScenePrefabs3
{
	/// <summary>
	/// Registers again the model of a dress item that ScenePrefabs2.RegisterDressBundles registered, its
	/// mesh now carrying a morph, as the face, eyelash and eye models have it.
	/// </summary>
	public static void RegisterMorphModel(string pItem)
	{
		string tAssetName = "asset_" + pItem;
		GameObject tHolder = GameObject.CreatePrefab(tAssetName);
		GameObject tModel = MainLevels.Child(tHolder, tAssetName);
		tModel.AddComponent<SkinnedMeshRenderer>();
		tModel.AddComponent<MegaMorph>();
		TallenorDressModelHolder tModelHolder = tHolder.AddComponent<TallenorDressModelHolder>();
		tModelHolder.model = tModel;
		tModelHolder.boneNames = new string[0];
		AssetBundle.Register(TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl + TallenorDressAssetHelper.DressBundleModelPackDirectory + tAssetName + TallenorDressAssetHelper.DressBundleModelExtension, tHolder);
	}

	/// <summary>
	/// Gives the main level's character the face, head and spa clips that the makeup, creator and spa scenes
	/// play, and the dress poses that play on the way (the idle player hides a model that lacks the clip it plays).
	/// </summary>
	public static void AddCharacterClips(Transform pCharacter)
	{
		Animation tAnimation = pCharacter.GetComponent<Animation>();
		foreach (string tClip in new string[] { "Standby", "facestandby", "close_eyes", "open_eyes", "changeclothes01", "changeclothes02",
			"changeclothes03", "changeclothes04", "changeclothes05", "changeclothes06", "faceblink01", "faceblink02", "faceblink03", "faceblink04", "faceblink05", "facenotblink01", "facenotblink02",
			"facenotblink03", "close_eyesLong", "headup", "headup0", "headdown", "headdown0", "spa01", "spa02", "spa03", "spa04", "spa040" })
		{
			if (tAnimation.GetClip(tClip) == null)
			{
				tAnimation.AddClip(new AnimationClip(tClip, 1f), tClip);
			}
		}
	}

	/// <summary>
	/// The makeup room: its manager with the panel prefabs and the prop root, a UI with the category and
	/// icon panels (small buttons, off the middle of the screen where the face is) and the back / next
	/// buttons, and the lipstick brush prop (a box with its tip point).
	/// </summary>
	public static GameObject BuildMakeupPrefab()
	{
		GameObject tUi = GameObject.CreatePrefab("UI Makeup");
		ScenePrefabs2.IdButton(tUi, GameButtonId.Common_Back, new Vector3(-0.8f, -0.8f, 0f));
		ScenePrefabs2.IdButton(tUi, GameButtonId.Common_Next, new Vector3(0.8f, -0.8f, 0f));
		GameObject tCategoryPanel = ScenePrefabs2.Tagged(tUi, "Category Panel", "UIPanel_DressCategory");
		tCategoryPanel.AddComponent<UIPanel>();
		MainLevels.Child(tCategoryPanel, "Grid").AddComponent<UIGrid>().transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		tCategoryPanel.transform.localPosition = new Vector3(-0.8f, 0.5f, 0f);
		GameObject tIconPanel = ScenePrefabs2.Tagged(tUi, "Icon Panel", "UIPanel_DressIcon");
		tIconPanel.AddComponent<TallenorUITransitionPlayer>();
		tIconPanel.AddComponent<UIPanel>();
		tIconPanel.AddComponent<UIScrollView>();
		MainLevels.Child(tIconPanel, "Grid").AddComponent<UIGrid>().transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		tIconPanel.transform.localPosition = new Vector3(0.8f, 0.5f, 0f);

		GameObject tBrush = GameObject.CreatePrefab("Prop/lipsticks");
		tBrush.AddComponent<BoxCollider>();
		ScenePrefabs2.Tagged(tBrush, "Tip", "Res_Point");
		Resources.Register("Prop/lipsticks", tBrush);

		GameObject tScene = GameObject.CreatePrefab("scene_manager_makeup");
		GameMakeUpSceneManager tManager = tScene.AddComponent<GameMakeUpSceneManager>();
		tScene.AddComponent<GameUnlockStyleItemController>();
		ScenePrefabs2.Tagged(tScene, "Prop Root", "Scene_Prop_Root");
		tManager.uiRootObjectPrefab = tUi;
		tManager.sceneBackgroundObjectPrefab = ScenePrefabs2.BackgroundPrefab();
		tManager.uiCategoryButtonObjectPrefab = ScenePrefabs2.BuildCategoryButtonPrefab();
		GameObject tIcon = ScenePrefabs2.BuildIconButtonPrefab("icon button");
		tManager.uiIconItemObjectPrefab_eyebrows_shap = tIcon;
		tManager.uiIconItemObjectPrefab_eyelash = tIcon;
		tManager.uiIconItemObjectPrefab_eyeline = tIcon;
		tManager.uiIconItemObjectPrefab_eyeshadow = tIcon;
		tManager.uiIconItemObjectPrefab_foundation = tIcon;
		tManager.uiIconItemObjectPrefab_lip_gloss = tIcon;
		tManager.uiIconItemObjectPrefab_lipstick = tIcon;
		tManager.uiIconItemObjectPrefab_painting = tIcon;
		tManager.uiIconItemObjectPrefab_pupil = tIcon;
		tManager.uiIconItemObjectPrefab_rouge = tIcon;
		tManager.uiIconClearItemObjectPrefab = ScenePrefabs2.BuildIconButtonPrefab("clear button");
		return tScene;
	}

	/// <summary>A palette: columns at the left half red, at the right half blue.</summary>
	public static Texture2D LeftRightPalette()
	{
		Texture2D tTexture = new Texture2D(100, 4);
		for (int y = 0; y < 4; y++)
		{
			for (int x = 0; x < 100; x++)
			{
				tTexture.SetPixel(x, y, x < 50 ? Color.red : Color.blue);
			}
		}
		tTexture.Apply();
		return tTexture;
	}

	/// <summary>
	/// The character creator: its manager, and a UI with the reset and next buttons and a slider panel
	/// (laid out in screen pixels) holding the twelve sliders in the creator's order: hair colour, skin
	/// colour, then the morphs 0 to 9. Each slider has its GameChangeFace and a thumb with GameSliderDrag;
	/// the colour sliders show the palette.
	/// </summary>
	public static GameObject BuildRolePrefab()
	{
		GameObject tUi = GameObject.CreatePrefab("UI Role");
		ScenePrefabs2.IdButton(tUi, GameButtonId.Role_Reset, new Vector3(-0.8f, -0.8f, 0f));
		ScenePrefabs2.IdButton(tUi, GameButtonId.Common_Next, new Vector3(0.8f, -0.8f, 0f));
		ScenePrefabs2.Tagged(tUi, "Hair Color", "HairSliderColor").AddComponent<UISprite>();
		ScenePrefabs2.Tagged(tUi, "Face Color", "FaceSliderColor").AddComponent<UISprite>();
		GameObject tPanel = ScenePrefabs2.Tagged(tUi, "Slider Panel", "UIPanel_Slider");
		tPanel.transform.localScale = new Vector3(1f / 384f, 1f / 384f, 1f);
		tPanel.AddComponent<UIPanel>();
		UIScrollView tScrollView = tPanel.AddComponent<UIScrollView>();
		UIAtlas tPalette = ScenePrefabs2.Atlas("palette atlas", LeftRightPalette(), "palette").GetComponent<UIAtlas>();
		int[] tIndexes = new int[] { 10, 11, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
		for (int i = 0; i < tIndexes.Length; i++)
		{
			GameObject tSlider = MainLevels.Child(tPanel, "Slider " + tIndexes[i]);
			tSlider.transform.localPosition = new Vector3(0f, 300f - 50f * i, 0f);
			tSlider.transform.localScale = Vector3.one;
			if (tIndexes[i] >= 10)
			{
				UISprite tSprite = tSlider.AddComponent<UISprite>();
				tSprite.atlas = tPalette;
				tSprite.spriteName = "palette";
			}
			UISlider tBar = tSlider.AddComponent<UISlider>();
			tSlider.AddComponent<GameChangeFace>().index = tIndexes[i];
			GameObject tThumb = MainLevels.Child(tSlider, "Thumb");
			tThumb.transform.localPosition = Vector3.zero;
			tThumb.transform.localScale = Vector3.one;
			tThumb.AddComponent<BoxCollider>().size = new Vector3(40f, 40f, 2f);
			GameSliderDrag tDrag = tThumb.AddComponent<GameSliderDrag>();
			tDrag.mSlider = tBar;
			tDrag.mScrollView = tScrollView;
		}

		GameObject tScene = GameObject.CreatePrefab("scene_manager_role");
		GameRoleSceneManager tManager = tScene.AddComponent<GameRoleSceneManager>();
		tManager.uiRootObjectPrefab = tUi;
		tManager.sceneBackgroundObjectPrefab = ScenePrefabs2.BackgroundPrefab();
		return tScene;
	}

	/// <summary>A texture of one colour.</summary>
	public static Texture2D Plain(Color pColor)
	{
		return ScenePrefabs2.Texture(16, 16, pColor, pColor);
	}

	/// <summary>
	/// The spa: its manager with the doll (an animated stand-in whose face carries the morph, a renderer
	/// with a white skin and the detail texture), the prop and nozzle roots, the eye anchors, a UI with the
	/// tool panel and the next button; and in Resources the nozzle, the ball pen (a box with its tip), and
	/// the spa's paint textures: the dark-circle layer paints black, the concealer and the pimples nothing.
	/// </summary>
	public static GameObject BuildSpaPrefab()
	{
		GameObject tUi = GameObject.CreatePrefab("UI Spa");
		ScenePrefabs2.IdButton(tUi, GameButtonId.Common_Next, new Vector3(0.8f, -0.8f, 0f));
		GameObject tCategoryPanel = ScenePrefabs2.Tagged(tUi, "Category Panel", "UIPanel_DressCategory");
		tCategoryPanel.AddComponent<UIPanel>();
		MainLevels.Child(tCategoryPanel, "Grid").AddComponent<UIGrid>().transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		tCategoryPanel.transform.localPosition = new Vector3(-0.8f, 0.5f, 0f);

		GameObject tNozzle = GameObject.CreatePrefab("Prop/nozzle");
		tNozzle.AddComponent<LookAtTarget>();
		GameObject tShower = MainLevels.Child(tNozzle, "Shower");
		tShower.AddComponent<ParticleSystem>();
		tShower.AddComponent<TallenorMakeupShowerhead>();
		Resources.Register("Prop/nozzle", tNozzle);
		GameObject tPen = GameObject.CreatePrefab("Prop/ball_pen");
		tPen.AddComponent<BoxCollider>();
		ScenePrefabs2.Tagged(tPen, "Tip", "Res_Point");
		Resources.Register("Prop/ball_pen", tPen);
		Resources.Register("Spa/ball_pen_001", Plain(Color.black));
		foreach (string tNothing in new string[] { "Spa/concealer_001", "Spa/pimple_001", "Spa/pimple_002" })
		{
			Resources.Register(tNothing, Plain(Color.clear));
		}

		GameObject tDoll = GameObject.CreatePrefab("doll");
		tDoll.AddComponent<Animation>();
		AddCharacterClips(tDoll.transform);
		GameObject tFace = MainLevels.Child(tDoll, "doll face");
		tFace.AddComponent<MegaMorph>();
		Material tSkin = new Material(Shader.Find("Dress/Test"));
		tSkin.mainTexture = Plain(Color.white);
		tSkin.SetTexture("_DetailTex1", Plain(Color.white));
		tFace.AddComponent<SkinnedMeshRenderer>().material = tSkin;

		GameObject tScene = GameObject.CreatePrefab("scene_manager_spa");
		GameSpaSceneManager tManager = tScene.AddComponent<GameSpaSceneManager>();
		ScenePrefabs2.Tagged(tScene, "Prop Root", "Scene_Prop_Root");
		ScenePrefabs2.Tagged(tScene, "Nozzle Root", "Scene_Nozzle_Root");
		ScenePrefabs2.Tagged(tScene, "Nozzle Point", "NozzlePoint");
		ScenePrefabs2.Tagged(tScene, "Left Eye", "Cuke_L");
		ScenePrefabs2.Tagged(tScene, "Right Eye", "Cuke_R");
		tManager.uiRootObjectPrefab = tUi;
		tManager.sceneBackgroundObjectPrefab = ScenePrefabs2.BackgroundPrefab();
		tManager.uiCategoryButtonObjectPrefab = ScenePrefabs2.BuildCategoryButtonPrefab();
		tManager.mDollPrefab = tDoll;
		return tScene;
	}
}
