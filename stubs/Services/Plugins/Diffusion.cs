// Stand-in for the Diffusion iOS share plug-in component: opens the device's share sheet with a text, a
// link and an image. There is no share sheet here; a share does nothing.
using UnityEngine;

public class Diffusion : MonoBehaviour
{
	public void Share(string pText, string pUrl, string pImagePath)
	{
	}
}
