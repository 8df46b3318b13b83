// Part of the Unity engine stand-in (UnityEngine): Object.Instantiate. A game object (or a component's game
// object) is cloned with its whole hierarchy and each component's fields; references to objects and components
// of the source hierarchy point into the clone. Other objects (assets) are copied field by field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
	/// <summary>
	/// Clones a game object hierarchy in two passes. First, CloneHierarchy builds the objects,
	/// transforms and empty components, and records each source-to-clone pair in a map keyed by
	/// reference. Then every non-Transform component gets its fields copied, and any reference
	/// found in the map is redirected into the clone. Lifecycle is suspended across both passes, so
	/// Awake and OnEnable run only when Activate gets the finished clone. Objects outside a
	/// hierarchy go through CloneAsset, with no such redirection.
	/// </summary>
	internal static class Cloner
	{
		private const BindingFlags kFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object pOriginal, bool pPlace, Vector3 pPosition, Quaternion pRotation)
		{
			if (Object.IsNull(pOriginal)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject tSourceObject = pOriginal as GameObject;
			Component tSourceComponent = pOriginal as Component;
			if (tSourceComponent != null) tSourceObject = tSourceComponent.gameObject;
			if (tSourceObject == null) return CloneAsset(pOriginal);

			Dictionary<Object, Object> tMap = new Dictionary<Object, Object>(new ReferenceComparer());
			GameObject tClone;
			Lifecycle.Suspend();
			try
			{
				tClone = CloneHierarchy(tSourceObject, tMap);
				foreach (KeyValuePair<Object, Object> tPair in new List<KeyValuePair<Object, Object>>(tMap))
				{
					Component tFrom = tPair.Key as Component;
					if (tFrom != null && !(tFrom is Transform)) CopyFields(tFrom, (Component)tPair.Value, tMap);
				}
				Transform tSourceTransform = tSourceObject.transform;
				tClone.name = tSourceObject.name + "(Clone)";
				tClone.transform.mLocalPosition = pPlace ? pPosition : tSourceTransform.position;
				tClone.transform.mLocalRotation = pPlace ? pRotation : tSourceTransform.rotation;
				tClone.transform.mLocalScale = tSourceTransform.localScale;
			}
			finally
			{
				Lifecycle.Resume();
			}
			Lifecycle.Activate(tClone);
			return tSourceComponent != null ? tMap[tSourceComponent] : tClone;
		}

		private static GameObject CloneHierarchy(GameObject pSource, Dictionary<Object, Object> pMap)
		{
			GameObject tClone = new GameObject(pSource.name);
			pMap[pSource] = tClone;
			tClone.tag = pSource.tag;
			tClone.layer = pSource.layer;
			tClone.mActiveSelf = pSource.mActiveSelf;
			Transform tFromTransform = pSource.transform;
			if (tFromTransform.GetType() != typeof(Transform)) tClone.transform.ReplaceWith(tFromTransform.GetType());
			Transform tToTransform = tClone.transform;
			tToTransform.mLocalPosition = tFromTransform.mLocalPosition;
			tToTransform.mLocalRotation = tFromTransform.mLocalRotation;
			tToTransform.mLocalScale = tFromTransform.mLocalScale;
			pMap[tFromTransform] = tToTransform;
			CopyFields(tFromTransform, tToTransform, pMap);
			foreach (Component tComponent in pSource.mComponents)
			{
				if (tComponent.mDestroyed || tComponent is Transform) continue;
				Component tCopy = (Component)Activator.CreateInstance(tComponent.GetType(), true);
				tClone.AttachComponent(tCopy);
				Behaviour tFromBehaviour = tComponent as Behaviour;
				if (tFromBehaviour != null) ((Behaviour)tCopy).mEnabled = tFromBehaviour.mEnabled;
				pMap[tComponent] = tCopy;
			}
			foreach (Transform tChild in tFromTransform.mChildren)
			{
				GameObject tChildClone = CloneHierarchy(tChild.gameObject, pMap);
				tChildClone.transform.mParent = tToTransform;
				tToTransform.mChildren.Add(tChildClone.transform);
			}
			return tClone;
		}

		// Copies the fields that the component's own classes declare (the engine's bases keep their own state).
		private static void CopyFields(Object pFrom, Object pTo, Dictionary<Object, Object> pMap)
		{
			// Every instance field is copied here, private and non-serialized ones included.
			// Unity's Instantiate copies only serialized fields, so in a Unity clone a private
			// field without SerializeField keeps its default value.
			for (Type tType = pFrom.GetType(); tType != null && !IsEngineBase(tType); tType = tType.BaseType)
			{
				foreach (FieldInfo tField in tType.GetFields(kFields))
				{
					if (tField.IsLiteral) continue;
					if (typeof(Delegate).IsAssignableFrom(tField.FieldType)) continue;
					tField.SetValue(pTo, CopyValue(tField.GetValue(pFrom), pMap, 0));
				}
			}
		}

		private static bool IsEngineBase(Type pType)
		{
			return pType == typeof(Object) || pType == typeof(Component) || pType == typeof(Behaviour) || pType == typeof(MonoBehaviour)
				|| pType == typeof(Transform) || pType == typeof(ScriptableObject);
		}

		private static object CopyValue(object pValue, Dictionary<Object, Object> pMap, int pDepth)
		{
			if (pValue == null) return null;
			Object tObject = pValue as Object;
			if (tObject != null)
			{
				Object tMapped;
				return pMap != null && pMap.TryGetValue(tObject, out tMapped) ? tMapped : tObject;
			}
			Type tType = pValue.GetType();
			if (tType.IsPrimitive || tType.IsEnum || pValue is string || pDepth > 16) return pValue;
			if (pValue is Array)
			{
				Array tArray = (Array)((Array)pValue).Clone();
				Type tElement = tType.GetElementType();
				if (!tElement.IsPrimitive && !tElement.IsEnum && tArray.Rank == 1)
				{
					for (int i = 0; i < tArray.Length; i++) tArray.SetValue(CopyValue(tArray.GetValue(i), pMap, pDepth + 1), i);
				}
				return tArray;
			}
			if (tType.IsGenericType)
			{
				Type tDefinition = tType.GetGenericTypeDefinition();
				if (tDefinition == typeof(List<>))
				{
					IList tList = (IList)Activator.CreateInstance(tType);
					foreach (object tItem in (IList)pValue) tList.Add(CopyValue(tItem, pMap, pDepth + 1));
					return tList;
				}
				if (tDefinition == typeof(Dictionary<,>))
				{
					IDictionary tDictionary = (IDictionary)Activator.CreateInstance(tType);
					foreach (DictionaryEntry tEntry in (IDictionary)pValue) tDictionary[tEntry.Key] = CopyValue(tEntry.Value, pMap, pDepth + 1);
					return tDictionary;
				}
				if (tDefinition == typeof(HashSet<>))
				{
					return Activator.CreateInstance(tType, pValue);
				}
			}
			if (tType.IsSerializable && !tType.IsValueType && !(pValue is Delegate))
			{
				object tCopy = FormatterServices.GetUninitializedObject(tType);
				for (Type tLevel = tType; tLevel != null && tLevel != typeof(object); tLevel = tLevel.BaseType)
				{
					foreach (FieldInfo tField in tLevel.GetFields(kFields))
					{
						if (tField.IsLiteral) continue;
						tField.SetValue(tCopy, CopyValue(tField.GetValue(pValue), pMap, pDepth + 1));
					}
				}
				return tCopy;
			}
			return pValue;
		}

		private static Object CloneAsset(Object pOriginal)
		{
			Object tClone = pOriginal.CloneShallow();
			tClone.mInstanceId = NewInstanceId();
			for (Type tType = pOriginal.GetType(); tType != null && tType != typeof(Object); tType = tType.BaseType)
			{
				foreach (FieldInfo tField in tType.GetFields(kFields))
				{
					if (tField.IsLiteral || typeof(Delegate).IsAssignableFrom(tField.FieldType)) continue;
					tField.SetValue(tClone, CopyValue(tField.GetValue(pOriginal), null, 0));
				}
			}
			tClone.name = pOriginal.name + "(Clone)";
			return tClone;
		}

		private static int NewInstanceId()
		{
			return new Object().mInstanceId;
		}

		private sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public bool Equals(Object x, Object y) { return ReferenceEquals(x, y); }
			public int GetHashCode(Object obj) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj); }
		}
	}
}
