// Stand-in for the Unity engine's Screen and SystemInfo (UnityEngine): a 1366x768 landscape Android device.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get { return 1366; } }
		public static int height { get { return 768; } }
		public static ScreenOrientation orientation { get; set; }

		static Screen() { ResetState(); }

		internal static void ResetState()
		{
			orientation = ScreenOrientation.LandscapeLeft;
		}
	}

	public sealed class SystemInfo
	{
		private static string sOperatingSystem;

		static SystemInfo() { ResetState(); }

		public static string deviceModel { get { return "Generic Android Device"; } }
		public static string operatingSystem { get { return sOperatingSystem; } }

		// Stand-in only: the system the device reports (Android 6 until set; Player.Reset sets it back).
		public static void SetOperatingSystem(string pOperatingSystem)
		{
			sOperatingSystem = pOperatingSystem;
		}

		internal static void ResetState()
		{
			sOperatingSystem = "Android OS 6.0.1 / API-23";
		}
	}
}
