// Part of the stand-in for the FingerGestures library: reads the fingers from the engine stand-in's
// Input each frame (its touches, or the mouse's left button as finger 0 when there are no touches)
// and keeps, per finger, where it is and whether it went down, moved, held still or was lifted.
// Each recognizer and detector owns one tracker and updates it once per frame from its Update.
using System.Collections.Generic;
using UnityEngine;

internal enum TrackedFingerPhase
{
	Down,       // went down this frame
	Moved,      // down, and moved since the last frame
	Stationary, // down, and did not move since the last frame
	Up          // lifted this frame (dropped from the tracker on the next update)
}

internal class TrackedFinger
{
	public int Id;
	public TrackedFingerPhase Phase;
	public Vector2 Position;
	public Vector2 PreviousPosition;

	public bool IsUp { get { return Phase == TrackedFingerPhase.Up; } }
}

internal class FingerTracker
{
	// Fingers in the order they went down: those touching, then also those lifted this frame.
	private readonly List<TrackedFinger> mFingers = new List<TrackedFinger>();
	private readonly Dictionary<int, Vector2> mDown = new Dictionary<int, Vector2>();
	private readonly Dictionary<int, Vector2> mLifted = new Dictionary<int, Vector2>();
	private bool mMouseDown;

	public List<TrackedFinger> Fingers { get { return mFingers; } }

	// Number of fingers touching the screen now (lifted ones are not counted).
	public int TouchCount
	{
		get {
			int tCount = 0;
			foreach (TrackedFinger tFinger in mFingers) {
				if (!tFinger.IsUp) {
					tCount++;
				}
			}
			return tCount;
		}
	}

	public void Update()
	{
		mFingers.RemoveAll(f => f.IsUp);
		ReadInput();

		foreach (TrackedFinger tFinger in mFingers) {
			Vector2 tPos;
			if (mDown.TryGetValue(tFinger.Id, out tPos)) {
				tFinger.PreviousPosition = tFinger.Position;
				tFinger.Position = tPos;
				tFinger.Phase = (tPos == tFinger.PreviousPosition) ? TrackedFingerPhase.Stationary : TrackedFingerPhase.Moved;
				mDown.Remove(tFinger.Id);
			} else {
				tFinger.PreviousPosition = tFinger.Position;
				if (mLifted.TryGetValue(tFinger.Id, out tPos)) {
					tFinger.Position = tPos;
				}
				tFinger.Phase = TrackedFingerPhase.Up;
			}
		}

		// What is left in mDown went down this frame.
		foreach (KeyValuePair<int, Vector2> tPair in mDown) {
			TrackedFinger tFinger = new TrackedFinger();
			tFinger.Id = tPair.Key;
			tFinger.Phase = TrackedFingerPhase.Down;
			tFinger.Position = tPair.Value;
			tFinger.PreviousPosition = tPair.Value;
			mFingers.Add(tFinger);
		}
	}

	private void ReadInput()
	{
		mDown.Clear();
		mLifted.Clear();
		int tTouchCount = Input.touchCount;
		if (tTouchCount > 0) {
			for (int i = 0; i < tTouchCount; i++) {
				Touch tTouch = Input.GetTouch(i);
				if (tTouch.phase == TouchPhase.Ended || tTouch.phase == TouchPhase.Canceled) {
					mLifted[tTouch.fingerId] = tTouch.position;
				} else {
					mDown[tTouch.fingerId] = tTouch.position;
				}
			}
			mMouseDown = false;
		} else if (Input.GetMouseButton(0)) {
			mDown[0] = Input.mousePosition;
			mMouseDown = true;
		} else if (mMouseDown) {
			// The mouse finger is lifted where the pointer is now.
			mLifted[0] = Input.mousePosition;
			mMouseDown = false;
		}
	}

	// Mean position of the first pCount fingers (touching or lifted this frame).
	public Vector2 Centroid(int pCount)
	{
		Vector2 tSum = Vector2.zero;
		int tUsed = 0;
		for (int i = 0; i < mFingers.Count && tUsed < pCount; i++, tUsed++) {
			tSum += mFingers[i].Position;
		}
		return (tUsed > 0) ? tSum / tUsed : Vector2.zero;
	}

	// True when one of the first pCount fingers was lifted this frame.
	public bool AnyUp(int pCount)
	{
		for (int i = 0; i < mFingers.Count && i < pCount; i++) {
			if (mFingers[i].IsUp) {
				return true;
			}
		}
		return false;
	}
}
