// Stand-in for NGUI's NGUITools and NGUIMath helpers that the game calls (plus what the other NGUI
// stand-ins use): adding children, finding the camera that draws a layer, finding a component up the
// hierarchy, playing a UI sound, widget bounds and pivot offsets.
using UnityEngine;

public static class NGUITools
{
	// A new empty child of parent, at the parent's origin and on the parent's layer.
	public static GameObject AddChild(GameObject parent)
	{
		GameObject tGo = new GameObject();
		Attach(parent, tGo);
		return tGo;
	}

	// A copy of prefab as a child of parent, at the parent's origin and on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject tGo = Object.Instantiate(prefab) as GameObject;
		if (tGo != null) Attach(parent, tGo);
		return tGo;
	}

	private static void Attach(GameObject parent, GameObject child)
	{
		if (parent == null) return;
		Transform tTrans = child.transform;
		tTrans.parent = parent.transform;
		tTrans.localPosition = Vector3.zero;
		tTrans.localRotation = Quaternion.identity;
		tTrans.localScale = Vector3.one;
		child.layer = parent.layer;
	}

	// The camera that draws the layer: one with a UICamera first, then the main camera, then any other.
	public static Camera FindCameraForLayer(int layer)
	{
		int tMask = 1 << layer;
		foreach (UICamera tUiCam in UICamera.list)
		{
			Camera tCam = tUiCam.cachedCamera;
			if (tCam != null && (tCam.cullingMask & tMask) != 0) return tCam;
		}
		Camera tMain = Camera.main;
		if (tMain != null && (tMain.cullingMask & tMask) != 0) return tMain;
		foreach (Camera tCam in Camera.allCameras)
		{
			if ((tCam.cullingMask & tMask) != 0) return tCam;
		}
		return null;
	}

	// The first T on the object or one of its parents.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform tTrans = go.transform; tTrans != null; tTrans = tTrans.parent)
		{
			T tComp = tTrans.GetComponent<T>();
			if (tComp != null) return tComp;
		}
		return null;
	}

	// Plays the clip once on the AudioSource of the main camera (added when missing).
	public static AudioSource PlaySound(AudioClip clip, float volume)
	{
		if (clip == null || volume <= 0.01f) return null;
		Camera tCam = Camera.main;
		if (tCam == null)
		{
			Camera[] tAll = Camera.allCameras;
			if (tAll.Length > 0) tCam = tAll[0];
		}
		if (tCam == null) return null;
		AudioSource tSource = tCam.GetComponent<AudioSource>();
		if (tSource == null) tSource = tCam.gameObject.AddComponent<AudioSource>();
		tSource.PlayOneShot(clip, volume);
		return tSource;
	}
}

public static class NGUIMath
{
	// (0,0) for a bottom-left pivot .. (1,1) for top-right.
	public static Vector2 GetPivotOffset(UIWidget.Pivot pivot)
	{
		Vector2 tOffset = Vector2.zero;
		if (pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Bottom) tOffset.x = 0.5f;
		else if (pivot == UIWidget.Pivot.TopRight || pivot == UIWidget.Pivot.Right || pivot == UIWidget.Pivot.BottomRight) tOffset.x = 1f;
		if (pivot == UIWidget.Pivot.Left || pivot == UIWidget.Pivot.Center || pivot == UIWidget.Pivot.Right) tOffset.y = 0.5f;
		else if (pivot == UIWidget.Pivot.TopLeft || pivot == UIWidget.Pivot.Top || pivot == UIWidget.Pivot.TopRight) tOffset.y = 1f;
		return tOffset;
	}

	// World-space bounds of every enabled widget on the transform and its active children.
	public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] tWidgets = trans.GetComponentsInChildren<UIWidget>();
		bool tAny = false;
		Vector3 tMin = Vector3.zero;
		Vector3 tMax = Vector3.zero;
		foreach (UIWidget tWidget in tWidgets)
		{
			if (!tWidget.enabled) continue;
			foreach (Vector3 tCorner in tWidget.worldCorners)
			{
				if (!tAny)
				{
					tMin = tCorner;
					tMax = tCorner;
					tAny = true;
				}
				else
				{
					tMin = Vector3.Min(tMin, tCorner);
					tMax = Vector3.Max(tMax, tCorner);
				}
			}
		}
		if (!tAny) return new Bounds(trans.position, Vector3.zero);
		return new Bounds((tMin + tMax) * 0.5f, tMax - tMin);
	}
}
