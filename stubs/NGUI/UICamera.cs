// Stand-in for NGUI's UICamera: the event system on a camera. The host gives it presses, releases,
// drags and clicks at screen points (the stand-in-only calls Press, Drag and Click below); it finds the
// collider under the point through the cameras that carry an enabled UICamera with useTouch on (a higher
// camera depth first; among hits, the highest widget depth, then the nearest), sets lastHit, and
// sends "OnPress"(bool), "OnDrag"(Vector2) and "OnClick" to the object, which reach the
// game's widgets and UIEventListener. Each frame it also refreshes lastHit under a touch (or held mouse
// button) of Input, as the real one does while a finger is down; it sends no events for those.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// Enabled UICameras.
	public static List<UICamera> list = new List<UICamera>();

	public static RaycastHit lastHit;
	public static Vector2 lastEventPosition;
	// The camera that saw the last event's object.
	public static Camera currentCamera;

	public bool useMouse = true;
	public bool useTouch = true;

	// A release after dragging this many pixels is not a click.
	private const float ClickThreshold = 40f;

	private static GameObject mPressed;
	private static Vector2 mDragTotal;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	static UICamera()
	{
		// The engine stand-in's Player.Reset is a fresh app start: no camera and no press are left.
		Player.Resetting += () => { list.Clear(); mPressed = null; currentCamera = null; };
	}

	void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Update()
	{
		List<UICamera> tCams = ActiveCameras();
		if (tCams.Count == 0 || tCams[0] != this) return;
		if (Input.touchCount > 0)
		{
			if (useTouch) Hit(Input.GetTouch(0).position);
		}
		else if (useMouse && Input.GetMouseButton(0))
		{
			Hit(Input.mousePosition);
		}
	}

	// Stand-in only: a finger goes down (isDown) or up at a screen point. Down sends OnPress(true) to the
	// object under the point; up sends OnPress(false) to the object that was pressed and then OnClick if
	// the finger is still over it and has not dragged past 40 pixels. Returns that object.
	public static GameObject Press(Vector2 screenPos, bool isDown)
	{
		GameObject tHit = Hit(screenPos);
		if (isDown)
		{
			mPressed = tHit;
			mDragTotal = Vector2.zero;
			if (tHit != null) Send(tHit, "OnPress", true);
			return tHit;
		}

		GameObject tPressed = mPressed;
		mPressed = null;
		if (tPressed == null) return null;
		Send(tPressed, "OnPress", false);
		if (tPressed != null && tPressed == tHit && mDragTotal.magnitude < ClickThreshold) Send(tPressed, "OnClick", null);
		return tPressed;
	}

	// Stand-in only: the pressed finger moves to a screen point by delta pixels; the pressed object gets
	// OnDrag(delta). Returns that object, or null when nothing is pressed.
	public static GameObject Drag(Vector2 screenPos, Vector2 delta)
	{
		lastEventPosition = screenPos;
		if (mPressed == null) return null;
		mDragTotal += delta;
		Send(mPressed, "OnDrag", delta);
		return mPressed;
	}

	// Stand-in only: a tap at a screen point (Press down, then up). Returns the object pressed, or null.
	public static GameObject Click(Vector2 screenPos)
	{
		Press(screenPos, true);
		return Press(screenPos, false);
	}

	// Stand-in only: a tap on the given object without a raycast: OnPress(true), OnPress(false), OnClick.
	public static void Click(GameObject go)
	{
		if (go == null) return;
		Send(go, "OnPress", true);
		if (go != null) Send(go, "OnPress", false);
		if (go != null) Send(go, "OnClick", null);
	}

	// The object under a screen point, as the enabled UICameras see it; sets lastHit.
	private static GameObject Hit(Vector2 screenPos)
	{
		lastEventPosition = screenPos;
		RaycastHit tHit;
		Camera tCam;
		if (Raycast(screenPos, out tHit, out tCam))
		{
			lastHit = tHit;
			currentCamera = tCam;
			return tHit.collider.gameObject;
		}
		lastHit = new RaycastHit();
		currentCamera = null;
		return null;
	}

	private static bool Raycast(Vector2 screenPos, out RaycastHit hit, out Camera cam)
	{
		foreach (UICamera tUi in ActiveCameras())
		{
			Camera tCam = tUi.cachedCamera;
			Ray tRay = tCam.ScreenPointToRay(screenPos);
			RaycastHit[] tHits = Physics.RaycastAll(tRay, Mathf.Infinity, tCam.cullingMask);
			bool tFound = false;
			int tBestDepth = int.MinValue;
			RaycastHit tBest = new RaycastHit();
			foreach (RaycastHit tEach in tHits)
			{
				int tDepth = RaycastDepth(tEach.collider.gameObject);
				if (!tFound || tDepth > tBestDepth || (tDepth == tBestDepth && tEach.distance < tBest.distance))
				{
					tFound = true;
					tBestDepth = tDepth;
					tBest = tEach;
				}
			}
			if (tFound)
			{
				hit = tBest;
				cam = tCam;
				return true;
			}
		}
		hit = new RaycastHit();
		cam = null;
		return false;
	}

	// UICameras that take the host's touches: enabled, on active objects, with an enabled camera; the
	// highest camera depth first.
	private static List<UICamera> ActiveCameras()
	{
		List<UICamera> tCams = new List<UICamera>();
		foreach (UICamera tUi in list)
		{
			if (tUi == null || !tUi.enabled || !tUi.gameObject.activeInHierarchy || !tUi.useTouch) continue;
			Camera tCam = tUi.cachedCamera;
			if (tCam == null || !tCam.enabled) continue;
			tCams.Add(tUi);
		}
		tCams.Sort((a, b) => b.cachedCamera.depth.CompareTo(a.cachedCamera.depth));
		return tCams;
	}

	// The highest depth of the widgets on the object (or, when it has none, in its children).
	private static int RaycastDepth(GameObject go)
	{
		UIWidget[] tWidgets = go.GetComponents<UIWidget>();
		if (tWidgets.Length == 0) tWidgets = go.GetComponentsInChildren<UIWidget>();
		int tDepth = int.MinValue;
		foreach (UIWidget tWidget in tWidgets)
		{
			if (tWidget.enabled && tWidget.depth > tDepth) tDepth = tWidget.depth;
		}
		return tDepth;
	}

	private static void Send(GameObject go, string message, object arg)
	{
		if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}
