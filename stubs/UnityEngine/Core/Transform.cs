// Stand-in for the Unity engine's Transform and RectTransform (UnityEngine): the position, rotation and scale
// of a game object and its place in the hierarchy (parent and ordered children).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 mLocalPosition = Vector3.zero;
		internal Quaternion mLocalRotation = Quaternion.identity;
		internal Vector3 mLocalScale = Vector3.one;
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();

		internal Transform() { }

		// ---- local values ----

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return mLocalRotation; }
			set { mLocalRotation = Quaternion.Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return mLocalRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { localPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 tResult = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, position);
			return mParent == null ? tResult : mParent.TransformPoint(tResult);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 tLocal = mParent == null ? position : mParent.InverseTransformPoint(position);
			Vector3 tUnrotated = Quaternion.Inverse(mLocalRotation) * (tLocal - mLocalPosition);
			return Vector3.Scale(tUnrotated, Reciprocal(mLocalScale));
		}

		private static Vector3 Reciprocal(Vector3 pScale)
		{
			return new Vector3(pScale.x == 0f ? 0f : 1f / pScale.x, pScale.y == 0f ? 0f : 1f / pScale.y, pScale.z == 0f ? 0f : 1f / pScale.z);
		}

		// ---- moving ----

		public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = mLocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

		public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 tForward = worldPosition - position;
			if (tForward.sqrMagnitude < 1E-10f) return;
			rotation = Quaternion.LookRotation(tForward, worldUp);
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (ReferenceEquals(parent, mParent)) return;
			if (parent != null && parent.IsChildOf(this))
			{
				Debug.LogError("Can't set the parent: the new parent is a child of this transform.");
				return;
			}
			Vector3 tPosition = position;
			Quaternion tRotation = rotation;
			Vector3 tScale = lossyScale;
			bool tWasActive = gameObject.activeInHierarchy;

			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = parent;
			if (parent != null) parent.mChildren.Add(this);

			if (worldPositionStays)
			{
				position = tPosition;
				rotation = tRotation;
				Vector3 tParentScale = parent != null ? parent.lossyScale : Vector3.one;
				localScale = Vector3.Scale(tScale, Reciprocal(tParentScale));
			}

			bool tIsActive = gameObject.activeInHierarchy;
			if (!tWasActive && tIsActive) Lifecycle.Activate(gameObject);
			else if (tWasActive && !tIsActive) Lifecycle.Deactivate(gameObject);
		}

		public Transform root
		{
			get
			{
				Transform tCurrent = this;
				while (tCurrent.mParent != null) tCurrent = tCurrent.mParent;
				return tCurrent;
			}
		}

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= mChildren.Count) throw new UnityException("Transform child out of bounds");
			return mChildren[index];
		}

		public Transform Find(string name)
		{
			// A null name gives null in this stub, unlike Unity, which throws
			// ArgumentNullException for a null name.
			if (name == null) return null;
			Transform tCurrent = this;
			foreach (string tPart in name.Split('/'))
			{
				Transform tNext = null;
				foreach (Transform tChild in tCurrent.mChildren)
				{
					if (tChild.name == tPart) { tNext = tChild; break; }
				}
				if (tNext == null) return null;
				tCurrent = tNext;
			}
			return tCurrent;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform tCurrent = this; tCurrent != null; tCurrent = tCurrent.mParent)
			{
				if (ReferenceEquals(tCurrent, parent)) return true;
			}
			return false;
		}

		/// <summary>
		/// This stub enumerates a copy of the child list taken when the loop starts, so children
		/// added, removed or reparented inside the loop do not change what it visits. Unity's
		/// enumerator reads the live children by index, so changing the hierarchy inside the loop
		/// can skip or repeat children.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(mChildren).GetEnumerator();
		}

		// Turns this transform into one of another Transform type (RectTransform), keeping its place and values.
		internal void ReplaceWith(Type pType)
		{
			Transform tNew = (Transform)Activator.CreateInstance(pType, true);
			tNew.mGameObject = mGameObject;
			tNew.mLocalPosition = mLocalPosition;
			tNew.mLocalRotation = mLocalRotation;
			tNew.mLocalScale = mLocalScale;
			tNew.mParent = mParent;
			tNew.mChildren = mChildren;
			foreach (Transform tChild in mChildren) tChild.mParent = tNew;
			if (mParent != null) mParent.mChildren[mParent.mChildren.IndexOf(this)] = tNew;
			mGameObject.mComponents[mGameObject.mComponents.IndexOf(this)] = tNew;
			mGameObject.mTransform = tNew;
			tNew.mAwoken = mAwoken;
			mChildren = new List<Transform>();
			mParent = null;
			mDestroyed = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		private RectTransform() { }

		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
