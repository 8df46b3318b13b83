// Stand-in for NGUI's UIButtonColor, UIButton and UIPlaySound. A button colours its widget by state
// (normal, pressed, disabled) and runs its onClick list when clicked while enabled; the game only
// switches a play-sound component on and off, so it holds no sound of its own.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Pressed, Disabled }

	private static readonly Color mPressedColor = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);

	private State mState = State.Normal;
	private Color mDefaultColor = Color.white;
	private UIWidget mWidget;
	private bool mInitDone = false;

	public State state
	{
		get { return mState; }
		set
		{
			if (!mInitDone) Init();
			if (mState == value) return;
			mState = value;
			if (mWidget == null) return;
			switch (value)
			{
				case State.Pressed: mWidget.color = mPressedColor; break;
				case State.Disabled: mWidget.color = Color.grey; break;
				default: mWidget.color = mDefaultColor; break;
			}
		}
	}

	// Enabled while the component is enabled and its collider (if any) is enabled.
	protected bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider tCol = GetComponent<Collider>();
			return tCol == null || tCol.enabled;
		}
	}

	private void Init()
	{
		mInitDone = true;
		mWidget = GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		state = isPressed ? State.Pressed : State.Normal;
	}
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected virtual void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIPlaySound : MonoBehaviour
{
}
