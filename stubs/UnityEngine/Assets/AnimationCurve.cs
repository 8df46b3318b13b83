// Stand-in for the Unity engine's AnimationCurve and Keyframe (UnityEngine): keys sorted by time,
// evaluated as cubic Hermite segments from each key's value and tangents (an infinite tangent holds
// the value as a step), clamped to the first and last key outside their range.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		public float time { get; }

		public float value { get; }

		public float inTangent { get; }

		public float outTangent { get; }
	}

	public sealed class AnimationCurve
	{
		private readonly List<Keyframe> mKeys;

		public AnimationCurve(params Keyframe[] keys)
		{
			mKeys = new List<Keyframe>(keys ?? new Keyframe[0]);
			mKeys.Sort((a, b) => a.time.CompareTo(b.time));
		}

		/// <summary>A copy of the keys, in time order.</summary>
		public Keyframe[] keys
		{
			get { return mKeys.ToArray(); }
		}

		public float Evaluate(float time)
		{
			int tCount = mKeys.Count;
			if (tCount == 0)
			{
				return 0f;
			}
			if (tCount == 1 || time <= mKeys[0].time)
			{
				return mKeys[0].value;
			}
			if (time >= mKeys[tCount - 1].time)
			{
				return mKeys[tCount - 1].value;
			}
			int i = 1;
			while (mKeys[i].time < time)
			{
				i++;
			}
			Keyframe tFrom = mKeys[i - 1];
			Keyframe tTo = mKeys[i];
			float tSpan = tTo.time - tFrom.time;
			if (tSpan <= 0f)
			{
				return tTo.value;
			}
			if (float.IsInfinity(tFrom.outTangent) || float.IsInfinity(tTo.inTangent))
			{
				return tFrom.value;
			}
			float t = (time - tFrom.time) / tSpan;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * tFrom.value + h10 * tSpan * tFrom.outTangent + h01 * tTo.value + h11 * tSpan * tTo.inTangent;
		}

		/// <summary>A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tSlope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tSlope), new Keyframe(timeEnd, valueEnd, tSlope, 0f));
		}
	}
}
