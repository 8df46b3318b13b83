// Stand-in for the Unity engine's GameObject (UnityEngine): a named object in the scene with a Transform and
// components, an active state, a tag and a layer; Find / FindWithTag, AddComponent, GetComponent(s) and
// SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Game objects register themselves in a static list, which Find and the tag lookups snapshot,
	/// skipping destroyed objects and prefab hierarchies. activeInHierarchy walks up the parents
	/// and is false at a prefab root, and SetActive runs Lifecycle activation only when that value
	/// flips. AddComponent first adds any RequireComponent types, then awakens the new component at
	/// once if the object is active and Lifecycle is not suspended. Component queries scan the
	/// component list in order and skip destroyed entries.
	/// </summary>
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		// Every live game object (scene objects and prefab assets), in creation order.
		private static readonly List<GameObject> sObjects = new List<GameObject>();

		internal readonly List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		internal bool mActiveSelf = true;
		internal bool mDontDestroyOnLoad;
		// Set on the root of a prefab asset (registered with Resources / built with CreatePrefab): the
		// hierarchy is out of the scene, so it gets no messages and Find does not see it.
		internal bool mIsPrefab;
		private string mTag = "Untagged";
		private int mLayer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string pName, bool pIsPrefab)
		{
			this.name = pName;
			mIsPrefab = pIsPrefab;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			sObjects.Add(this);
		}

		// Stand-in only: a prefab asset root (not in the scene; its components get no Awake/Update until a
		// clone is made with Instantiate). Build its children under it with transform.parent.
		public static GameObject CreatePrefab(string name)
		{
			return new GameObject(name, true);
		}

		// Stand-in only: takes this root object out of the scene and keeps it as a prefab asset.
		public void MakePrefab()
		{
			GameObject tRoot = transform.root.gameObject;
			if (tRoot.mIsPrefab) return;
			bool tWasActive = tRoot.activeInHierarchy;
			if (tWasActive) Lifecycle.Deactivate(tRoot);
			tRoot.mIsPrefab = true;
		}

		internal static List<GameObject> SceneObjectsSnapshot()
		{
			List<GameObject> tResult = new List<GameObject>(sObjects.Count);
			foreach (GameObject tObject in sObjects)
			{
				if (!tObject.mDestroyed && tObject.IsInScene) tResult.Add(tObject);
			}
			return tResult;
		}

		internal static List<GameObject> AllObjectsSnapshot()
		{
			return new List<GameObject>(sObjects);
		}

		internal static void Unregister(GameObject pObject)
		{
			sObjects.Remove(pObject);
		}

		internal bool IsInScene
		{
			get { return !transform.root.gameObject.mIsPrefab; }
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return mTransform; } }

		public string tag
		{
			get { return mTag; }
			// Any tag is accepted here, and null or empty becomes Untagged; Unity throws when a
			// tag is not defined in the project's tag list.
			set { mTag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public int layer
		{
			get { return mLayer; }
			set
			{
				if (value < 0 || value > 31) { Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); return; }
				mLayer = value;
			}
		}

		public bool CompareTag(string tag) { return mTag == tag; }

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (mDestroyed || !mActiveSelf) return false;
				Transform tParent = mTransform.mParent;
				if (tParent == null) return !mIsPrefab;
				return tParent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (mDestroyed || mActiveSelf == value) return;
			bool tBefore = activeInHierarchy;
			mActiveSelf = value;
			bool tAfter = activeInHierarchy;
			if (!tBefore && tAfter) Lifecycle.Activate(this);
			else if (tBefore && !tAfter) Lifecycle.Deactivate(this);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (mDestroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType.IsInstanceOfType(mTransform)) return null;
				mTransform.ReplaceWith(componentType);
				return mTransform;
			}
			AddRequiredComponents(componentType);
			Component tComponent = (Component)Activator.CreateInstance(componentType, true);
			AttachComponent(tComponent);
			if (activeInHierarchy && !Lifecycle.Suspended) Lifecycle.Awaken(tComponent);
			return tComponent;
		}

		internal void AttachComponent(Component pComponent)
		{
			pComponent.mGameObject = this;
			mComponents.Add(pComponent);
		}

		private void AddRequiredComponents(Type pType)
		{
			foreach (object tAttribute in pType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent tRequire = (RequireComponent)tAttribute;
				foreach (Type tRequired in new Type[] { tRequire.m_Type0, tRequire.m_Type1 })
				{
					if (tRequired != null && GetComponent(tRequired) == null) AddComponent(tRequired);
				}
			}
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component tComponent in mComponents)
			{
				if (!tComponent.mDestroyed && type.IsInstanceOfType(tComponent)) return tComponent;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> tResult = new List<T>();
			CollectComponents(typeof(T), tResult);
			return tResult.ToArray();
		}

		private void CollectComponents<T>(Type pType, List<T> pResult)
		{
			foreach (Component tComponent in mComponents)
			{
				if (!tComponent.mDestroyed && pType.IsInstanceOfType(tComponent)) pResult.Add((T)(object)tComponent);
			}
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return null;
			Component tFound = GetComponent(type);
			if (tFound != null) return tFound;
			foreach (Transform tChild in mTransform.mChildren)
			{
				tFound = tChild.gameObject.GetComponentInChildren(type, includeInactive);
				if (tFound != null) return tFound;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> tResult = new List<T>();
			CollectInChildren(typeof(T), includeInactive, tResult);
			return tResult.ToArray();
		}

		private void CollectInChildren<T>(Type pType, bool pIncludeInactive, List<T> pResult)
		{
			if (!pIncludeInactive && !activeInHierarchy) return;
			CollectComponents(pType, pResult);
			foreach (Transform tChild in mTransform.mChildren)
			{
				tChild.gameObject.CollectInChildren(pType, pIncludeInactive, pResult);
			}
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform tCurrent = mTransform; tCurrent != null; tCurrent = tCurrent.mParent)
			{
				if (!tCurrent.gameObject.activeInHierarchy) continue;
				Component tFound = tCurrent.gameObject.GetComponent(type);
				if (tFound != null) return tFound;
			}
			return null;
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool tReceived = activeInHierarchy && Messages.SendToObject(this, methodName, value);
			if (!tReceived && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// ---- finding ----

		// An active object by name, or by path "a/b" ("/a/b" from a root).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool tFromRoot = name.StartsWith("/");
			string[] tParts = name.Trim('/').Split('/');
			foreach (GameObject tObject in SceneObjectsSnapshot())
			{
				if (!tObject.activeInHierarchy || tObject.name != tParts[tParts.Length - 1]) continue;
				Transform tCurrent = tObject.mTransform;
				bool tMatch = true;
				for (int i = tParts.Length - 2; i >= 0; i--)
				{
					tCurrent = tCurrent.mParent;
					if (tCurrent == null || tCurrent.name != tParts[i]) { tMatch = false; break; }
				}
				if (tMatch && tFromRoot && tCurrent.mParent != null) tMatch = false;
				if (tMatch) return tObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// An undefined tag just finds nothing here, where Unity throws.
			foreach (GameObject tObject in SceneObjectsSnapshot())
			{
				if (tObject.activeInHierarchy && tObject.mTag == tag) return tObject;
			}
			return null;
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}
}
