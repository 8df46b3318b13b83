// Stand-in for the Unity engine's Camera (UnityEngine): no renderer, but a real perspective / orthographic
// projection for the screen, viewport and world conversions and the rays that picking uses.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		private float mAspect = -1f;

		/// <summary>
		/// These camera settings are plain public fields here, where Unity has properties, and
		/// there is no farClipPlane as Unity has.
		/// </summary>
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float depth;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		// The enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera tCamera in Object.FindObjectsOfType<Camera>())
				{
					if (tCamera.enabled && tCamera.CompareTag("MainCamera")) return tCamera;
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> tResult = new List<Camera>();
				foreach (Camera tCamera in Object.FindObjectsOfType<Camera>())
				{
					if (tCamera.enabled) tResult.Add(tCamera);
				}
				return tResult.ToArray();
			}
		}

		public float aspect
		{
			// Once aspect is set, the stored value sticks, since this stub has no ResetAspect to
			// return to the pixel ratio as Unity does.
			get { return mAspect > 0f ? mAspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
			set { mAspect = value; }
		}

		public Rect pixelRect
		{
			// The rect is always scaled by the screen's size, even with targetTexture set, whereas
			// Unity then uses the target texture's size.
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}

		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }

		// No renderer: rendering does nothing.
		public void Render() { }

		// ---- projection ----

		private float HalfHeightAt(float pDistance)
		{
			return orthographic ? orthographicSize : pDistance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		private Vector3 ToCameraSpace(Vector3 pWorld)
		{
			Transform tTransform = transform;
			return Quaternion.Inverse(tTransform.rotation) * (pWorld - tTransform.position);
		}

		private Vector3 FromCameraSpace(Vector3 pLocal)
		{
			Transform tTransform = transform;
			return tTransform.position + tTransform.rotation * pLocal;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 tLocal = ToCameraSpace(position);
			float tHalfHeight = HalfHeightAt(tLocal.z);
			if (Math.Abs(tHalfHeight) < 1E-12f) return new Vector3(0.5f, 0.5f, tLocal.z);
			float tX = tLocal.x / (tHalfHeight * aspect);
			float tY = tLocal.y / tHalfHeight;
			return new Vector3((tX + 1f) * 0.5f, (tY + 1f) * 0.5f, tLocal.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float tHalfHeight = HalfHeightAt(position.z);
			float tX = (position.x * 2f - 1f) * tHalfHeight * aspect;
			float tY = (position.y * 2f - 1f) * tHalfHeight;
			return FromCameraSpace(new Vector3(tX, tY, position.z));
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect tPixels = pixelRect;
			return new Vector3(tPixels.x + position.x * tPixels.width, tPixels.y + position.y * tPixels.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect tPixels = pixelRect;
			return new Vector3((position.x - tPixels.x) / tPixels.width, (position.y - tPixels.y) / tPixels.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 tNear = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic) return new Ray(tNear, transform.forward);
			return new Ray(tNear, tNear - transform.position);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
