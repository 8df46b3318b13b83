/*
 * Wraps one object with a reference counter that callers raise and lower in matched pairs, and the
 * count never drops below zero. A ScriptableObject that holds a string array sits alongside it.
 */
using UnityEngine;

namespace RenreRia.GlobalCommon
{
	public class TallenorRCObject<T>
	{
		public TallenorRCObject(T pObj)
		{
			mObjEnerty = pObj;
			mRefCount = 0;
		}

		public T ObjectEnerty
		{
			get {
				return mObjEnerty;
			}
		}

		public bool hasReferences
		{
			get {
				return mRefCount > 0;
			}
		}

		public int ReferenceCount
		{
			get {
				return mRefCount;
			}
		}

		public void Reference()
		{
			++mRefCount;
		}

		public void Unreference()
		{
			if(mRefCount > 0) {
				--mRefCount;
			}
		}

		private T mObjEnerty;
		private int mRefCount;
	}

	public class TallenorStringHolder : ScriptableObject
	{
		public string[] content;
	}
}
