// Stand-in for the Unity engine's Application (UnityEngine): an Android player. Levels are built by builders
// that the host registers; paths are folders of this machine; OpenURL and Quit are logged and recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		private sealed class Level
		{
			public int Index;
			public string Name;
			public Action Build;
		}

		private static readonly List<Level> sLevels = new List<Level>();
		private static Level sPendingLevel;
		private static int sLoadedLevel = -1;
		private static string sLoadedLevelName = string.Empty;
		private static string sDataRoot;

		// Stand-in only: each URL given to OpenURL, in order.
		public static readonly List<string> OpenedUrls = new List<string>();

		// Stand-in only: true once Quit was called.
		public static bool QuitRequested { get; private set; }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		// ---- paths ----

		private static string DataRoot
		{
			get { return sDataRoot ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayerData"); }
		}

		// Stand-in only: the folder under which persistentDataPath, temporaryCachePath and dataPath lie
		// (default <program folder>/PlayerData). PlayerPrefs reloads from the new place.
		public static void SetDataRoot(string folder)
		{
			sDataRoot = string.IsNullOrEmpty(folder) ? null : Path.GetFullPath(folder);
			PlayerPrefs.Reload();
		}

		public static string persistentDataPath { get { return Folder("files"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string dataPath { get { return Folder("data"); } }

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets").Replace('\\', '/'); }
		}

		private static string Folder(string pName)
		{
			string tPath = Path.Combine(DataRoot, pName);
			Directory.CreateDirectory(tPath);
			return tPath.Replace('\\', '/');
		}

		// ---- levels ----

		// Stand-in only: the builder that makes the objects of a level when it is loaded.
		public static void RegisterLevel(int index, string name, Action build)
		{
			sLevels.RemoveAll(l => l.Index == index);
			sLevels.Add(new Level { Index = index, Name = name ?? string.Empty, Build = build });
		}

		public static int loadedLevel { get { return sLoadedLevel; } }
		public static string loadedLevelName { get { return sLoadedLevelName; } }

		public static int levelCount
		{
			get
			{
				int tCount = 0;
				foreach (Level tLevel in sLevels) tCount = Math.Max(tCount, tLevel.Index + 1);
				return tCount;
			}
		}

		public static void LoadLevel(int index)
		{
			Level tLevel = sLevels.Find(l => l.Index == index);
			if (tLevel == null)
			{
				Debug.LogError("Level '" + index + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			RequestLoad(tLevel);
		}

		public static void LoadLevel(string name)
		{
			Level tLevel = sLevels.Find(l => l.Name == name);
			if (tLevel == null)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			RequestLoad(tLevel);
		}

		// During a frame the load happens at the end of that frame; from the host, at once.
		private static void RequestLoad(Level pLevel)
		{
			if (Player.sInFrame) sPendingLevel = pLevel;
			else Load(pLevel);
		}

		internal static void LoadPendingLevel()
		{
			Level tLevel = sPendingLevel;
			sPendingLevel = null;
			if (tLevel != null) Load(tLevel);
		}

		private static void Load(Level pLevel)
		{
			foreach (GameObject tObject in GameObject.SceneObjectsSnapshot())
			{
				if (!tObject.mDestroyed && tObject.transform.mParent == null && !tObject.mDontDestroyOnLoad) Object.DestroyImmediate(tObject);
			}
			sLoadedLevel = pLevel.Index;
			sLoadedLevelName = pLevel.Name;
			Debug.Log("Application: loading level " + pLevel.Index + " (" + pLevel.Name + ")");
			List<GameObject> tKept = GameObject.SceneObjectsSnapshot();
			Lifecycle.Suspend();
			try
			{
				if (pLevel.Build != null) pLevel.Build();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				Lifecycle.Resume();
			}
			foreach (GameObject tObject in GameObject.SceneObjectsSnapshot())
			{
				if (!tKept.Contains(tObject) && tObject.transform.mParent == null) Lifecycle.Activate(tObject);
			}
			foreach (GameObject tObject in GameObject.SceneObjectsSnapshot())
			{
				if (!tObject.activeInHierarchy) continue;
				foreach (Component tComponent in tObject.mComponents.ToArray())
				{
					if (!tComponent.mDestroyed && tComponent.mAwoken && Lifecycle.IsActiveAndEnabled(tComponent)) Messages.Call(tComponent, "OnLevelWasLoaded", pLevel.Index, true);
				}
			}
		}

		// ---- device ----

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
			OpenedUrls.Add(url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			QuitRequested = true;
			PlayerPrefs.Save();
		}

		// No renderer: the screenshot is a blank image of the screen's size, written as a PNG.
		public static void CaptureScreenshot(string filename)
		{
			string tPath = Path.IsPathRooted(filename) ? filename : Path.Combine(persistentDataPath, filename);
			Texture2D tImage = new Texture2D(Screen.width, Screen.height);
			File.WriteAllBytes(tPath, tImage.EncodeToPNG());
			Debug.Log("Application.CaptureScreenshot: " + tPath);
		}

		internal static void ResetState()
		{
			sLevels.Clear();
			sPendingLevel = null;
			sLoadedLevel = -1;
			sLoadedLevelName = string.Empty;
			OpenedUrls.Clear();
			QuitRequested = false;
		}
	}
}
