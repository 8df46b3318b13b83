// Stand-in for the Unity engine's Handheld (UnityEngine): the device's movie player and activity
// indicator. A movie is logged and counts as played; there is no indicator to show.
namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2,
	}

	public enum AndroidActivityIndicatorStyle
	{
		Small = 2,
	}

	public sealed class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("[Handheld] PlayFullScreenMovie(" + path + ", " + controlMode + ")");
			return true;
		}

		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
		{
		}

		public static void StartActivityIndicator()
		{
		}

		public static void StopActivityIndicator()
		{
		}
	}
}
