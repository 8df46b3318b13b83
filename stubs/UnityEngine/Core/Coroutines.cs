// Part of the Unity engine stand-in (UnityEngine): the coroutine scheduler that the player loop steps.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps the running coroutines in one shared list. Start runs a routine to its first yield,
	/// SetWait turns the yielded value into a wait kind and a resume frame, and Step resumes those
	/// whose wait is over and drops finished ones. A coroutine waiting on another is advanced by
	/// the Finish of the one it waits on, not by Step. A coroutine whose owner is destroyed or
	/// inactive is ended at the next Step.
	/// </summary>
	internal static class Coroutines
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame, Coroutine, Custom, Async }

		private static List<Coroutine> sActive = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour pOwner, IEnumerator pRoutine, string pMethodName)
		{
			if (pRoutine == null)
			{
				Debug.LogError("Coroutine continue failure: routine is null");
				return null;
			}
			if (Object.IsNull(pOwner) || !pOwner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (Object.IsNull(pOwner) ? "null" : pOwner.name) + "' is inactive!");
				return null;
			}
			Coroutine tCoroutine = new Coroutine();
			tCoroutine.mOwner = pOwner;
			tCoroutine.mRoutine = pRoutine;
			tCoroutine.mMethodName = pMethodName;
			sActive.Add(tCoroutine);
			Advance(tCoroutine);
			return tCoroutine;
		}

		private static void Advance(Coroutine pCoroutine)
		{
			if (pCoroutine.mDone) return;
			object tCurrent;
			try
			{
				if (!pCoroutine.mRoutine.MoveNext())
				{
					Finish(pCoroutine);
					return;
				}
				tCurrent = pCoroutine.mRoutine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(pCoroutine);
				return;
			}
			if (pCoroutine.mDone) return;
			SetWait(pCoroutine, tCurrent);
		}

		private static void SetWait(Coroutine pCoroutine, object pYield)
		{
			pCoroutine.mWaitObject = pYield;
			pCoroutine.mResumeFrame = Time.frameCount + 1;
			if (pYield is WaitForSeconds)
			{
				pCoroutine.mWait = Wait.Seconds;
				pCoroutine.mResumeTime = Time.time + ((WaitForSeconds)pYield).mSeconds;
			}
			else if (pYield is WaitForEndOfFrame)
			{
				pCoroutine.mWait = Wait.EndOfFrame;
				if (Player.sInFrame && !Player.sInEndOfFrame) pCoroutine.mResumeFrame = Time.frameCount;
			}
			else if (pYield is Coroutine)
			{
				WaitFor(pCoroutine, (Coroutine)pYield);
			}
			else if (pYield is CustomYieldInstruction)
			{
				pCoroutine.mWait = Wait.Custom;
			}
			else if (pYield is IEnumerator)
			{
				Coroutine tChild = Start(pCoroutine.mOwner, (IEnumerator)pYield, null);
				if (tChild == null) pCoroutine.mWait = Wait.NextFrame;
				else WaitFor(pCoroutine, tChild);
			}
			else if (pYield is AsyncOperation)
			{
				pCoroutine.mWait = Wait.Async;
			}
			else
			{
				pCoroutine.mWait = Wait.NextFrame;
			}
		}

		private static void WaitFor(Coroutine pCoroutine, Coroutine pChild)
		{
			pCoroutine.mWaitObject = pChild;
			if (pChild.mDone)
			{
				pCoroutine.mWait = Wait.NextFrame;
				return;
			}
			pCoroutine.mWait = Wait.Coroutine;
			if (pChild.mWaiters == null) pChild.mWaiters = new List<Coroutine>();
			pChild.mWaiters.Add(pCoroutine);
		}

		private static void Finish(Coroutine pCoroutine)
		{
			if (pCoroutine.mDone) return;
			pCoroutine.mDone = true;
			if (pCoroutine.mWaiters == null) return;
			List<Coroutine> tWaiters = pCoroutine.mWaiters;
			pCoroutine.mWaiters = null;
			foreach (Coroutine tWaiter in tWaiters)
			{
				if (!tWaiter.mDone && tWaiter.mWait == Wait.Coroutine && ReferenceEquals(tWaiter.mWaitObject, pCoroutine)) Advance(tWaiter);
			}
		}

		// Resumes the coroutines whose wait is over: the update step (after Update) or the end-of-frame step.
		internal static void Step(bool pEndOfFrame)
		{
			int tFrame = Time.frameCount;
			foreach (Coroutine tCoroutine in sActive.ToArray())
			{
				if (tCoroutine.mDone) continue;
				if (Object.IsNull(tCoroutine.mOwner) || !tCoroutine.mOwner.gameObject.activeInHierarchy)
				{
					tCoroutine.mDone = true;
					continue;
				}
				if (tFrame < tCoroutine.mResumeFrame) continue;
				bool tResume;
				switch (tCoroutine.mWait)
				{
					case Wait.NextFrame: tResume = !pEndOfFrame; break;
					case Wait.Seconds: tResume = !pEndOfFrame && Time.time >= tCoroutine.mResumeTime - 1E-05f; break;
					case Wait.EndOfFrame: tResume = pEndOfFrame; break;
					case Wait.Custom: tResume = !pEndOfFrame && !KeepWaiting((CustomYieldInstruction)tCoroutine.mWaitObject); break;
					case Wait.Async: tResume = !pEndOfFrame && ((AsyncOperation)tCoroutine.mWaitObject).isDone; break;
					default: tResume = false; break;
				}
				if (tResume) Advance(tCoroutine);
			}
			sActive.RemoveAll(c => c.mDone);
		}

		private static bool KeepWaiting(CustomYieldInstruction pInstruction)
		{
			try
			{
				return pInstruction.keepWaiting;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
		}

		internal static void StopByName(MonoBehaviour pOwner, string pMethodName)
		{
			foreach (Coroutine tCoroutine in sActive)
			{
				if (ReferenceEquals(tCoroutine.mOwner, pOwner) && tCoroutine.mMethodName == pMethodName) tCoroutine.mDone = true;
			}
		}

		internal static void StopAll(MonoBehaviour pOwner)
		{
			foreach (Coroutine tCoroutine in sActive)
			{
				if (ReferenceEquals(tCoroutine.mOwner, pOwner)) tCoroutine.mDone = true;
			}
		}

		internal static void Clear()
		{
			foreach (Coroutine tCoroutine in sActive) tCoroutine.mDone = true;
			sActive = new List<Coroutine>();
		}
	}
}
