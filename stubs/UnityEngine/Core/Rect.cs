// Stand-in for the Unity engine's Rect (UnityEngine): an axis-aligned 2-D rectangle.
using System;

namespace UnityEngine
{
	/// <summary>
	/// An axis-aligned rectangle whose edge setters, half-open Contains, exact ==, hash and
	/// ToString follow Unity's; it lacks Unity's center, position, size, Overlaps and MinMaxRect,
	/// and its Equals goes through ==, so a rect with a NaN field never equals itself, unlike
	/// Unity, whose Equals compares fields with float.Equals.
	/// </summary>
	public struct Rect : IEquatable<Rect>
	{
		private float mX;
		private float mY;
		private float mWidth;
		private float mHeight;

		public Rect(float x, float y, float width, float height) { mX = x; mY = y; mWidth = width; mHeight = height; }

		public float x { get { return mX; } set { mX = value; } }
		public float y { get { return mY; } set { mY = value; } }
		public float width { get { return mWidth; } set { mWidth = value; } }
		public float height { get { return mHeight; } set { mHeight = value; } }
		public float xMin { get { return mX; } set { float oldxmax = xMax; mX = value; mWidth = oldxmax - mX; } }
		public float yMin { get { return mY; } set { float oldymax = yMax; mY = value; mHeight = oldymax - mY; } }
		public float xMax { get { return mWidth + mX; } set { mWidth = value - mX; } }
		public float yMax { get { return mHeight + mY; } set { mHeight = value - mY; } }

		public void Set(float x, float y, float width, float height) { mX = x; mY = y; mWidth = width; mHeight = height; }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public static bool operator ==(Rect lhs, Rect rhs) { return lhs.mX == rhs.mX && lhs.mY == rhs.mY && lhs.mWidth == rhs.mWidth && lhs.mHeight == rhs.mHeight; }
		public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

		public bool Equals(Rect other) { return this == other; }
		public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
		public override int GetHashCode() { return mX.GetHashCode() ^ (mWidth.GetHashCode() << 2) ^ (mY.GetHashCode() >> 2) ^ (mHeight.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", mX, mY, mWidth, mHeight); }
	}
}
