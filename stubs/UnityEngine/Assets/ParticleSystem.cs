// Stand-in for the Unity engine's ParticleSystem and ParticleCollisionEvent (UnityEngine). No
// particles are simulated: a system keeps its settings and emits over game time (Time.time). It
// emits for `duration` seconds a cycle, for ever while it loops; its last particles live on for
// `startLifetime` seconds after emission ends (IsAlive). There are no collisions.
using System;

namespace UnityEngine
{
	public struct ParticleCollisionEvent
	{
		public Vector3 intersection { get; }
	}

	public sealed class ParticleSystem : Component
	{
		private bool mEmitting;
		private bool mHasParticles;
		private float mStartTime;
		private float mEmitEnd = float.PositiveInfinity;
		private bool mLoop = true;

		public ParticleSystem()
		{
			duration = 5f;
			startLifetime = 5f;
			emissionRate = 10f;
		}

		/// <summary>Seconds a cycle lasts (settable here; fixed in the editor in the engine).</summary>
		public float duration { get; set; }

		public float startLifetime { get; set; }

		public float emissionRate { get; set; }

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
			return 0;
		}

		public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] collisionEvents)
		{
			return 0;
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
