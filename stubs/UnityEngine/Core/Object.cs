// Stand-in for the Unity engine's Object (UnityEngine): the base of every engine object, with the engine's
// null semantics for destroyed objects, Destroy / DestroyImmediate / DontDestroyOnLoad, Instantiate and
// FindObject(s)OfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int sNextInstanceId;

		internal int mInstanceId;
		internal bool mDestroyed;
		private string mName = string.Empty;

		public Object()
		{
			mInstanceId = ++sNextInstanceId;
		}

		public string name
		{
			get { return GetObjectName(); }
			set { SetObjectName(value); }
		}

		internal virtual string GetObjectName() { return mName; }
		internal virtual void SetObjectName(string pName) { mName = pName ?? string.Empty; }

		// True when the reference is null or the object was destroyed.
		internal static bool IsNull(Object pObject)
		{
			return ReferenceEquals(pObject, null) || pObject.mDestroyed;
		}

		private static bool CompareBaseObjects(Object pLhs, Object pRhs)
		{
			bool tLhsNull = IsNull(pLhs);
			bool tRhsNull = IsNull(pRhs);
			if (tLhsNull && tRhsNull) return true;
			if (tLhsNull || tRhsNull) return false;
			return ReferenceEquals(pLhs, pRhs);
		}

		public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return CompareBaseObjects(this, other as Object);
		}

		public override int GetHashCode() { return mInstanceId; }

		public override string ToString()
		{
			return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
		}

		// ---- destruction ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Lifecycle.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored here, so any object, an asset too, is destroyed at
		/// once; Unity refuses to destroy an asset unless this is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			Lifecycle.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject tObject = target as GameObject;
			Component tComponent = target as Component;
			if (tComponent != null) tObject = tComponent.gameObject;
			if (tObject == null) return;
			// For a child object, or a component on one, this stub marks the root of its hierarchy
			// without the warning Unity gives for an object that is not a root.
			tObject.transform.root.gameObject.mDontDestroyOnLoad = true;
		}

		// ---- cloning ----

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		internal Object CloneShallow()
		{
			return (Object)MemberwiseClone();
		}

		// ---- finding ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] tFound = FindObjectsOfType(type);
			return tFound.Length > 0 ? tFound[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		// Components and game objects of the type on active objects of the scene.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> tResult = new List<Object>();
			foreach (GameObject tObject in GameObject.SceneObjectsSnapshot())
			{
				if (!tObject.activeInHierarchy) continue;
				if (type.IsInstanceOfType(tObject)) tResult.Add(tObject);
				foreach (Component tComponent in tObject.mComponents)
				{
					if (!tComponent.mDestroyed && type.IsInstanceOfType(tComponent)) tResult.Add(tComponent);
				}
			}
			return tResult.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] tFound = FindObjectsOfType(typeof(T));
			T[] tResult = new T[tFound.Length];
			for (int i = 0; i < tFound.Length; i++) tResult[i] = (T)tFound[i];
			return tResult;
		}
	}
}
