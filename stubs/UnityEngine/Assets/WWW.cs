// Stand-in for the Unity engine's WWW (UnityEngine), on a device with no network. A `file://` URL or
// a plain path is read from disk when the WWW is made, so it is done at once: bytes, text, texture
// (a PNG) and, for a URL the host registered with AssetBundle.Register, assetBundle. http(s) and any
// other URL fail with an error, as does a file that is missing.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction, IDisposable
	{
		private readonly string mUrl;
		private byte[] mBytes;
		private string mError;
		private AssetBundle mAssetBundle;

		public WWW(string url)
		{
			mUrl = url;
			Load();
		}

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		private void Load()
		{
			if (string.IsNullOrEmpty(mUrl))
			{
				mError = "<url> is empty";
				return;
			}
			int tScheme = mUrl.IndexOf("://", StringComparison.Ordinal);
			string tPath = mUrl;
			if (tScheme >= 0)
			{
				string tSchemeName = mUrl.Substring(0, tScheme).ToLowerInvariant();
				if (tSchemeName == "http" || tSchemeName == "https")
				{
					string tHost = mUrl.Substring(tScheme + 3);
					int tEnd = tHost.IndexOfAny(new[] { '/', ':', '?' });
					mError = "Could not resolve host: " + (tEnd >= 0 ? tHost.Substring(0, tEnd) : tHost);
					return;
				}
				if (tSchemeName != "file")
				{
					mError = "Unsupported protocol: " + tSchemeName;
					return;
				}
				tPath = mUrl.Substring(tScheme + 3);
			}

			if (!File.Exists(tPath) && File.Exists(Uri.UnescapeDataString(tPath)))
			{
				tPath = Uri.UnescapeDataString(tPath);
			}
			if (File.Exists(tPath))
			{
				try
				{
					mBytes = File.ReadAllBytes(tPath);
				}
				catch (Exception tException)
				{
					mError = "Couldn't open file " + tPath + ": " + tException.Message;
				}
			}
			else if (AssetBundle.IsRegistered(mUrl))
			{
				mBytes = new byte[0];
			}
			else
			{
				mError = "Couldn't open file " + tPath;
			}
		}

		public bool isDone
		{
			get { return true; }
		}

		public float progress
		{
			get { return 1f; }
		}

		public override bool keepWaiting
		{
			get { return !isDone; }
		}

		/// <summary>Null on success.</summary>
		public string error
		{
			get { return mError; }
		}

		public byte[] bytes
		{
			get { return mBytes != null ? mBytes : new byte[0]; }
		}

		public string text
		{
			get {
				if (mBytes == null)
				{
					return string.Empty;
				}
				string tText = Encoding.UTF8.GetString(mBytes);
				return tText.Length > 0 && tText[0] == '\uFEFF' ? tText.Substring(1) : tText;
			}
		}

		/// <summary>A new texture from the downloaded PNG; a 2x2 blank one when the data is not an image.</summary>
		public Texture2D texture
		{
			get {
				Texture2D tTexture = new Texture2D(2, 2);
				tTexture.LoadImage(bytes);
				return tTexture;
			}
		}

		public Texture2D textureNonReadable
		{
			get { return texture; }
		}

		/// <summary>The bundle for a URL the host registered, else null.</summary>
		public AssetBundle assetBundle
		{
			get {
				if (mAssetBundle == null && mError == null)
				{
					mAssetBundle = AssetBundle.LoadFor(mUrl);
				}
				return mAssetBundle;
			}
		}

		public void Dispose()
		{
			mBytes = null;
		}
	}
}
