/*
 * A dress-category button that copies sprite names from the category's UI data onto its own two
 * sprites and maps Selected onto the base Pressed state. Setting ItemData requires UIItemData to
 * be a TallenorUIFrameSpriteButtonData, or the cast throws.
 */
using UnityEngine;

using RenreRia.GlobalCommon;
using RenreRia.DressOrganization;



[AddComponentMenu("Game/UI/Dress Item - (Button) Category")]
public class GameUIDressCategoryFrameSpriteButton : TallenorUIFrameSpriteButton, ITallenorUIDressCategoryWidget
{
	public TallenorUIDressCategoryData ItemData{
		set{
			mUICategoryData = value;
			var buttonData = (TallenorUIFrameSpriteButtonData)mUICategoryData.UIItemData;
			contentData.sprite = buttonData.sprite;
			contentData.frameNormalSprite = buttonData.frameNormalSprite;
			contentData.frameSelectedSprite = buttonData.frameSelectedSprite;
			target.spriteName = contentData.sprite;
			frameTarget.spriteName = contentData.frameNormalSprite;
			// With pixelSnap on, both sprites are resized to their native pixel size after the
			// names change.
			if(pixelSnap){
				target.MakePixelPerfect();
				frameTarget.MakePixelPerfect();
			}
		}
		get{return mUICategoryData;}
	}
	
	public bool Selected{
		set{this.Pressed = value;}
		get{return Pressed;}
	}
	
	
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
		// The setter puts one atlas on both sprites, and the getter falls back to the frame atlas
		// only when the item sprite has none.
		get{return target.atlas ?? frameTarget.atlas;}
	}
	
	
	private TallenorUIDressCategoryData mUICategoryData;
}
