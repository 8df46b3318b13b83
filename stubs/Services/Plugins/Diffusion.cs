// Stand-in for the Diffusion iOS share plug-in component: opens the device's share sheet with a text, a
// link and an image. The stand-in records each share.
using System.Collections.Generic;
using UnityEngine;

public class Diffusion : MonoBehaviour
{
	/// <summary>Stand-in only: each share as { text, url, image path }, in order.</summary>
	public List<string[]> Shares = new List<string[]>();

	public void Share(string pText, string pUrl, string pImagePath)
	{
		Shares.Add(new string[] { pText, pUrl, pImagePath });
	}
}
