// Stand-in for NGUI's UIButtonColor, UIButton and UIPlaySound. A button colours its target widget by
// state (normal, hover, pressed, disabled) and runs its onClick list when clicked while enabled; a
// play-sound component plays its clip on click (or press/release) while it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;
	protected Color mDefaultColor = Color.white;
	protected UIWidget mWidget;
	protected bool mInitDone = false;

	public State state
	{
		get { return mState; }
		set { SetState(value); }
	}

	// Enabled while the component is enabled and its collider (if any) is enabled.
	public virtual bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider tCol = GetComponent<Collider>();
			return tCol == null || tCol.enabled;
		}
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) mDefaultColor = mWidget.color;
	}

	public void SetState(State pState)
	{
		if (!mInitDone) OnInit();
		if (mState == pState) return;
		mState = pState;
		if (mWidget == null) return;
		switch (pState)
		{
			case State.Hover: mWidget.color = hover; break;
			case State.Pressed: mWidget.color = pressed; break;
			case State.Disabled: mWidget.color = disabledColor; break;
			default: mWidget.color = mDefaultColor; break;
		}
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		SetState(isPressed ? State.Pressed : State.Normal);
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Play();
	}

	void OnPress(bool isPressed)
	{
		if ((trigger == Trigger.OnPress && isPressed) || (trigger == Trigger.OnRelease && !isPressed)) Play();
	}

	// Messages reach disabled components too; a disabled UIPlaySound stays silent.
	public void Play()
	{
		if (enabled && gameObject.activeInHierarchy) NGUITools.PlaySound(audioClip, volume);
	}
}
