// Stand-in for the Unity engine's audio (UnityEngine): AudioClip and AudioSource. There is no sound
// device; a clip is a name and a length, and a source keeps its settings and plays its clip over
// game time (Time.time): it is playing until the clip's length has passed, or until stopped when it
// loops. One-shots make no sound and leave no trace.
using System;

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
		private float mTimeRef;
		private AudioClip mClip;

		public AudioSource()
		{
			volume = 1f;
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
				}
			}
		}

		public float volume { get; set; }

		public bool loop { get; set; }

		public bool mute { get; set; }

		public bool playOnAwake { get; set; }

		public bool isPlaying
		{
			get {
				Refresh();
				return mPlaying;
			}
		}

		/// <summary>Starts from the beginning.</summary>
		public void Play()
		{
			if (mClip == null)
			{
				return;
			}
			mPlaying = true;
			mTimeRef = Time.time;
		}

		public void Stop()
		{
			mPlaying = false;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}

		private void Refresh()
		{
			if (mPlaying && !loop && (mClip == null || Time.time - mTimeRef >= mClip.length) && Time.time > mTimeRef)
			{
				mPlaying = false;
			}
		}
	}
}
