// Stand-in for the Unity engine's Time (UnityEngine): game time, advanced by the player loop in fixed frames.
namespace UnityEngine
{
	public sealed class Time
	{
		private static float sTime;
		private static int sFrameCount;

		public static float time { get { return sTime; } }
		public static float deltaTime { get { return Player.FrameTime; } }
		public static int frameCount { get { return sFrameCount; } }

		internal static void Advance()
		{
			sFrameCount++;
			sTime += Player.FrameTime;
		}

		internal static void ResetClock()
		{
			sTime = 0f;
			sFrameCount = 0;
		}
	}
}
