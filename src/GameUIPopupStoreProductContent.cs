/*
 * Popup body for a store product: its setters push a preview texture and a title into child
 * widgets, finding them among the children when the inspector fields are empty.
 */
using UnityEngine;

using RenreRia.GlobalCommon;


[AddComponentMenu("Game/UI/Popup StoreProduct - Content")]
public class GameUIPopupStoreProductContent : MonoBehaviour
{
	public UITexture previewTexture;
	public UILabel titleLabel;
	
	
	public Texture ContentTexture{
		set{
			if(previewTexture == null){
				previewTexture = GetComponentInChildren<UITexture>();
			}
			previewTexture.mainTexture = value;
			previewTexture.MakePixelPerfect();
		}
	}
	
	
	public string ContentTitle{
		set{
			if(titleLabel == null){
				titleLabel = GetComponentInChildren<UILabel>();
			}
			titleLabel.text = value;
		}
	}
}
