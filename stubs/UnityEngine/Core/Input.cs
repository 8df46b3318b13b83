// Stand-in for the Unity engine's Input and Touch (UnityEngine): the keys, mouse and touches are what the host
// sets (stand-in only: SetTouches, SetMouse, PressKey); down/up states are worked out frame to frame. As on the
// device, the mouse follows the first touch while one is down.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public sealed class Input
	{
		private static Touch[] sTouches = new Touch[0];
		private static Vector3 sMousePosition;
		private static bool sMouseButton;
		private static bool sMouseButtonBefore;
		private static bool sMouseDown;
		private static bool sMouseUp;
		private static Vector3 sMouseDownPosition;
		private static readonly List<KeyCode> sPressedForNextFrame = new List<KeyCode>();
		private static readonly List<KeyCode> sPressedThisFrame = new List<KeyCode>();

		// ---- stand-in only: what the host sets ----

		// The touches of the device, kept until changed.
		public static void SetTouches(params Touch[] touches)
		{
			sTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
			if (sTouches.Length > 0)
			{
				sMousePosition = sTouches[0].position;
			}
			sMouseButton = sTouches.Length > 0 && sTouches[0].phase != TouchPhase.Ended && sTouches[0].phase != TouchPhase.Canceled;
		}

		// The mouse position and whether its left button is held; GetMouseButtonDown/Up follow from frame to frame.
		public static void SetMouse(Vector3 position, bool button0)
		{
			sMousePosition = position;
			sMouseButton = button0;
		}

		// A key pressed and released: GetKeyDown, GetKey and GetKeyUp are true for the next frame only.
		public static void PressKey(KeyCode key)
		{
			sPressedForNextFrame.Add(key);
		}

		internal static void BeginFrame()
		{
			sMouseDown = sMouseButton && !sMouseButtonBefore;
			sMouseUp = !sMouseButton && sMouseButtonBefore;
			if (sMouseDown) sMouseDownPosition = sMousePosition;
			sMouseButtonBefore = sMouseButton;
			sPressedThisFrame.Clear();
			sPressedThisFrame.AddRange(sPressedForNextFrame);
			sPressedForNextFrame.Clear();
		}

		internal static void EndFrame()
		{
			sPressedThisFrame.Clear();
		}

		internal static void ResetState()
		{
			sTouches = new Touch[0];
			sMousePosition = Vector3.zero;
			sMouseButton = sMouseButtonBefore = sMouseDown = sMouseUp = false;
			sPressedForNextFrame.Clear();
			sPressedThisFrame.Clear();
		}

		// For the GUI stand-in: the mouse was released this frame, and where it went down.
		internal static bool MouseReleased { get { return Player.sInFrame && sMouseUp; } }
		internal static Vector3 MouseDownPosition { get { return sMouseDownPosition; } }

		// ---- the engine's API ----

		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }

		public static int touchCount { get { return sTouches.Length; } }
		public static Touch GetTouch(int index) { return sTouches[index]; }

		public static Vector3 mousePosition { get { return sMousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && sMouseButton; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Player.sInFrame && sMouseDown; }

		public static bool GetKeyUp(KeyCode key) { return sPressedThisFrame.Contains(key); }
	}
}
