// Stand-in for the FingerGestures library's recognizers (global namespace): tap, drag (one or more
// fingers), pinch, swipe and long press, each a component that turns the fingers of the engine
// stand-in's Input into its gesture. Thresholds: a tap is down and up within 0.25 s moving less than
// 10 px; a drag or pinch starts once the fingers (or their gap) moved 10 px; a swipe is a move of at
// least 50 px lifted within 0.5 s; a long press holds still for 1 s.
using UnityEngine;

internal static class GestureThresholds
{
	public const float MoveTolerance = 10.0f;
	public const float TapMaxDuration = 0.25f;
	public const float SwipeMinDistance = 50.0f;
	public const float SwipeMaxDuration = 0.5f;
	public const float LongPressDuration = 1.0f;
}

public class TapRecognizer : DiscreteGestureRecognizer<TapGesture>
{
	private Vector2 mStartPosition;
	private float mStartTime;

	protected override string DefaultEventMessageName { get { return "OnTap"; } }

	private protected override void OnBegin(FingerTracker pTracker, int pRequired)
	{
		mStartPosition = pTracker.Centroid(pRequired);
		mStartTime = Time.time;
	}

	private protected override void Process(FingerTracker pTracker, int pRequired, bool pTooMany)
	{
		Vector2 tPosition = pTracker.Centroid(pRequired);
		if (pTooMany
		    || Vector2.Distance(tPosition, mStartPosition) >= GestureThresholds.MoveTolerance
		    || Time.time - mStartTime > GestureThresholds.TapMaxDuration) {
			mState = RecognizerState.WaitRelease;
			return;
		}
		if (pTracker.AnyUp(pRequired)) {
			mState = RecognizerState.WaitRelease;
			TapGesture tGesture = new TapGesture();
			FillGesture(tGesture, tPosition, mStartPosition);
			RaiseGesture(tGesture);
		}
	}
}

public class LongPressRecognizer : DiscreteGestureRecognizer<LongPressGesture>
{
	private Vector2 mStartPosition;
	private float mStartTime;

	protected override string DefaultEventMessageName { get { return "OnLongPress"; } }

	private protected override void OnBegin(FingerTracker pTracker, int pRequired)
	{
		mStartPosition = pTracker.Centroid(pRequired);
		mStartTime = Time.time;
	}

	private protected override void Process(FingerTracker pTracker, int pRequired, bool pTooMany)
	{
		Vector2 tPosition = pTracker.Centroid(pRequired);
		if (pTooMany || pTracker.AnyUp(pRequired)
		    || Vector2.Distance(tPosition, mStartPosition) >= GestureThresholds.MoveTolerance) {
			mState = RecognizerState.WaitRelease;
			return;
		}
		if (Time.time - mStartTime >= GestureThresholds.LongPressDuration) {
			mState = RecognizerState.WaitRelease;
			LongPressGesture tGesture = new LongPressGesture();
			FillGesture(tGesture, tPosition, mStartPosition);
			RaiseGesture(tGesture);
		}
	}
}

public class SwipeRecognizer : DiscreteGestureRecognizer<SwipeGesture>
{
	private Vector2 mStartPosition;
	private float mStartTime;

	protected override string DefaultEventMessageName { get { return "OnSwipe"; } }

	private protected override void OnBegin(FingerTracker pTracker, int pRequired)
	{
		mStartPosition = pTracker.Centroid(pRequired);
		mStartTime = Time.time;
	}

	private protected override void Process(FingerTracker pTracker, int pRequired, bool pTooMany)
	{
		float tDuration = Time.time - mStartTime;
		if (pTooMany || tDuration >= GestureThresholds.SwipeMaxDuration) {
			mState = RecognizerState.WaitRelease;
			return;
		}
		if (!pTracker.AnyUp(pRequired)) {
			return;
		}
		mState = RecognizerState.WaitRelease;
		Vector2 tPosition = pTracker.Centroid(pRequired);
		Vector2 tMove = tPosition - mStartPosition;
		if (tMove.magnitude < GestureThresholds.SwipeMinDistance) {
			return;
		}
		SwipeGesture tGesture = new SwipeGesture();
		FillGesture(tGesture, tPosition, mStartPosition);
		if (Mathf.Abs(tMove.x) >= Mathf.Abs(tMove.y)) {
			tGesture.Direction = (tMove.x > 0) ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
		} else {
			tGesture.Direction = (tMove.y > 0) ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down;
		}
		tGesture.Velocity = tMove.magnitude / Mathf.Max(tDuration, 0.001f);
		RaiseGesture(tGesture);
	}
}

public class DragRecognizer : ContinuousGestureRecognizer<DragGesture>
{
	private Vector2 mStartPosition;
	private Vector2 mLastPosition;

	protected override string DefaultEventMessageName { get { return "OnDrag"; } }

	private protected override void OnBegin(FingerTracker pTracker, int pRequired)
	{
		mStartPosition = pTracker.Centroid(pRequired);
		mLastPosition = mStartPosition;
	}

	private protected override void Process(FingerTracker pTracker, int pRequired, bool pTooMany)
	{
		Vector2 tPosition = pTracker.Centroid(pRequired);
		bool tOver = pTooMany || pTracker.AnyUp(pRequired);
		if (mState == RecognizerState.Possible) {
			if (tOver) {
				mState = RecognizerState.WaitRelease;
				return;
			}
			if (Vector2.Distance(tPosition, mStartPosition) < GestureThresholds.MoveTolerance) {
				return;
			}
			mState = RecognizerState.Active;
			mGesture = new DragGesture();
			Raise(ContinuousGesturePhase.Started, tPosition);
			return;
		}
		if (tOver) {
			mState = RecognizerState.WaitRelease;
			Raise(ContinuousGesturePhase.Ended, tPosition);
			mGesture = null;
		} else if (tPosition != mLastPosition) {
			Raise(ContinuousGesturePhase.Updated, tPosition);
		}
	}

	private void Raise(ContinuousGesturePhase pPhase, Vector2 pPosition)
	{
		FillGesture(mGesture, pPosition, mStartPosition);
		mGesture.DeltaMove = pPosition - mLastPosition;
		mLastPosition = pPosition;
		RaisePhase(pPhase);
	}
}

public class PinchRecognizer : ContinuousGestureRecognizer<PinchGesture>
{
	private Vector2 mStartPosition;
	private Vector2 mLastPosition;
	private float mStartGap;
	private float mLastGap;

	protected override int DefaultRequiredFingerCount { get { return 2; } }

	protected override string DefaultEventMessageName { get { return "OnPinch"; } }

	private static float Gap(FingerTracker pTracker)
	{
		if (pTracker.Fingers.Count < 2) {
			return 0.0f;
		}
		return Vector2.Distance(pTracker.Fingers[0].Position, pTracker.Fingers[1].Position);
	}

	private protected override void OnBegin(FingerTracker pTracker, int pRequired)
	{
		mStartPosition = pTracker.Centroid(2);
		mLastPosition = mStartPosition;
		mStartGap = Gap(pTracker);
		mLastGap = mStartGap;
	}

	private protected override void Process(FingerTracker pTracker, int pRequired, bool pTooMany)
	{
		if (pTracker.Fingers.Count < 2) {
			mState = RecognizerState.WaitRelease;
			return;
		}
		Vector2 tPosition = pTracker.Centroid(2);
		float tGap = Gap(pTracker);
		bool tOver = pTooMany || pTracker.AnyUp(2);
		if (mState == RecognizerState.Possible) {
			if (tOver) {
				mState = RecognizerState.WaitRelease;
				return;
			}
			if (Mathf.Abs(tGap - mStartGap) < GestureThresholds.MoveTolerance) {
				return;
			}
			mState = RecognizerState.Active;
			mGesture = new PinchGesture();
			Raise(ContinuousGesturePhase.Started, tPosition, tGap);
			return;
		}
		if (tOver) {
			mState = RecognizerState.WaitRelease;
			Raise(ContinuousGesturePhase.Ended, tPosition, tGap);
			mGesture = null;
		} else if (tGap != mLastGap || tPosition != mLastPosition) {
			Raise(ContinuousGesturePhase.Updated, tPosition, tGap);
		}
	}

	private void Raise(ContinuousGesturePhase pPhase, Vector2 pPosition, float pGap)
	{
		FillGesture(mGesture, pPosition, mStartPosition);
		mGesture.Gap = pGap;
		mGesture.Delta = pGap - mLastGap;
		mLastGap = pGap;
		mLastPosition = pPosition;
		RaisePhase(pPhase);
	}
}
