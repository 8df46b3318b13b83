// Stand-in for the Unity engine's Ray and RaycastHit (UnityEngine): a ray, and what Physics.Raycast found along it.
namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 mOrigin;
		private Vector3 mDirection;

		public Ray(Vector3 origin, Vector3 direction) { mOrigin = origin; mDirection = direction.normalized; }

		public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }

		public Vector3 GetPoint(float distance) { return mOrigin + mDirection * distance; }

		public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", mOrigin, mDirection); }
	}

	public struct RaycastHit
	{
		internal Collider mCollider;
		internal float mDistance;
		internal Vector2 mUV;

		public Collider collider { get { return mCollider; } }
		public Transform transform { get { return mCollider != null ? mCollider.transform : null; } }
		public float distance { get { return mDistance; } set { mDistance = value; } }
		// The UV of the hit on the collider's box, taken on its local x/y face (0-1), good enough for painting.
		public Vector2 textureCoord { get { return mUV; } }
	}
}
