// Stand-in for NGUI's UITexture and UILabel: widgets that show a whole texture (through its uvRect) or text.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	private Texture mTexture;
	private Material mMat;
	private Shader mShader;
	private Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get
		{
			if (mTexture != null) return mTexture;
			return mMat != null ? mMat.mainTexture : null;
		}
		set { mTexture = value; }
	}

	public Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	public Shader shader
	{
		get { return mMat != null ? mMat.shader : mShader; }
		set
		{
			if (mMat != null) mMat.shader = value;
			else mShader = value;
		}
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}

	// Takes the pixel size of the part of the texture that uvRect shows.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tTex = mainTexture;
		if (tTex == null) return;
		SetDimensions(Mathf.RoundToInt(tTex.width * mRect.width), Mathf.RoundToInt(tTex.height * mRect.height));
	}
}

public class UILabel : UIWidget
{
	private string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
