// Stand-in for NGUI's UITweener and TweenScale: while enabled, a tween moves its factor from 0 to 1
// over `duration` seconds of game time, linearly, and applies it; it then disables itself and runs
// onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float mFactor = 0f;

	public void PlayForward()
	{
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mFactor = 0f;
		OnUpdate(mFactor);
	}

	void Update()
	{
		mFactor += (duration > 0f ? 1f / duration : 1000f) * Time.deltaTime;
		if (duration == 0f || mFactor > 1f)
		{
			mFactor = Mathf.Clamp01(mFactor);
			OnUpdate(mFactor);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			OnUpdate(mFactor);
		}
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}
