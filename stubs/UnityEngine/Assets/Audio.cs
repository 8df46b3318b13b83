// Stand-in for the Unity engine's audio (UnityEngine): AudioClip and AudioSource. There is no sound
// device; a clip is a name and a length, and a source keeps its settings and plays its clip over
// game time (Time.time): it is playing until the clip's length has passed, or until stopped when it
// loops. One-shots are recorded on the source.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private readonly float mLength;

		/// <summary>Stand-in only: a clip of the given name and length in seconds.</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			mLength = Math.Max(0f, length);
		}

		public float length
		{
			get { return mLength; }
		}
	}

	public sealed class AudioSource : Behaviour
	{
		private bool mPlaying;
		private float mTimeBase;
		private float mTimeRef;
		private AudioClip mClip;
		private bool mPaused;
		private Owned<List<AudioClip>> mOneShots;

		public AudioSource()
		{
			volume = 1f;
			pitch = 1f;
			playOnAwake = true;
		}

		public AudioClip clip
		{
			get { return mClip; }
			set {
				if (mClip != value)
				{
					mClip = value;
					mPlaying = false;
					mTimeBase = 0f;
				}
			}
		}

		public float volume { get; set; }

		public float pitch { get; set; }

		public bool loop { get; set; }

		public bool mute { get; set; }

		public bool playOnAwake { get; set; }

		/// <summary>Stand-in only: the clips given to PlayOneShot, oldest first.</summary>
		public List<AudioClip> playedOneShots
		{
			get { return Owned<List<AudioClip>>.Get(ref mOneShots, this, () => new List<AudioClip>(), p => new List<AudioClip>()); }
		}

		public bool isPlaying
		{
			get {
				Refresh();
				return mPlaying;
			}
		}

		/// <summary>The play position in seconds within the clip.</summary>
		public float time
		{
			get {
				Refresh();
				float tTime = CurrentTime();
				if (loop && mClip != null && mClip.length > 0f)
				{
					tTime %= mClip.length;
				}
				return tTime;
			}
			set {
				mTimeBase = value;
				mTimeRef = Time.time;
			}
		}

		/// <summary>Starts from the beginning, or from where Pause left it.</summary>
		public void Play()
		{
			if (mClip == null)
			{
				return;
			}
			if (!mPaused)
			{
				mTimeBase = 0f;
			}
			mPaused = false;
			mPlaying = true;
			mTimeRef = Time.time;
		}

		public void Pause()
		{
			Refresh();
			if (mPlaying)
			{
				mTimeBase = CurrentTime();
				mPlaying = false;
				mPaused = true;
			}
		}

		public void UnPause()
		{
			if (mPaused)
			{
				Play();
			}
		}

		public void Stop()
		{
			mPlaying = false;
			mPaused = false;
			mTimeBase = 0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip != null)
			{
				playedOneShots.Add(clip);
			}
		}

		private float CurrentTime()
		{
			return mPlaying ? mTimeBase + (Time.time - mTimeRef) * Math.Abs(pitch) : mTimeBase;
		}

		private void Refresh()
		{
			if (mPlaying && !loop && (mClip == null || CurrentTime() >= mClip.length) && Time.time > mTimeRef)
			{
				mPlaying = false;
				mTimeBase = 0f;
			}
		}
	}
}
