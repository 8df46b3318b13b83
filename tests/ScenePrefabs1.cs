/*
 * Register puts what the title, map, prince and dance scenes load under level numbers, Resources
 * names and asset bundle URLs. The builders make prefabs with CreatePrefab and fill the component
 * fields the scene managers read. The "Dance" level is built by BuildDanceLevel when it loads,
 * while "Empty" is registered with no builder. The dress bundles are minimal: the global info
 * lists one embedded skin pack with one basic skin, and every other list is empty.
 */
using UnityEngine;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;

/// <summary>
/// What the title, map, prince and dance scenes look up, as a build would hold it: the main level, the scene
/// transition, the smallest dress bundle set that lets the dress data get ready (one basic skin), the
/// scenes' Resources prefabs, the ballroom level "Dance", the level "Empty" and the chosen prince's model.
/// </summary>
public static class ScenePrefabs1
{
	/// <summary>
	/// These names are public so that tests can look up the same music clip, prince model and body
	/// child that Register and BuildPrinceModel create.
	/// </summary>
	public const string MapMusic = "map";
	public const string PrinceModel = "prince_002";
	public const string PrinceBody = "prince_002 body";

	public static void Register()
	{
		MainLevels.Register();
		// The dance builder is passed as a delegate, so its objects are made each time level 2
		// loads, not at registration.
		Application.RegisterLevel(2, "Dance", BuildDanceLevel);
		Application.RegisterLevel(3, "Empty", null);
		Resources.Register("UI Root (2D) - Transition", BuildTransitionPrefab());
		Resources.Register(MapMusic, new AudioClip(MapMusic, 30f));
		Resources.Register("scene_manager_map", BuildMapPrefab());
		Resources.Register("scene_manager_princes", BuildPrincePrefab());
		Resources.Register("scene_manager_dance", BuildDancePrefab());
		Resources.Register(PrinceModel, BuildPrinceModel());
		RegisterDressBundles();
	}

	static GameObject BuildTransitionPrefab()
	{
		GameObject tTransition = GameObject.CreatePrefab("UI Root (2D) - Transition");
		Animation tAnimation = tTransition.AddComponent<Animation>();
		// Three clips of 0.3 seconds each, "in", "idle" and "out", with no animation events.
		foreach (string tClip in new string[] { "in", "idle", "out" })
		{
			tAnimation.AddClip(new AnimationClip(tClip, 0.3f), tClip);
		}
		return tTransition;
	}

	/// <summary>The global info lists one embedded skin pack with one basic skin, and no other pack.</summary>
	static void RegisterDressBundles()
	{
		// The skin pack is named "skins" in its URL and in the global entry's path, and the two
		// must agree. Its one skin is basic and has no icon atlas.
		string tRoot = TallenorPlatformSpecialSettings.AssetEmbeddedRootUrl;
		TallenorDressSkinPackInfo tSkins = ScriptableObject.CreateInstance<TallenorDressSkinPackInfo>();
		tSkins.name = "skins";
		tSkins.iconAtlases = new string[0];
		tSkins.items = new TallenorDressSkinItemInfo[] { new TallenorDressSkinItemInfo { name = "skin_001", isBasic = true } };
		AssetBundle.Register(tRoot + TallenorDressAssetHelper.DressBundleSkinPackDirectory + "skins" + TallenorDressAssetHelper.DressBundleInfoExtension, tSkins);

		TallenorDressGlobalInfo tGlobal = ScriptableObject.CreateInstance<TallenorDressGlobalInfo>();
		// The global info's name is the helper's info name, the same name used in its URL.
		tGlobal.name = TallenorDressAssetHelper.DressBundleInfoName;
		tGlobal.stylePackInfos = new TallenorDressGlobalItemInfo[0];
		tGlobal.modelPackInfos = new TallenorDressGlobalItemInfo[0];
		tGlobal.slotPackInfos = new TallenorDressGlobalItemInfo[0];
		tGlobal.bgInfos = new TallenorDressGlobalItemInfo[0];
		tGlobal.categoryInfos = new TallenorDressGlobalCatetoryInfo[0];
		tGlobal.skinPackInfos = new TallenorDressGlobalItemInfo[] { new TallenorDressGlobalItemInfo { id = 1, name = "skins", path = "skins", embedded = true } };
		AssetBundle.Register(tRoot + TallenorDressAssetHelper.DressBundleInfoDirectory + TallenorDressAssetHelper.DressBundleInfoName + TallenorDressAssetHelper.DressBundleInfoExtension, tGlobal);
	}

	public static GameUISpriteIDButton IdButton(GameObject pParent, string pName, GameButtonId pId, string pSprite, Vector3 pPosition)
	{
		// The button gets its sprite and a GameUISpriteIDButton with the given id. The same sprite
		// name is used for both of its content states.
		GameObject tObject = MainLevels.Button(pParent, pName, pPosition);
		tObject.GetComponent<UISprite>().spriteName = pSprite;
		GameUISpriteIDButton tButton = tObject.AddComponent<GameUISpriteIDButton>();
		tButton.buttonId = pId;
		tButton.contentData = new TallenorUISpriteButtonData(pSprite, pSprite);
		return tButton;
	}

	static void MusicSwitch(GameObject pParent)
	{
		GameObject tMusic = MainLevels.Button(pParent, "Music", new Vector3(-0.8f, 0.8f, 0f));
		tMusic.AddComponent<UIPlaySound>();
		GameUISwitchSpriteIDButton tSwitch = tMusic.AddComponent<GameUISwitchSpriteIDButton>();
		tSwitch.buttonId = GameButtonId.Common_Music;
		// The switch gets separate sprite names for its on and off states, each given twice.
		tSwitch.contentData = new TallenorUISwitchSpriteButtonData("music_on", "music_on", "music_off", "music_off");
	}

	static AnimationClip EventClip(string pName, string pFunction)
	{
		AnimationClip tClip = new AnimationClip(pName, 0.3f);
		// The event falls at 0.3 seconds, the clip's full length, so pFunction is called when the
		// clip ends.
		tClip.AddEvent(new AnimationEvent { time = 0.3f, functionName = pFunction });
		return tClip;
	}

	/// <summary>The map: its buttons in a container that appears, the Prince button holding the card's place; the invitation prefabs.</summary>
	static GameObject BuildMapPrefab()
	{
		GameObject tUi = GameObject.CreatePrefab("UI Map");
		MainLevels.Child(tUi, "BackGround").AddComponent<UITexture>();
		GameObject tContainer = MainLevels.Child(tUi, "Map Container");
		tContainer.AddComponent<TallenorUITransitionPlayer>();
		IdButton(tContainer, "Role", GameButtonId.Map_Role, "map_role", new Vector3(-0.6f, 0.3f, 0f));
		IdButton(tContainer, "Spa", GameButtonId.Map_SPA, "map_spa", new Vector3(-0.3f, 0.3f, 0f));
		IdButton(tContainer, "Makeup", GameButtonId.Map_Makeup, "map_makeup", new Vector3(0f, 0.3f, 0f));
		IdButton(tContainer, "Dressup", GameButtonId.Map_Dressup, "map_dressup", new Vector3(0.3f, 0.3f, 0f));
		IdButton(tContainer, "Photo", GameButtonId.Map_Photo, "map_photo", new Vector3(-0.6f, -0.3f, 0f));
		IdButton(tContainer, "Store", GameButtonId.Map_Store, "map_store", new Vector3(-0.3f, -0.3f, 0f));
		GameUISpriteIDButton tPrince = IdButton(tContainer, "Prince", GameButtonId.Map_Prince, "map_prince", new Vector3(0.3f, -0.3f, 0f));
		// CardPosition is placed one unit below the Prince button, as the place where the
		// invitation card goes.
		MainLevels.Child(tPrince.gameObject, "CardPosition").transform.localPosition = new Vector3(0f, -1f, 0f);
		IdButton(tUi, "ForParents", GameButtonId.Main_ForParents, "for_parents", new Vector3(0.8f, 0.8f, 0f));
		MusicSwitch(tUi);

		GameObject tPopup = GameObject.CreatePrefab("Invitation Popup");
		// The transition player's appear and disappear clip names match the clips added next.
		// Those clips call OnAppeared and OnDisappeared at their end.
		TallenorUITransitionPlayer tPopupPlayer = tPopup.AddComponent<TallenorUITransitionPlayer>();
		tPopupPlayer.appearAnimationClip = "popup_in";
		tPopupPlayer.disappearAnimationClip = "popup_out";
		Animation tPopupAnimation = tPopup.AddComponent<Animation>();
		tPopupAnimation.AddClip(EventClip("popup_in", "OnAppeared"), "popup_in");
		tPopupAnimation.AddClip(EventClip("popup_out", "OnDisappeared"), "popup_out");
		IdButton(tPopup, "Go", GameButtonId.Invitation_Go, "invitation_go", new Vector3(0.2f, -0.3f, 0f));
		IdButton(tPopup, "Later", GameButtonId.Invitation_Later, "invitation_later", new Vector3(-0.2f, -0.3f, 0f));
		GameObject tPresent = GameObject.CreatePrefab("Daily Present");
		tPresent.AddComponent<AudioSource>();
		// The daily present shows the invitation popup, and the present and the map's invitation
		// controller both come from this builder.
		tPresent.AddComponent<GameInvitationPresent>().popupObjectPrefab = tPopup;

		GameObject tCard = GameObject.CreatePrefab("Invitation Card");
		tCard.AddComponent<UISprite>().spriteName = "invitation_card";
		GameObject tRemainTime = GameObject.CreatePrefab("Invitation Remain Time");
		MainLevels.Child(tRemainTime, "Time").AddComponent<UILabel>();

		GameObject tScene = GameObject.CreatePrefab("scene_manager_map");
		// The scene prefab carries both the map manager, with the UI above, and the invitation
		// controller, with the card, remaining-time and present prefabs.
		tScene.AddComponent<GameMapSceneManager>().uiRootObjectPrefab = tUi;
		GameInvitationController tInvitation = tScene.AddComponent<GameInvitationController>();
		tInvitation.cardPrefab = tCard;
		tInvitation.remainTimePrefab = tRemainTime;
		tInvitation.dailyPresentObjectPrefab = tPresent;
		return tScene;
	}

	/// <summary>The prince choice: a panel that gets the three portraits.</summary>
	static GameObject BuildPrincePrefab()
	{
		GameObject tUi = GameObject.CreatePrefab("UI Prince");
		MainLevels.Child(tUi, "Panel").AddComponent<UIPanel>();
		GameObject tPortrait = GameObject.CreatePrefab("Prince Portrait");
		tPortrait.AddComponent<UISprite>();
		tPortrait.AddComponent<BoxCollider>();
		// The portrait prefab has a sprite, a collider and a GamePrinceCharacter. The prince
		// manager instantiates it for the portraits in the panel.
		tPortrait.AddComponent<GamePrinceCharacter>().contentData = new TallenorUISpriteButtonData("select_prince", "select_prince");

		GameObject tScene = GameObject.CreatePrefab("scene_manager_princes");
		GamePrinceSceneManager tManager = tScene.AddComponent<GamePrinceSceneManager>();
		tManager.uiRootObjectPrefab = tUi;
		tManager.princePrefabObject = tPortrait;
		return tScene;
	}

	/// <summary>The dance: ten steps without clips but the cameras' last one, the prince role, the drag effect and the camera button.</summary>
	static GameObject BuildDancePrefab()
	{
		GameObject tUi = GameObject.CreatePrefab("UI Dance");
		GameObject tDrag = MainLevels.Child(tUi, "Drag Effect");
		tDrag.tag = "DanceDragEffect";
		tDrag.AddComponent<ParticleSystem>();
		IdButton(tUi, "Camera", GameButtonId.Dance_Camera, "dance_camera", new Vector3(0.8f, 0.8f, 0f));

		GameObject tRole = GameObject.CreatePrefab("Prince Role");
		tRole.AddComponent<Animation>();
		MainLevels.Child(tRole, "prince Pelvis");

		GameObject tScene = GameObject.CreatePrefab("scene_manager_dance");
		GameDanceSceneManager tManager = tScene.AddComponent<GameDanceSceneManager>();
		tManager.uiRootObjectPrefab = tUi;
		tManager.PrinceroleObjectPrefab = tRole;
		// All four animation lists have 10 entries, all empty except mCamera1Anis[9]. That name
		// matches the "camera_end" clip BuildDanceLevel gives both cameras.
		tManager.mPrincessAnis = new string[10];
		tManager.mPrinceAnis = new string[10];
		tManager.mCamera1Anis = new string[10];
		tManager.mCamera2Anis = new string[10];
		for (int i = 0; i < 10; i++)
		{
			tManager.mPrincessAnis[i] = tManager.mPrinceAnis[i] = tManager.mCamera1Anis[i] = tManager.mCamera2Anis[i] = string.Empty;
		}
		tManager.mCamera1Anis[9] = "camera_end";
		// No dance stars are listed.
		tManager.mDanceStars = new string[0];
		return tScene;
	}

	static GameObject Tagged(string pName, string pTag)
	{
		return new GameObject(pName) { tag = pTag };
	}

	static void BuildDanceLevel()
	{
		Tagged("Hall", "DanceHall");
		Tagged("Finished Effect", "DanceFinishedEffect");
		// The second finished effect's renderer holds two materials.
		Tagged("Finished Effect 2", "DanceFinishedEffect2").AddComponent<Renderer>().sharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")), new Material(Shader.Find("Diffuse")) };
		foreach (string tCamera in new string[] { "Camera1", "Camera2" })
		{
			// Each camera has a "camera_end" clip of one second, a position object tagged with
			// "_Pos" (x -5 for Camera1, 5 for Camera2) and a focus object tagged with "_Focus".
			Tagged(tCamera, tCamera).AddComponent<Animation>().AddClip(new AnimationClip("camera_end", 1f), "camera_end");
			Tagged(tCamera + " Pos", tCamera + "_Pos").transform.position = new Vector3(tCamera == "Camera1" ? -5f : 5f, 2f, -10f);
			Tagged(tCamera + " Focus", tCamera + "_Focus");
		}
		Tagged("Dance Star", "Dance_Star").AddComponent<Animation>();
		// Each particle system sits in a child of an object with a fixed name: "Explosion" under
		// Particle_light_002, "Hearts" under Particle_light_003.
		MainLevels.Child(new GameObject("Particle_light_002"), "Explosion").AddComponent<ParticleSystem>();
		MainLevels.Child(new GameObject("Particle_light_003"), "Hearts").AddComponent<ParticleSystem>();
	}

	/// <summary>The prince's model: a skinned body bound to a bone of the role's name.</summary>
	static GameObject BuildPrinceModel()
	{
		GameObject tModel = GameObject.CreatePrefab(PrinceModel);
		// The bone has the same name, "prince Pelvis", as the child BuildDancePrefab puts in the
		// prince role. The body's renderer lists that bone as its only one.
		GameObject tBone = MainLevels.Child(tModel, "prince Pelvis");
		MainLevels.Child(tModel, PrinceBody).AddComponent<SkinnedMeshRenderer>().bones = new Transform[] { tBone.transform };
		return tModel;
	}
}
