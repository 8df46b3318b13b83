// Stand-in for the Unity engine's Time (UnityEngine): game time, advanced by the player loop in fixed frames.
namespace UnityEngine
{
	public sealed class Time
	{
		internal static float sTime;
		internal static float sUnscaledTime;
		internal static float sLevelLoadTime;
		internal static int sFrameCount;
		private static float sTimeScale = 1f;

		public static float time { get { return sTime; } }
		public static float unscaledTime { get { return sUnscaledTime; } }
		public static float realtimeSinceStartup { get { return sUnscaledTime; } }
		public static float timeSinceLevelLoad { get { return sTime - sLevelLoadTime; } }
		public static float deltaTime { get { return Player.FrameTime * sTimeScale; } }
		public static float unscaledDeltaTime { get { return Player.FrameTime; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; }
		public static float maximumDeltaTime { get; set; }
		public static int frameCount { get { return sFrameCount; } }

		public static float timeScale
		{
			get { return sTimeScale; }
			set { sTimeScale = value < 0f ? 0f : value; }
		}

		static Time()
		{
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.333333343f;
		}

		internal static void Advance()
		{
			sFrameCount++;
			sUnscaledTime += Player.FrameTime;
			sTime += Player.FrameTime * sTimeScale;
		}

		internal static void ResetClock()
		{
			sTime = 0f;
			sUnscaledTime = 0f;
			sLevelLoadTime = 0f;
			sFrameCount = 0;
			sTimeScale = 1f;
		}
	}
}
