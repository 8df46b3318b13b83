// Stand-in for the Unity engine's ParticleSystem and ParticleCollisionEvent (UnityEngine). No
// particles are simulated: a system keeps its settings and emits over game time (Time.time). It
// emits for `duration` seconds a cycle, for ever while it loops; its last particles live on for
// `startLifetime` seconds after emission ends (IsAlive). Collisions come only from the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct ParticleCollisionEvent
	{
		private Vector3 mIntersection;
		private Vector3 mNormal;
		private Vector3 mVelocity;

		/// <summary>Stand-in only: an event at the given point.</summary>
		public ParticleCollisionEvent(Vector3 intersection, Vector3 normal, Vector3 velocity)
		{
			mIntersection = intersection;
			mNormal = normal;
			mVelocity = velocity;
		}

		public Vector3 intersection
		{
			get { return mIntersection; }
		}

		public Vector3 normal
		{
			get { return mNormal; }
		}

		public Vector3 velocity
		{
			get { return mVelocity; }
		}
	}

	public sealed class ParticleSystem : Component
	{
		private bool mEmitting;
		private bool mHasParticles;
		private float mStartTime;
		private float mEmitEnd = float.PositiveInfinity;
		private bool mLoop = true;
		private Owned<List<KeyValuePair<GameObject, ParticleCollisionEvent>>> mCollisions;

		public ParticleSystem()
		{
			duration = 5f;
			startLifetime = 5f;
			emissionRate = 10f;
			playOnAwake = true;
			startColor = new Color(1f, 1f, 1f, 1f);
		}

		/// <summary>Seconds a cycle lasts (settable here; fixed in the editor in the engine).</summary>
		public float duration { get; set; }

		public float startLifetime { get; set; }

		public float emissionRate { get; set; }

		public Color startColor { get; set; }

		public bool playOnAwake { get; set; }

		/// <summary>Turning looping off while playing ends emission with the current cycle.</summary>
		public bool loop
		{
			get { return mLoop; }
			set {
				Refresh();
				mLoop = value;
				if (mEmitting)
				{
					if (value)
					{
						mEmitEnd = float.PositiveInfinity;
					}
					else
					{
						float tElapsed = Time.time - mStartTime;
						float tCycles = duration > 0f ? (float)Math.Max(1.0, Math.Ceiling(tElapsed / duration)) : 1f;
						mEmitEnd = mStartTime + tCycles * duration;
					}
				}
			}
		}

		public bool isPlaying
		{
			get {
				Refresh();
				return mEmitting;
			}
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			Refresh();
			if (!mEmitting)
			{
				mEmitting = true;
				mHasParticles = true;
				mStartTime = Time.time;
				mEmitEnd = loop ? float.PositiveInfinity : mStartTime + duration;
			}
			if (withChildren)
			{
				ForChildren(p => p.Play(false));
			}
		}

		/// <summary>Stops emitting; the particles already out live on for their lifetime.</summary>
		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			Refresh();
			if (mEmitting)
			{
				mEmitting = false;
				mEmitEnd = Time.time;
			}
			if (withChildren)
			{
				ForChildren(p => p.Stop(false));
			}
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool withChildren)
		{
			Refresh();
			if (!mEmitting)
			{
				mHasParticles = false;
			}
			if (withChildren)
			{
				ForChildren(p => p.Clear(false));
			}
		}

		public void Emit(int count)
		{
			if (count > 0)
			{
				mHasParticles = true;
				if (!mEmitting)
				{
					mEmitEnd = Time.time;
				}
			}
		}

		public bool IsAlive()
		{
			return IsAlive(true);
		}

		/// <summary>True while emitting or while particles of the last emission are still alive.</summary>
		public bool IsAlive(bool withChildren)
		{
			Refresh();
			bool tAlive = mEmitting || (mHasParticles && Time.time < mEmitEnd + startLifetime);
			if (!tAlive && mHasParticles)
			{
				mHasParticles = false;
			}
			if (!tAlive && withChildren)
			{
				foreach (ParticleSystem tChild in GetComponentsInChildren<ParticleSystem>())
				{
					if (tChild != this && tChild.IsAlive(false))
					{
						return true;
					}
				}
			}
			return tAlive;
		}

		public int GetSafeCollisionEventSize()
		{
			return Collisions.Count;
		}

		/// <summary>Fills pCollisionEvents with the host's events for pGameObject and returns their number.</summary>
		public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents)
		{
			int tCount = 0;
			foreach (KeyValuePair<GameObject, ParticleCollisionEvent> tEntry in Collisions)
			{
				if (tEntry.Key == go && tCount < collisionEvents.Length)
				{
					collisionEvents[tCount++] = tEntry.Value;
				}
			}
			return tCount;
		}

		/// <summary>Stand-in only: the collisions that GetCollisionEvents reports until they are changed.
		/// The host then sends "OnParticleCollision" with pOther, as the engine would.</summary>
		public void SetCollisionEvents(GameObject pOther, params Vector3[] pIntersections)
		{
			List<KeyValuePair<GameObject, ParticleCollisionEvent>> tList = new List<KeyValuePair<GameObject, ParticleCollisionEvent>>();
			foreach (Vector3 tPoint in pIntersections)
			{
				tList.Add(new KeyValuePair<GameObject, ParticleCollisionEvent>(pOther, new ParticleCollisionEvent(tPoint, Vector3.zero, Vector3.zero)));
			}
			Owned<List<KeyValuePair<GameObject, ParticleCollisionEvent>>>.Set(ref mCollisions, this, tList);
		}

		private List<KeyValuePair<GameObject, ParticleCollisionEvent>> Collisions
		{
			get {
				return Owned<List<KeyValuePair<GameObject, ParticleCollisionEvent>>>.Get(ref mCollisions, this,
					() => new List<KeyValuePair<GameObject, ParticleCollisionEvent>>(),
					p => new List<KeyValuePair<GameObject, ParticleCollisionEvent>>());
			}
		}

		private void ForChildren(Action<ParticleSystem> pAction)
		{
			foreach (ParticleSystem tChild in GetComponentsInChildren<ParticleSystem>(true))
			{
				if (tChild != this)
				{
					pAction(tChild);
				}
			}
		}

		private void Refresh()
		{
			if (mEmitting && Time.time >= mEmitEnd)
			{
				mEmitting = false;
			}
		}
	}
}
