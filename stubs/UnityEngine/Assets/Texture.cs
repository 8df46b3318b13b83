// Stand-in for the Unity engine's textures (UnityEngine): Texture, Texture2D, RenderTexture and their
// enums. A Texture2D keeps its pixels (8 bits a channel, row 0 at the bottom as in the engine), reads
// and writes them, encodes a real PNG and loads one. With no renderer, ReadPixels leaves the pixels
// as they are and a RenderTexture only keeps its size.
using System;

namespace UnityEngine
{
	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2,
	}

	public class Texture : Object
	{
		protected int mWidth;
		protected int mHeight;

		public Texture()
		{
		}

		public virtual int width
		{
			get { return mWidth; }
			set { mWidth = value; }
		}

		public virtual int height
		{
			get { return mHeight; }
			set { mHeight = value; }
		}

		public TextureWrapMode wrapMode { get; set; }

		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;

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
		private bool mMipmap;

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
			mMipmap = mipmap;
			Owned<Color32[]>.Set(ref mPixels, this, new Color32[width * height]);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear)
			: this(width, height, format, mipmap)
		{
		}

		public TextureFormat format
		{
			get { return mFormat; }
		}

		public int mipmapCount
		{
			get {
				if (!mMipmap)
				{
					return 1;
				}
				int tCount = 1;
				int tSize = Math.Max(mWidth, mHeight);
				while (tSize > 1)
				{
					tSize >>= 1;
					tCount++;
				}
				return tCount;
			}
		}

		/// <summary>Pixels stay readable here: the stand-in has no GPU copy to keep instead.</summary>
		public bool isReadable
		{
			get { return true; }
		}

		public override int width
		{
			get { return mWidth; }
			set { throw new Exception("Texture2D.width can not be set; use Resize"); }
		}

		public override int height
		{
			get { return mHeight; }
			set { throw new Exception("Texture2D.height can not be set; use Resize"); }
		}

		private Color32[] Pixels
		{
			get { return Owned<Color32[]>.Get(ref mPixels, this, () => new Color32[mWidth * mHeight], p => (Color32[])p.Clone()); }
		}

		private bool HasAlpha
		{
			get { return mFormat != TextureFormat.RGB24 && mFormat != TextureFormat.RGB565 && mFormat != TextureFormat.DXT1; }
		}

		private Color32 Store(Color32 pColor)
		{
			if (mFormat == TextureFormat.Alpha8)
			{
				pColor.r = 255;
				pColor.g = 255;
				pColor.b = 255;
			}
			else if (!HasAlpha)
			{
				pColor.a = 255;
			}
			return pColor;
		}

		private int Wrap(int pValue, int pSize)
		{
			if (wrapMode == TextureWrapMode.Clamp)
			{
				return pValue < 0 ? 0 : (pValue >= pSize ? pSize - 1 : pValue);
			}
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

		public Color GetPixelBilinear(float u, float v)
		{
			if (mWidth == 0 || mHeight == 0)
			{
				return new Color(0f, 0f, 0f, 0f);
			}
			float tX = u * mWidth - 0.5f;
			float tY = v * mHeight - 0.5f;
			int tX0 = (int)Math.Floor(tX);
			int tY0 = (int)Math.Floor(tY);
			float tFx = tX - tX0;
			float tFy = tY - tY0;
			Color tC00 = GetPixel(tX0, tY0);
			Color tC10 = GetPixel(tX0 + 1, tY0);
			Color tC01 = GetPixel(tX0, tY0 + 1);
			Color tC11 = GetPixel(tX0 + 1, tY0 + 1);
			return new Color(
				Bilerp(tC00.r, tC10.r, tC01.r, tC11.r, tFx, tFy),
				Bilerp(tC00.g, tC10.g, tC01.g, tC11.g, tFx, tFy),
				Bilerp(tC00.b, tC10.b, tC01.b, tC11.b, tFx, tFy),
				Bilerp(tC00.a, tC10.a, tC01.a, tC11.a, tFx, tFy));
		}

		private static float Bilerp(float p00, float p10, float p01, float p11, float pFx, float pFy)
		{
			float tBottom = p00 + (p10 - p00) * pFx;
			float tTop = p01 + (p11 - p01) * pFx;
			return tBottom + (tTop - tBottom) * pFy;
		}

		public Color[] GetPixels()
		{
			return GetPixels(0, 0, mWidth, mHeight);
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

		public void SetPixels(Color[] colors)
		{
			SetPixels(0, 0, mWidth, mHeight, colors);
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
			SetPixels32(0, 0, mWidth, mHeight, colors);
		}

		public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight)
			{
				throw new ArgumentException("Texture2D.SetPixels32: array is too small");
			}
			Color32[] tPixels = Pixels;
			for (int tRow = 0; tRow < blockHeight; tRow++)
			{
				for (int tCol = 0; tCol < blockWidth; tCol++)
				{
					tPixels[(y + tRow) * mWidth + x + tCol] = Store(colors[tRow * blockWidth + tCol]);
				}
			}
		}

		/// <summary>Uploads to the GPU in the engine; here the pixels are already where they are read from.</summary>
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		/// <summary>As in the engine, the content after a resize is undefined; here it is cleared.</summary>
		public bool Resize(int width, int height)
		{
			return Resize(width, height, mFormat, mMipmap);
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			if (width < 0 || height < 0)
			{
				return false;
			}
			mWidth = width;
			mHeight = height;
			mFormat = format;
			mMipmap = hasMipMap;
			Owned<Color32[]>.Set(ref mPixels, this, new Color32[width * height]);
			return true;
		}

		/// <summary>Reads the active render target in the engine; with no renderer the pixels are left as they are.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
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
		private static RenderTexture sActive;
		private bool mCreated;

		public RenderTexture(int width, int height, int depth)
		{
			mWidth = width;
			mHeight = height;
			this.depth = depth;
		}

		public static RenderTexture active
		{
			get { return sActive; }
			set { sActive = value; }
		}

		public int depth { get; set; }

		public bool Create()
		{
			mCreated = true;
			return true;
		}

		public bool IsCreated()
		{
			return mCreated;
		}

		public void Release()
		{
			mCreated = false;
		}
	}
}
