// Stand-in for the Unity engine's textures (UnityEngine): Texture, Texture2D, RenderTexture and
// TextureFormat. A Texture2D keeps its pixels (8 bits a channel, row 0 at the bottom as in the engine), reads
// and writes them, encodes a real PNG and loads one. With no renderer, ReadPixels leaves the pixels
// as they are and a RenderTexture only keeps its size.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
	}

	public class Texture : Object
	{
		protected int mWidth;
		protected int mHeight;

		public Texture()
		{
		}

		public int width
		{
			get { return mWidth; }
		}

		public int height
		{
			get { return mHeight; }
		}

		public int anisoLevel { get; set; } = 1;

		internal static Color32 ToColor32(Color pColor)
		{
			return new Color32(ToByte(pColor.r), ToByte(pColor.g), ToByte(pColor.b), ToByte(pColor.a));
		}

		internal static Color ToColor(Color32 pColor)
		{
			return new Color(pColor.r / 255f, pColor.g / 255f, pColor.b / 255f, pColor.a / 255f);
		}

		private static byte ToByte(float pValue)
		{
			if (float.IsNaN(pValue) || pValue <= 0f)
			{
				return 0;
			}
			if (pValue >= 1f)
			{
				return 255;
			}
			return (byte)Math.Round(pValue * 255f);
		}
	}

	public sealed class Texture2D : Texture
	{
		private Owned<Color32[]> mPixels;
		private TextureFormat mFormat;

		public Texture2D(int width, int height)
			: this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			if (width < 0 || height < 0)
			{
				throw new ArgumentException("Texture2D: size must not be negative");
			}
			mWidth = width;
			mHeight = height;
			mFormat = format;
			Owned<Color32[]>.Set(ref mPixels, this, new Color32[width * height]);
		}

		private Color32[] Pixels
		{
			get { return Owned<Color32[]>.Get(ref mPixels, this, () => new Color32[mWidth * mHeight], p => (Color32[])p.Clone()); }
		}

		private bool HasAlpha
		{
			get { return mFormat != TextureFormat.RGB24; }
		}

		private Color32 Store(Color32 pColor)
		{
			if (!HasAlpha)
			{
				pColor.a = 255;
			}
			return pColor;
		}

		/// <summary>Wraps a pixel coordinate as the Repeat wrap mode does.</summary>
		private static int Wrap(int pValue, int pSize)
		{
			int tResult = pValue % pSize;
			return tResult < 0 ? tResult + pSize : tResult;
		}

		private void CheckBlock(int pX, int pY, int pBlockWidth, int pBlockHeight)
		{
			if (pX < 0 || pY < 0 || pBlockWidth < 0 || pBlockHeight < 0 || pX + pBlockWidth > mWidth || pY + pBlockHeight > mHeight)
			{
				throw new ArgumentException("Texture2D: block (" + pX + ", " + pY + ", " + pBlockWidth + ", " + pBlockHeight + ") is outside " + mWidth + "x" + mHeight);
			}
		}

		public Color GetPixel(int x, int y)
		{
			if (mWidth == 0 || mHeight == 0)
			{
				return new Color(0f, 0f, 0f, 0f);
			}
			return ToColor(Pixels[Wrap(y, mHeight) * mWidth + Wrap(x, mWidth)]);
		}

		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			Color32[] tPixels = Pixels;
			Color[] tResult = new Color[blockWidth * blockHeight];
			for (int tRow = 0; tRow < blockHeight; tRow++)
			{
				for (int tCol = 0; tCol < blockWidth; tCol++)
				{
					tResult[tRow * blockWidth + tCol] = ToColor(tPixels[(y + tRow) * mWidth + x + tCol]);
				}
			}
			return tResult;
		}

		public Color32[] GetPixels32()
		{
			return (Color32[])Pixels.Clone();
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (mWidth == 0 || mHeight == 0)
			{
				return;
			}
			Pixels[Wrap(y, mHeight) * mWidth + Wrap(x, mWidth)] = Store(ToColor32(color));
		}

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				throw new ArgumentException("Texture2D.SetPixels: array is too small");
			}
			Color32[] tPixels = Pixels;
			for (int tRow = 0; tRow < blockHeight; tRow++)
			{
				for (int tCol = 0; tCol < blockWidth; tCol++)
				{
					tPixels[(y + tRow) * mWidth + x + tCol] = Store(ToColor32(colors[tRow * blockWidth + tCol]));
				}
			}
		}

		public void SetPixels32(Color32[] colors)
		{
			Color32[] tPixels = Pixels;
			if (colors == null || colors.Length < tPixels.Length)
			{
				throw new ArgumentException("Texture2D.SetPixels32: array is too small");
			}
			for (int i = 0; i < tPixels.Length; i++)
			{
				tPixels[i] = Store(colors[i]);
			}
		}

		/// <summary>Uploads to the GPU in the engine; here the pixels are already where they are read from.</summary>
		public void Apply()
		{
		}

		/// <summary>Reads the active render target in the engine; with no renderer the pixels are left as they are.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public byte[] EncodeToPNG()
		{
			return PngCodec.Encode(Pixels, mWidth, mHeight, HasAlpha);
		}

		/// <summary>Loads a PNG: the texture takes the image's size (RGBA32, or RGB24 without alpha).</summary>
		public bool LoadImage(byte[] data)
		{
			Color32[] tPixels;
			int tWidth, tHeight;
			bool tAlpha;
			if (!PngCodec.Decode(data, out tPixels, out tWidth, out tHeight, out tAlpha))
			{
				return false;
			}
			mWidth = tWidth;
			mHeight = tHeight;
			mFormat = tAlpha ? TextureFormat.RGBA32 : TextureFormat.RGB24;
			Owned<Color32[]>.Set(ref mPixels, this, tPixels);
			return true;
		}
	}

	public sealed class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			mWidth = width;
			mHeight = height;
		}

		public static RenderTexture active { get; set; }

		public void Release()
		{
		}
	}
}
