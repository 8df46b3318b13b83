using System;

namespace RenreRia.SceneManagement
{
	// scene gestures; a scene manager combines the ones it responds to;
	[Flags]
	public enum TallenorGestureType {
		None = 0,
		Tap = 1 << 0,
		Drag = 1 << 1,
		Pinch = 1 << 2,
		Swipe = 1 << 3,
		TwoFingerDrag = 1 << 4,
		Down = 1 << 5,
	}
}
