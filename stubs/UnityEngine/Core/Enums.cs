// Stand-in for the Unity engine's enums (UnityEngine): RuntimePlatform, SystemLanguage, KeyCode,
// ScreenOrientation, DeviceOrientation and TouchPhase.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		WP8Player = 20
	}

	public enum SystemLanguage
	{
		Chinese = 6, English = 10, Japanese = 22, Korean = 23, Russian = 30
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		LandscapeLeft = 3,
		LandscapeRight = 4
	}

	public enum DeviceOrientation
	{
		LandscapeLeft = 3
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		Escape = 27
	}
}
