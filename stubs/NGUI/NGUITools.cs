// Stand-in for NGUI's NGUITools and NGUIMath helpers that the game calls (plus what the other NGUI
// stand-ins use): finding the camera that draws a layer, finding a component up the hierarchy, widget
// bounds.
using UnityEngine;

public static class NGUITools
{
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
}

public static class NGUIMath
{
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
