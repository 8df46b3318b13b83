// Stand-in helper for the Unity engine's image encoder and decoder (Texture2D.EncodeToPNG /
// LoadImage, UnityEngine): writes and reads real PNG files. Writing: 8-bit RGB or RGBA, filter 0,
// zlib stream (2-byte header, deflate, Adler-32), CRC-32 on every chunk. Reading: 8-bit grey,
// grey+alpha, RGB, RGBA and palette images (with tRNS), not interlaced, filters 0-4.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>
	/// Turns Color32 pixel arrays into PNG bytes and back, flipping rows on both sides because a
	/// texture stores its bottom row first and PNG stores the top row first. Encode puts a filter
	/// byte of 0 in front of each row and deflates all rows into a single IDAT chunk, behind the
	/// zlib header and the Adler-32 checksum; every chunk carries its CRC. Decode walks the chunks,
	/// checks each CRC, and collects IHDR, PLTE, tRNS and all the IDAT data. It then inflates the
	/// data and undoes each row's filter against the row decoded before it. A bad signature, chunk
	/// CRC, zlib header, filter type or palette index gives false. The CRC table is built on first
	/// use and shared by both directions.
	/// </summary>
	internal static class PngCodec
	{
		private static readonly byte[] sSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		private static uint[] sCrcTable;

		/// <summary>Encodes rows top to bottom; pPixels is in texture order (row 0 is the bottom).</summary>
		public static byte[] Encode(Color32[] pPixels, int pWidth, int pHeight, bool pAlpha)
		{
			int tChannels = pAlpha ? 4 : 3;
			int tStride = pWidth * tChannels + 1;
			byte[] tRaw = new byte[tStride * pHeight];
			for (int tRow = 0; tRow < pHeight; tRow++)
			{
				int tSrcY = pHeight - 1 - tRow;
				int tOffset = tRow * tStride;
				tRaw[tOffset++] = 0;
				for (int tX = 0; tX < pWidth; tX++)
				{
					Color32 tC = pPixels[tSrcY * pWidth + tX];
					tRaw[tOffset++] = tC.r;
					tRaw[tOffset++] = tC.g;
					tRaw[tOffset++] = tC.b;
					if (pAlpha)
					{
						tRaw[tOffset++] = tC.a;
					}
				}
			}

			using (MemoryStream tOut = new MemoryStream())
			{
				tOut.Write(sSignature, 0, sSignature.Length);
				byte[] tHeader = new byte[13];
				WriteUInt32(tHeader, 0, (uint)pWidth);
				WriteUInt32(tHeader, 4, (uint)pHeight);
				tHeader[8] = 8;
				tHeader[9] = (byte)(pAlpha ? 6 : 2);
				tHeader[10] = 0;
				tHeader[11] = 0;
				tHeader[12] = 0;
				WriteChunk(tOut, "IHDR", tHeader);
				WriteChunk(tOut, "IDAT", ZlibCompress(tRaw));
				WriteChunk(tOut, "IEND", new byte[0]);
				return tOut.ToArray();
			}
		}

		/// <summary>Decodes a PNG into texture order (row 0 is the bottom); false if it is not a PNG this reads.</summary>
		public static bool Decode(byte[] pData, out Color32[] pPixels, out int pWidth, out int pHeight, out bool pAlpha)
		{
			pPixels = null;
			pWidth = 0;
			pHeight = 0;
			pAlpha = false;
			// Only PNG is read, so JPG data gives false here, while the engine's LoadImage also
			// reads JPG.
			if (pData == null || pData.Length < sSignature.Length + 12)
			{
				return false;
			}
			for (int i = 0; i < sSignature.Length; i++)
			{
				if (pData[i] != sSignature[i])
				{
					return false;
				}
			}

			int tWidth = 0, tHeight = 0, tBitDepth = 0, tColorType = -1, tInterlace = 0;
			byte[] tPalette = null;
			byte[] tPaletteAlpha = null;
			MemoryStream tIdat = new MemoryStream();
			int tPos = sSignature.Length;
			try
			{
				while (tPos + 8 <= pData.Length)
				{
					int tLength = (int)ReadUInt32(pData, tPos);
					string tType = System.Text.Encoding.ASCII.GetString(pData, tPos + 4, 4);
					int tDataPos = tPos + 8;
					if (tLength < 0 || tDataPos + tLength + 4 > pData.Length)
					{
						return false;
					}
					if (Crc(pData, tPos + 4, tLength + 4) != ReadUInt32(pData, tDataPos + tLength))
					{
						return false;
					}
					switch (tType)
					{
						case "IHDR":
							tWidth = (int)ReadUInt32(pData, tDataPos);
							tHeight = (int)ReadUInt32(pData, tDataPos + 4);
							tBitDepth = pData[tDataPos + 8];
							tColorType = pData[tDataPos + 9];
							tInterlace = pData[tDataPos + 12];
							break;
						case "PLTE":
							tPalette = new byte[tLength];
							Array.Copy(pData, tDataPos, tPalette, 0, tLength);
							break;
						case "tRNS":
							tPaletteAlpha = new byte[tLength];
							Array.Copy(pData, tDataPos, tPaletteAlpha, 0, tLength);
							break;
						case "IDAT":
							tIdat.Write(pData, tDataPos, tLength);
							break;
					}
					tPos = tDataPos + tLength + 4;
					if (tType == "IEND")
					{
						break;
					}
				}

				if (tWidth <= 0 || tHeight <= 0 || tBitDepth != 8 || tInterlace != 0)
				{
					return false;
				}
				int tChannels;
				switch (tColorType)
				{
					case 0: tChannels = 1; break;
					case 2: tChannels = 3; break;
					case 3: tChannels = 1; if (tPalette == null) { return false; } break;
					case 4: tChannels = 2; break;
					case 6: tChannels = 4; break;
					default: return false;
				}

				byte[] tRaw = ZlibDecompress(tIdat.ToArray());
				int tStride = tWidth * tChannels;
				if (tRaw.Length < (tStride + 1) * tHeight)
				{
					return false;
				}
				byte[] tPrev = new byte[tStride];
				byte[] tLine = new byte[tStride];
				Color32[] tPixels = new Color32[tWidth * tHeight];
				for (int tRow = 0; tRow < tHeight; tRow++)
				{
					int tOffset = tRow * (tStride + 1);
					int tFilter = tRaw[tOffset];
					Array.Copy(tRaw, tOffset + 1, tLine, 0, tStride);
					if (!Unfilter(tFilter, tLine, tPrev, tChannels))
					{
						return false;
					}
					int tDstY = tHeight - 1 - tRow;
					for (int tX = 0; tX < tWidth; tX++)
					{
						int i = tX * tChannels;
						Color32 tC;
						switch (tColorType)
						{
							case 0: tC = new Color32(tLine[i], tLine[i], tLine[i], 255); break;
							case 2: tC = new Color32(tLine[i], tLine[i + 1], tLine[i + 2], 255); break;
							case 3:
								{
									int tIndex = tLine[i];
									if (tIndex * 3 + 2 >= tPalette.Length)
									{
										return false;
									}
									byte tA = (tPaletteAlpha != null && tIndex < tPaletteAlpha.Length) ? tPaletteAlpha[tIndex] : (byte)255;
									tC = new Color32(tPalette[tIndex * 3], tPalette[tIndex * 3 + 1], tPalette[tIndex * 3 + 2], tA);
								}
								break;
							case 4: tC = new Color32(tLine[i], tLine[i], tLine[i], tLine[i + 1]); break;
							default: tC = new Color32(tLine[i], tLine[i + 1], tLine[i + 2], tLine[i + 3]); break;
						}
						tPixels[tDstY * tWidth + tX] = tC;
					}
					byte[] tSwap = tPrev;
					tPrev = tLine;
					tLine = tSwap;
				}

				pPixels = tPixels;
				pWidth = tWidth;
				pHeight = tHeight;
				pAlpha = tColorType == 4 || tColorType == 6 || (tColorType == 3 && tPaletteAlpha != null);
				return true;
			}
			catch (InvalidDataException)
			{
				return false;
			}
			catch (IndexOutOfRangeException)
			{
				return false;
			}
		}

		private static bool Unfilter(int pFilter, byte[] pLine, byte[] pPrev, int pBpp)
		{
			for (int i = 0; i < pLine.Length; i++)
			{
				int tA = i >= pBpp ? pLine[i - pBpp] : 0;
				int tB = pPrev[i];
				int tC = i >= pBpp ? pPrev[i - pBpp] : 0;
				int tAdd;
				switch (pFilter)
				{
					case 0: tAdd = 0; break;
					case 1: tAdd = tA; break;
					case 2: tAdd = tB; break;
					case 3: tAdd = (tA + tB) >> 1; break;
					case 4: tAdd = Paeth(tA, tB, tC); break;
					default: return false;
				}
				pLine[i] = (byte)(pLine[i] + tAdd);
			}
			return true;
		}

		private static int Paeth(int pA, int pB, int pC)
		{
			int tP = pA + pB - pC;
			int tPa = Math.Abs(tP - pA);
			int tPb = Math.Abs(tP - pB);
			int tPc = Math.Abs(tP - pC);
			if (tPa <= tPb && tPa <= tPc)
			{
				return pA;
			}
			return tPb <= tPc ? pB : pC;
		}

		private static byte[] ZlibCompress(byte[] pData)
		{
			using (MemoryStream tOut = new MemoryStream())
			{
				tOut.WriteByte(0x78);
				tOut.WriteByte(0x9C);
				using (DeflateStream tDeflate = new DeflateStream(tOut, CompressionLevel.Optimal, true))
				{
					tDeflate.Write(pData, 0, pData.Length);
				}
				uint tAdler = Adler32(pData);
				tOut.WriteByte((byte)(tAdler >> 24));
				tOut.WriteByte((byte)(tAdler >> 16));
				tOut.WriteByte((byte)(tAdler >> 8));
				tOut.WriteByte((byte)tAdler);
				return tOut.ToArray();
			}
		}

		private static byte[] ZlibDecompress(byte[] pData)
		{
			if (pData.Length < 2 || (pData[0] & 0x0F) != 8 || ((pData[0] << 8) | pData[1]) % 31 != 0)
			{
				throw new InvalidDataException("not a zlib stream");
			}
			using (MemoryStream tIn = new MemoryStream(pData, 2, pData.Length - 2))
			using (DeflateStream tInflate = new DeflateStream(tIn, CompressionMode.Decompress))
			using (MemoryStream tOut = new MemoryStream())
			{
				tInflate.CopyTo(tOut);
				return tOut.ToArray();
			}
		}

		private static uint Adler32(byte[] pData)
		{
			uint tA = 1, tB = 0;
			for (int i = 0; i < pData.Length; i++)
			{
				tA = (tA + pData[i]) % 65521;
				tB = (tB + tA) % 65521;
			}
			return (tB << 16) | tA;
		}

		private static uint Crc(byte[] pData, int pOffset, int pCount)
		{
			if (sCrcTable == null)
			{
				uint[] tTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++)
					{
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					}
					tTable[n] = c;
				}
				sCrcTable = tTable;
			}
			uint tCrc = 0xFFFFFFFFu;
			for (int i = pOffset; i < pOffset + pCount; i++)
			{
				tCrc = sCrcTable[(tCrc ^ pData[i]) & 0xFF] ^ (tCrc >> 8);
			}
			return tCrc ^ 0xFFFFFFFFu;
		}

		private static void WriteChunk(Stream pOut, string pType, byte[] pData)
		{
			byte[] tChunk = new byte[pData.Length + 12];
			WriteUInt32(tChunk, 0, (uint)pData.Length);
			System.Text.Encoding.ASCII.GetBytes(pType, 0, 4, tChunk, 4);
			Array.Copy(pData, 0, tChunk, 8, pData.Length);
			WriteUInt32(tChunk, 8 + pData.Length, Crc(tChunk, 4, pData.Length + 4));
			pOut.Write(tChunk, 0, tChunk.Length);
		}

		private static void WriteUInt32(byte[] pBuffer, int pOffset, uint pValue)
		{
			pBuffer[pOffset] = (byte)(pValue >> 24);
			pBuffer[pOffset + 1] = (byte)(pValue >> 16);
			pBuffer[pOffset + 2] = (byte)(pValue >> 8);
			pBuffer[pOffset + 3] = (byte)pValue;
		}

		private static uint ReadUInt32(byte[] pBuffer, int pOffset)
		{
			return ((uint)pBuffer[pOffset] << 24) | ((uint)pBuffer[pOffset + 1] << 16) | ((uint)pBuffer[pOffset + 2] << 8) | pBuffer[pOffset + 3];
		}
	}
}
