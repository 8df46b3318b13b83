using UnityEngine;

using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;

/// <summary>
/// The icon button of one dress or makeup item in the item grid of the dress-up and makeup scenes.
/// </summary>
/// <remarks>
/// An item is locked while its model pack is locked and no reward video has unlocked it; a locked item
/// offers "get free" (a reward video) while a rewarded ad is ready. Setting ItemData works the lock out
/// at once, so the scenes can name the button by it.
/// </remarks>
[AddComponentMenu("Game/UI/Sprite Button (Dress Icon)")]
public class GameUIDressIconSpriteButton : TallenorUISpriteButton, ITallenorUIDressIconWidget
{
	//Properties
	
	public TallenorDressIconCategoryItemData ItemData{
		set{
			if(null != mItemData){
				if(null != mItemData.linkedIconPackBundleData){
					mItemData.linkedIconPackBundleData.UnuseUiAtlas(mItemData.itemInfo.iconInUiAtlas);
				}
				Target.atlas = null;
				Target.spriteName = null;
				
				mItemData.linkedUiIconItem = null;
			}
			
			
			mItemData = value;
			if(null != mItemData){
				if(null != mItemData.linkedIconPackBundleData){
					Target.atlas = mItemData.linkedIconPackBundleData.UseUiAtlas(mItemData.itemInfo.iconInUiAtlas);
				}
				Target.spriteName = mItemData.itemInfo.icon;
				Target.MakePixelPerfect();
				
				mItemData.linkedUiIconItem = this;
			}
			
			UpdateLockFlag();
		}
		
		get{return mItemData;}
	}
	
	
	//Bool value for indicate if item switched in 
	//use Pressed
	public bool Selected{
		set{this.Pressed = value;}
		get{return Pressed;}
	}
	
	public bool IsNew{set;get;}
	
	//Setting it also works out whether "get free" is offered
	public bool Locked{
		set{
			mLocked = value;
			mIsGetFreeShowed = mLocked && TallenorAdRewardController.SharedController.IsAdReady();
		}
		get{return mLocked;}
	}
	
	//Locked item that can be unlocked by watching a reward video
	public bool IsGetFreeShowed{
		get{return mIsGetFreeShowed;}
	}
	
	//Works the lock out again from the item: a style item is locked while its model pack is locked
	//and its model item is not unlocked by a reward video; other items are not locked
	public void UpdateLockFlag(){
		bool tLocked = false;
		TallenorDressStyleCategoryItemData tStyleItemData = mItemData as TallenorDressStyleCategoryItemData;
		if(null != tStyleItemData && null != tStyleItemData.StyleItemInfo){
			TallenorDressStyleItemInfo tStyleItemInfo = tStyleItemData.StyleItemInfo;
			tLocked = TallenorDressAssetManager.SharedManager.DressModelPackIsLocked(tStyleItemInfo.modelPack)
				&& !TallenorDressController.SharedController.DressItemIsRewardUnlocked(tStyleItemInfo.modelItem);
		}
		Locked = tLocked;
	}
	
	//Variable
	
	private TallenorDressIconCategoryItemData mItemData;
	private bool mLocked;
	private bool mIsGetFreeShowed;
}
