// Part of the Unity engine stand-in (UnityEngine), stand-in only: the player loop that the host (the example
// and the tests) drives. src never calls it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Player
	{
		// Game time per frame (30 frames a second).
		public const float FrameTime = 1f / 30f;

		internal static bool sInFrame;
		internal static bool sInEndOfFrame;

		// Stand-in only: raised by Reset so other stand-ins can clear what they keep.
		public static event Action Resetting;

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) RunFrame();
		}

		// Runs as many frames as cover the seconds of game time.
		public static void RunSeconds(float s)
		{
			RunFrames(Math.Max(0, (int)Math.Ceiling(s / FrameTime - 1E-03f)));
		}

		// One frame: time advances; pending Start; Update; coroutines; LateUpdate; one OnGUI pass; end-of-frame coroutines;
		// then what was destroyed goes, and a level load asked for during the frame happens.
		public static void RunFrame()
		{
			if (sInFrame) throw new InvalidOperationException("Player.RunFrame was called from inside a frame.");
			sInFrame = true;
			try
			{
				Time.Advance();
				Input.BeginFrame();
				List<Component> tComponents = LiveComponents();
				foreach (Component tComponent in tComponents) StartIfPending(tComponent);
				foreach (Component tComponent in tComponents)
				{
					if (!Lifecycle.IsActiveAndEnabled(tComponent) || !tComponent.mAwoken) continue;
					StartIfPending(tComponent);
					if (Lifecycle.IsActiveAndEnabled(tComponent)) Messages.Call(tComponent, "Update");
				}
				Coroutines.Step(false);
				foreach (Component tComponent in LiveComponents())
				{
					if (tComponent.mStarted && Lifecycle.IsActiveAndEnabled(tComponent)) Messages.Call(tComponent, "LateUpdate");
				}
				foreach (Component tComponent in LiveComponents())
				{
					if (tComponent.mStarted && Lifecycle.IsActiveAndEnabled(tComponent)) Messages.Call(tComponent, "OnGUI");
				}
				sInEndOfFrame = true;
				Coroutines.Step(true);
				Lifecycle.ProcessDestroyQueue();
				Application.LoadPendingLevel();
			}
			finally
			{
				sInEndOfFrame = false;
				sInFrame = false;
				Input.EndFrame();
			}
		}

		// The app leaves the screen (true) or comes back to it (false): OnApplicationPause is sent to the active
		// behaviours, as the device does.
		public static void SendApplicationPause(bool pPaused)
		{
			foreach (Component tComponent in LiveComponents())
			{
				if (Lifecycle.IsActiveAndEnabled(tComponent)) Messages.Call(tComponent, "OnApplicationPause", pPaused, true);
			}
		}

		private static void StartIfPending(Component pComponent)
		{
			if (pComponent.mStarted || !pComponent.mAwoken || !Lifecycle.IsActiveAndEnabled(pComponent)) return;
			pComponent.mStarted = true;
			Messages.Call(pComponent, "Start");
		}

		private static List<Component> LiveComponents()
		{
			List<Component> tResult = new List<Component>();
			foreach (GameObject tObject in GameObject.SceneObjectsSnapshot())
			{
				foreach (Component tComponent in tObject.mComponents)
				{
					if (!tComponent.mDestroyed && !(tComponent is Transform)) tResult.Add(tComponent);
				}
			}
			return tResult;
		}

		// For tests: destroys every object (without messages), clears the registered levels, the Resources
		// registry, coroutines, Input, Time, the log history, and reloads PlayerPrefs from its file.
		public static void Reset()
		{
			Lifecycle.DestroyAllSilently();
			Coroutines.Clear();
			Application.ResetState();
			Resources.ClearRegistry();
			Input.ResetState();
			Screen.ResetState();
			SystemInfo.ResetState();
			Time.ResetClock();
			sInFrame = false;
			sInEndOfFrame = false;
			lock (Debug.History) Debug.History.Clear();
			PlayerPrefs.Reload();
			Action tResetting = Resetting;
			if (tResetting != null) tResetting();
		}
	}
}
