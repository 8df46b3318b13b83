// Stand-in helper for the Unity engine's asset and component stand-ins (UnityEngine): not engine API.
// Object.Instantiate copies a component's or asset's fields one by one, so a collection held in a
// field would be shared by the original and the copy. The stand-ins keep such state in an Owned<T>
// box that remembers the object it belongs to; a copy finds a box that is not its own and takes a
// private copy of the value on first use.
using System;

namespace UnityEngine
{
	internal sealed class Owned<T> where T : class
	{
		private object mOwner;
		private T mValue;

		private Owned(object pOwner, T pValue)
		{
			mOwner = pOwner;
			mValue = pValue;
		}

		/// <summary>The value of pOwner's box, copying a box that was taken over from another object.</summary>
		public static T Get(ref Owned<T> pBox, object pOwner, Func<T> pCreate, Func<T, T> pCopy)
		{
			if (pBox == null)
			{
				pBox = new Owned<T>(pOwner, pCreate());
			}
			else if (!ReferenceEquals(pBox.mOwner, pOwner))
			{
				pBox = new Owned<T>(pOwner, pCopy(pBox.mValue));
			}
			return pBox.mValue;
		}

		/// <summary>Replaces pOwner's value.</summary>
		public static void Set(ref Owned<T> pBox, object pOwner, T pValue)
		{
			pBox = new Owned<T>(pOwner, pValue);
		}
	}
}
