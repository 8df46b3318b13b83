/*
 * Shows a photo in a popup, rescaling the texture widget's width so it matches the photo's aspect
 * ratio at the widget's current height; a null texture uses the screen's aspect.
 */
using UnityEngine;

using RenreRia.GlobalCommon;


[AddComponentMenu("Game/UI/Popup Photo - Content")]
public class GameUIPopupPhotoContent : MonoBehaviour
{
	public GameObject photoBackground;
	
	
	private UITexture mUITexture;
	
	
	
	public Texture TextureContent{
		set{
			if(null == mUITexture){
				mUITexture = GetComponent<UITexture>();
			}
			mUITexture.mainTexture = value;
			float width, height;
			if(value != null){
				width = value.width;
				height = value.height;
			}else{
				width = Screen.width;
				height = Screen.height;
			}
			// E.g. widget 200x100 and photo 400x100 give ratio 2, so the width becomes 400.
			StretchPopup(mUITexture.height * width / (mUITexture.width * height) );
		}
	}
	
	private void StretchPopup(float pStretchRatio){
		if(1f == pStretchRatio){
			return;
		}
		
		mUITexture.width = (int)(pStretchRatio * mUITexture.width);
		if(photoBackground){
			var bg = photoBackground.GetComponent<UIWidget>();
			// The background keeps the same total margin across as it has top to bottom.
			bg.width = mUITexture.width + (bg.height - mUITexture.height);
		}
	}
}
