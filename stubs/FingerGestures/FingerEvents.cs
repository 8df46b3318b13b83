// Stand-in for the FingerGestures library's per-finger detectors (global namespace): components on the
// FingerGestures object that raise an event for each finger of the engine stand-in's Input that goes
// down (FingerDownDetector) or that moves or holds still (FingerMotionDetector).
using System.Collections.Generic;
using UnityEngine;

public enum FingerMotionPhase
{
	None,
	Started,
	Updated,
	Ended
}

public class FingerEvent
{
	// Screen position of the finger (pixels, origin bottom left).
	public Vector2 Position { get; set; }
}

public class FingerDownEvent : FingerEvent
{
}

public class FingerMotionEvent : FingerEvent
{
	public FingerMotionPhase Phase { get; set; }
}

public abstract class FingerEventDetector<T> : MonoBehaviour where T : FingerEvent, new()
{
	public delegate void FingerEventHandler(T eventData);

	private readonly FingerTracker mTracker = new FingerTracker();

	protected void Update()
	{
		mTracker.Update();
		foreach (TrackedFinger tFinger in mTracker.Fingers) {
			ProcessFinger(tFinger);
		}
	}

	internal abstract void ProcessFinger(TrackedFinger pFinger);

	internal static T MakeEvent(TrackedFinger pFinger)
	{
		T tEvent = new T();
		tEvent.Position = pFinger.Position;
		return tEvent;
	}
}

public class FingerDownDetector : FingerEventDetector<FingerDownEvent>
{
	public event FingerEventHandler OnFingerDown;

	internal override void ProcessFinger(TrackedFinger pFinger)
	{
		if (pFinger.Phase == TrackedFingerPhase.Down && OnFingerDown != null) {
			OnFingerDown(MakeEvent(pFinger));
		}
	}
}

// A finger is either moving or holding still from the frame it goes down until it is lifted; each
// state raises Started when it begins, Updated each frame it lasts, and Ended when it stops.
public class FingerMotionDetector : FingerEventDetector<FingerMotionEvent>
{
	public event FingerEventHandler OnFingerMove;
	public event FingerEventHandler OnFingerStationary;

	// Per finger id: true while moving, false while holding still.
	private readonly Dictionary<int, bool> mMoving = new Dictionary<int, bool>();

	internal override void ProcessFinger(TrackedFinger pFinger)
	{
		bool tWasMoving;
		bool tKnown = mMoving.TryGetValue(pFinger.Id, out tWasMoving);
		if (pFinger.Phase == TrackedFingerPhase.Up) {
			if (tKnown) {
				Raise(tWasMoving ? OnFingerMove : OnFingerStationary, pFinger, FingerMotionPhase.Ended);
				mMoving.Remove(pFinger.Id);
			}
			return;
		}
		bool tMoving = (pFinger.Phase == TrackedFingerPhase.Moved);
		if (tKnown && tMoving == tWasMoving) {
			Raise(tMoving ? OnFingerMove : OnFingerStationary, pFinger, FingerMotionPhase.Updated);
			return;
		}
		if (tKnown) {
			Raise(tWasMoving ? OnFingerMove : OnFingerStationary, pFinger, FingerMotionPhase.Ended);
		}
		mMoving[pFinger.Id] = tMoving;
		Raise(tMoving ? OnFingerMove : OnFingerStationary, pFinger, FingerMotionPhase.Started);
	}

	private static void Raise(FingerEventHandler pHandler, TrackedFinger pFinger, FingerMotionPhase pPhase)
	{
		if (pHandler == null) {
			return;
		}
		FingerMotionEvent tEvent = MakeEvent(pFinger);
		tEvent.Phase = pPhase;
		pHandler(tEvent);
	}
}
