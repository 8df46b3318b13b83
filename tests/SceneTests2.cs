using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;
using Xunit;

/// <summary>The creator, spa, dress-up, makeup and photo scenes, each entered through GameMainController.</summary>
public class SceneTests2 : WorldTest
{
	/// <summary>
	/// Boots to the title, presses Start and asks the controller for pSceneId instead of the map (the hub
	/// that would name it), then runs until that scene plays: the first switch prepares the dress data.
	/// </summary>
	/// pItems are the dress bundles' items; pRegister runs after they are registered and before the start,
	/// pSetUp once the title plays.
	internal static T EnterScene<T>(GameSceneId pSceneId, GameObject pPrefab, string[] pItems = null, System.Action pRegister = null, System.Action pSetUp = null) where T : GameSceneManagerBase
	{
		ScenePrefabs2.RegisterDressBundles(pItems ?? new string[] { "longdress/longdress_a*", "longdress/longdress_b", "hair/hair_a*" });
		if (pRegister != null)
		{
			pRegister();
		}
		MainLevels.Register();
		Resources.Register("UI Root (2D) - Transition", ScenePrefabs2.BuildTransitionPrefab());
		Resources.Register(pPrefab.name, pPrefab);
		foreach (string tBackground in new string[] { "princess_role_background", "princess_spa_background", "princess_makeup_background_back", "princess_dress_background" })
		{
			Resources.Register(tBackground, ScenePrefabs2.Texture(4, 4, Color.gray, Color.gray));
		}
		Application.LoadLevel(0);
		Player.RunFrames(30);
		// Spa and Photo are sold: their purchase is recorded as GameData records a bought product.
		GameData.SharedData.PurchaseStoreProduct(GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Spa));
		GameData.SharedData.PurchaseStoreProduct(GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Photo));
		if (pSetUp != null)
		{
			pSetUp();
		}
		UICamera.Click(Button(GameButtonId.Main_Start).gameObject);
		GameMainController.SharedController.WillSwitchNextScene(pSceneId);
		for (int i = 0; i < 300 && !GameMainController.SharedController.SceneSwitchTransitionFinished; i++)
		{
			Player.RunFrame();
		}
		Player.RunSeconds(3f);
		Assert.Equal(pSceneId, GameMainController.SharedController.CurSceneId);
		return Object.FindObjectOfType<T>();
	}

	internal static GameUISpriteIDButton Button(GameButtonId pId)
	{
		return Object.FindObjectsOfType<GameUISpriteIDButton>().First(b => b.buttonId == pId);
	}

	/// <summary>
	/// The number i of the background bg_i the photo scene's controller shows, once its scroll has ended with
	/// that image centred where the first one stood.
	/// </summary>
	private static int PhotoBackground(GamePhotoSceneManager pPhoto)
	{
		Component tController = pPhoto.GetComponent(ScenePrefabs2.PhotoBgControllerType);
		Assert.False((bool)ScenePrefabs2.PhotoBgControllerType.GetProperty("ImageBackgroundIsMoving").GetValue(tController, null));
		Transform tTrans = (Transform)ScenePrefabs2.PhotoBgControllerType.GetProperty("CurrImageBackgroundTrans").GetValue(tController, null);
		Assert.Equal(0f, tTrans.localPosition.x, 4);
		return tTrans.GetComponent<UITexture>().mainTexture.width - 4;
	}

	private static void AssertNoException()
	{
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}

	[Fact]
	public void ADressUpItemIsDressedAndTheColourSliderTintsIt()
	{
		EnterScene<GameDressSceneManager>(GameSceneId.Dress, ScenePrefabs2.BuildDressPrefab());
		TallenorDressController tDress = TallenorDressController.SharedController;
		Assert.True(tDress.StyleItemIsDressed("longdress_a"));

		UICamera.Click(Object.FindObjectsOfType<GameUIDressIconSpriteButton>().First(b => b.name == "_longdress_b").gameObject);
		Player.RunSeconds(3f);
		Assert.True(tDress.StyleItemIsDressed("longdress_b"));
		Assert.False(tDress.StyleItemIsDressed("longdress_a"));

		GameObject.FindWithTag("DressColorSlider").GetComponent<UIProgressBar>().value = 0.75f;
		Assert.Equal(ScenePrefabs2.PaletteTop, tDress.mDressedSytleItemLinkedRenderers["longdress_b"].material.GetColor("_Discolor"));
		AssertNoException();
	}
	[Fact]
	public void ThePhotoStudioChangesBackgroundsAndAShotWritesAPngThatTheShareSheetReceives()
	{
		Resources.Register("common_screenshot_capture", ScenePrefabs2.BuildScreenshotCapturePrefab());
		GamePhotoSceneManager tPhoto = EnterScene<GamePhotoSceneManager>(GameSceneId.Photo, ScenePrefabs2.BuildPhotoPrefab());
		// Next, Next, Prev: of the four backgrounds in a ring, the one after, the one after that, then back.
		int tShown = PhotoBackground(tPhoto);
		foreach (int tStep in new int[] { 1, 1, -1 })
		{
			UICamera.Click(Button(tStep > 0 ? GameButtonId.Photo_ImageNext : GameButtonId.Photo_ImagePrev).gameObject);
			Player.RunSeconds(2.5f);
			tShown = (tShown + 3 + tStep) % 4 + 1;
			Assert.Equal(tShown, PhotoBackground(tPhoto));
		}

		string tPath = GameMainController.SharedController.ScreenshotPath;
		UICamera.Click(Button(GameButtonId.Common_Shoot).gameObject);
		Player.RunSeconds(2f);
		Assert.True(new Texture2D(2, 2).LoadImage(System.IO.File.ReadAllBytes(tPath)));
		UICamera.Click(Button(GameButtonId.Share_Btn).gameObject);
		Player.RunSeconds(1f);
		Assert.Contains(AndroidJavaObject.Calls, c => c.Contains(tPath));
		Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("\nhttp://play.google.com/store/apps/details?id=com.examplestudio.iceprincess_googleplay)"));
		AssertNoException();
	}

	[Fact]
	public void APhotoBackgroundCleanedOrSwitchedBeforeItsImageCameKeepsNoUseOfAnImage()
	{
		GamePhotoSceneManager tPhoto = EnterScene<GamePhotoSceneManager>(GameSceneId.Photo, ScenePrefabs2.BuildPhotoPrefab());
		Component tController = tPhoto.GetComponent(ScenePrefabs2.PhotoBgControllerType);
		System.Type tType = ScenePrefabs2.PhotoBgControllerType.Assembly.GetType("SceneImageBackground");
		Texture2D[] tTextures = new Texture2D[3];
		TallenorAssetBundleAssetRefData<Texture2D>[] tImages = new TallenorAssetBundleAssetRefData<Texture2D>[3];
		for (int i = 0; i < 3; i++)
		{
			tTextures[i] = ScenePrefabs2.Texture(2, 2, Color.green, Color.green);
			AssetBundle.Register("file:///photo/image_" + i, tTextures[i]);
			tImages[i] = new TallenorAssetBundleAssetRefData<Texture2D>("file:///photo/image_" + i, -1);
		}
		// One background is cleaned, another switched to the third image, each before its image has come.
		UITexture tCleanedUi = new GameObject("cleaned").AddComponent<UITexture>();
		object tCleaned = System.Activator.CreateInstance(tType, tController, tCleanedUi, new LinkedListNode<TallenorAssetRefData>(tImages[0]));
		tType.GetMethod("CleanBackground").Invoke(tCleaned, null);
		UITexture tSwitchedUi = new GameObject("switched").AddComponent<UITexture>();
		object tSwitched = System.Activator.CreateInstance(tType, tController, tSwitchedUi, new LinkedListNode<TallenorAssetRefData>(tImages[1]));
		tType.GetMethod("SwitchLinkedAssetDataNode").Invoke(tSwitched, new object[] { new LinkedListNode<TallenorAssetRefData>(tImages[2]) });
		Player.RunFrames(3);

		Assert.Null(tCleanedUi.mainTexture);
		Assert.True(tImages[0].CleanAllUnusedDatas());
		// Cleaning the switched one gives back its one use: the unused image is let go, to be loaded again.
		Assert.Same(tTextures[2], tSwitchedUi.mainTexture);
		tType.GetMethod("CleanBackground").Invoke(tSwitched, null);
		Assert.False(tImages[2].IsDownloaded);
		AssertNoException();
	}

	[Fact]
	public void ThePhotoGridPutsItsLinesAtTheThirdsOfTheScreen()
	{
		GameObject tRoot = new GameObject("UI Root");
		tRoot.AddComponent<UIRoot>().manualHeight = 720;
		GameObject tGridObject = new GameObject("Grid");
		tGridObject.transform.parent = tRoot.transform;
		GamePhotoGrid tGrid = tGridObject.AddComponent<GamePhotoGrid>();
		UISprite[] tSprites = new UISprite[8];
		for (int i = 0; i < 8; i++)
		{
			tSprites[i] = MainLevels.Child(tGridObject, "Sprite " + i).AddComponent<UISprite>();
		}
		tGrid.mShadowLeft = tSprites[0];
		tGrid.mShadowRight = tSprites[1];
		tGrid.mShadowTop = tSprites[2];
		tGrid.mShadowBottom = tSprites[3];
		tGrid.mLineLeft = tSprites[4];
		tGrid.mLineRight = tSprites[5];
		tGrid.mLineTop = tSprites[6];
		tGrid.mLineBottom = tSprites[7];
		Player.RunFrame();

		// The 1366 x 768 screen is 1280 x 720 in the root's units: the lines stand a sixth of that from the middle.
		Assert.Equal(new Vector3(-213f, 0f, 0f), tGrid.mLineLeft.transform.localPosition);
		Assert.Equal(new Vector3(213f, 0f, 0f), tGrid.mLineRight.transform.localPosition);
		Assert.Equal(new Vector3(0f, -120f, 0f), tGrid.mLineTop.transform.localPosition);
		Assert.Equal(new Vector3(0f, 120f, 0f), tGrid.mLineBottom.transform.localPosition);
	}

	[Fact]
	public void ThePhotoStudiosCameraModeComesOnlyWhenTheCameraPermissionIsGranted()
	{
		GamePhotoSceneManager tPhoto = EnterScene<GamePhotoSceneManager>(GameSceneId.Photo, ScenePrefabs2.BuildPhotoPrefab());
		Component tController = tPhoto.GetComponent(ScenePrefabs2.PhotoBgControllerType);
		System.Reflection.PropertyInfo tMode = ScenePrefabs2.PhotoBgControllerType.GetProperty("CurrBackgroundMode");
		GameObject tSwitch = Object.FindObjectsOfType<GameUISwitchSpriteIDButton>().First(b => b.buttonId == GameButtonId.Photo_ModeSwitch).gameObject;

		UICamera.Click(tSwitch);
		AndroidPermissionsWrapper.AnswerDialog(false);
		Player.RunSeconds(4f);
		Assert.Equal("ImageMode", tMode.GetValue(tController, null).ToString());

		UICamera.Click(tSwitch);
		AndroidPermissionsWrapper.AnswerDialog(true);
		Player.RunSeconds(4f);
		Assert.Equal("CameraMode", tMode.GetValue(tController, null).ToString());
		AssertNoException();
	}
}
