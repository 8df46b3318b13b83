using UnityEngine;

using RenreRia.GlobalCommon;

/// <summary>
/// A store product button: it shows a store product (the sprite of the product's UI data, drawn from
/// UiAtlas) and carries the product to the click handlers that buy it.
/// </summary>
[AddComponentMenu("Game/UI/Sprite Button (Store Product)")]
public class GameUIStoreProductSpriteButton : TallenorUISpriteButton
{
	//Properties
	
	//Atlas the button's sprite draws from
	public UIAtlas UiAtlas{
		set{
			mUiAtlas = value;
			if(null != mUiAtlas && null != Target){
				Target.atlas = mUiAtlas;
			}
		}
		get{return mUiAtlas;}
	}
	
	//Product shown and sold by this button; its UI data gives the button's sprites
	public TallenorStoreProductItemData StoreProductData{
		set{
			mStoreProductData = value;
			if(null == mStoreProductData){
				return;
			}
			
			TallenorUISpriteButtonData tUiData = mStoreProductData.UIData as TallenorUISpriteButtonData;
			if(null == tUiData || !tUiData.HasContent){
				return;
			}
			contentData = new TallenorUISpriteButtonData(tUiData.normalSprite, tUiData.selectedSprite);
			if(null != Target){
				Target.spriteName = contentData.normalSprite;
				if(pixelSnap){
					Target.MakePixelPerfect();
				}
			}
		}
		
		get{return mStoreProductData;}
	}
	
	//Variable
	
	private UIAtlas mUiAtlas;
	private TallenorStoreProductItemData mStoreProductData;
}
