// Part of the Unity engine stand-in (UnityEngine): message methods found by reflection (Awake, OnEnable, Update,
// SendMessage targets ...), the life of components (awake, enable, disable, destroy) and the destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> sCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// The instance method of that name (any visibility, also on base classes) taking at most one parameter.
		internal static MethodInfo Find(Type pType, string pName)
		{
			Dictionary<string, MethodInfo> tMethods;
			if (!sCache.TryGetValue(pType, out tMethods))
			{
				tMethods = new Dictionary<string, MethodInfo>();
				sCache[pType] = tMethods;
			}
			MethodInfo tMethod;
			if (tMethods.TryGetValue(pName, out tMethod)) return tMethod;
			for (Type tType = pType; tType != null && tType != typeof(Object); tType = tType.BaseType)
			{
				foreach (MethodInfo tCandidate in tType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (tCandidate.Name != pName || tCandidate.IsGenericMethodDefinition || tCandidate.GetParameters().Length > 1) continue;
					if (tMethod == null || tCandidate.GetParameters().Length < tMethod.GetParameters().Length) tMethod = tCandidate;
				}
				if (tMethod != null) break;
			}
			tMethods[pName] = tMethod;
			return tMethod;
		}

		internal static bool Call(Object pComponent, string pName) { return Call(pComponent, pName, null, false); }

		// Calls the message method if the component has one; exceptions are logged, as the engine does.
		internal static bool Call(Object pComponent, string pName, object pArg, bool pHasArg)
		{
			MethodInfo tMethod = Find(pComponent.GetType(), pName);
			if (tMethod == null) return false;
			ParameterInfo[] tParameters = tMethod.GetParameters();
			object[] tArgs = null;
			if (tParameters.Length == 1)
			{
				Type tParamType = tParameters[0].ParameterType;
				object tValue = pHasArg ? pArg : null;
				if (tValue == null && tParamType.IsValueType) tValue = Activator.CreateInstance(tParamType);
				if (tValue != null && !tParamType.IsInstanceOfType(tValue))
				{
					Debug.LogError("Failed to call function " + pName + " of class " + pComponent.GetType().Name + ": the parameter does not match.");
					return true;
				}
				tArgs = new object[] { tValue };
			}
			try
			{
				object tResult = tMethod.Invoke(pComponent, tArgs);
				IEnumerator tRoutine = tResult as IEnumerator;
				MonoBehaviour tBehaviour = pComponent as MonoBehaviour;
				// Any message method that returns an IEnumerator is run as a coroutine here, Awake
				// and Update included, unlike Unity, where only some messages such as Start may be
				// coroutines and Awake or Update returning one is not run that way.
				if (tRoutine != null && tBehaviour != null) tBehaviour.StartCoroutine(tRoutine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		internal static bool SendToObject(GameObject pObject, string pName, object pArg)
		{
			bool tReceived = false;
			foreach (Component tComponent in pObject.mComponents.ToArray())
			{
				if (tComponent.mDestroyed) continue;
				if (Call(tComponent, pName, pArg, true)) tReceived = true;
			}
			return tReceived;
		}
	}

	internal static class Lifecycle
	{
		// While above zero (a level being built, a clone being made), new components are not awakened yet.
		private static int sSuspended;
		private static readonly List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();

		internal static bool Suspended { get { return sSuspended > 0; } }
		internal static void Suspend() { sSuspended++; }
		internal static void Resume() { sSuspended--; }

		internal static bool IsActiveAndEnabled(Component pComponent)
		{
			if (pComponent.mDestroyed || !pComponent.mGameObject.activeInHierarchy) return false;
			Behaviour tBehaviour = pComponent as Behaviour;
			return tBehaviour == null || tBehaviour.mEnabled;
		}

		// The component is on an object that is active in the scene: Awake once, then OnEnable when enabled.
		internal static void Awaken(Component pComponent)
		{
			if (pComponent.mDestroyed) return;
			if (!pComponent.mAwoken)
			{
				pComponent.mAwoken = true;
				Messages.Call(pComponent, "Awake");
			}
			if (pComponent.mDestroyed || !pComponent.mGameObject.activeInHierarchy) return;
			Behaviour tBehaviour = pComponent as Behaviour;
			if (tBehaviour != null && tBehaviour.mEnabled && !tBehaviour.mEnabledCalled)
			{
				tBehaviour.mEnabledCalled = true;
				Messages.Call(pComponent, "OnEnable");
			}
		}

		// The object became active in the hierarchy: awaken its components and those of its active children.
		internal static void Activate(GameObject pObject)
		{
			if (Suspended || pObject.mDestroyed || !pObject.activeInHierarchy) return;
			foreach (Component tComponent in pObject.mComponents.ToArray())
			{
				if (!pObject.activeInHierarchy) return;
				Awaken(tComponent);
			}
			foreach (Transform tChild in pObject.transform.mChildren.ToArray())
			{
				if (!pObject.activeInHierarchy) return;
				if (tChild.gameObject.mActiveSelf) Activate(tChild.gameObject);
			}
		}

		// The object became inactive in the hierarchy: OnDisable, and its coroutines stop.
		internal static void Deactivate(GameObject pObject)
		{
			foreach (Component tComponent in pObject.mComponents.ToArray())
			{
				Disable(tComponent);
			}
			foreach (Transform tChild in pObject.transform.mChildren.ToArray())
			{
				if (tChild.gameObject.mActiveSelf) Deactivate(tChild.gameObject);
			}
		}

		private static void Disable(Component pComponent)
		{
			Behaviour tBehaviour = pComponent as Behaviour;
			if (tBehaviour != null && tBehaviour.mEnabledCalled)
			{
				tBehaviour.mEnabledCalled = false;
				Messages.Call(pComponent, "OnDisable");
			}
			MonoBehaviour tMono = pComponent as MonoBehaviour;
			if (tMono != null) Coroutines.StopAll(tMono);
		}

		// ---- destroying ----

		internal static void QueueDestroy(Object pObject, float pDelay)
		{
			sDestroyQueue.Add(new KeyValuePair<Object, float>(pObject, Time.time + Math.Max(0f, pDelay)));
		}

		// At the end of a frame: destroys what was destroyed (and whose delay has passed).
		internal static void ProcessDestroyQueue()
		{
			float tNow = Time.time + 1E-05f;
			List<KeyValuePair<Object, float>> tDue = sDestroyQueue.FindAll(e => e.Value <= tNow);
			sDestroyQueue.RemoveAll(e => e.Value <= tNow);
			foreach (KeyValuePair<Object, float> tEntry in tDue) DestroyNow(tEntry.Key);
		}

		internal static void DestroyNow(Object pObject)
		{
			if (Object.IsNull(pObject)) return;
			GameObject tObject = pObject as GameObject;
			Component tComponent = pObject as Component;
			if (tObject != null)
			{
				DestroyGameObject(tObject);
			}
			else if (tComponent != null)
			{
				if (tComponent is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				DestroyComponent(tComponent, true);
			}
			else
			{
				// An object that is neither a GameObject nor a Component, such as a
				// ScriptableObject, is only marked destroyed here and gets no OnDisable or
				// OnDestroy, unlike Unity, which sends both to a ScriptableObject when it is
				// destroyed.
				pObject.mDestroyed = true;
			}
		}

		private static void DestroyGameObject(GameObject pObject)
		{
			bool tWasActive = pObject.activeInHierarchy;
			Transform tTransform = pObject.transform;
			if (tTransform.mParent != null)
			{
				tTransform.mParent.mChildren.Remove(tTransform);
				tTransform.mParent = null;
			}
			DestroyHierarchy(pObject, tWasActive);
		}

		private static void DestroyHierarchy(GameObject pObject, bool pWasActive)
		{
			bool tActive = pWasActive && pObject.mActiveSelf;
			foreach (Component tComponent in pObject.mComponents.ToArray())
			{
				DestroyComponent(tComponent, false);
			}
			foreach (Transform tChild in pObject.transform.mChildren.ToArray())
			{
				DestroyHierarchy(tChild.gameObject, tActive);
			}
			pObject.mDestroyed = true;
			GameObject.Unregister(pObject);
		}

		private static void DestroyComponent(Component pComponent, bool pRemove)
		{
			if (pComponent.mDestroyed) return;
			Disable(pComponent);
			if (pComponent.mAwoken) Messages.Call(pComponent, "OnDestroy");
			pComponent.mDestroyed = true;
			if (pRemove) pComponent.mGameObject.mComponents.Remove(pComponent);
		}

		// Player.Reset: every object goes, without messages.
		internal static void DestroyAllSilently()
		{
			foreach (GameObject tObject in GameObject.AllObjectsSnapshot())
			{
				foreach (Component tComponent in tObject.mComponents) tComponent.mDestroyed = true;
				tObject.mDestroyed = true;
				GameObject.Unregister(tObject);
			}
			sDestroyQueue.Clear();
			sSuspended = 0;
		}
	}
}
