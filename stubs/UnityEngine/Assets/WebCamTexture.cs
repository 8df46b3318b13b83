// Stand-in for the Unity engine's camera feed (UnityEngine.WebCamTexture, WebCamDevice): this machine
// has no cameras, so `devices` is empty. A WebCamTexture keeps its requested settings and its
// play/pause/stop state; with no frames its size stays at the engine's 16x16 placeholder.
namespace UnityEngine
{
	public struct WebCamDevice
	{
		private string mName;
		private bool mIsFrontFacing;

		public string name
		{
			get { return mName; }
		}

		public bool isFrontFacing
		{
			get { return mIsFrontFacing; }
		}
	}

	public sealed class WebCamTexture : Texture
	{
		private bool mIsPlaying;

		public WebCamTexture()
			: this(string.Empty, 0, 0, 0)
		{
		}

		public WebCamTexture(string deviceName)
			: this(deviceName, 0, 0, 0)
		{
		}

		public WebCamTexture(int requestedWidth, int requestedHeight)
			: this(string.Empty, requestedWidth, requestedHeight, 0)
		{
		}

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight)
			: this(deviceName, requestedWidth, requestedHeight, 0)
		{
		}

		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS)
		{
			this.deviceName = deviceName;
			this.requestedWidth = requestedWidth;
			this.requestedHeight = requestedHeight;
			this.requestedFPS = requestedFPS;
			mWidth = 16;
			mHeight = 16;
		}

		public static WebCamDevice[] devices
		{
			get { return new WebCamDevice[0]; }
		}

		public string deviceName { get; set; }

		public int requestedWidth { get; set; }

		public int requestedHeight { get; set; }

		public float requestedFPS { get; set; }

		public bool isPlaying
		{
			get { return mIsPlaying; }
		}

		public int videoRotationAngle
		{
			get { return 0; }
		}

		public bool videoVerticallyMirrored
		{
			get { return false; }
		}

		public bool didUpdateThisFrame
		{
			get { return false; }
		}

		public void Play()
		{
			mIsPlaying = true;
		}

		public void Pause()
		{
			mIsPlaying = false;
		}

		public void Stop()
		{
			mIsPlaying = false;
		}
	}
}
