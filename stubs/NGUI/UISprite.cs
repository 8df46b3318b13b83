// Stand-in for NGUI's UISprite, UIAtlas, UISpriteData and UISpriteAnimation: an atlas is a material
// whose texture holds named sprite rectangles; a sprite widget shows one of them by name.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
	public int paddingLeft = 0;
	public int paddingRight = 0;
	public int paddingTop = 0;
	public int paddingBottom = 0;
}

public class UIAtlas : MonoBehaviour
{
	private Material mMaterial;
	private List<UISpriteData> mSprites = new List<UISpriteData>();

	public Material spriteMaterial
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value ?? new List<UISpriteData>(); }
	}

	public Texture texture
	{
		get { return mMaterial != null ? mMaterial.mainTexture : null; }
	}

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData tSprite in mSprites)
		{
			if (tSprite != null && tSprite.name == name) return tSprite;
		}
		return null;
	}
}

public class UISprite : UIBasicSprite
{
	private UIAtlas mAtlas;
	private string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	public override Texture mainTexture
	{
		get { return mAtlas != null ? mAtlas.texture : null; }
		set { }
	}

	public override Material material
	{
		get { return mAtlas != null ? mAtlas.spriteMaterial : null; }
		set { }
	}

	public UISpriteData GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	// Takes the size of the sprite with its padding.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData tSprite = GetAtlasSprite();
		if (tSprite == null) return;
		SetDimensions(tSprite.width + tSprite.paddingLeft + tSprite.paddingRight,
			tSprite.height + tSprite.paddingTop + tSprite.paddingBottom);
	}
}

// Plays the atlas sprites whose names start with namePrefix (in name order) on the UISprite beside it.
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	private UISprite mSprite;
	private List<string> mNames = new List<string>();
	private float mDelta = 0f;
	private int mIndex = 0;
	private bool mActive = true;

	void Start()
	{
		mSprite = GetComponent<UISprite>();
		mNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData tData in mSprite.atlas.spriteList)
		{
			if (tData != null && tData.name.StartsWith(namePrefix)) mNames.Add(tData.name);
		}
		mNames.Sort(string.CompareOrdinal);
	}

	void Update()
	{
		if (!mActive || mSprite == null || mNames.Count < 2 || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float tRate = 1f / framesPerSecond;
		while (mActive && mDelta >= tRate)
		{
			mDelta -= tRate;
			if (++mIndex >= mNames.Count)
			{
				mIndex = 0;
				mActive = loop;
			}
			if (mActive) mSprite.spriteName = mNames[mIndex];
		}
	}
}
