// Stand-in for NGUI's UIProgressBar and UISlider: a value from 0 to 1; a change (and the start) runs the
// onChange list with UIProgressBar.current set to the bar. A slider takes its value from where it is pressed or
// dragged along its widget, and calls onDragFinished when the press ends.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, BottomToTop }

	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public OnDragFinished onDragFinished;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public FillDirection fillDirection = FillDirection.LeftToRight;

	protected float mValue = 1f;

	// As in NGUI, the bar reports its value once when it starts.
	protected void Start()
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}

	public float value
	{
		get { return mValue; }
		set
		{
			float tValue = Mathf.Clamp01(value);
			if (mValue == tValue) return;
			mValue = tValue;
			// As in NGUI, a change made from inside another bar's onChange does not notify.
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

public class UISlider : UIProgressBar
{
	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (isPressed)
		{
			SetFromScreen(UICamera.lastEventPosition);
		}
		else if (onDragFinished != null)
		{
			onDragFinished();
		}
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled) SetFromScreen(UICamera.lastEventPosition);
	}

	// The value of a screen point along the slider's widget, through the camera that sees the slider.
	private void SetFromScreen(Vector2 pScreenPos)
	{
		UIWidget tWidget = GetComponent<UIWidget>();
		Camera tCam = UICamera.currentCamera != null ? UICamera.currentCamera : NGUITools.FindCameraForLayer(gameObject.layer);
		if (tWidget == null || tCam == null) return;
		Vector3[] tCorners = tWidget.worldCorners;
		Vector3 tMin = tCam.WorldToScreenPoint(tCorners[0]);
		Vector3 tMax = tCam.WorldToScreenPoint(tCorners[2]);
		float tRatio;
		if (fillDirection == FillDirection.LeftToRight)
		{
			if (tMax.x == tMin.x) return;
			tRatio = (pScreenPos.x - tMin.x) / (tMax.x - tMin.x);
		}
		else
		{
			if (tMax.y == tMin.y) return;
			tRatio = (pScreenPos.y - tMin.y) / (tMax.y - tMin.y);
		}
		value = tRatio;
	}
}
