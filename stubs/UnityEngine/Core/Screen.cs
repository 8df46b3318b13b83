// Stand-in for the Unity engine's Screen and SystemInfo (UnityEngine): a 1366x768 landscape Android device.
namespace UnityEngine
{
	public sealed class Screen
	{
		private static int sWidth = 1366;
		private static int sHeight = 768;

		public static int width { get { return sWidth; } }
		public static int height { get { return sHeight; } }
		public static float dpi { get { return 160f; } }
		public static ScreenOrientation orientation { get; set; }
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }

		static Screen() { ResetState(); }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			sWidth = width;
			sHeight = height;
			fullScreen = fullscreen;
		}

		internal static void ResetState()
		{
			sWidth = 1366;
			sHeight = 768;
			orientation = ScreenOrientation.LandscapeLeft;
			sleepTimeout = SleepTimeout.SystemSetting;
			fullScreen = true;
		}
	}

	public sealed class SystemInfo
	{
		public static string deviceModel { get { return "Generic Android Device"; } }
		public static string deviceName { get { return "Android"; } }
		public static string operatingSystem { get { return "Android OS 6.0.1 / API-23"; } }
		public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int processorCount { get { return 4; } }
	}
}
