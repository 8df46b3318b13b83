using UnityEngine;

/// <summary>
/// The colours a TallenorMakeupPaintKit paints with. No texture paints opaque white.
/// </summary>
public class TallenorMakeupPattern
{
	public enum FillMode
	{
		/// <summary>
		/// The pattern is stretched over the whole canvas: a pixel takes the pattern's colour at the
		/// same place.
		/// </summary>
		CanvasArea,

		/// <summary>
		/// The pattern is stretched over the square of each dab, so every dab stamps all of it.
		/// </summary>
		BrushArea,
	}

	public TallenorMakeupPattern(Texture2D pPattern, FillMode pFillMode)
	{
		if(pPattern != null) {
			this.mPatternPixels = pPattern.GetPixels32();
			this.mMaskWidth = pPattern.width;
			this.mMaskHeight = pPattern.height;
		} else {
			this.mPatternPixels = new Color32[] { new Color32(255, 255, 255, 255) };
			this.mMaskWidth = 1;
			this.mMaskHeight = 1;
		}
		this.PatternFillMode = pFillMode;
	}

	public FillMode PatternFillMode { get; private set; }

	public int MaskWidth
	{
		get {
			return this.mMaskWidth;
		}
	}

	public int MaskHeight
	{
		get {
			return this.mMaskHeight;
		}
	}

	/// <summary>
	/// The pattern's pixel at pU and pV (0 to 1 across the pattern), clamped to its edges.
	/// </summary>
	public Color32 Sample(float pU, float pV)
	{
		int localX = (int)(pU * this.mMaskWidth);
		int localY = (int)(pV * this.mMaskHeight);
		localX = localX < 0 ? 0 : (localX >= this.mMaskWidth ? this.mMaskWidth - 1 : localX);
		localY = localY < 0 ? 0 : (localY >= this.mMaskHeight ? this.mMaskHeight - 1 : localY);

		return this.mPatternPixels[localY * this.mMaskWidth + localX];
	}

	private int mMaskWidth;
	private int mMaskHeight;
	private Color32[] mPatternPixels;
}
