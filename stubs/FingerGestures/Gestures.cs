// Stand-in for the FingerGestures library's gesture data (global namespace): the objects that the
// recognizers hand to their OnGesture handlers, with where the gesture is, where it started, what
// the screen ray through it hit, and the per-kind values (drag move, pinch change, swipe direction).
using UnityEngine;

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended
}

// What a ray from the recognizer's camera through the gesture's screen position hit.
public struct ScreenRaycastData
{
	public RaycastHit Hit3D;
}

public abstract class Gesture
{
	// Screen position (pixels, origin bottom left) of the gesture now; for several fingers, their mean.
	public Vector2 Position { get; set; }
	// Screen position where the gesture's fingers were when it began.
	public Vector2 StartPosition { get; set; }
	// What the ray through Position hit (empty when nothing was hit).
	public ScreenRaycastData Raycast { get; set; }
}

public abstract class ContinuousGesture : Gesture
{
	public ContinuousGesturePhase Phase { get; set; }
}

public abstract class DiscreteGesture : Gesture
{
}

public class TapGesture : DiscreteGesture
{
}

public class LongPressGesture : DiscreteGesture
{
}

public class DragGesture : ContinuousGesture
{
	// Move of the fingers since the last event (on Started: since the fingers went down).
	public Vector2 DeltaMove { get; set; }
}

public class PinchGesture : ContinuousGesture
{
	// Change of the gap since the last event (on Started: since the fingers went down); > 0 apart.
	public float Delta { get; set; }
}

public class SwipeGesture : DiscreteGesture
{
	public FingerGestures.SwipeDirection Direction { get; set; }
}
