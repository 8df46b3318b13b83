// Stand-in for the FingerGestures library's recognizers (global namespace): tap, drag (one or more
// fingers), pinch, swipe and long press, each a component that turns the fingers of the engine
// stand-in's Input into its gesture. Thresholds: a tap is down and up within 0.25 s moving less than
// 10 px; a drag or pinch starts once the fingers (or their gap) moved 10 px; a swipe is a move of at
// least 50 px lifted within 0.5 s; a long press holds still for 1 s.
using UnityEngine;

/// <summary>
/// The limits are fixed constants shared by every recognizer here, whereas the library's
/// recognizers expose such limits (move tolerance, durations, swipe distance) as per-component
/// settings.
/// </summary>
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
	protected override string DefaultEventMessageName { get { return "OnTap"; } }

	private protected override void Process(FingerTracker pTracker, int pRequired, bool pTooMany)
	{
		Vector2 tPosition = pTracker.Centroid(pRequired);
		if (pTooMany
		    || Vector2.Distance(tPosition, mStartPosition) >= GestureThresholds.MoveTolerance
		    || Time.time - mStartTime > GestureThresholds.TapMaxDuration) {
			mState = RecognizerState.WaitRelease;
		} else if (pTracker.AnyUp(pRequired)) {
			RaiseGesture(Recognize(tPosition));
		}
	}
}

public class LongPressRecognizer : DiscreteGestureRecognizer<LongPressGesture>
{
	protected override string DefaultEventMessageName { get { return "OnLongPress"; } }

	private protected override void Process(FingerTracker pTracker, int pRequired, bool pTooMany)
	{
		Vector2 tPosition = pTracker.Centroid(pRequired);
		if (pTooMany || pTracker.AnyUp(pRequired)
		    || Vector2.Distance(tPosition, mStartPosition) >= GestureThresholds.MoveTolerance) {
			mState = RecognizerState.WaitRelease;
		} else if (Time.time - mStartTime >= GestureThresholds.LongPressDuration) {
			RaiseGesture(Recognize(tPosition));
		}
	}
}

public class SwipeRecognizer : DiscreteGestureRecognizer<SwipeGesture>
{
	protected override string DefaultEventMessageName { get { return "OnSwipe"; } }

	private protected override void Process(FingerTracker pTracker, int pRequired, bool pTooMany)
	{
		if (pTooMany || Time.time - mStartTime >= GestureThresholds.SwipeMaxDuration) {
			mState = RecognizerState.WaitRelease;
			return;
		}
		if (!pTracker.AnyUp(pRequired)) {
			return;
		}
		Vector2 tPosition = pTracker.Centroid(pRequired);
		Vector2 tMove = tPosition - mStartPosition;
		if (tMove.magnitude < GestureThresholds.SwipeMinDistance) {
			mState = RecognizerState.WaitRelease;
			return;
		}
		SwipeGesture tGesture = Recognize(tPosition);
		if (Mathf.Abs(tMove.x) >= Mathf.Abs(tMove.y)) {
			tGesture.Direction = (tMove.x > 0) ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left;
		} else {
			tGesture.Direction = (tMove.y > 0) ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down;
		}
		RaiseGesture(tGesture);
	}
}

public class DragRecognizer : ContinuousGestureRecognizer<DragGesture>
{
	private Vector2 mPosition;
	private Vector2 mLastPosition;

	protected override string DefaultEventMessageName { get { return "OnDrag"; } }

	private protected override void OnBegin(FingerTracker pTracker)
	{
		mLastPosition = mStartPosition;
	}

	private protected override void Process(FingerTracker pTracker, int pRequired, bool pTooMany)
	{
		mPosition = pTracker.Centroid(pRequired);
		Advance(pTooMany || pTracker.AnyUp(pRequired),
			Vector2.Distance(mPosition, mStartPosition) >= GestureThresholds.MoveTolerance,
			mPosition != mLastPosition);
	}

	private protected override void Fill(DragGesture pGesture)
	{
		FillGesture(pGesture, mPosition);
		pGesture.DeltaMove = mPosition - mLastPosition;
		mLastPosition = mPosition;
	}
}

public class PinchRecognizer : ContinuousGestureRecognizer<PinchGesture>
{
	private Vector2 mPosition;
	private Vector2 mLastPosition;
	private float mGap;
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

	private protected override void OnBegin(FingerTracker pTracker)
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
		mPosition = pTracker.Centroid(2);
		mGap = Gap(pTracker);
		Advance(pTooMany || pTracker.AnyUp(2),
			Mathf.Abs(mGap - mStartGap) >= GestureThresholds.MoveTolerance,
			mGap != mLastGap || mPosition != mLastPosition);
	}

	private protected override void Fill(PinchGesture pGesture)
	{
		FillGesture(pGesture, mPosition);
		pGesture.Delta = mGap - mLastGap;
		mLastGap = mGap;
		mLastPosition = mPosition;
	}
}
