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
	public int paddingTop = 0;
}

public class UIAtlas : MonoBehaviour
{
	private readonly List<UISpriteData> mSprites = new List<UISpriteData>();

	public Material spriteMaterial { get; set; }

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
	}

	public Texture texture
	{
		get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; }
	}
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas { get; set; }

	public string spriteName { get; set; }

	// The atlas sprite named spriteName, or null.
	public UISpriteData GetAtlasSprite()
	{
		if (atlas == null || string.IsNullOrEmpty(spriteName)) return null;
		foreach (UISpriteData tSprite in atlas.spriteList)
		{
			if (tSprite != null && tSprite.name == spriteName) return tSprite;
		}
		return null;
	}

	// Takes the size of the sprite with its padding.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData tSprite = GetAtlasSprite();
		if (tSprite == null) return;
		SetDimensions(tSprite.width + tSprite.paddingLeft, tSprite.height + tSprite.paddingTop);
	}
}

// Plays the atlas sprites (in name order), 30 a second and looping, on the UISprite beside it.
public class UISpriteAnimation : MonoBehaviour
{
	private const float FrameTime = 1f / 30f;

	private UISprite mSprite;
	private List<string> mNames = new List<string>();
	private float mDelta = 0f;
	private int mIndex = 0;

	void Start()
	{
		mSprite = GetComponent<UISprite>();
		mNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData tData in mSprite.atlas.spriteList)
		{
			if (tData != null) mNames.Add(tData.name);
		}
		mNames.Sort(string.CompareOrdinal);
	}

	void Update()
	{
		if (mSprite == null || mNames.Count < 2) return;
		mDelta += Time.deltaTime;
		while (mDelta >= FrameTime)
		{
			mDelta -= FrameTime;
			if (++mIndex >= mNames.Count) mIndex = 0;
			mSprite.spriteName = mNames[mIndex];
		}
	}
}
