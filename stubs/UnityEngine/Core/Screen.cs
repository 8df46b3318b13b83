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
		public static string deviceModel { get { return "Generic Android Device"; } }
		public static string operatingSystem { get { return "Android OS 6.0.1 / API-23"; } }
	}
}
