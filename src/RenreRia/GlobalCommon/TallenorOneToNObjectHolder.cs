/*
 * Pairs a single value with an unordered set of distinct related values of the same type; adding a
 * value already in the set changes nothing, and removing a value that is not there is ignored.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RenreRia.GlobalCommon
{
	public class TallenorOneToNObjectHolder<T>
	{
		public TallenorOneToNObjectHolder(T pOneContent)
		{
			this.OneContent = pOneContent;
			this.NContents = new HashSet<T>();
		}

		public T OneContent
		{
			get;
			set;
		}

		public HashSet<T> NContents
		{
			get;
			set;
		}

		public bool ContainNContent(T pNContent)
		{
			return this.NContents.Contains(pNContent);
		}

		public void AddNContent(T pNContent)
		{
			this.NContents.Add(pNContent);
		}

		public void RemoveNContent(T pNContent)
		{
			if(this.NContents.Contains(pNContent)) {
				this.NContents.Remove(pNContent);
			}
		}
	}
}
