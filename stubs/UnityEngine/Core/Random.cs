// Stand-in for the Unity engine's Random (UnityEngine): a seeded pseudo-random source.
namespace UnityEngine
{
	public sealed class Random
	{
		private static System.Random sRandom = new System.Random();

		public static int seed { set { sRandom = new System.Random(value); } }

		public static float value { get { return (float)sRandom.NextDouble(); } }

		// Inclusive min, exclusive max (returns min when max <= min), as the engine does.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return sRandom.Next(min, max);
		}

		// Inclusive min and max.
		public static float Range(float min, float max)
		{
			return min + (float)sRandom.NextDouble() * (max - min);
		}
	}
}
