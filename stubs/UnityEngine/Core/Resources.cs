// Stand-in for the Unity engine's Resources (UnityEngine): an object that the host registered under the name,
// else a file under Resources/ beside the program (TextAsset for .txt/.json/.bytes/.xml, Texture2D for .png),
// else null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Resources
	{
		private static readonly Dictionary<string, Object> sRegistered = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();
		private static readonly string[] sTextExtensions = { ".txt", ".json", ".bytes", ".xml" };

		// Stand-in only: what Resources.Load(name) returns. A game object of the scene becomes a prefab asset
		// (out of the scene), as a prefab under Resources/ is.
		public static void Register(string name, Object obj)
		{
			GameObject tObject = obj as GameObject;
			if (tObject != null) tObject.MakePrefab();
			sRegistered[name] = obj;
		}

		internal static void ClearRegistry()
		{
			sRegistered.Clear();
			sLoaded.Clear();
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type tType = systemTypeInstance ?? typeof(Object);
			Object tObject;
			if (sRegistered.TryGetValue(path, out tObject) && !Object.IsNull(tObject))
			{
				if (tType.IsInstanceOfType(tObject)) return tObject;
				GameObject tGameObject = tObject as GameObject;
				if (tGameObject != null && typeof(Component).IsAssignableFrom(tType)) return tGameObject.GetComponent(tType);
				return null;
			}
			return LoadFile(path, tType);
		}

		private static Object LoadFile(string pPath, Type pType)
		{
			string tBase = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"), pPath);
			string tName = Path.GetFileName(pPath);
			if (pType.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string tExtension in sTextExtensions)
				{
					if (File.Exists(tBase + tExtension)) return Cached(tBase + tExtension, () => new TextAsset(File.ReadAllBytes(tBase + tExtension)), tName);
				}
			}
			if (pType.IsAssignableFrom(typeof(Texture2D)) && File.Exists(tBase + ".png"))
			{
				return Cached(tBase + ".png", () =>
				{
					Texture2D tTexture = new Texture2D(2, 2);
					tTexture.LoadImage(File.ReadAllBytes(tBase + ".png"));
					return tTexture;
				}, tName);
			}
			return null;
		}

		private static Object Cached(string pFile, Func<Object> pMake, string pName)
		{
			Object tObject;
			if (sLoaded.TryGetValue(pFile, out tObject) && !Object.IsNull(tObject)) return tObject;
			tObject = pMake();
			tObject.name = pName;
			sLoaded[pFile] = tObject;
			return tObject;
		}

		// The asset is dropped from memory; a later Load reads it again.
		public static void UnloadAsset(Object assetToUnload)
		{
			if (Object.IsNull(assetToUnload)) return;
			foreach (KeyValuePair<string, Object> tEntry in new List<KeyValuePair<string, Object>>(sLoaded))
			{
				if (ReferenceEquals(tEntry.Value, assetToUnload)) sLoaded.Remove(tEntry.Key);
			}
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}
	}
}
