/*
 * Drives one slider in the character editor, and the inspector index picks what the slider
 * changes. In Start it finds the renderers of the hair, face, body, eyelash and eye items the
 * character is wearing, through the dress controller's renderer table. It keeps their base colours
 * and morph components and subscribes to this object's bar. On each change it stores the value in
 * the shared GameData slider array. It then either splits the value across a pair of morph
 * channels or samples a colour from the slider's own atlas sprite and tints the hair or the skin.
 * Start must run after the character is dressed, because renderers are looked up only there.
 */
using UnityEngine;

public class GameChangeFace:MonoBehaviour
{
		/// <summary>
		/// Chooses the branch in ValueChange and the slot in GameData.mUisliderValue. Every index
		/// other than 10 and 11 drives face morph channels index*2 and index*2+1.
		/// </summary>
		public  int index = 0;

		private MegaMorph mMegaMorph;

		private MegaMorph mEyelashMorph;

		private MegaMorph mEyelashRMorph;

		private MegaMorph mEyecolorMorph;

		private MegaMorph mEyecolorRMorph;

		private Transform mPlayer;

		private SkinnedMeshRenderer mHairSkinRenderer;

		/// <summary>
		/// Base colours are read once in Start. Later tints overwrite only r, g and b, so the
		/// material's original alpha is kept.
		/// </summary>
		private Color mHairColor;	

		private SkinnedMeshRenderer mFaceSkinRenderer;

		private Color mFaceColor;	

		private SkinnedMeshRenderer mBodySkinRenderer;
	
		private Color mBodyColor;
	
		/// <summary>
		/// Atlas texture and sprite rectangle of this slider's own sprite. They are filled only for
		/// index 10 and 11 and are used to read the palette colour at the slider position.
		/// </summary>
		private Texture2D mTexture;
	
		private UISpriteData mUiSpriteData;

		private RenreRia.DressOrganization.TallenorDressController mDressController;

		private GameData mData;//数据
		private UISprite mFaceSliderSprite;

		private UISprite mHairSliderSprite;

		private GameMainController mGameMainController;
	
		// Use this for initialization
		void Start ()
		{
				mGameMainController = GameMainController.SharedController;
				mDressController = RenreRia.DressOrganization.TallenorDressController.SharedController;	
				mHairSkinRenderer = FindCurDressedStyleMeshRenderer ("hair");//头发颜色						
		
				if (mHairSkinRenderer != null) {	
						mHairColor = mHairSkinRenderer.material.color;
				}	
				mFaceSkinRenderer = FindCurDressedStyleMeshRenderer ("face");//脸的颜色	
				if (mFaceSkinRenderer != null) {	
						mFaceColor = mFaceSkinRenderer.material.color;
						mMegaMorph = mFaceSkinRenderer.gameObject.GetComponent<MegaMorph> ();	
				}
				mBodySkinRenderer = FindCurDressedStyleMeshRenderer ("body");//身体的颜色	
				if (mBodySkinRenderer != null) {	
						mBodyColor = mBodySkinRenderer.material.color;
				}
				
				SkinnedMeshRenderer eyelashSkinRenderer = FindCurDressedStyleMeshRenderer ("eyelash");//睫毛
				if (eyelashSkinRenderer != null) {	
						mEyelashMorph = eyelashSkinRenderer.gameObject.GetComponent<MegaMorph> ();	
				}
				SkinnedMeshRenderer eyeSkinRenderer = FindCurDressedStyleMeshRenderer ("eye");//眼睛
				if (eyeSkinRenderer != null) {	
						mEyecolorMorph = eyeSkinRenderer.gameObject.GetComponent<MegaMorph> ();
				}

				// The callback is added to this object's own bar, and ValueChange reads the
				// changing bar through UIProgressBar.current.
				UIProgressBar lProgressBar = GetComponent<UIProgressBar>();
		EventDelegate.Add(lProgressBar.onChange, new EventDelegate.Callback(ValueChange));
	
		mData = GameData.SharedData;
		GameObject lFaceSlider = GameObject.FindWithTag ("FaceSliderColor");//处理颜色棒的更改
		if (lFaceSlider != null) {
			mFaceSliderSprite = lFaceSlider.GetComponent<UISprite>();
			}
		GameObject lHairSlider = GameObject.FindWithTag ("HairSliderColor");//处理颜色棒的更改
		if (lHairSlider != null) {
			mHairSliderSprite = lHairSlider.GetComponent<UISprite>();
		}

		if (index == 10 || index == 11) {//10 为头发颜色   11为肤色
			UISprite lUISprite = GetComponent<UISprite> ();
			mTexture = (Texture2D)lUISprite.atlas.texture;
			mUiSpriteData = lUISprite.GetAtlasSprite ();
		}
			

	}
		
	
		void Update ()	
		{	
		}	
		void ValueChange ()	
		{	
		
	
				Debug.Log (UIProgressBar.current.value);
			// The value is stored before the switch, so every slider records its raw 0..1 position
			// in the shared data, the colour sliders included.
			mData.mUisliderValue [index] = UIProgressBar.current.value;
				
				Debug.LogWarning ("mData.mUisliderValue [index] is:"+ index+"  "+mData.mUisliderValue [index] );
		// Morph sliders split 0..1 into two channels around 0.5. At or below the midpoint, channel
		// index*2 gets ((1-v)*100-50)*2 and channel index*2+1 is set to 0; above it, index*2+1
		// gets (v*100-50)*2. For v=0.2 the lower channel is (80-50)*2 = 60. v=0.5 gives 0 on both,
		// and v=0 or v=1 gives 100 on one side. Zeroing the other channel keeps the two from being
		// active together.
		switch (index) {

		case 0://脸型变化肥瘦 正值变胖	负值变瘦
			if (UIProgressBar.current.value <= 0.5) {

				mMegaMorph.SetPercent (index * 2, ((1-UIProgressBar.current.value) * 100-50)*2);
				mMegaMorph.SetPercent (index * 2 + 1, 0);
			} else {
				mMegaMorph.SetPercent (index * 2 + 1, (UIProgressBar.current.value * 100-50)*2);
				mMegaMorph.SetPercent (index * 2, 0);
			}				
			break;
		case 1://脸部窄宽 正值变宽	负值变窄
			// Face width pushes the same percentage into eyelash channels 0/1 and eye channels
			// 0/1, so those meshes stay in step with the face.
			if (UIProgressBar.current.value <= 0.5) {
				mMegaMorph.SetPercent (index * 2, ((1-UIProgressBar.current.value) * 100-50)*2);
				mMegaMorph.SetPercent (index * 2 + 1, 0);

				mEyelashMorph.SetPercent(0,((1-UIProgressBar.current.value) * 100-50)*2);//眼睫毛宽窄 负值变窄
				mEyelashMorph.SetPercent(1,0);

				mEyecolorMorph.SetPercent(0, ((1-UIProgressBar.current.value) * 100-50)*2);//眼睛宽窄 负值变窄
				mEyecolorMorph.SetPercent(1,0);
			
			
			}
			else{
				mMegaMorph.SetPercent (index * 2+1, (UIProgressBar.current.value * 100-50)*2);
				mMegaMorph.SetPercent (index * 2, 0);
				
				mEyelashMorph.SetPercent(1,(UIProgressBar.current.value * 100-50)*2);//眼睫毛宽窄 正值变宽
				mEyelashMorph.SetPercent(0,0);
				
				mEyecolorMorph.SetPercent(1,(UIProgressBar.current.value * 100-50)*2);//眼睛宽窄 正值变宽
				mEyecolorMorph.SetPercent(0,0);
			}
		

				break;
				case 3://眼睛大小
				// Eye size puts the same percentage on eyelash channels 4/5 and eye channels 2/3.
				if (UIProgressBar.current.value <= 0.5) {
					mMegaMorph.SetPercent (index * 2, ((1-UIProgressBar.current.value) * 100-50)*2);
					mMegaMorph.SetPercent (index * 2 + 1, 0);
					
					mEyelashMorph.SetPercent(4,((1-UIProgressBar.current.value) * 100-50)*2);//眼睫毛大小 负值变小
					mEyelashMorph.SetPercent(5,0);
					
					mEyecolorMorph.SetPercent(2,((1-UIProgressBar.current.value) * 100-50)*2);//眼睛大小 负值变小
					mEyecolorMorph.SetPercent(3,0);

				}
				else{
					mMegaMorph.SetPercent (index * 2+1, (UIProgressBar.current.value * 100-50)*2);
					mMegaMorph.SetPercent (index * 2, 0);

					mEyelashMorph.SetPercent(5,(UIProgressBar.current.value * 100-50)*2);
					mEyelashMorph.SetPercent(4,0);
					 
					mEyecolorMorph.SetPercent(3,(UIProgressBar.current.value * 100-50)*2);
					mEyecolorMorph.SetPercent(2,0);

				}
		
				break;
		case 2://眼睛窄宽
			// Eye width moves only eyelash channels 2/3 along with the face pair and leaves the
			// eye morph unchanged.
			if (UIProgressBar.current.value <= 0.5) {
				mMegaMorph.SetPercent (index * 2, ((1-UIProgressBar.current.value) * 100-50)*2);
				mMegaMorph.SetPercent (index * 2 + 1, 0);

				mEyelashMorph.SetPercent(2,((1-UIProgressBar.current.value) * 100-50)*2);
				mEyelashMorph.SetPercent(3,0);			
			}
			else{
				mMegaMorph.SetPercent (index * 2+1, (UIProgressBar.current.value * 100-50)*2);
				mMegaMorph.SetPercent (index * 2, 0);

				mEyelashMorph.SetPercent(3,(UIProgressBar.current.value * 100-50)*2);
				mEyelashMorph.SetPercent(2,0);
			}

				break;

		case 4:
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
			if (UIProgressBar.current.value <= 0.5) {
				
				mMegaMorph.SetPercent (index * 2, ((1-UIProgressBar.current.value) * 100-50)*2);
				mMegaMorph.SetPercent (index * 2 + 1, 0);
			} else {
				mMegaMorph.SetPercent (index * 2 + 1, (UIProgressBar.current.value * 100-50)*2);
				mMegaMorph.SetPercent (index * 2, 0);
			}			
				break;
		case 10://修改头发颜色
				{
			float lValue = UIProgressBar.current.value;//获取value
			// The raw position is also handed to the main controller as the hair colour value.
			mGameMainController.RoleHairColorValue = lValue;
			// The slider position lValue picks a column across the palette sprite, and the row is the
			// sprite's vertical middle. Y is flipped because the atlas sprite's y is measured from
			// the top, while GetPixel counts from the bottom. For a sprite at x=100 with width
			// 201, lValue=0.25 reads column 150 and lValue=1 its last column, 300.
			int textureX = (int)(mUiSpriteData.x + (mUiSpriteData.width - 1) * lValue);
			int textureY = (int)(mTexture.height - (mUiSpriteData.y + mUiSpriteData.height * 0.5));
			Color lColor = mTexture.GetPixel (textureX, textureY);
			
			mHairColor.r = lColor.r;
			mHairColor.g = lColor.g;
			mHairColor.b = lColor.b;
			// Hair is tinted through the shader's _Graycolor property instead of material.color,
			// and the hair slider sprite takes the same colour.
			mHairSkinRenderer.material.SetColor("_Graycolor",mHairColor);
				
			mHairSliderSprite.color = mHairColor;
				break;
				}
		case 11://修改肤色
				{
			float lValue = UIProgressBar.current.value;
			// Uses the same palette sampling as the hair case. One colour goes to both face and
			// body, so the skin is uniform, and the face slider sprite shows it.
			int lTextureX = (int)(mUiSpriteData.x + (mUiSpriteData.width - 1) * lValue);
			int lTextureY = (int)(mTexture.height - (mUiSpriteData.y + mUiSpriteData.height * 0.5));
			Color lColor = mTexture.GetPixel (lTextureX, lTextureY);
			
			mFaceColor.r = lColor.r;												
			mFaceColor.g = lColor.g;
			mFaceColor.b = lColor.b;
			mFaceSkinRenderer.material.color = mFaceColor;
			
			mBodyColor.r = lColor.r;												
			mBodyColor.g = lColor.g;
			mBodyColor.b = lColor.b;
			mBodySkinRenderer.material.color = mBodyColor;
			
			mFaceSliderSprite.color = mFaceColor;
				}
				break;
		default:
			if (UIProgressBar.current.value <= 0.5) {
				
				mMegaMorph.SetPercent (index * 2, ((1-UIProgressBar.current.value) * 100-50)*2);
				mMegaMorph.SetPercent (index * 2 + 1, 0);
			} else {
				mMegaMorph.SetPercent (index * 2 + 1, (UIProgressBar.current.value * 100-50)*2);
				mMegaMorph.SetPercent (index * 2, 0);
			}							
				break;
		}
		}

	/// <summary>
	/// Returns the first worn renderer whose item category equals pCategoryName, ignoring case. It
	/// returns null for an empty name or when nothing of that category is worn. With several
	/// matches, the dictionary's enumeration order decides.
	/// </summary>
	private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer(string pCategoryName)
	{	
		if(string.IsNullOrEmpty(pCategoryName))
		{
			return null;
		}
		
		foreach(var lKeyValuePair in mDressController.mDressedSytleItemLinkedRenderers)
		{
			SkinnedMeshRenderer lSkinnedMeshRenderer = lKeyValuePair.Value;
			if(lSkinnedMeshRenderer != null)
			{
				RenreRia.DressOrganization.TallenorDressStyleCategoryItemData lItemData = mDressController.GetDressStyleCategoryItemData(lSkinnedMeshRenderer.gameObject);
				if(lItemData != null && lItemData.StyleItemInfo.category.Equals(pCategoryName,System.StringComparison.OrdinalIgnoreCase))
				{
					return lSkinnedMeshRenderer;
				}
			}
		}	
		return null;	
	}
	
}
