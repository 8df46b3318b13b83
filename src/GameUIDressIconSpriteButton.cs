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
	public UISprite iconTarget;		//shows the item icon; the button's target sprite when not set
	public UISprite lockSprite;		//shown while locked without the "get free" offer
	public UISprite getFreeSprite;	//shown while the "get free" offer is shown
	public UISprite newSprite;		//shown while the item is new
	
	//Properties
	
	public TallenorDressIconCategoryItemData ItemData{
		set{
			if(null != mItemData){
				if(null != mItemData.linkedIconPackBundleData){
					mItemData.linkedIconPackBundleData.UnuseUiAtlas(mItemData.itemInfo.iconInUiAtlas);
				}
				if(null != IconTarget){
					IconTarget.atlas = null;
					IconTarget.spriteName = null;
				}
				
				mItemData.linkedUiIconItem = null;
			}
			
			
			mItemData = value;
			if(null != mItemData){
				if(null != IconTarget){
					if(null != mItemData.linkedIconPackBundleData){
						IconTarget.atlas = mItemData.linkedIconPackBundleData.UseUiAtlas(mItemData.itemInfo.iconInUiAtlas);
					}
					IconTarget.spriteName = mItemData.itemInfo.icon;
					IconTarget.MakePixelPerfect();
				}
				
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
	
	public bool IsNew{
		set{
			mIsNew = value;
			UpdateMarks();
		}
		get{return mIsNew;}
	}
	
	//Setting it also works out whether "get free" is offered
	public bool Locked{
		set{
			mLocked = value;
			mIsGetFreeShowed = mLocked && TallenorAdRewardController.SharedController.IsAdReady();
			UpdateMarks();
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
	
	//Sprite showing the icon
	protected UISprite IconTarget{
		get{return (null != iconTarget) ? iconTarget : Target;}
	}
	
	private void UpdateMarks(){
		if(null != lockSprite){
			lockSprite.enabled = mLocked && !mIsGetFreeShowed;
		}
		if(null != getFreeSprite){
			getFreeSprite.enabled = mIsGetFreeShowed;
		}
		if(null != newSprite){
			newSprite.enabled = mIsNew && !mLocked;
		}
	}
	
	//Variable
	
	private TallenorDressIconCategoryItemData mItemData;
	private bool mIsNew;
	private bool mLocked;
	private bool mIsGetFreeShowed;
}
