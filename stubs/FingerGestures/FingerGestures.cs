// Stand-in for the FingerGestures library's FingerGestures component (global namespace): the object
// that the gesture recognizers and finger detectors are added to, and the swipe directions.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public enum SwipeDirection
	{
		None = 0,
		Right = 1,
		Left = 2,
		Up = 4,
		Down = 8
	}

	private static FingerGestures mInstance;

	// The FingerGestures component that came alive last (null when none is alive).
	public static FingerGestures Instance
	{
		get { return mInstance; }
	}

	private void Awake()
	{
		mInstance = this;
	}

	private void OnDestroy()
	{
		if (ReferenceEquals(mInstance, this)) {
			mInstance = null;
		}
	}
}
