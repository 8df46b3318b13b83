// Stand-in for NGUI's UIPanel (with UIDrawCall.Clipping), UIRoot, UIScrollView and SpringPanel. A panel clips its content to
// baseClipRegion (x, y centre, z width, w height) shifted by clipOffset; a scroll view and a spring
// move the panel's transform and shift clipOffset back by the same amount, so the visible window stays
// put while the content scrolls.
using UnityEngine;

public class UIPanel : UIRect
{
	// With SoftClip, UICamera ignores hits outside the clip window.
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;

	private float mAlpha = 1f;
	private Vector2 mClipOffset = Vector2.zero;
	private Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	// True when the world point lies inside the clip window (or the panel does not clip).
	public bool IsVisible(Vector3 worldPos)
	{
		if (clipping == UIDrawCall.Clipping.None) return true;
		Vector3 tLocal = transform.InverseTransformPoint(worldPos);
		float tCx = mClipRange.x + mClipOffset.x;
		float tCy = mClipRange.y + mClipOffset.y;
		return Mathf.Abs(tLocal.x - tCx) <= mClipRange.z * 0.5f && Mathf.Abs(tLocal.y - tCy) <= mClipRange.w * 0.5f;
	}

	// Moves the content by a local offset and keeps the clip window where it was.
	public void MoveContent(Vector3 offset)
	{
		transform.localPosition = transform.localPosition + offset;
		mClipOffset.x -= offset.x;
		mClipOffset.y -= offset.y;
	}
}

public class UIDrawCall
{
	public enum Clipping { None, SoftClip }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;

	// A Scroll of 1 moves the content by this fraction of the panel's clip size along the movement axis.
	public float scrollWheelFactor = 0.25f;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	// Scrolls by a wheel-like amount (positive moves the content up or right).
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
		UIPanel tPanel = panel;
		if (tPanel == null) return;
		Vector4 tClip = tPanel.baseClipRegion;
		float tAmount = delta * scrollWheelFactor;
		Vector3 tOffset = Vector3.zero;
		if (movement != Movement.Vertical) tOffset.x = tAmount * tClip.z;
		if (movement != Movement.Horizontal) tOffset.y = tAmount * tClip.w;
		tPanel.MoveContent(tOffset);
	}
}

// Springs a panel's transform to a local position over a few frames, then calls onFinished once.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel tSpring = go.GetComponent<SpringPanel>();
		if (tSpring == null) tSpring = go.AddComponent<SpringPanel>();
		tSpring.target = pos;
		tSpring.strength = strength;
		tSpring.onFinished = null;
		tSpring.enabled = true;
		return tSpring;
	}

	void Update()
	{
		Transform tTrans = transform;
		Vector3 tBefore = tTrans.localPosition;
		float tFactor = 1f - (float)System.Math.Exp(-strength * Time.deltaTime);
		Vector3 tAfter = Vector3.Lerp(tBefore, target, tFactor);
		bool tDone = (target - tAfter).sqrMagnitude < 0.01f;
		if (tDone) tAfter = target;

		UIPanel tPanel = GetComponent<UIPanel>();
		if (tPanel != null) tPanel.MoveContent(tAfter - tBefore);
		else tTrans.localPosition = tAfter;

		if (tDone)
		{
			enabled = false;
			OnFinished tCallback = onFinished;
			if (tCallback != null) tCallback();
		}
	}
}
