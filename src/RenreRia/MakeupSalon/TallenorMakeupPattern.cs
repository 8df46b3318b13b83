using UnityEngine;
using RenreRia.MakeupSalon;

/// <summary>
/// The colours a TallenorMakeupPaintKit paints with, kept in a TallenorMakeupBrushInfo. No texture paints
/// opaque white.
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
		this.mPatternInfo = new TallenorMakeupBrushInfo(null, pPattern);
		this.PatternFillMode = pFillMode;
	}

	public FillMode PatternFillMode { get; private set; }

	public int MaskWidth
	{
		get {
			return this.mPatternInfo.BrushPatternWidth;
		}
	}

	/// <summary>
	/// The pattern's pixel at pU and pV (0 to 1 across the pattern), clamped to its edges.
	/// </summary>
	public Color32 Sample(float pU, float pV)
	{
		int localWidth = this.mPatternInfo.BrushPatternWidth;
		int localHeight = this.mPatternInfo.BrushPatternHeight;
		int localX = (int)(pU * localWidth);
		int localY = (int)(pV * localHeight);
		localX = localX < 0 ? 0 : (localX >= localWidth ? localWidth - 1 : localX);
		localY = localY < 0 ? 0 : (localY >= localHeight ? localHeight - 1 : localY);

		return this.mPatternInfo.BrushPatternPixels[localY * localWidth + localX];
	}

	private TallenorMakeupBrushInfo mPatternInfo;
}
