// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine): parts of a game object;
// behaviours can be enabled, and a MonoBehaviour runs coroutines.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Components pass tag, lookup and message calls on to their game object. Behaviour sends
	/// OnEnable only after Awake and within an active hierarchy, and sends OnDisable only after a
	/// matching OnEnable. MonoBehaviour starts coroutines through the Coroutines scheduler; for a
	/// named coroutine it looks the method up and invokes it with the optional argument.
	/// </summary>
	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken;
		internal bool mStarted;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject != null ? mGameObject.mTransform : null; } }

		internal override string GetObjectName() { return mGameObject != null ? mGameObject.name : base.GetObjectName(); }
		internal override void SetObjectName(string pName) { if (mGameObject != null) mGameObject.name = pName; else base.SetObjectName(pName); }

		public string tag
		{
			get { return mGameObject.tag; }
			set { mGameObject.tag = value; }
		}

		public bool CompareTag(string tag) { return mGameObject.CompareTag(tag); }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		// OnEnable was called and OnDisable not yet.
		internal bool mEnabledCalled;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (mDestroyed || mGameObject == null) return;
				if (value)
				{
					if (mAwoken && !mEnabledCalled && mGameObject.activeInHierarchy)
					{
						mEnabledCalled = true;
						Messages.Call(this, "OnEnable");
					}
				}
				else if (mEnabledCalled)
				{
					mEnabledCalled = false;
					Messages.Call(this, "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo tMethod = Messages.Find(GetType(), methodName);
			if (tMethod == null || !typeof(IEnumerator).IsAssignableFrom(tMethod.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] tArgs = tMethod.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator tRoutine;
			try
			{
				tRoutine = (IEnumerator)tMethod.Invoke(this, tArgs);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			return Coroutines.Start(this, tRoutine, methodName);
		}

		public void StopCoroutine(string methodName) { Coroutines.StopByName(this, methodName); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }
	}
}
