// Stand-in for NGUI's widget base classes (UIRect, UIWidget, UIBasicSprite, UIWidgetContainer): a widget
// is a rectangle of width x height pixels centred on its object, with colour and depth; it keeps what
// the game sets and, with autoResizeBoxCollider, keeps its BoxCollider the size of the rectangle.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
}

public class UIWidget : UIRect
{
	private Color mColor = Color.white;
	private int mWidth = 100;
	private int mHeight = 100;
	private int mDepth = 0;
	private bool mAutoResizeBoxCollider = false;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public bool autoResizeBoxCollider
	{
		get { return mAutoResizeBoxCollider; }
		set
		{
			mAutoResizeBoxCollider = value;
			ResizeCollider();
		}
	}

	void Start()
	{
		ResizeCollider();
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = Mathf.Max(w, 2);
		mHeight = Mathf.Max(h, 2);
		ResizeCollider();
	}

	// World-space corners: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			float tX = mWidth * 0.5f;
			float tY = mHeight * 0.5f;
			Transform tTrans = transform;
			return new Vector3[] {
				tTrans.TransformPoint(new Vector3(-tX, -tY, 0f)), tTrans.TransformPoint(new Vector3(-tX, tY, 0f)),
				tTrans.TransformPoint(new Vector3(tX, tY, 0f)), tTrans.TransformPoint(new Vector3(tX, -tY, 0f)) };
		}
	}

	// Base: snaps the widget to whole pixels. Sprites and textures also take their image's size.
	public virtual void MakePixelPerfect()
	{
		Vector3 tPos = transform.localPosition;
		tPos.x = Mathf.Round(tPos.x);
		tPos.y = Mathf.Round(tPos.y);
		transform.localPosition = tPos;
	}

	private void ResizeCollider()
	{
		if (!mAutoResizeBoxCollider) return;
		BoxCollider tBox = GetComponent<BoxCollider>();
		if (tBox == null) return;
		Vector3 tCenter = tBox.center;
		tCenter.x = 0f;
		tCenter.y = 0f;
		tBox.center = tCenter;
		Vector3 tSize = tBox.size;
		tSize.x = mWidth;
		tSize.y = mHeight;
		tBox.size = tSize;
	}
}

public abstract class UIBasicSprite : UIWidget
{
}

public abstract class UIWidgetContainer : MonoBehaviour
{
}
