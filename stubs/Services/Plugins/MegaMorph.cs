// Stand-in for the MegaFiers morph modifier component: blends a mesh between morph targets by a percent
// per channel. There is no mesh deformation here; the stand-in keeps each channel's percent.
using System.Collections.Generic;
using UnityEngine;

public class MegaMorph : MonoBehaviour
{
	private Dictionary<int, float> mPercents = new Dictionary<int, float>();

	public void SetPercent(int pChannel, float pPercent)
	{
		mPercents[pChannel] = pPercent;
	}

	/// <summary>The channel's percent, 0 when it was never set.</summary>
	public float GetPercent(int pChannel)
	{
		float tPercent;
		return mPercents.TryGetValue(pChannel, out tPercent) ? tPercent : 0f;
	}
}
