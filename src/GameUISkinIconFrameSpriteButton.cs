/*
 * Icon button for a dress item that binds to one item data at a time and keeps a two-way link
 * through linkedUiIconItem. Rebinding first releases the old item's icon atlas and clears the
 * sprite, then acquires the new item's atlas and sprite, so an atlas used on bind is released on
 * the next rebind.
 */
using UnityEngine;

using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;



public class GameUISkinIconFrameSpriteButton : TallenorUIFrameSpriteButton, ITallenorUIDressIconWidget
{
	//Properties
	
	public TallenorDressIconCategoryItemData ItemData{
		set{
			if(null != mItemData){
				if(null != mItemData.linkedIconPackBundleData){
					mItemData.linkedIconPackBundleData.UnuseUiAtlas(mItemData.itemInfo.iconInUiAtlas);
				}
				target.atlas = null;
				target.spriteName = null;
				
				mItemData.linkedUiIconItem = null;
			}
			
			
			mItemData = value;
			if(null != mItemData){
				if(null != mItemData.linkedIconPackBundleData){
					target.atlas = mItemData.linkedIconPackBundleData.UseUiAtlas(mItemData.itemInfo.iconInUiAtlas);
				}
				target.spriteName = mItemData.itemInfo.icon;
				target.MakePixelPerfect();
				
				// This back-link lets the item reach the button that shows it; it is cleared again
				// when the button is rebound.
				mItemData.linkedUiIconItem = this;
			}
		}
		
		get{return mItemData;}
	}
	
	
	//Bool value for indicate if item switched in 
	//use Pressed
	//not colorPressed
	public bool Selected{
		set{this.Pressed = value;}
		get{return Pressed;}
	}
	
	public bool IsNew{set;get;}
	
	//Return item atlas if have, else return frame atlas
	public UIAtlas ItemUiAtlas{
		set{
			if(target.atlas != value){
				target.atlas = value;
			}
			if(frameTarget.atlas != value){
				frameTarget.atlas = value;
			}			
		}
		get{return target.atlas ?? frameTarget.atlas;}
	}
	
	//Variable
	
	private TallenorDressIconCategoryItemData mItemData;
}
