// Stand-in for the Unity engine's Handheld (UnityEngine): the device's movie player and activity
// indicator. A movie is recorded and logged and counts as played; the indicator keeps its style and
// whether it is showing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		Full = 0,
		Minimal = 1,
		CancelOnInput = 2,
		Hidden = 3,
	}

	public enum AndroidActivityIndicatorStyle
	{
		DontShow = -1,
		Large = 0,
		InversedLarge = 1,
		Small = 2,
		InversedSmall = 3,
	}

	public sealed class Handheld
	{
		/// <summary>Stand-in only: the paths of the movies played, oldest first (Player.Reset clears it).</summary>
		public static readonly List<string> PlayedMovies = new List<string>();

		private static int sIndicatorStyle = (int)AndroidActivityIndicatorStyle.DontShow;

		static Handheld()
		{
			Player.Resetting += () => {
				PlayedMovies.Clear();
				sIndicatorStyle = (int)AndroidActivityIndicatorStyle.DontShow;
				ActivityIndicatorShowing = false;
			};
		}

		/// <summary>Stand-in only: whether the activity indicator is showing.</summary>
		public static bool ActivityIndicatorShowing { get; private set; }

		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			PlayedMovies.Add(path);
			Debug.Log("[Handheld] PlayFullScreenMovie(" + path + ", " + controlMode + ")");
			return true;
		}

		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style)
		{
			sIndicatorStyle = (int)style;
		}

		public static int GetActivityIndicatorStyle()
		{
			return sIndicatorStyle;
		}

		public static void StartActivityIndicator()
		{
			ActivityIndicatorShowing = true;
		}

		public static void StopActivityIndicator()
		{
			ActivityIndicatorShowing = false;
		}
	}
}
