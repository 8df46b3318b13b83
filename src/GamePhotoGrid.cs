/*
 * Stretches the frame shadows and guide lines across the screen in UIRoot units and places four
 * lines that split the view into thirds.
 */
using UnityEngine;

/// <summary>
/// Game photo grid.
/// </summary>
public class GamePhotoGrid : MonoBehaviour
{
#region 字段
	public UISprite mShadowLeft;
	public UISprite mShadowRight;
	public UISprite mShadowTop;
	public UISprite mShadowBottom;
	
	public UISprite mLineLeft;
	public UISprite mLineRight;
	public UISprite mLineTop;
	public UISprite mLineBottom;
#endregion
	
#region 方法
	/// <summary>
	/// Uses this for initialization
	/// </summary>
	void Start()
	{
		UIRoot lParent = NGUITools.FindInParents<UIRoot>(gameObject);
		// Integer math: a 1920x1080 screen with manualHeight 640 gives a width of 1920*640/1080 =
		// 1137, truncated.
		mShadowTop.width = Screen.width * lParent.manualHeight / Screen.height;
		mShadowBottom.width = Screen.width * lParent.manualHeight / Screen.height;
		// Reduces to manualHeight, 640 in that example.
		mShadowLeft.height = Screen.height * lParent.manualHeight / Screen.height;
		mShadowRight.height = Screen.height * lParent.manualHeight / Screen.height;
		
		mLineTop.width = Screen.width * lParent.manualHeight / Screen.height ;
		mLineBottom.width = Screen.width * lParent.manualHeight / Screen.height ;
		mLineLeft.height = Screen.height * lParent.manualHeight / Screen.height ;
		mLineRight.height = Screen.height * lParent.manualHeight / Screen.height ;
		
		Vector3 lLocalPos = mLineLeft.transform.localPosition;		
		// Lines at minus and plus a sixth of the width, 1137/6 = 189, split it into three nearly
		// equal columns.
		lLocalPos.x = -(Screen.width * lParent.manualHeight / Screen.height) / 6 ;
		mLineLeft.transform.localPosition = lLocalPos;

		lLocalPos = mLineRight.transform.localPosition;		
		lLocalPos.x = Screen.width * lParent.manualHeight / Screen.height / 6;	
		mLineRight.transform.localPosition = lLocalPos;

		lLocalPos = mLineTop.transform.localPosition;		
		// The same split vertically; the top line gets the negative offset, -106 for a height of
		// 640.
		lLocalPos.y = -(Screen.height * lParent.manualHeight / Screen.height) / 6;
		mLineTop.transform.localPosition = lLocalPos;

		lLocalPos = mLineBottom.transform.localPosition;		
		lLocalPos.y = Screen.height * lParent.manualHeight / Screen.height / 6;		
		mLineBottom.transform.localPosition = lLocalPos;
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update()
	{
	}
#endregion
}
