// Stand-in for NGUI's UIPanel, UIRoot, UIScrollView and SpringPanel. A panel's clip window is
// baseClipRegion (x, y centre, z width, w height) shifted by clipOffset; a scroll view and a spring
// move the panel's transform and shift clipOffset back by the same amount, so the visible window stays
// put while the content scrolls.
using UnityEngine;

public class UIPanel : UIRect
{
	private Vector2 mClipOffset = Vector2.zero;
	private Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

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

	// Moves the content by a local offset and keeps the clip window where it was.
	public void MoveContent(Vector3 offset)
	{
		transform.localPosition = transform.localPosition + offset;
		mClipOffset.x -= offset.x;
		mClipOffset.y -= offset.y;
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

// Scrolls horizontally only.
public class UIScrollView : MonoBehaviour
{
	// A Scroll of 1 moves the content by this fraction of the panel's clip width.
	private const float ScrollWheelFactor = 0.25f;

	// Scrolls by a wheel-like amount (positive moves the content right).
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		UIPanel tPanel = GetComponent<UIPanel>();
		if (tPanel == null) return;
		tPanel.MoveContent(new Vector3(delta * ScrollWheelFactor * tPanel.baseClipRegion.z, 0f, 0f));
	}
}

// Springs a panel's transform to a local position over a few frames, then calls onFinished once.
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;

	private Vector3 mTarget = Vector3.zero;
	private float mStrength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel tSpring = go.GetComponent<SpringPanel>();
		if (tSpring == null) tSpring = go.AddComponent<SpringPanel>();
		tSpring.mTarget = pos;
		tSpring.mStrength = strength;
		tSpring.onFinished = null;
		tSpring.enabled = true;
		return tSpring;
	}

	void Update()
	{
		Transform tTrans = transform;
		Vector3 tBefore = tTrans.localPosition;
		float tFactor = 1f - (float)System.Math.Exp(-mStrength * Time.deltaTime);
		Vector3 tAfter = Vector3.Lerp(tBefore, mTarget, tFactor);
		bool tDone = (mTarget - tAfter).sqrMagnitude < 0.01f;
		if (tDone) tAfter = mTarget;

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
