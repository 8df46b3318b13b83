using System;
using System.Linq;
using UnityEngine;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;
using Xunit;

/// <summary>The makeup, creator and spa scenes, each entered through GameMainController.</summary>
public class SceneTests3 : WorldTest
{
	/// <summary>
	/// SceneTests2's entry with the dress bundles of pItems, the morph models of pMorphItems and the
	/// character's clips; pSetUp may change the main level once the title plays.
	/// </summary>
	private T EnterScene<T>(GameSceneId pSceneId, GameObject pPrefab, string[] pItems, string[] pMorphItems, Action pSetUp) where T : GameSceneManagerBase
	{
		return SceneTests2.EnterScene<T>(pSceneId, pPrefab, pItems, () =>
		{
			foreach (string tItem in pMorphItems)
			{
				ScenePrefabs3.RegisterMorphModel(tItem);
			}
		}, () =>
		{
			ScenePrefabs3.AddCharacterClips(GameMainController.SharedController.SceneCharacterTrans);
			if (pSetUp != null)
			{
				pSetUp();
			}
		});
	}

	private static GameUISpriteIDButton Button(GameButtonId pId)
	{
		return SceneTests2.Button(pId);
	}

	private static GameObject Face()
	{
		return GameMainController.SharedController.SceneCharacterTrans.Find("face").gameObject;
	}

	/// <summary>
	/// The main camera looks at the scene from in front of it, and the UI camera's rays start behind the
	/// scene, so that a touch on the scene reaches the scene and not the UI.
	/// </summary>
	private static void SetUpCameras()
	{
		Camera.main.transform.position = new Vector3(0f, 0f, -10f);
		GameObject.FindWithTag("Screen_Root").transform.position = new Vector3(0f, 0f, 50f);
	}

	private static void AssertNoException()
	{
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}

	/// <summary>A finger dragged from pFrom to pTo in a few frames, by touches alone.</summary>
	internal static void Drag(Vector2 pFrom, Vector2 pTo)
	{
		Input.SetTouches(new Touch { position = pFrom, phase = TouchPhase.Began });
		Player.RunFrame();
		for (int i = 1; i <= 5; i++)
		{
			Input.SetTouches(new Touch { position = Vector2.Lerp(pFrom, pTo, i / 5f), phase = TouchPhase.Moved });
			Player.RunFrame();
		}
		Input.SetTouches(new Touch { position = pTo, phase = TouchPhase.Ended });
		Player.RunFrame();
		Input.SetTouches();
		Player.RunFrame();
	}

	[Fact]
	public void AMakeupBrushPaintsTheFace()
	{
		Texture2D tSkin = ScenePrefabs2.Texture(16, 16, Color.black, Color.black);
		EnterScene<GameMakeUpSceneManager>(GameSceneId.MakeUp, ScenePrefabs3.BuildMakeupPrefab(),
			new string[] { "longdress/longdress_a*", "eyelash/eyelash_a*", "lipstick/lipstick_a" }, new string[0], delegate {
				SetUpCameras();
				SkinnedMeshRenderer tFace = Face().AddComponent<SkinnedMeshRenderer>();
				tFace.material = new Material(Shader.Find("Dress/Test"));
				tFace.material.mainTexture = tSkin;
			});
		UICamera.Click(UnityEngine.Object.FindObjectsOfType<GameUIDressCategoryFrameSpriteButton>().First(b => b.ItemData.Name == "lipstick").gameObject);
		Player.RunSeconds(2f);
		UICamera.Click(UnityEngine.Object.FindObjectsOfType<GameUIDressIconSpriteButton>().First(b => b.name == "_lipstick_a").gameObject);
		Player.RunSeconds(3f);

		// The brush is dragged from where it rests 30 pixels to the right: its tip paints the lipstick's
		// white pattern on the face where it passes, over the untouched black skin (the first visit keeps it).
		Vector2 tTip = Camera.main.WorldToScreenPoint(GameObject.FindWithTag("Res_Point").transform.position);
		Drag(tTip, tTip + new Vector2(30f, 0f));
		Texture2D tCanvas = (Texture2D)Face().GetComponent<SkinnedMeshRenderer>().material.mainTexture;
		Assert.Same(tSkin, GameData.SharedData.mMakeupTexture);
		Assert.Equal(Color.black, tSkin.GetPixel(4, 8));
		Assert.Equal(Color.white, tCanvas.GetPixel(4, 8));
		Assert.Equal(Color.white, tCanvas.GetPixel(9, 8));
		Assert.Equal(Color.black, tCanvas.GetPixel(4, 2));
		AssertNoException();
	}

	/// <summary>The morph on the dressed model of a category.</summary>
	private static MegaMorph Morph(string pItem)
	{
		return TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers[pItem].GetComponent<MegaMorph>();
	}

	[Fact]
	public void TheCreatorsSlidersChangeTheFaceMorphsAndColoursAndResetRandomisesThem()
	{
		EnterScene<GameRoleSceneManager>(GameSceneId.Role, ScenePrefabs3.BuildRolePrefab(),
			new string[] { "longdress/longdress_a*", "hair/hair_a*", "face/face_a*", "body/body_a*", "eyelash/eyelash_a*", "eye/eye_a*" },
			new string[] { "face_a", "eyelash_a", "eye_a" }, SetUpCameras);
		GameData tData = GameData.SharedData;
		UISlider[] tSliders = GameObject.FindWithTag("UIPanel_Slider").GetComponentsInChildren<UISlider>();
		Player.RunFrames(2);

		// The face-shape thumb (slider 0) dragged to the right: past the middle, morph channel 1 takes the
		// value and channel 0 is cleared.
		Transform tThumb = tSliders[2].GetComponentInChildren<GameSliderDrag>().transform;
		Vector2 tThumbPos = UICamera.list[0].GetComponent<Camera>().WorldToScreenPoint(tThumb.position);
		UICamera.Press(tThumbPos, true);
		UICamera.Drag(tThumbPos + new Vector2(100f, 0f), new Vector2(100f, 0f));
		UICamera.Press(tThumbPos + new Vector2(100f, 0f), false);
		float tValue = tSliders[2].value;
		Assert.True(tValue > 0.5f);
		Assert.Equal(tValue, tData.mUisliderValue[0]);
		Assert.Equal((tValue * 100f - 50f) * 2f, Morph("face_a").GetPercent(1));
		Assert.Equal(0f, Morph("face_a").GetPercent(0));

		// The colour sliders read the palette at their value: the hair takes it as its grey tint, the face
		// and the body as their colour.
		tSliders[0].value = 0.25f;
		tSliders[1].value = 0.75f;
		Color tHair = TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers["hair_a"].material.GetColor("_Graycolor");
		Assert.Equal(Color.red, new Color(tHair.r, tHair.g, tHair.b));
		foreach (string tItem in new string[] { "face_a", "body_a" })
		{
			Color tSkin = TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers[tItem].material.color;
			Assert.Equal(Color.blue, new Color(tSkin.r, tSkin.g, tSkin.b));
		}

		// Reset gives every slider a new value, and each slider's change is recorded in its slot.
		float[] tBefore = tData.mUisliderValue.ToArray();
		UICamera.Click(Button(GameButtonId.Role_Reset).gameObject);
		Player.RunFrame();
		for (int i = 0; i < tSliders.Length; i++)
		{
			int tSlot = i < 2 ? 10 + i : i - 2;
			Assert.Equal(tSliders[i].value, tData.mUisliderValue[tSlot]);
			Assert.NotEqual(tBefore[tSlot], tData.mUisliderValue[tSlot]);
		}
		AssertNoException();
	}

	[Fact]
	public void ASpaToolPaintsAndTheNextButtonGoesOn()
	{
		Resources.Register("scene_manager_dress", ScenePrefabs2.BuildDressPrefab());
		EnterScene<GameSpaSceneManager>(GameSceneId.Spa, ScenePrefabs3.BuildSpaPrefab(),
			new string[] { "longdress/longdress_a*", "ball_pen/ball_pen_a" }, new string[0], SetUpCameras);
		// The doll stands in for the princess; the dark circles are painted over its whole white skin.
		GameObject tFace = GameObject.Find("stooge").transform.Find("doll face").gameObject;
		Texture2D tCanvas = (Texture2D)tFace.GetComponent<SkinnedMeshRenderer>().material.mainTexture;
		Assert.Equal(Color.black, tCanvas.GetPixel(4, 8));

		// The ball pen, dragged 30 pixels to the right from where it rests, takes the dark circles away
		// where its tip passes and nowhere else.
		UICamera.Click(UnityEngine.Object.FindObjectsOfType<GameUIDressCategoryFrameSpriteButton>().First(b => b.ItemData.Name == "ball_pen").gameObject);
		Player.RunSeconds(3f);
		Vector2 tTip = Camera.main.WorldToScreenPoint(GameObject.FindWithTag("Res_Point").transform.position);
		Drag(tTip, tTip + new Vector2(30f, 0f));
		Assert.Equal(Color.white, tCanvas.GetPixel(4, 8));
		Assert.Equal(Color.white, tCanvas.GetPixel(9, 8));
		Assert.Equal(Color.black, tCanvas.GetPixel(4, 2));

		UICamera.Click(Button(GameButtonId.Common_Next).gameObject);
		Player.RunSeconds(5f);
		Assert.Equal(GameSceneId.Dress, GameMainController.SharedController.CurSceneId);
		AssertNoException();
	}
}
