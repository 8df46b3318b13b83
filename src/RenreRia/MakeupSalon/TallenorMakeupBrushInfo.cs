/*
 * Holds a brush for painting: an alpha-only mask, a pattern with a fill mode, a color, and a size
 * from which a maximum point spacing is derived. Textures are read into plain arrays once, when
 * they are assigned, and a null texture becomes a single opaque pixel.
 */
using UnityEngine;

namespace RenreRia.MakeupSalon
{
	public class TallenorMakeupBrushInfo
	{
		public enum PatternFillMode
		{
			Area,
			Point,
		}

		public TallenorMakeupBrushInfo(Texture2D pBrushMask, Texture2D pBrushPattern, PatternFillMode pBrushPatternFillMode = PatternFillMode.Area)
		{
			this.BrushMask = pBrushMask;
			this.BrushPattern = pBrushPattern;
			this.BrushPatternFillMode = pBrushPatternFillMode;
			// The mask must be set before this line because the size comes from its width: a width
			// of 31 gives (31 + 1) / 2 = 16 in integer division, and a null mask gives 1.
			this.BrushSize = (this.BrushMaskWidth + 1) / 2;
			this.BrushColor = Color.gray;
		}

		public float BrushSize
		{
			get {
				return this.mSize;
			}

			set {
				this.mSize = value;
				if(this.mSize < 1) {
					this.mSize = 1;
				}
				// Spacing is one eighth of the size when the size is above 8, and 1 otherwise:
				// size 40 gives 5, size 12 gives 1.5, and size 6 gives 1.
				this.mMaxSpacing = this.mSize > 8 ? (this.mSize / 8) : 1;
			}
		}

		public float BrushMaxPointSpacing
		{
			get {
				return this.mMaxSpacing;
			}
		}

		public Color32 BrushColor
		{
			get {
				return this.mColor;
			}

			set {
				this.mColor = value;
			}
		}

		public Texture2D BrushMask
		{
			set {
				if(value != null) {
					this.mMaskWidth = value.width;
					this.mMaskHeight = value.height;

					// Only alpha is kept, one byte per pixel, in the row-by-row order that
					// GetPixels32 returns.
					Color32[] localMask = value.GetPixels32();
					this.mMaskPoints = new byte[localMask.Length];
					for(int i = 0; i < localMask.Length; ++i) {
						this.mMaskPoints[i] = localMask[i].a;
					}
				} else {
					this.mMaskWidth = 1;
					this.mMaskHeight = 1;
					this.mMaskPoints = new byte[] { 255 };
				}
			}
		}

		public int BrushMaskWidth
		{
			get {
				return this.mMaskWidth;
			}
		}

		public int BrushMaskHeight
		{
			get {
				return this.mMaskHeight;
			}
		}

		public byte[] MaskPoints
		{
			get {
				return this.mMaskPoints;
			}
		}

		public Texture2D BrushPattern
		{
			set {
				if(value != null) {
					this.mPatternPixels = value.GetPixels32();
					this.mPatternWidth = value.width;
					this.mPatternHeight = value.height;
				} else {
					this.mPatternPixels = new Color32[] { new Color32(255, 255, 255, 255) };
					this.mPatternWidth = 1;
					this.mPatternHeight = 1;
				}
			}
		}

		public int BrushPatternWidth
		{
			get {
				return this.mPatternWidth;
			}
		}

		public int BrushPatternHeight
		{
			get {
				return this.mPatternHeight;
			}
		}

		public Color32[] BrushPatternPixels
		{
			get {
				return this.mPatternPixels;
			}
		}

		public PatternFillMode BrushPatternFillMode { get; set; }

		private float mSize;
		private float mMaxSpacing;
		private Color32 mColor;
		private int mMaskWidth;
		private int mMaskHeight;
		private byte[] mMaskPoints;
		private int mPatternWidth;
		private int mPatternHeight;
		private Color32[] mPatternPixels;
	}
}
