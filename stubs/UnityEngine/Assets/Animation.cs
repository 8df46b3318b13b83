// Stand-in for the Unity engine's legacy animation (UnityEngine): Animation, AnimationState,
// AnimationClip, AnimationEvent and their enums. A clip has a name, a length and events, and nothing
// to sample; an Animation holds one state a clip and plays it over game time (Time.time): a state
// stops and rewinds once its length has passed (no wrap mode here loops). Each frame the Animation
// sends the clip events that the played time passed to its game object, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
	}

	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	public sealed class AnimationClip : Object
	{
		private float mLength;
		private Owned<List<AnimationEvent>> mEvents;

		/// <summary>Stand-in only: a clip of the given name and length in seconds.</summary>
		public AnimationClip(string name, float length)
		{
			this.name = name;
			mLength = Math.Max(0f, length);
		}

		public float length
		{
			get { return mLength; }
		}

		public WrapMode wrapMode { get; set; }

		private List<AnimationEvent> EventList
		{
			get { return Owned<List<AnimationEvent>>.Get(ref mEvents, this, () => new List<AnimationEvent>(), p => new List<AnimationEvent>(p)); }
		}

		public AnimationEvent[] events
		{
			get { return EventList.ToArray(); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			if (evt != null)
			{
				EventList.Add(evt);
			}
		}
	}

	public sealed class AnimationState
	{
		private bool mEnabled;
		private float mTimeBase;
		private float mTimeRef;
		private float mSpeed = 1f;
		private bool mEventsActive;
		private bool mEventsFromInclusive;
		private bool mEventsFinishing;
		private float mEventsFrom;

		internal AnimationState(AnimationClip pClip, string pName)
		{
			clip = pClip;
			name = pName;
		}

		internal AnimationState Copy()
		{
			AnimationState tCopy = new AnimationState(clip, name);
			tCopy.mSpeed = mSpeed;
			return tCopy;
		}

		public AnimationClip clip { get; private set; }

		public string name { get; set; }

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public float speed
		{
			get { return mSpeed; }
			set {
				Rebase(CurrentTime());
				mSpeed = value;
			}
		}

		public float time
		{
			get {
				Refresh();
				return CurrentTime();
			}
			set { Rebase(value); }
		}

		public float normalizedTime
		{
			get {
				float tLength = length;
				return tLength > 0f ? time / tLength : 0f;
			}
			set { Rebase(value * length); }
		}

		internal bool IsPlaying
		{
			get {
				Refresh();
				return mEnabled;
			}
		}

		internal void Start()
		{
			Refresh();
			if (!mEnabled)
			{
				mEnabled = true;
				mTimeRef = Time.time;
				BeginEvents();
			}
		}

		internal void StopAndRewind()
		{
			mEnabled = false;
			mTimeBase = 0f;
			mTimeRef = Time.time;
			mEventsActive = false;
		}

		private void BeginEvents()
		{
			mEventsActive = true;
			mEventsFromInclusive = true;
			mEventsFinishing = false;
			mEventsFrom = mTimeBase;
		}

		/// <summary>Sends the clip's events that the played time passed since the last call.</summary>
		internal void SendEvents(GameObject pTarget)
		{
			Refresh();
			if (!mEventsActive || clip == null)
			{
				return;
			}
			float tLength = length;
			float tTo;
			if (mEventsFinishing)
			{
				tTo = mSpeed >= 0f ? tLength : 0f;
				mEventsActive = false;
			}
			else
			{
				tTo = CurrentTime();
			}
			float tLow = Math.Min(mEventsFrom, tTo);
			float tHigh = Math.Max(mEventsFrom, tTo);
			bool tInclusive = mEventsFromInclusive;
			mEventsFrom = tTo;
			mEventsFromInclusive = false;
			foreach (AnimationEvent tEvent in clip.events)
			{
				bool tPassed = tEvent.time <= tHigh && (tEvent.time > tLow || (tInclusive && tEvent.time == tLow));
				if (tPassed && !string.IsNullOrEmpty(tEvent.functionName) && pTarget != null)
				{
					pTarget.SendMessage(tEvent.functionName, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		private float CurrentTime()
		{
			return mEnabled ? mTimeBase + (Time.time - mTimeRef) * mSpeed : mTimeBase;
		}

		private void Rebase(float pTime)
		{
			Refresh();
			mTimeBase = pTime;
			mTimeRef = Time.time;
			if (mEventsActive && !mEventsFinishing)
			{
				mEventsFrom = pTime;
			}
		}

		private void Refresh()
		{
			if (!mEnabled)
			{
				return;
			}
			if (Time.time <= mTimeRef)
			{
				return;
			}
			float tTime = CurrentTime();
			if ((mSpeed >= 0f && tTime >= length) || (mSpeed < 0f && tTime <= 0f))
			{
				bool tEvents = mEventsActive;
				StopAndRewind();
				// The events up to the end are still sent by the Animation's next update.
				mEventsActive = tEvents;
				mEventsFinishing = tEvents;
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		private Owned<List<AnimationState>> mStates;

		private List<AnimationState> States
		{
			get {
				return Owned<List<AnimationState>>.Get(ref mStates, this, () => new List<AnimationState>(),
					p => p.ConvertAll(s => s.Copy()));
			}
		}

		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip { get; set; }

		public AnimationCullingType cullingType { get; set; }

		public bool isPlaying
		{
			get {
				foreach (AnimationState tState in States)
				{
					if (tState.IsPlaying)
					{
						return true;
					}
				}
				return false;
			}
		}

		public AnimationState this[string name]
		{
			get { return Find(name); }
		}

		private AnimationState Find(string pName)
		{
			foreach (AnimationState tState in States)
			{
				if (tState.name == pName)
				{
					return tState;
				}
			}
			return null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null)
			{
				throw new NullReferenceException("Animation.AddClip: clip is null");
			}
			AnimationState tOld = Find(newName);
			if (tOld != null)
			{
				States.Remove(tOld);
			}
			States.Add(new AnimationState(clip, newName));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState tState = Find(name);
			return tState != null ? tState.clip : null;
		}

		public int GetClipCount()
		{
			return States.Count;
		}

		public bool IsPlaying(string name)
		{
			AnimationState tState = Find(name);
			return tState != null && tState.IsPlaying;
		}

		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			if (Find(clip.name) == null)
			{
				AddClip(clip, clip.name);
			}
			return Play(clip.name);
		}

		/// <summary>Starts the named state from its current time, stopping the others.</summary>
		public bool Play(string animation)
		{
			AnimationState tTarget = Find(animation);
			if (tTarget == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState tState in States)
			{
				if (tState != tTarget && tState.IsPlaying)
				{
					tState.StopAndRewind();
				}
			}
			tTarget.Start();
			return true;
		}

		/// <summary>No blending here: the fade is immediate.</summary>
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void Stop()
		{
			foreach (AnimationState tState in States)
			{
				tState.StopAndRewind();
			}
		}

		public void Stop(string name)
		{
			AnimationState tState = Find(name);
			if (tState != null)
			{
				tState.StopAndRewind();
			}
		}

		// Called each frame by the player loop while the Animation is enabled on an active object.
		private void Update()
		{
			foreach (AnimationState tState in States.ToArray())
			{
				tState.SendEvents(gameObject);
			}
		}

		public IEnumerator GetEnumerator()
		{
			return States.ToArray().GetEnumerator();
		}
	}
}
