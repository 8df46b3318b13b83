// Stand-in for the Unity engine's yield instructions (UnityEngine): YieldInstruction, Coroutine,
// WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction and AsyncOperation.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mMethodName;
		internal bool mDone;
		internal Coroutines.Wait mWait;
		internal int mResumeFrame;
		internal float mResumeTime;
		internal object mWaitObject;
		internal System.Collections.Generic.List<Coroutine> mWaiters;

		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;

		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	// Scene loads and asset unloads of the stand-in finish at once, so an operation is done when it is made.
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}
}
