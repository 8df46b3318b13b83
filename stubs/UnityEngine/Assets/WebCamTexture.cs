// Stand-in for the Unity engine's camera feed (UnityEngine.WebCamTexture, WebCamDevice): this machine
// has no cameras, so `devices` is empty. A WebCamTexture gets no frames, so its size stays at the
// engine's 16x16 placeholder.
namespace UnityEngine
{
	public struct WebCamDevice
	{
		public string name { get; }

		public bool isFrontFacing { get; }
	}

	public sealed class WebCamTexture : Texture
	{
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			mWidth = 16;
			mHeight = 16;
		}

		public static WebCamDevice[] devices
		{
			get { return new WebCamDevice[0]; }
		}

		public int videoRotationAngle
		{
			get { return 0; }
		}

		public bool videoVerticallyMirrored
		{
			get { return false; }
		}

		public void Play()
		{
		}

		public void Pause()
		{
		}

		public void Stop()
		{
		}
	}
}
