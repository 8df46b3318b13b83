// Stand-in for the Unity engine's AssetBundle (UnityEngine). Bundle files are not read: the host
// registers the object that stands for a bundle's main asset under the URL that a WWW loads it from,
// and the WWW made with that URL hands out a bundle with that main asset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		private static readonly Dictionary<string, Object> sRegistered = new Dictionary<string, Object>();

		private Object mMainAsset;
		private bool mUnloaded;

		static AssetBundle()
		{
			Player.Resetting += sRegistered.Clear;
		}

		private AssetBundle(string pName, Object pMainAsset)
		{
			name = pName;
			mMainAsset = pMainAsset;
		}

		/// <summary>Stand-in only: the main asset of the bundle that a WWW made with pUrl loads.</summary>
		public static void Register(string url, Object mainAsset)
		{
			sRegistered[NormalizeUrl(url)] = mainAsset;
		}

		internal static bool IsRegistered(string pUrl)
		{
			return pUrl != null && sRegistered.ContainsKey(NormalizeUrl(pUrl));
		}

		internal static AssetBundle LoadFor(string pUrl)
		{
			Object tMainAsset;
			if (pUrl == null || !sRegistered.TryGetValue(NormalizeUrl(pUrl), out tMainAsset))
			{
				return null;
			}
			string tName = pUrl;
			int tSlash = tName.LastIndexOfAny(new[] { '/', '\\' });
			if (tSlash >= 0)
			{
				tName = tName.Substring(tSlash + 1);
			}
			return new AssetBundle(tName, tMainAsset);
		}

		private static string NormalizeUrl(string pUrl)
		{
			return pUrl.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? pUrl.Substring(7) : pUrl;
		}

		/// <summary>Null once the bundle has been unloaded.</summary>
		public Object mainAsset
		{
			get { return mUnloaded ? null : mMainAsset; }
		}

		/// <summary>Releases the bundle. The registered object stands for the bundle's file and stays
		/// registered, so a later load of the same URL gets it again.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			mUnloaded = true;
			mMainAsset = null;
		}
	}
}
