// Stand-in helper shared by the service stand-ins (publisher SDK, Unibill): the native side of those
// services answers asynchronously, on a later frame. This queues an answer for a later frame of the
// engine stand-in's player loop, run by a hidden behaviour that survives level loads.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class ServiceFrames
{
	private static ServiceFrameRunner sRunner;

	/// <summary>Runs pAction on the frame pFrames frames after the current one (at least one).</summary>
	public static void Later(int pFrames, Action pAction)
	{
		if (sRunner == null)
		{
			GameObject tGo = new GameObject("ServiceFrameRunner");
			UnityEngine.Object.DontDestroyOnLoad(tGo);
			sRunner = tGo.AddComponent<ServiceFrameRunner>();
		}
		sRunner.Add(Time.frameCount + Math.Max(1, pFrames), pAction);
	}
}

internal sealed class ServiceFrameRunner : MonoBehaviour
{
	private struct Pending
	{
		public int Frame;
		public Action Action;
	}

	private readonly List<Pending> mPending = new List<Pending>();

	public void Add(int pFrame, Action pAction)
	{
		mPending.Add(new Pending { Frame = pFrame, Action = pAction });
	}

	void Update()
	{
		int tNow = Time.frameCount;
		List<Pending> tDue = mPending.FindAll(p => p.Frame <= tNow);
		if (tDue.Count == 0)
		{
			return;
		}
		mPending.RemoveAll(p => p.Frame <= tNow);
		foreach (Pending tPending in tDue)
		{
			try
			{
				tPending.Action();
			}
			catch (Exception tEx)
			{
				Debug.LogException(tEx);
			}
		}
	}
}
