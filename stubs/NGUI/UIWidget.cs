// Stand-in for NGUI's widget base classes (UIRect, UIWidget, UIBasicSprite, UIWidgetContainer): a widget
// is a rectangle of width x height pixels around its pivot, with colour, alpha and depth; it keeps what
// the game sets and, with autoResizeBoxCollider, keeps its BoxCollider the size of the rectangle.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;
	protected bool mAutoResizeBoxCollider = false;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			mPivot = value;
			ResizeCollider();
		}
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

	public virtual Texture mainTexture
	{
		get { return null; }
		set { }
	}

	public virtual Material material
	{
		get { return null; }
		set { }
	}

	public virtual Shader shader
	{
		get { return null; }
		set { }
	}

	void Start()
	{
		ResizeCollider();
	}

	// Fraction of the rectangle left of and below the pivot: (0,0) bottom-left .. (1,1) top-right.
	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	public void SetDimensions(int w, int h)
	{
		mWidth = Mathf.Max(w, 2);
		mHeight = Mathf.Max(h, 2);
		ResizeCollider();
	}

	// Corners in the widget's local space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] localCorners
	{
		get
		{
			Vector2 tOffset = pivotOffset;
			float tX0 = -tOffset.x * mWidth;
			float tY0 = -tOffset.y * mHeight;
			float tX1 = tX0 + mWidth;
			float tY1 = tY0 + mHeight;
			return new Vector3[] {
				new Vector3(tX0, tY0, 0f), new Vector3(tX0, tY1, 0f),
				new Vector3(tX1, tY1, 0f), new Vector3(tX1, tY0, 0f) };
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] tCorners = localCorners;
			Transform tTrans = transform;
			for (int i = 0; i < 4; ++i) tCorners[i] = tTrans.TransformPoint(tCorners[i]);
			return tCorners;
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

	public void ResizeCollider()
	{
		if (!mAutoResizeBoxCollider) return;
		BoxCollider tBox = GetComponent<BoxCollider>();
		if (tBox == null) return;
		Vector2 tOffset = pivotOffset;
		Vector3 tCenter = tBox.center;
		tCenter.x = (0.5f - tOffset.x) * mWidth;
		tCenter.y = (0.5f - tOffset.y) * mHeight;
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
