/*
 * The tests make the face as a 16 x 16 texture of skin colour on a fresh object, build a paint kit
 * on it, then dab with Paint at texture coordinates and close strokes with PaintEnd. Each test
 * reads back the main texture of the face's material pixel by pixel. They check the canvas mask,
 * erasing and resetting per layer, the two pattern fill modes and the joining of dabs within one
 * stroke. The last test drives the sandbox controller instead, through screen drags with
 * FingerGestures and a camera.
 */
using RenreRia.MakeupSalon;
using UnityEngine;
using Xunit;

/// <summary>
/// The makeup paint kit, made as GameMakeUpSceneManager makes it: on the face object whose renderer's
/// material has a texture, with a brush, a canvas mask and a pattern set as a makeup step sets them.
/// The canvas is 16 x 16; a 4 x 4 brush texture gives a dab of 4 x 4 pixels (Size 2), so a dab at
/// (0.5, 0.5) covers the pixels x 6..9, y 6..9.
/// </summary>
public class PaintKitTests : WorldTest
{
	const int Side = 16;
	/// <summary>
	/// The three colours differ in every channel, so a pixel from the wrong source never matches by
	/// accident.
	/// </summary>
	static readonly Color32 Skin = new Color32(200, 150, 120, 255);
	static readonly Color32 Red = new Color32(255, 0, 0, 255);
	static readonly Color32 Blue = new Color32(0, 0, 255, 255);

	/// <summary>
	/// The original face texture is kept to check that painting never writes into it.
	/// </summary>
	Texture2D mFace;
	GameObject mTarget;

	TallenorMakeupPaintKit NewKit()
	{
		mFace = Filled(Side, Side, Skin);
		mTarget = new GameObject("face");
		mTarget.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = mFace };
		TallenorMakeupPaintKit tKit = new TallenorMakeupPaintKit(mTarget);
		tKit.SetCurrentCanvasLayer(1);
		tKit.CurrentBrush = new TallenorMakeupBrush(Filled(4, 4, Red));
		tKit.CurrentPattern = new TallenorMakeupPattern(Filled(1, 1, Red), TallenorMakeupPattern.FillMode.CanvasArea);
		return tKit;
	}

	static Texture2D Filled(int pWidth, int pHeight, Color32 pColor)
	{
		Texture2D tTexture = new Texture2D(pWidth, pHeight);
		Color32[] tPixels = new Color32[pWidth * pHeight];
		for (int i = 0; i < tPixels.Length; i++)
		{
			tPixels[i] = pColor;
		}
		tTexture.SetPixels32(tPixels);
		return tTexture;
	}

	/// <summary>What the face shows now: the texture on its material.</summary>
	Color32 Shown(int pX, int pY)
	{
		// GetPixels32 lays the rows out from y = 0 upward, so pixel (x, y) is at index y * 16 + x.
		return ((Texture2D)mTarget.GetComponent<Renderer>().material.mainTexture).GetPixels32()[pY * Side + pX];
	}

	static bool InDab(int pX, int pY, int pCenterX, int pCenterY)
	{
		// The ranges are half-open around the centre. A centre of 8 gives x and y from 6 to 9; a
		// centre of 4 gives 2 to 5.
		return pX >= pCenterX - 2 && pX < pCenterX + 2 && pY >= pCenterY - 2 && pY < pCenterY + 2;
	}

	static void AssertColor(Color32 pExpected, Color32 pActual, int pX, int pY)
	{
		// Compares all four channels exactly and names the pixel and both colours in the failure
		// message.
		Assert.True(pExpected.r == pActual.r && pExpected.g == pActual.g && pExpected.b == pActual.b && pExpected.a == pActual.a,
			"pixel (" + pX + ", " + pY + "): expected " + pExpected.r + "," + pExpected.g + "," + pExpected.b + "," + pExpected.a
			+ " but was " + pActual.r + "," + pActual.g + "," + pActual.b + "," + pActual.a);
	}

	[Fact]
	public void ADabPaintsThePatternUnderTheBrushOnlyWhereTheCanvasMaskAllows()
	{
		TallenorMakeupPaintKit tKit = NewKit();
		// The mask lets the left half of the canvas be painted.
		Texture2D tMask = new Texture2D(Side, Side);
		for (int y = 0; y < Side; y++)
		{
			for (int x = 0; x < Side; x++)
			{
				tMask.SetPixel(x, y, x < Side / 2 ? Color.white : Color.clear);
			}
		}
		tKit.CurrentPaintMask = new TallenorMakeupMask(tMask);

		// The dab at the centre covers x 6..9, but the mask allows only x below 8, so only columns
		// 6 and 7 of the dab turn red.
		tKit.Paint(new Vector2(0.5f, 0.5f));
		tKit.PaintEnd();

		// Painting put a new texture on the material. The original stays skin everywhere, as the
		// loop also checks.
		Assert.NotSame(mFace, mTarget.GetComponent<Renderer>().material.mainTexture);
		for (int y = 0; y < Side; y++)
		{
			for (int x = 0; x < Side; x++)
			{
				AssertColor(InDab(x, y, 8, 8) && x < Side / 2 ? Red : Skin, Shown(x, y), x, y);
				AssertColor(Skin, mFace.GetPixels32()[y * Side + x], x, y);
			}
		}
	}

	[Fact]
	public void ErasingTakesAwayOnlyWhatTheCurrentLayerHolds()
	{
		TallenorMakeupPaintKit tKit = NewKit();
		tKit.Paint(new Vector2(0.5f, 0.5f));
		tKit.SetCurrentCanvasLayer(2);
		tKit.CurrentPattern = new TallenorMakeupPattern(Filled(1, 1, Blue), TallenorMakeupPattern.FillMode.CanvasArea);
		tKit.Paint(new Vector2(0.5f, 0.5f));
		// Layer 2 draws above layer 1, so the blue dab hides the red one at the same place.
		AssertColor(Blue, Shown(8, 8), 8, 8);

		tKit.IsEraseMode = true;
		// Erasing on layer 2 removes only the blue, so the red from layer 1 shows again instead of
		// skin.
		tKit.Paint(new Vector2(0.5f, 0.5f));

		for (int y = 0; y < Side; y++)
		{
			for (int x = 0; x < Side; x++)
			{
				AssertColor(InDab(x, y, 8, 8) ? Red : Skin, Shown(x, y), x, y);
			}
		}
	}

	[Fact]
	public void ResetCurrentLayerClearsThatLayerAndKeepsTheOthers()
	{
		TallenorMakeupPaintKit tKit = NewKit();
		// 0.25 * 16 puts this dab's centre at x 4 on layer 1. The dab at 0.75 is centred at x 12
		// on layer 2, and only that one is cleared by the reset.
		tKit.Paint(new Vector2(0.25f, 0.5f));
		tKit.SetCurrentCanvasLayer(2);
		tKit.Paint(new Vector2(0.75f, 0.5f));
		tKit.PaintEnd();

		tKit.ResetCurrentLayer();

		for (int y = 0; y < Side; y++)
		{
			for (int x = 0; x < Side; x++)
			{
				AssertColor(InDab(x, y, 4, 8) ? Red : Skin, Shown(x, y), x, y);
			}
		}
	}

	[Fact]
	public void CanvasAreaTakesThePatternAtTheCanvasPlaceAndBrushAreaStampsAllOfItInEachDab()
	{
		// Left half red, right half blue.
		Texture2D tPattern = new Texture2D(2, 1);
		tPattern.SetPixels32(new Color32[] { Red, Blue });
		TallenorMakeupPaintKit tKit = NewKit();

		// A dab in the canvas's left quarter lies under the pattern's red half.
		tKit.CurrentPattern = new TallenorMakeupPattern(tPattern, TallenorMakeupPattern.FillMode.CanvasArea);
		// At (0.25, 0.25) the dab covers x 2..5, all below 8, so it lies wholly under the
		// pattern's red pixel.
		tKit.Paint(new Vector2(0.25f, 0.25f));
		tKit.PaintEnd();
		// The same dab higher up, with the pattern stretched over the dab: its left half red, its right half blue.
		tKit.CurrentPattern = new TallenorMakeupPattern(tPattern, TallenorMakeupPattern.FillMode.BrushArea);
		// Stretched over the dab's columns 2..5, the two pattern pixels give red to x 2 and 3 and
		// blue to x 4 and 5, which matches the x < 4 test below.
		tKit.Paint(new Vector2(0.25f, 0.75f));
		tKit.PaintEnd();

		for (int y = 0; y < Side; y++)
		{
			for (int x = 0; x < Side; x++)
			{
				Color32 tExpected = InDab(x, y, 4, 4) ? Red : InDab(x, y, 4, 12) ? (x < 4 ? Red : Blue) : Skin;
				AssertColor(tExpected, Shown(x, y), x, y);
			}
		}
	}

	[Fact]
	public void DabsOfOneStrokeAreJoinedAndPaintEndStartsANewStroke()
	{
		TallenorMakeupPaintKit tKit = NewKit();
		tKit.Paint(new Vector2(0.25f, 0.25f));
		tKit.Paint(new Vector2(0.75f, 0.25f));
		tKit.PaintEnd();
		tKit.Paint(new Vector2(0.25f, 0.75f));
		tKit.PaintEnd();
		tKit.Paint(new Vector2(0.75f, 0.75f));
		tKit.PaintEnd();

		// The two dabs of the first stroke, at x 4 and x 12, are joined: the whole row y = 4 from
		// x 2 to 13 is red.
		for (int x = 2; x < 14; x++)
		{
			AssertColor(Red, Shown(x, 4), x, 4);
		}
		// The two dabs at y 12 are separate strokes. Their dabs cover x 2..5 and 10..13, so x 8
		// between them stays skin.
		AssertColor(Red, Shown(5, 12), 5, 12);
		AssertColor(Skin, Shown(8, 12), 8, 12);
		AssertColor(Red, Shown(10, 12), 10, 12);
	}

	[Fact]
	public void TheMakeupSandboxPaintsWhereAFingerRestsAndItsPanelStepsOnAndErases()
	{
		GameObject tCamera = new GameObject("Main Camera") { tag = "MainCamera" };
		tCamera.AddComponent<Camera>();
		// The camera sits in front of the face, and the face is scaled 4 x 4 with a MeshCollider
		// so that a screen-centre drag hits it.
		tCamera.transform.position = new Vector3(0f, 0f, -10f);
		new GameObject("FingerGestures").AddComponent<FingerGestures>();
		mFace = Filled(Side, Side, Skin);
		GameObject tFace = new GameObject("face");
		tFace.transform.localScale = new Vector3(4f, 4f, 1f);
		tFace.AddComponent<MeshCollider>();
		tFace.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = mFace };
		GameObject tLash = new GameObject("eyelash");
		tLash.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		GameObject tShower = new GameObject("showerhead");
		tShower.AddComponent<ParticleSystem>();

		TestMakeupController tSandbox = new GameObject("Sandbox").AddComponent<TestMakeupController>();
		tSandbox.makeupTarget = tFace;
		tSandbox.eyeLash = tLash;
		tSandbox.characterRootTrans = tFace.transform;
		tSandbox.showerhead = tShower.AddComponent<TallenorMakeupShowerhead>();
		tSandbox.makeupStepDatas = new TestMakeupController.MakeupStepData[] {
			new TestMakeupController.MakeupStepData { stepType = TestMakeupController.MakeupStepType.EyeShadow, layerId = 1,
				brushMask = Filled(4, 4, Red), eraseMask = Filled(4, 4, Red), patternMask = Filled(1, 1, Red) },
			new TestMakeupController.MakeupStepData { stepType = TestMakeupController.MakeupStepType.LipStick, layerId = 2,
				brushMask = Filled(4, 4, Blue), eraseMask = Filled(4, 4, Blue), patternMask = Filled(1, 1, Blue) } };
		// One frame lets the sandbox and FingerGestures run their start-up before the first drag.
		Player.RunFrames(1);

		Vector2 tCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);
		SceneTests3.Drag(tCenter, tCenter);
		Texture2D tCanvas = (Texture2D)tFace.GetComponent<Renderer>().material.mainTexture;
		Assert.Equal(Red, (Color32)tCanvas.GetPixel(Side / 2, Side / 2));
		Assert.Equal(Skin, (Color32)tCanvas.GetPixel(0, 0));
		// During the first step (EyeShadow, layer 1, red) the eyelash material's _Alpha is 0.3.
		// After moving to the next step it is 1.
		Assert.Equal(0.3f, tLash.GetComponent<Renderer>().material.GetFloat("_Alpha"));

		// The panel fills the right eighth of the screen, its rows 48 pixels high from the bottom up, 5 apart:
		// Scene, Paint/Erase, Rest, the step's name, then "<" and ">" side by side.
		Vector2 tNextStep = new Vector2(1322f, 241f);
		// y 241 lies in the fifth row (212 to 260), the "<" ">" row. This press moves to the
		// LipStick step, which paints blue on layer 2.
		SceneTests3.Drag(tNextStep, tNextStep);
		Assert.Equal(1f, tLash.GetComponent<Renderer>().material.GetFloat("_Alpha"));
		SceneTests3.Drag(tCenter, tCenter);
		Assert.Equal(Blue, (Color32)tCanvas.GetPixel(Side / 2, Side / 2));

		Vector2 tEraseMode = new Vector2(1280f, 82f);
		// y 82 lies in the second row (53 to 101), Paint/Erase. The next drag then erases the blue
		// from layer 2 and leaves layer 1's red showing.
		SceneTests3.Drag(tEraseMode, tEraseMode);
		SceneTests3.Drag(tCenter, tCenter);
		Assert.Equal(Red, (Color32)tCanvas.GetPixel(Side / 2, Side / 2));
		Assert.DoesNotContain(Debug.History, l => l.StartsWith("Exception:"));
	}
}
