/*
 * Boots the game from the command line: it registers the build's two levels and the title prefab,
 * loads the splash level, then runs the player loop frame by frame. MainLevels builds each level's
 * object tree when the level loads, and the title prefab whose scene manager holds the title UI
 * prefab. Register must run before the first LoadLevel, because the level builders and the prefab
 * are only known once registered. Objects are nested with the Child helper, and the tags set here
 * are the names other code uses to find them.
 */
using System;
using UnityEngine;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;

/// <summary>
/// The engine's part of a start: the two levels of the build (the splash, then the main level with the
/// objects that GameMainController, TallenorDressController and the popups look up), and the player
/// loop, run until the game quits or the given number of frames has passed.
/// </summary>
public static class Program
{
	public static int Main(string[] pArgs)
	{
		// The first argument caps the frame count and must parse as an int, or int.Parse throws;
		// with no argument the loop runs until a quit is requested.
		int tFrames = pArgs.Length > 0 ? int.Parse(pArgs[0]) : int.MaxValue;
		// Registration has to come first: level 0's builder and the title prefab do not exist
		// until Register has run.
		MainLevels.Register();
		Application.LoadLevel(0);
		// Stops at whichever comes first. With argument "300" the loop runs at most 300 frames,
		// and fewer if a quit is requested earlier.
		for (int i = 0; i < tFrames && !Application.QuitRequested; i++)
		{
			Player.RunFrame();
		}
		// The " (quit)" suffix tells a stop caused by a quit request apart from one caused by
		// reaching the frame limit.
		Debug.Log("Stopped after " + Time.frameCount + " frames" + (Application.QuitRequested ? " (quit)" : ""));
		// The exit code is 0 either way.
		return 0;
	}
}

public static class MainLevels
{
	/// <summary>The levels and the title prefab; the installed app's main expansion file is put in place.</summary>
	public static void Register()
	{
		// The expansion file is put in place before any level is registered or loaded.
		GooglePlayDownloader.InstallMainExpansionFile();
		Application.RegisterLevel(0, "Splash", BuildSplashLevel);
		Application.RegisterLevel(1, "Main", BuildMainLevel);
		// The key is the same name the prefab is created under.
		Resources.Register("scene_manager_main", BuildTitlePrefab());
	}

	/// <summary>The title scene's prefab: its manager and a UI with the background, the music switch and the start button.</summary>
	public static GameObject BuildTitlePrefab()
	{
		// This UI prefab is not returned; the scene manager at the end of the method keeps it as
		// its UI root prefab.
		GameObject tUi = GameObject.CreatePrefab("UI Main");
		Child(tUi, "BackGround").AddComponent<UITexture>();
		GameObject tMusic = Button(tUi, "Music", new Vector3(-0.8f, 0.8f, 0f));
		tMusic.AddComponent<UIPlaySound>();
		GameUISwitchSpriteIDButton tSwitch = tMusic.AddComponent<GameUISwitchSpriteIDButton>();
		// Scene managers pick out their music switches by this id, as
		// GameStoreSceneManager.SwitchSceneSound does.
		tSwitch.buttonId = GameButtonId.Common_Music;
		// Each of music_on and music_off is passed twice.
		tSwitch.contentData = new TallenorUISwitchSpriteButtonData("music_on", "music_on", "music_off", "music_off");
		GameObject tStart = Button(tUi, "Start", new Vector3(0f, -0.5f, 0f));
		GameUISpriteIDButton tStartButton = tStart.AddComponent<GameUISpriteIDButton>();
		tStartButton.buttonId = GameButtonId.Main_Start;
		tStartButton.contentData = new TallenorUISpriteButtonData("start", "start");
		// The start button, unlike the music switch, also carries a transition player.
		tStart.AddComponent<TallenorUITransitionPlayer>();

		GameObject tScene = GameObject.CreatePrefab("scene_manager_main");
		// The manager keeps the UI prefab as its UI root prefab; the scene prefab holds only the
		// manager.
		tScene.AddComponent<GameMainSceneManager>().uiRootObjectPrefab = tUi;
		return tScene;
	}

	/// <summary>A clickable sprite at a place on the UI camera's view.</summary>
	public static GameObject Button(GameObject pParent, string pName, Vector3 pPosition)
	{
		GameObject tButton = Child(pParent, pName);
		tButton.transform.localPosition = pPosition;
		// The scale shrinks the sprite to a fifth in x and y and leaves z alone; the position is
		// local to the parent.
		tButton.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		tButton.AddComponent<UISprite>();
		// The collider gives a click something to land on.
		tButton.AddComponent<BoxCollider>();
		return tButton;
	}

	/// <summary>
	/// Builder of level 0: a splash object with its background texture as a child.
	/// </summary>
	public static void BuildSplashLevel()
	{
		GameObject tSplash = new GameObject("Splash");
		tSplash.AddComponent<TallenorGlobalSplash>();
		Child(tSplash, "Background").AddComponent<UITexture>();
	}

	/// <summary>
	/// Builder of level 1. It creates the main camera, the controller with gesture input, the
	/// screen root with the UI camera, mask and gesture panel, the scene root with background and
	/// character, and finally the dress controller.
	/// </summary>
	public static void BuildMainLevel()
	{
		// The camera starts at the scene top and is moved under Scene Root further down.
		GameObject tCamera = new GameObject("Main Camera") { tag = "MainCamera" };
		tCamera.AddComponent<Camera>();
		tCamera.AddComponent<AudioSource>();

		GameObject tController = new GameObject("Main Controller");
		tController.AddComponent<AudioSource>();
		tController.AddComponent<GameMainController>();
		Child(tController, "FingerGestures").AddComponent<FingerGestures>();

		GameObject tScreenRoot = new GameObject("Screen Root") { tag = "Screen_Root" };
		GameObject tUiCamera = Child(tScreenRoot, "UI Camera");
		Camera tCam = tUiCamera.AddComponent<Camera>();
		tCam.orthographic = true;
		// An orthographic size of 1 makes the view two units tall, so the button positions of
		// about -1 to 1 fall inside it.
		tCam.orthographicSize = 1f;
		// Depth 1 renders this camera after any camera of lower depth, so the UI is drawn over the
		// scene.
		tCam.depth = 1;
		tUiCamera.AddComponent<UICamera>();
		GameObject tMask = Child(tScreenRoot, "Screen Mask");
		tMask.AddComponent<UITexture>();
		tMask.AddComponent<BoxCollider>();
		// A straight-line curve from (0, 0) to (1, 1).
		tMask.AddComponent<TallenorUIScreenMask>().fadeCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		// UI Root sits under the UI Camera, not directly under Screen Root.
		Child(tUiCamera, "UI Root").tag = "UI_Root";
		GameObject tGesturePanel = Child(tScreenRoot, "Gesture Panel");
		tGesturePanel.tag = "UIPanel_GestureIcon";
		GameGesturePanel tPanel = tGesturePanel.AddComponent<GameGesturePanel>();
		// This array and gestureIconTranses pair up by index: Tap, Drag, Pinch in both.
		tPanel.gestureTypes = new TallenorGestureType[] { TallenorGestureType.Tap, TallenorGestureType.Drag, TallenorGestureType.Pinch };
		tPanel.gestureIconTranses = new Transform[] { Child(tGesturePanel, "Tap").transform, Child(tGesturePanel, "Drag").transform, Child(tGesturePanel, "Pinch").transform };

		GameObject tSceneRoot = new GameObject("Scene Root") { tag = "Scene_Root" };
		// The main camera is moved under Scene Root after the fact.
		tCamera.transform.parent = tSceneRoot.transform;
		GameObject tContent = Child(tSceneRoot, "Scene Content Root");
		tContent.tag = "Scene_Content_Root";
		GameObject tBackground = Child(tContent, "Scene Background Root");
		tBackground.tag = "Scene_Background_Root";
		tBackground.AddComponent<BoxCollider>();
		GameObject tCharacterRoot = Child(tContent, "Scene Character Root");
		tCharacterRoot.tag = "Scene_Character_Root";
		tCharacterRoot.AddComponent<CapsuleCollider>();
		// The yaw component is given the UI camera made above, so the UI camera has to exist
		// before this line.
		tCharacterRoot.AddComponent<WindowAutoYaw>().uiCamera = tCam;
		GameObject tCharacter = Child(tCharacterRoot, "character");
		tCharacter.tag = "Player";
		Animation tAnimation = tCharacter.AddComponent<Animation>();
		foreach (string tClip in new string[] { "Standby", "facestandby", "close_eyes", "open_eyes" })
		{
			// Each clip is added under its own name.
			tAnimation.AddClip(new AnimationClip(tClip, 2f), tClip);
		}
		tCharacter.AddComponent<TallenorRoleIdleAnimationPlayer>();
		// An empty child with only a name.
		Child(tCharacter, "doll Pelvis");
		Child(tCharacter, "face").AddComponent<MegaMorph>();
		GameObject tEffect = Child(tCharacterRoot, "Suit Effect");
		tEffect.tag = "Scene_Character_ParticleEffect";
		tEffect.AddComponent<ParticleSystem>();

		// Created last, after the character tree it works on exists.
		new GameObject("Dress Controller").AddComponent<TallenorDressController>();
	}

	/// <summary>
	/// Makes a new object named pName and parents it under pParent.
	/// </summary>
	public static GameObject Child(GameObject pParent, string pName)
	{
		GameObject tChild = new GameObject(pName);
		tChild.transform.parent = pParent.transform;
		return tChild;
	}
}
