// Stand-in for the Unity engine's Physics, Collider, BoxCollider, CapsuleCollider, MeshCollider and LayerMask
// (UnityEngine): rays hit the boxes of enabled colliders on active objects (a box collider's centre and size,
// a capsule's bounding box, a mesh collider a unit box), nearest first. No rigid bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		private bool mEnabled = true;

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }

		// The box in the collider's local space.
		internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }

		internal bool IsLive
		{
			get { return !mDestroyed && mEnabled && gameObject.activeInHierarchy; }
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!IsLive) return false;
			return Intersect(ray, maxDistance, out hitInfo);
		}

		// The ray is taken into the collider's local space and tested against its box there.
		internal bool Intersect(Ray pRay, float pMaxDistance, out RaycastHit pHit)
		{
			pHit = new RaycastHit();
			Transform tTransform = transform;
			Vector3 tOrigin = tTransform.InverseTransformPoint(pRay.origin);
			Vector3 tDirection = tTransform.InverseTransformPoint(pRay.origin + pRay.direction) - tOrigin;
			if (tDirection.sqrMagnitude < 1E-20f) return false;
			Bounds tBox = LocalBox;
			float tLocalDistance;
			if (!tBox.IntersectRay(new Ray(tOrigin, tDirection), out tLocalDistance)) return false;
			Vector3 tLocalPoint = tOrigin + tDirection.normalized * tLocalDistance;
			Vector3 tWorldPoint = tTransform.TransformPoint(tLocalPoint);
			float tDistance = Vector3.Distance(pRay.origin, tWorldPoint);
			if (tDistance > pMaxDistance) return false;
			Vector3 tMin = tBox.min, tSize = tBox.size;
			pHit.mCollider = this;
			pHit.mDistance = tDistance;
			pHit.mUV = new Vector2(
				tSize.x > 0f ? Mathf.Clamp01((tLocalPoint.x - tMin.x) / tSize.x) : 0f,
				tSize.y > 0f ? Mathf.Clamp01((tLocalPoint.y - tMin.y) / tSize.y) : 0f);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }

		public BoxCollider() { size = Vector3.one; }

		internal override Bounds LocalBox { get { return new Bounds(center, size); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; }
		public float height { get; set; }
		// 0 = X, 1 = Y, 2 = Z.
		public int direction { get; set; }

		public CapsuleCollider() { radius = 0.5f; height = 2f; direction = 1; }

		internal override Bounds LocalBox
		{
			get
			{
				// This stub hits a capsule as its axis-aligned bounding box, so a ray passing just
				// beside the rounded ends still hits, unlike Unity, which tests the capsule's own
				// shape.
				Vector3 tSize = new Vector3(radius * 2f, radius * 2f, radius * 2f);
				tSize[Mathf.Clamp(direction, 0, 2)] = Math.Max(height, radius * 2f);
				return new Bounds(center, tSize);
			}
		}
	}

	public class MeshCollider : Collider
	{
		/// <summary>
		/// The mesh is only stored: rays hit a unit box around the object's origin, where Unity
		/// tests the mesh's triangles.
		/// </summary>
		public Mesh sharedMesh { get; set; }
	}

	public struct LayerMask
	{
		private int mMask;

		public int value { get { return mMask; } set { mMask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.mMask; }
		public static implicit operator LayerMask(int intVal) { LayerMask tMask; tMask.mMask = intVal; return tMask; }
	}

	public class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] tHits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = tHits.Length > 0 ? tHits[0] : new RaycastHit();
			return tHits.Length > 0;
		}

		// Every hit, nearest first.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> tHits = new List<RaycastHit>();
			foreach (Collider tCollider in Object.FindObjectsOfType<Collider>())
			{
				if (!tCollider.IsLive || ((1 << tCollider.gameObject.layer) & layerMask) == 0) continue;
				RaycastHit tHit;
				if (tCollider.Intersect(ray, maxDistance, out tHit)) tHits.Add(tHit);
			}
			// Hits are sorted nearest first here; Unity gives RaycastAll's hits in no set order.
			tHits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return tHits.ToArray();
		}
	}
}
