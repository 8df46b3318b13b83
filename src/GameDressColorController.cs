/*
 * A lazily created singleton, not a MonoBehaviour, that links the dress scene's vertical colour
 * slider to the selected clothing item. Init must run first: it finds the tagged slider, caches
 * its palette sprite, hooks the change and drag-finished events, and creates the per-item tables.
 * Setting ItemData records the item's first-seen material colour as its default.
 * UpdateDressColorSlider restores the item's saved slider value and switches to its category's
 * palette. Each slider change saves the value under the item name and writes either the default
 * colour or a sampled palette colour into the item's shader. Items are keyed by name, so items
 * with the same name share state.
 */
using UnityEngine;
using System.Collections.Generic;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;
using RenreRia.SceneManagement;


//试衣场景UI细节控制器
public class GameDressColorController
{
	private static GameDressColorController mColorController = null;	
	public static GameDressColorController SharedController 
	{	
		get	
		{			
			if(mColorController == null)	
			{				
				mColorController = new GameDressColorController();			
			}			
			return mColorController;		
		}	
	}
	


	/// <summary>
	/// Cleared by Init. The first change event after that only shows the default thumb and applies
	/// no colour.
	/// </summary>
	private bool mColorSliderInitFinished = false;
	
	private GameObject mColorSlider;
	private Texture2D mTexture;	
	private UISpriteData mUISpriteData;
	
	private Transform mSliderBlock;
	private Transform mDefalutSliderBlock;	
	/// <summary>
	/// Records which thumb is visible, so UpdateSliderBlock does nothing when asked for the state
	/// it already shows.
	/// </summary>
	private bool mCurDefaultSliderBlock = false;
	
	private SkinnedMeshRenderer mSkinnedMeshRenderer;
	
	private TallenorDressIconCategoryItemData mItemData = null;
	/// <summary>
	/// The material colour an item had when first selected while worn, kept for the session and
	/// never overwritten.
	/// </summary>
	private Dictionary<string,Color> mStyleItemDefaultColor;
	
	/// <summary>
	/// Last slider position for each item name. An item with no entry starts at 0, which is the
	/// default colour.
	/// </summary>
	private Dictionary<string,float> mStyleItemColorSliderValue;	
	
	private TallenorUITransitionPlayer mUiColorSliderTransition = null;
	
	public void Init()
	{
		mColorSliderInitFinished = false;
		
		mColorSlider = GameObject.FindWithTag("DressColorSlider");
		if(mColorSlider == null)
		{
			Debug.LogWarning("Can't find ColorSlider in Dress Scene.");
		}
		
		UISprite lUISprite = mColorSlider.GetComponent<UISprite>();

		mTexture = (Texture2D)lUISprite.atlas.texture;				
		mUISpriteData = lUISprite.GetAtlasSprite();
		
		UIProgressBar lColorBar = mColorSlider.GetComponent<UIProgressBar>();				
		lColorBar.value = 0f;
		
		EventDelegate.Add(lColorBar.onChange,new EventDelegate.Callback(ValueChange));	
		
		lColorBar.onDragFinished += new UIProgressBar.OnDragFinished (SliderDragFinished);

		
		mSliderBlock = mColorSlider.transform.Find("Thumb");
		mDefalutSliderBlock = mColorSlider.transform.Find("Thumb-Default");
		
		mStyleItemDefaultColor = new Dictionary<string, Color>();
		mStyleItemColorSliderValue = new Dictionary<string, float>();
		
		mUiColorSliderTransition = TallenorGlobalDefs.FindInParents<TallenorUITransitionPlayer>(mColorSlider);
		mUiColorSliderTransition.onUIAppeared += OnColorSliderPanelAppeared;
		mUiColorSliderTransition.onUIDisappeared += OnColorSliderPanelDisappeared;
	}
	
	public TallenorDressIconCategoryItemData ItemData
	{
		get							
		{		
			return mItemData;	
		}		
		set	
		{			
			// Clearing the cache makes UpdateSkinnedMeshRenderer look the renderer up again for
			// the new item.
			mSkinnedMeshRenderer = null;
			mItemData = value;
			string lItemName = mItemData.itemInfo.name;
			// The default is captured once per name, and only if the item is worn at that moment.
			// Otherwise it is tried again the next time the item is selected.
			if(!mStyleItemDefaultColor.ContainsKey(lItemName))
			{
				UpdateSkinnedMeshRenderer();					
				if(mSkinnedMeshRenderer != null)
				{
					mStyleItemDefaultColor.Add(lItemName,mSkinnedMeshRenderer.material.color);
				}
			}	
		}	
	}
	
	public bool UpdateDressColorSlider()
	{
		if(mItemData == null)
		{
			return false;
		}
		

		
		UIProgressBar lColorBar = mColorSlider.GetComponent<UIProgressBar>();
		if(lColorBar == null)
		{
			return false;
		}		
		
		// Restores the item's saved position, or 0 if the item was never tinted or was reset.
		float lColorValue = 0f;
		
		if(mStyleItemColorSliderValue.ContainsKey(mItemData.itemInfo.name))
		{
			lColorValue = mStyleItemColorSliderValue[mItemData.itemInfo.name];
		}
		
		lColorBar.value = lColorValue;
		
		// Moving the slider from code is not a user drag, so the flag is cleared.
		IsSlideringBlock = false;
		
		// The cast requires a style category item. Each category has its own palette sprite, and
		// the texture and sprite rectangle are read again because sampling depends on them.
		string lCategory = (mItemData as TallenorDressStyleCategoryItemData).StyleItemInfo.category;		
		string lSliderPalette = GameData.SharedData.GetDressColorSliderPalette(lCategory);
		if(!string.IsNullOrEmpty(lSliderPalette))
		{
			UISprite lUISprite = mColorSlider.GetComponent<UISprite>();
			lUISprite.spriteName = lSliderPalette;
			mTexture = (Texture2D)lUISprite.atlas.texture;				
			mUISpriteData = lUISprite.GetAtlasSprite();			
		}
		else
		{
			Debug.LogError("Get the Palette for [ " + mItemData.itemInfo.name + " ] Failed.");
			return false;
		}		
			
		
		// The thumb is chosen from the restored value, so 0 shows the default thumb.
		UpdateSliderBlock(IsDefaultSliderColor(lColorValue));
		return true;
	}
	
	
	public void ResetStyleItemColor(string pItemName)
	{
		if(string.IsNullOrEmpty(pItemName))
		{
			return;
		}	
		// Removing the saved value makes the next UpdateDressColorSlider start this item at 0. Its
		// cached default colour is kept.
		if(mStyleItemColorSliderValue.ContainsKey(pItemName))
		{
			mStyleItemColorSliderValue.Remove(pItemName);
		}
	}
	
	public void ShowColorSlider(bool pShow)
	{
		if(mColorSlider == null)
		{	
			return;
		}
		
		// Hiding forgets the item and renderer, so later change events return early until a new
		// item is set.
		if(!pShow)
		{
			mSkinnedMeshRenderer = null;
			mItemData = null;				
		}	
		
		if(pShow)
		{
			mUiColorSliderTransition.Appear();	
		}	
		else
		{	
			mUiColorSliderTransition.Disappear();
		}	
	}
	
	//判断用户是否正在拖拽ColorBlock	
	public bool IsSlideringBlock
	{		
		get;		
		private set;	
	}	
	
	private void SliderDragFinished()	
	{		
		IsSlideringBlock = false;	
	}	
	
	
	private void ValueChange()	
	{		
		if(!mColorSliderInitFinished) 
		{	
			UpdateSliderBlock(true);
			mColorSliderInitFinished = true;
			return;
		}
		
		if(mItemData == null) 
		{	
			return;
		}		

		if(!mUiColorSliderTransition.IsShowed) 
		{	
			return;
		}
		
		// Stays true until the drag finishes or UpdateDressColorSlider moves the slider.
		IsSlideringBlock = true;
		
		float lValue = UIProgressBar.current.value;
		if(mStyleItemColorSliderValue.ContainsKey(mItemData.itemInfo.name))
		{
			mStyleItemColorSliderValue[mItemData.itemInfo.name] = lValue;
		}
		else
		{
			mStyleItemColorSliderValue.Add(mItemData.itemInfo.name, lValue);
		}
		
		// Positions at or below 0.01 mean the default: the item's cached colour with alpha 0. Any
		// higher position samples the palette with alpha 1. For example, 0.005 restores the
		// default and 0.3 picks a palette colour.
		bool lShowDefaultSliderColor = IsDefaultSliderColor(lValue);
		UpdateSliderBlock(lShowDefaultSliderColor);
		
		Color lNewColor;
		if(lShowDefaultSliderColor) 
		{
			if(mItemData != null && mStyleItemDefaultColor.ContainsKey(mItemData.itemInfo.name)) 
			{
				lNewColor = mStyleItemDefaultColor[mItemData.itemInfo.name];
				lNewColor.a = 0f;//使用透明颜色
			}
			else
			{
				Debug.LogWarning("Can't Find Default Color for item [ " + mItemData.itemInfo.name + " ].");
				return;
			}
			
		}
		else
		{			
			// The column is the sprite's horizontal centre, padding included. The row runs from
			// the sprite bottom at value 0 to its top at value 1, flipped for GetPixel. For y=40,
			// paddingTop=0, height=200 and value 0.75, the row is 40+50 = 90 from the top, read at
			// texture.height-90.
			int lTextureX = (int)(mUISpriteData.x + mUISpriteData.paddingLeft + mUISpriteData.width * 0.5f);			
			int lTextureY = (int)(mTexture.height - (mUISpriteData.y + mUISpriteData.paddingTop + mUISpriteData.height * (1f-lValue)));			
			lNewColor = mTexture.GetPixel(lTextureX,lTextureY);
			lNewColor.a = 1f;
		}		
		
		ChangeCurrentItemColor(lNewColor);
	}

	private void ChangeCurrentItemColor(Color pColor)	
	{		
		UpdateSkinnedMeshRenderer();			
		if(mSkinnedMeshRenderer == null) 		
		{		
			Debug.LogWarning("Can't find SkinnedMeshRenderer for ColorSlider");		
			return;		
		}		
		
		string lCategory = (mItemData as TallenorDressStyleCategoryItemData).StyleItemInfo.category;		
		string lHairCategory = GameData.SharedData.GetCategoryName(GameDressSubCategory.Hair);		
		// Hair items take the colour in _Graycolor and every other category in _Discolor. A null
		// hair category name sends everything to _Discolor.
		if(lHairCategory != null && lCategory.Equals(lHairCategory))		
		{			
			mSkinnedMeshRenderer.material.SetColor("_Graycolor",pColor);		
		}		
		else
		{			
			mSkinnedMeshRenderer.material.SetColor("_Discolor",pColor);		
		}	
	}	
	
	private void UpdateSkinnedMeshRenderer()	
	{		
		// Looks the renderer up only when the cache is empty, and finds one only if the item is
		// worn under its own name.
		if(mSkinnedMeshRenderer == null && mItemData != null && TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers.ContainsKey(mItemData.itemInfo.name))		
		{			
			mSkinnedMeshRenderer = TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers[mItemData.itemInfo.name];		
		}	
	}	
	
	
	private bool IsDefaultSliderColor(float pValue)
	{
		return (pValue <= 0.01f);//该值为Palette中透明处理
	}
	
	//是否默认颜色，处理滑竿上的显示问题，更改滑竿工具显示	
	private void UpdateSliderBlock(bool pShowDefault)	
	{		
		if(pShowDefault == mCurDefaultSliderBlock)		
		{			
			return;		
		}
		
		mCurDefaultSliderBlock = pShowDefault;
		
		if(mSliderBlock != null && mDefalutSliderBlock != null)		
		{			
			mSliderBlock.gameObject.SetActive(!pShowDefault);			
			mDefalutSliderBlock.gameObject.SetActive(pShowDefault);		
		}	
	}
	
	
	private void OnColorSliderPanelAppeared(TallenorUITransitionPlayer pPanel)	
	{		
		
	}
	
	private void OnColorSliderPanelDisappeared(TallenorUITransitionPlayer pPanel)
	{
		
	}
	
}
